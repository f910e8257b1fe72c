namespace Braletor.Goujianwu.Tools.Serialization
{
    /// <summary>
    /// JSON 序列化类型；都使用 Newtonsoft 库，[DataMember]/[JsonProperty] 指定的名称始终优先
    /// </summary>
    public enum JsonSerializeType
    {
        /// <summary>
        /// 未指定名称的属性写为 camelCase，字典的键保持原样
        /// </summary>
        Default,
        /// <summary>
        /// 未指定名称的属性按 C# 中的名称（PascalCase）写出，即 Newtonsoft 库的默认设置
        /// </summary>
        Pascal,
        Newtonsoft = Pascal,
        NewtonsoftJson = Pascal
    }
}
