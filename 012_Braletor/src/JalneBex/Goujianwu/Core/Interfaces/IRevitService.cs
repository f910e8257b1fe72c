/*
 * Revit-side contract to place a family with a completion callback or drop one, raising
 * FamilyPlaced and FamilyDropped events.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Revit;
using Braletor.JalneBex.Goujianwu.Core.Events;
using System;

namespace Braletor.JalneBex.Goujianwu.Core.Interfaces
{
    public interface IRevitService : IService
    {
        void DropFamily(object obj, bool flag);
        void PlaceFamily(FamilyPlaceData data, Action<FamilyPlaceData> callback);

        event EventHandler<FamilyDroppedEventArgs> FamilyDropped;

        event EventHandler<FamilyPlacedEventArgs> FamilyPlaced;
    }
}
