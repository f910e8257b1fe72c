namespace Braletor.JalneBex.Goujianwu.Tools.Serialization
{
    /// <summary>
    /// JSON 序列化类型
    /// </summary>
    public enum JsonSerializeType
    {
        /// <summary>
        /// 使用 Newtonsoft 库提供的序列化进行序列化，该种序列化类型不添加换行和空格
        /// </summary>
        NewtonsoftUglify,
        /// <summary>
        /// 使用 Newtonsoft 库提供的序列化进行序列化，该种序列化类型对 JSON 字符串进行了格式化
        /// （添加了空格和换行符），方便阅读，生成的 JSON 字符串字符数通常比不格式化的 JSON 字符串大
        /// </summary>
        NewtonsoftFormatted,
        /// <summary>
        /// 使用 Goujianwu.Tools.DataContractJsonSerializer 进行序列化，该类内部包含了 System 命名空间下的 {Data/Json}ContractSerializer
        /// 会根据序列化过程中的出现的问题对类型进行动态适配，序列化结果不保证每次都相同
        /// </summary>
        DataContractSupported
    }
}
