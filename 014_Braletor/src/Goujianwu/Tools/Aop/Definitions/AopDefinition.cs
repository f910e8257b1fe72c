using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;

namespace Braletor.Goujianwu.Tools.Aop.Definitions
{
    /// <summary>
    /// AOP 切面类依赖数据的抽象基类
    /// </summary>
    public abstract class AopDefinition
    {
        /// <summary>
        /// 初始化 Name 属性
        /// </summary>
        /// <param name="name">依赖项的名字</param>
        protected AopDefinition(string name)
        {
            // Name is stored as given, including null.
            Name = name;
            // Each instance gets a new Id, so two definitions of the same call are never equal by
            // Id.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// 依赖项的名字
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Unique per instance; it does not identify the method or parameter described.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// 将提供的方法调用消息解析为 AOP 依赖项
        /// </summary>
        /// <param name="message">方法调用消息</param>
        /// <returns>解析后的 AOP 依赖项</returns>
        internal static AopDefinition Parse(IMessage message)
        {
            // Always returns null at present, so Before and After receive null.
            return null;
        }
    }

    /// <summary>
    /// 对于一个需要执行的方法的描述数据保存类，其中包含所有参数的描述和方法的返回值
    /// </summary>
    public class AopMethodDefinition : AopDefinition
    {
        /// <summary>
        /// 初始化一个需要执行的方法的描述数据
        /// </summary>
        /// <param name="methodName">方法名</param>
        /// <param name="parameters">所有参数的描述列表</param>
        /// <param name="returnParameter">方法返回值的参数描述对象</param>
        internal AopMethodDefinition(string methodName,
            IList<AopParameterDefinition> parameters,
            AopParameterDefinition returnParameter) : base(methodName)
        {
            // The list is kept by reference; changes made by the caller after construction are
            // visible here.
            Params = parameters;
            // May be null.
            Return = returnParameter;
        }

        /// <summary>
        /// 该方法涉及到的所有参数的描述列表
        /// </summary>
        public IList<AopParameterDefinition> Params { get; }

        /// <summary>
        /// 方法返回值的参数描述对象
        /// </summary>
        public AopParameterDefinition Return { get; }
    }

    /// <summary>
    /// 方法调用的参数/返回值的描述数据
    /// </summary>
    public class AopParameterDefinition : AopDefinition
    {
        /// <summary>
        /// 初始化一个方法调用的参数的参数或返回值的原始类型和实例
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">参数的原始类型</param>
        /// <param name="value">参数值</param>
        internal AopParameterDefinition(string name, Type type, object value) : base(name)
        {
            // The declared type is stored separately, so it is still known when value is null.
            ParamType = type;
            ParamValue = value;
        }

        /// <summary>
        /// 参数的原始类型
        /// </summary>
        public Type ParamType { get; }

        /// <summary>
        /// 参数值
        /// </summary>
        public object ParamValue { get; }
    }
}
