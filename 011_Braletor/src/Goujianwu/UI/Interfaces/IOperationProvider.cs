/*
 * Looks up a single OperationEntity by its string key.
 */
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Interfaces
{
	internal interface IOperationProvider
	{
		#region Methods

		OperationEntity GetOperationByKey(string key);

		#endregion
	}
}
