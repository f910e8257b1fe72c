/*
 * Returns the OperationEntity list applicable to a list of untyped items.
 */
using System.Collections.Generic;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IOperationService
    {
        List<OperationEntity> GetOperations(List<object> items);
    }
}
