/*
 * Flags choosing whether implicit use covers the symbol, its members, or both.
 */
using System;

namespace Braletor.Goujianwu.UI.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// This is 1 | 2 = 3.
        /// </summary>
        WithMembers = Itself | Members
    }
}
