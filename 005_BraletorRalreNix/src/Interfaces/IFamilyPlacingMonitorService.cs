/*
 * A disposable contract for watching family placement. It has start and end calls, a placing-mode
 * flag with a change event, and an event that carries each FamilySymbol being placed.
 */
using System;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.RalreNix.Interfaces
{
    internal interface IFamilyPlacingMonitorService : IDisposable
    {
        event EventHandler<FamilySymbol> FamilySymbolPlacingIntoDocument;
        event EventHandler<bool> IsInPlacingModeChanged;

        bool IsInPlacingMode { get; }

        void EndMonitor();
        void StartMonitor();
    }
}
