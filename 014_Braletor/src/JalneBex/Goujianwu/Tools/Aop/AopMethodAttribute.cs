/*
 * Abstract attribute for interface methods; AopHandler reads each one's AspectName to pick the
 * registered interceptors by that name.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.Tools.Aop
{
    /// <summary>
    /// 标注于接口方法上的切面类对应的特性，使用该特性标记切面类需要作用于的方法
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class AopMethodAttribute : AopAttribute
    {
        protected AopMethodAttribute(string aspectName) : base(aspectName)
        {
        }
    }
}
