/*
 * Brand model: code, count, logo, the owning shop's code and an optional shop type.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces.Model
{
	public interface IBrand: IModel
	{
		string Code { get; }

		int Count { get; }

		string Logo { get; }

		string ShopCode { get; }

		ShopType? ShopType { get; }
	}
}
