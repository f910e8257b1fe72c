/*
 * String comparer for version numbers that delegates to a VersionComparer built with a per-part
 * rule.
 */
using Braletor.Goujianwu.Tools.Basic;
using System;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Core.Entities
{
	public class GoujianwuVersionComparer:IComparer<string>
	{
		public GoujianwuVersionComparer()
		{
			// The per-part delegate compares parts numerically up to index 3 and returns 0 from
			// index 4 on, so later parts never decide the order.
			VersionComparer = new VersionComparer(new VersionComparer.SingleVersionComparer((num1, num2, index) => index >= 4 ? 0 : num1.CompareTo(num2)), 4);
		}

		private VersionComparer VersionComparer { get; }

		public int Compare(string x, string y)
		{
			return this.VersionComparer.Compare(x, y);
		}
	}
}
