/*
 * A type supplies one comparable key through ProviderCompareKey; the interface is covariant in the
 * key type.
 */
using System;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface ICompareKeyProvider<out TKey> where TKey : IComparable
	{
		TKey ProviderCompareKey();
	}
}
