namespace Braletor.JalneBex.Goujianwu.Services.Exceptions
{
    /// <inheritdoc />
    /// <summary>
    /// 请求参数异常
    /// </summary>
    [GoujianwuException("illegal.argument")]
    public class InvalidArgumentException : GoujianwuServiceException
    {
        /// <inheritdoc />
        /// <summary>
        /// 请求参数异常
        /// </summary>
        /// <param name="message">错误信息</param>
        internal InvalidArgumentException(string message) : base(message)
        {
            // Must equal the attribute code; the factory matches the attribute, not this property.
            Code = "illegal.argument";
        }
    }
}
