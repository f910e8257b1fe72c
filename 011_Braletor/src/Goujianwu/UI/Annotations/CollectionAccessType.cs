/*
 * Flag values that describe how code reads or modifies a collection.
 */
using System;

namespace Braletor.Goujianwu.UI.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// This equals 2 | 4 = 6, so it also carries the ModifyExistingContent bit.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
