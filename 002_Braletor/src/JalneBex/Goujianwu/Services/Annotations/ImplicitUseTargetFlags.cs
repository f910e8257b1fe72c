using System;

namespace Braletor.JalneBex.Goujianwu.Services.Annotations
{
    /// <summary>
    /// <seealso cref="ImplicitUseKindFlags"/>
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is the same as Itself.
        /// </summary>
        Default = Itself,
        Itself = 1,
        /// <summary>Members of entity marked with attribute are considered used.</summary>
        Members = 2,
        /// <summary> Entity marked with attribute and all its members considered used.</summary>
        WithMembers = Itself | Members
    }
}
