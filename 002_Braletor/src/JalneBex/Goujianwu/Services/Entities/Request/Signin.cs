/*
 * Login request body. Construction fills MachineEntity from a native call, and the caller supplies
 * the login name, password and destination. RememberMe is preset to on.
 */
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Request
{
    /// <summary>
    ///     登录请求实体
    /// </summary>
    [DataContract]
    public class Signin
    {
        private static ILog Logger { get; } = LogManager.Manager.GetLogger<Signin>();

        /// <summary>
        ///     是否记住密码
        /// </summary>
        [DataMember(Name = "rememberMe")]
        public string RememberMe { get; set; } = "on";

        /// <inheritdoc />
        /// <summary>
        ///     初始化Signin对象
        /// </summary>
        public Signin()
        {
            try
            {
                // Gives the native call a 2048-character buffer to write into. MachineEntity
                // becomes whatever the buffer holds afterwards.
                var ptr = new StringBuilder(2048);
                getMachineCode(ptr);

                MachineEntity = ptr.ToString();
            }
            catch (Exception e)
            {
                // Any failure, such as the native library not loading, leaves MachineEntity empty
                // and is logged, so a failing native call does not stop construction.
                MachineEntity = "";
                Logger.Error(e.ToString());
            }
        }

        /// <summary>
        ///     跳转地址
        /// </summary>
        [DataMember(Name = "dest")]
        public string Destination { get; set; }

        /// <summary>
        ///     机器信息
        /// </summary>
        [DataMember(Name = "confidential")]
        public string MachineEntity { get; set; }

        /// <summary>
        ///     登录名
        /// </summary>
        [DataMember(Name = "loginname")]
        public string LoginName { get; set; }

        /// <summary>
        ///     密码
        /// </summary>
        [DataMember(Name = "password")]
        public string Password { get; set; }

        /// <summary>
        ///     获取机器码
        /// </summary>
        /// <param name="s">输出机器字符串</param>
        [DllImport("GoujianwuMC.dll")]
        private static extern void getMachineCode(StringBuilder s);
    }
}
