/*
 * Maps a selection mode to its Chinese display label. Any value other than Single or Multiple
 * throws ArgumentOutOfRangeException.
 */
using System;

namespace Braletor.Goujianwu.Revit.Enums
{
    public static class SelectionModeExtension
    {
        public static string AsString(this SelectionMode selectionMode)
        {
            switch (selectionMode)
            {
                case SelectionMode.Single:
                    return "点选";
                case SelectionMode.Multiple:
                    return "框选";
                // Also reached when an undefined integer is cast to SelectionMode.
                default:
                    throw new ArgumentOutOfRangeException(nameof(selectionMode), selectionMode, null);
            }
        }
    }
}
