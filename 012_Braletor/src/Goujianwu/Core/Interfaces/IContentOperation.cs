/*
 * One operation, run on either a single content or a sequence of contents, with each call giving a
 * ResultWrapper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IContentOperation
	{
		Task<ResultWrapper> Operate(IContent content);

		Task<ResultWrapper> Operate(IEnumerable<IContent> components);
	}
}
