using System;
using Braletor.Goujianwu.Tools.Aop.Definitions;

namespace Braletor.Goujianwu.Tools.Aop
{
    /// <summary>
    /// AOP 切面类接口
    /// </summary>
    public interface IAopIntercept
    {
        /// <summary>
        /// 用于指定在 <see cref="AopMethodAttribute"/> 特性中需要提供的 <see cref="AopMethodAttribute.AspectName"/> 属性值
        /// </summary>
        string AspectName { get; }

        /// <summary>
        /// 在被拦截的方法进行之前执行
        /// </summary>
        /// <param name="definition">拦截到的从方法定义数据</param>
        void Before(AopDefinition definition);

        /// <summary>
        /// 当拦截到的方法执行过程发生异常时执行该方法将捕获到的异常作为参数传入
        /// </summary>
        /// <param name="exception">方法执行时捕获到的异常</param>
        void OnException(Exception exception);

        /// <summary>
        /// 在被拦截的方法执行完毕之后执行
        /// </summary>
        /// <param name="definition">拦截到的方法返回定义</param>
        void After(AopDefinition definition);
    }
}
