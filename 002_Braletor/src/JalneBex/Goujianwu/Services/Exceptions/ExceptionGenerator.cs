namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <summary>
    /// 异常生成器
    /// <para>根据接收到的网络请求的异常字段和错误信息来生成异常。如果找不到对应映射，则生成<see cref="UnknownException"/></para>
    /// </summary>
    internal abstract class ExceptionGenerator
    {
        /// <inheritdoc />
        /// <summary>
        /// 异常生成器
        /// <para>根据接收到的网络请求的异常字段和错误信息来生成异常。如果找不到对应映射，则生成<see cref="UnknownException"/></para>
        /// </summary>
        protected ExceptionGenerator()
        {
        }
    }
}
