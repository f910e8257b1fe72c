namespace Braletor.Goujianwu.Services.Entities
{
    /// <summary>
    /// Holds the auth code and machine code together; both are needed to identify this client.
    /// </summary>
    internal class Credential
    {
        /// <summary>
        /// 授权的认证码
        /// </summary>
        internal string AuthCode { get; set; }

        /// <summary>
        /// 机器码
        /// </summary>
        internal string MachineCode { get; set; }
    }
}
