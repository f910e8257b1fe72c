/*
 * Describes selectable items: a settable selection flag, a derived IsNotSelected, and a
 * SelectionChanged event.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.UI.Interfaces
{
    internal interface ISelectable
    {
        bool CanSelect { get; set; }

        bool IsNotSelected { get; }

        bool IsSelected { get; set; }

        event EventHandler SelectionChanged;
    }
}
