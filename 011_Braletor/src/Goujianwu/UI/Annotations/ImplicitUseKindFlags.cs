/*
 * Flags saying how a member or type is used implicitly, which the names suggest is by reflection.
 */
using System;

namespace Braletor.Goujianwu.UI.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// This combines 1 | 2 | 4 = 7 and leaves out InstantiatedNoFixedConstructorSignature (8).
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }
}
