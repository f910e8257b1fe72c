/*
 * Sign-in record of the last user: name, email, mobile, token, user id and the auto sign-in
 * choice. It is kept as a ConfigBase JSON file at the users folder's user records path. A fresh
 * record has auto sign-in off and CreateTime set to DateTime.MinValue in the universal sortable
 * "u" pattern.
 */
using System;
using System.Runtime.Serialization;
using Braletor.Goujianwu.Core.Folders;

namespace Braletor.Goujianwu.Core.Config
{
	[DataContract]
	public class UserRecordsConfig : ConfigBase
	{
		public UserRecordsConfig(string configFilePath) : base(configFilePath) { }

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

		public static UserRecordsConfig CreateOrRead(bool ignoreExistingFile = false) =>
			CreateOrRead<UserRecordsConfig>(UsersFolder.Default.UserRecordsFilePath, ignoreExistingFile);

		protected override void Initialize()
		{
			CreateTime = DateTime.MinValue.ToString("u");
			AutoSignin = false;
		}
	}
}
