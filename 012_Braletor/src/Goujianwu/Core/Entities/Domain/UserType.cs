namespace Braletor.Goujianwu.Core.Entities.Domain
{
	/// <summary>
	/// Whether an account is registered or virtual.
	/// </summary>
	public enum UserType
	{
		RegisteredUser,
		VirtualUser,

		/// <summary>
		/// Other names callers use: the registered (signed-in) user and the virtual one. Visitor is the
		/// type the sign-in rule (Galrovio.UI.Extensions.UserServiceExtensions.EnsureLoggedIn) lets pass.
		/// </summary>
		Group = RegisteredUser,
		Guest = RegisteredUser,
		User = RegisteredUser,
		LoggedIn = RegisteredUser,
		Personal = RegisteredUser,
		LimeClick = RegisteredUser,
		Visitor = RegisteredUser,
		Individual = VirtualUser
	}
}
