/*
 * Carries sign-in credentials, user name and password, plus a virtual user id.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Entities
{
	public class SignInEntity
	{
		public string Password { get; set; }

		public string UserName { get; set; }

		public EntityId VirtualUserId { get; set; }
	}
}
