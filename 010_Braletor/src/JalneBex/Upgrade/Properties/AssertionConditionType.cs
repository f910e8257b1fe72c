/*
 * Declares one plain enumeration of assertion conditions and three flag enumerations whose named
 * members combine bit values.
 */
using System;

namespace Braletor.JalneBex.Upgrade.Properties
{
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3,
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines bits 1, 2 and 4, so Default equals 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1 << 0,
        Assign = 1 << 1,
        InstantiatedWithFixedConstructorSignature = 1 << 2,
        InstantiatedNoFixedConstructorSignature = 1 << 3,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1 << 0,
        Members = 1 << 1,
        WithMembers = Itself | Members
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1 << 0,
        ModifyExistingContent = 1 << 1,
        /// <summary>
        /// Includes the ModifyExistingContent bit, so UpdatedContent is 2 | 4 = 6.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 1 << 2
    }
}
