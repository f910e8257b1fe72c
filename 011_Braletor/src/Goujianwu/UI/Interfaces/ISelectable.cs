/*
 * Selection contract: settable IsSelected and CanSelect, a read-only IsNotSelected, and a
 * SelectionChanged event for observers.
 */
using System;

namespace Braletor.Goujianwu.UI.Interfaces
{
    internal interface ISelectable
    {
        #region Events

        event EventHandler SelectionChanged;

        #endregion

        #region Properties

        bool CanSelect { get; set; }

        bool IsNotSelected { get; }

        bool IsSelected { get; set; }

        #endregion
    }
}
