/*
 * Wraps each method call reaching the object with registered interceptors. SyncProcessMessage maps
 * the method's AopMethodAttribute names through the static registry filled by RegisterInterceptor.
 * It runs the matched Before hooks, forwards the message to NextSink, sends any thrown exception
 * to OnException, then runs After. The registry is static, so every handler shares it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using Braletor.JalneBex.Goujianwu.Tools.Aop.Definitions;

namespace Braletor.JalneBex.Goujianwu.Tools.Aop
{
    public class AopHandler : IMessageSink
    {
        /// <summary>
        /// Created by AopContextAttribute.GetObjectSink only when interception is enabled; next
        /// receives every message this sink handles.
        /// </summary>
        internal AopHandler(IMessageSink next)
        {
            NextSink = next;
        }

        /// <summary>
        /// 根据消息中实际调用的方法获取其标记的所有所需执行的切面类，并按顺序执行其对应的操作。
        /// </summary>
        /// <param name="msg">消息</param>
        /// <returns>执行结果</returns>
        public IMessage SyncProcessMessage(IMessage msg)
        {
            IMessage ret = null;
            // For a constructor call MethodBase is not a MethodInfo, so method and interceptors
            // stay null and the call is only forwarded.
            if (msg is IMethodCallMessage callInfo)
            {
                // 这是一个对接口方法的调用
                var method = callInfo.MethodBase as MethodInfo;

                // 找到切面类列表
                var interceptors = method?.GetCustomAttributes(typeof(AopMethodAttribute), false)
                    .OfType<AopMethodAttribute>()
                    .Select(attr => attr.AspectName)
                    .Distinct()
                    .Select(aspectName =>
                    {
                        // Names with no registered interceptor map to null and are dropped by the
                        // Where below; Distinct keeps two attributes with one name from running
                        // the same interceptor twice.
                        if (Interceptors.ContainsKey(aspectName))
                            return Interceptors[aspectName];
                        return null;
                    })
                    .Where(interceptor => interceptor != null)
                    .ToList();

                // 将调用前置执行
                if (interceptors != null && interceptors.Any())
                    PreProcess(msg, interceptors);

                // * 方法实际执行，并取得返回值
                try
                {
                    // If this throws, the exception goes to OnException and is returned to the
                    // caller in the reply message; After still runs.
                    ret = NextSink.SyncProcessMessage(msg);
                }
                catch (Exception ex)
                {
                    //  出现错误
                    ret = new ReturnMessage(ex, callInfo);
                    // ProcessException swallows interceptor errors, so a failing OnException
                    // cannot replace ex in the reply.
                    if (interceptors != null && interceptors.Any())
                        ProcessException(ex, interceptors);
                }

                // 将调用后置执行
                if (interceptors != null && interceptors.Any())
                    PostProcess(msg, interceptors);
            }
            else
            {
                // Messages that are not method calls pass through without any hooks.
                ret = NextSink.SyncProcessMessage(msg);
            }

            return ret;
        }

        public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
        {
            return null;
        }

        /// <summary>
        /// 当前 Sink 所连接的下一个 Sink，远程服务端代理建立中使用
        /// </summary>
        public IMessageSink NextSink { get; }

        /// <summary>
        /// 注册一个切面类解析器
        /// </summary>
        /// <param name="interceptor">切面类解析器</param>
        public static void RegisterInterceptor(IAopIntercept interceptor)
        {
            // The first interceptor registered under a name wins and later ones with the same
            // AspectName are ignored; a null name throws from the ConcurrentDictionary lookup.
            var aspectName = interceptor.AspectName;
            if (Interceptors.ContainsKey(aspectName)) return;
            Interceptors.Add(aspectName, interceptor);
        }

        /// <summary>
        /// 切面类解析器集合
        /// </summary>
        private static IDictionary<string, IAopIntercept> Interceptors { get; } =
            new ConcurrentDictionary<string, IAopIntercept>();

        /// <summary>
        /// 执行切面类的 Before 方法
        /// </summary>
        /// <param name="msg">执行的消息</param>
        /// <param name="interceptors">需要执行的切面类列表</param>
        private static void PreProcess(IMessage msg, List<IAopIntercept> interceptors)
        {
            // One definition is parsed and shared by every Before hook; Before is not guarded, so
            // if one throws, the remaining hooks and the call itself are skipped.
            var arguments = AopDefinition.Parse(msg);
            interceptors.ForEach(interceptor => { interceptor.Before(arguments); });
        }

        /// <summary>
        /// 执行切面类的 After 方法
        /// </summary>
        /// <param name="msg">执行的消息</param>
        /// <param name="interceptors">需要执行的切面类列表</param>
        private static void PostProcess(IMessage msg, List<IAopIntercept> interceptors)
        {
            // Parsed from the call message, not from ret, so After receives the request data
            // rather than the reply.
            var arguments = AopDefinition.Parse(msg);
            interceptors.ForEach(interceptor => { interceptor.After(arguments); });
        }

        private static void ProcessException(Exception exception, List<IAopIntercept> interceptors)
        {
            // Each interceptor is called even if an earlier one threw.
            interceptors.ForEach(interceptor =>
            {
                try
                {
                    interceptor.OnException(exception);
                }
                catch (Exception)
                {
                    // ignored
                }
            });
        }
    }
}
