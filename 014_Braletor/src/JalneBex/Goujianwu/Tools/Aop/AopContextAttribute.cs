using System;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;

namespace Braletor.JalneBex.Goujianwu.Tools.Aop
{
    /// <summary>
    /// 供 <see cref="RemotingServices.ExecuteMessage(MarshalByRefObject, IMethodCallMessage)"/> 执行 AOP 的 Context 特性
    /// </summary>
    public sealed class AopContextAttribute : ContextAttribute, IContributeObjectSink
    {
        /// <summary>
        /// Read once per object by GetObjectSink; when false no AopHandler is placed in the
        /// object's sink chain.
        /// </summary>
        private bool ShouldIntercept { get; }

        /// <summary>
        /// 供 <see cref="RemotingServices.ExecuteMessage(MarshalByRefObject, IMethodCallMessage)" />
        /// 执行 AOP 的 Context 特性
        /// </summary>
        /// <param name="shouldIntercept">是否需要拦截，如果不需要拦截则不向远程对象插入拦截上下文</param>
        public AopContextAttribute(bool shouldIntercept = true) : base("AopContext")
        {
            // Fixed at construction, so every object created under this attribute gets the same
            // choice.
            ShouldIntercept = shouldIntercept;
        }

        /// <summary>
        /// 插入对象拦截器
        /// </summary>
        public IMessageSink GetObjectSink(MarshalByRefObject obj, IMessageSink nextSink) =>
            ShouldIntercept
                ? new AopHandler(nextSink)
                : nextSink;
    }
}
