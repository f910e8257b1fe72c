namespace Braletor.Goujianwu.Core.Entities.Authentication
{
	/// <summary>
	/// Whether a user is signed in.
	/// </summary>
	public enum UserStatus
	{
		LoggedIn,
		LoggedOut,

		/// <summary>
		/// Other names callers use for the same states.
		/// </summary>
		SignedIn = LoggedIn,
		OnLine = LoggedIn,
		SignedOut = LoggedOut,
		Offline = LoggedOut
	}
}
