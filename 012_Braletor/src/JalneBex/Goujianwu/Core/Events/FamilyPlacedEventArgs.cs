/*
 * Passes one FamilyPlaceData to event handlers, set at construction and read-only outside the
 * class.
 */
using System;

using Braletor.JalneBex.Goujianwu.Core.Entities.Revit;

namespace Braletor.JalneBex.Goujianwu.Core.Events
{
    public class FamilyPlacedEventArgs : EventArgs
    {
        public FamilyPlaceData Data { get; private set; }

        public FamilyPlacedEventArgs(FamilyPlaceData data)
        {
            // Stored without a null check.
            this.Data = data;
        }
    }
}
