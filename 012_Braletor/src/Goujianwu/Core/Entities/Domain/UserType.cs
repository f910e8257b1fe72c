namespace Braletor.Goujianwu.Core.Entities.Domain
{
	/// <summary>
	/// Whether an account is registered or virtual.
	/// </summary>
	public enum UserType
	{
		RegisteredUser,
		VirtualUser
	}
}
