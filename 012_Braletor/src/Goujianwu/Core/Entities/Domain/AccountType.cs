namespace Braletor.Goujianwu.Core.Entities.Domain
{
	/// <summary>
	/// The numeric values are fixed; Invalid is -1 so that 0 stays Personal.
	/// </summary>
	public enum AccountType
	{
		Invalid = -1,
		Personal = 0,
		EnterpriseMain = 1,
		EnterpriseSub = 2
	}
}
