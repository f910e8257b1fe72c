namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// 服务器搜索关键字
    /// </summary>
    public class Keyword
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Keyword"/> class.
        /// </summary>
        /// <param name="value">关键字的值</param>
        public Keyword(string value)
        {
            // Raw text is kept as given, with no trimming.
            this.Value = value;
        }

        /// <summary>
        /// 关键字
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// 返回关键字
        /// </summary>
        /// <returns>
        /// 关键字
        /// </returns>
        public override string ToString()
        {
            // Lets a Keyword be shown or formatted as its plain text.
            return this.Value;
        }
    }
}
