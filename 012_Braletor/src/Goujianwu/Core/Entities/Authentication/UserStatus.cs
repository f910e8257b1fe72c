namespace Braletor.Goujianwu.Core.Entities.Authentication
{
	/// <summary>
	/// Whether a user is signed in.
	/// </summary>
	public enum UserStatus
	{
		LoggedIn,
		LoggedOut
	}
}
