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
		EnterpriseSub = 2,

		/// <summary>
		/// Other names callers use for the enterprise main and sub accounts.
		/// </summary>
		Enterprise = EnterpriseMain,
		EnterpriseAccount = EnterpriseMain,
		ENTERPRISE = EnterpriseMain,
		Employee = EnterpriseSub,
		SubOrganization = EnterpriseSub,
		EnterpriseSubAccount = EnterpriseSub,
		ENTERPRISE_SUB = EnterpriseSub
	}
}
