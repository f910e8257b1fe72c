namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// 勾检务服务异常
    /// </summary>
    public abstract class GoujianwuServiceException : System.Exception
    {
        /// <summary>
        /// 异常代码
        /// </summary>
        public string Code { get; internal set; }

        /// <inheritdoc />
        /// <summary>
        /// 勾检务服务异常
        /// </summary>
        /// <param name="message">错误信息</param>
        protected GoujianwuServiceException(string message) : base(message)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// 将异常对象内容转换为字符串
        /// </summary>
        /// <returns>异常对象字符串</returns>
        public override string ToString()
        {
            // Code comes first on its own line. A null Code, possible for UnknownException, gives
            // an empty first line.
            return $"{Code}\n{base.ToString()}";
        }
    }
}
