using Braletor.Goujianwu.Tools.IoC.Interfaces;

namespace Braletor.Goujianwu.Revit.AddIn.Plugins
{
    /// <summary>
    /// Plugin lifecycle: Initialize, then Begin, then End, each reporting success through its
    /// return value.
    /// </summary>
    public interface IGoujianwuPlugin
    {
        /// <summary>
        ///     插件初始化
        /// </summary>
        /// <returns>初始化是否完成</returns>
        bool Initialize(IContainer container);

        /// <summary>
        ///     插件开始运行
        /// </summary>
        /// <returns>运行是否正常开始</returns>
        bool Begin(IContainer container);

        /// <summary>
        ///     插件运行结束
        /// </summary>
        /// <returns>插件结束是否成功</returns>
        bool End(IContainer container);
    }
}
