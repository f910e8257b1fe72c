/*
 * Maps each AccountType to a wire string, for example EnterpriseSub to ENT_SUB_ACCOUNT; aliases
 * share their target's value and so its string.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using System;

namespace Braletor.Goujianwu.Core.Entities.Domain
{
	public static class AccountTypeExtensions
	{
		public static string ToString(this AccountType accountType)
		{
			switch (accountType)
			{
				case AccountType.Invalid:
					return "INVALID";
				case AccountType.Personal:
					return "PERSONAL_ACCOUNT";
				case AccountType.EnterpriseMain:
					return "ENT_MAIN_ACCOUNT";
				case AccountType.EnterpriseSub:
					return "ENT_SUB_ACCOUNT";
				default:
					// Only numbers outside the four defined values reach here, for example a cast
					// of 7.
					throw new ArgumentOutOfRangeException(nameof(accountType), accountType, null);
			}
		}
	}
}
