/*
 * Keeps the auto-signin flag, user name, email, mobile, token and last user id through ConfigBase
 * at the users folder's records path. [DataContract] limits serialization to the [DataMember]
 * properties.
 */
using Braletor.JalneBex.Goujianwu.Core.Folders;
using Braletor.JalneBex.Goujianwu.Tools.Serialization;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Config
{
    [DataContract]
    public class UserRecordsConfig : ConfigBase
    {
        public UserRecordsConfig(string configFilePath) : base(configFilePath)
        {
        }

        public static UserRecordsConfig CreateOrRead(bool ignoreExistingFile = false)
        {
            UserRecordsConfig config = ConfigBase.CreateOrRead<UserRecordsConfig>(UsersFolder.Default.UserRecordsFilePath, ignoreExistingFile);
            return config;
        }

        /// <summary>
        /// Defaults for a fresh record: CreateTime is DateTime.MinValue in the "u" format,
        /// "0001-01-01 00:00:00Z", and AutoSignin is false; the strings stay null and LastUser
        /// stays 0.
        /// </summary>
        protected override void Initialize()
        {
            this.CreateTime = DateTime.MinValue.ToString("u");
            this.AutoSignin = false;
        }

        /// <summary>
        /// Setters are internal, so only this assembly can change the record.
        /// </summary>
        [DataMember]
        public bool AutoSignin { get; internal set; }

        [DataMember]
        public string CreateTime { get; internal set; }

        [DataMember]
        public string Email { get; internal set; }

        [DataMember]
        public long LastUser { get; internal set; }

        [DataMember]
        public string Mobile { get; internal set; }

        [DataMember]
        public string Token { get; internal set; }

        [DataMember]
        public string UserName { get; internal set; }
    }
}
