namespace Braletor.Goujianwu.Core.Entities.Revit
{
    using System;

    /// <summary>
    /// Family drag drop data
    /// </summary>
    public class FamilyDropData
    {
        /// <summary>
        /// Gets or sets the call back
        /// </summary>
        public Action<long?> Callback { get; set; }

        /// <summary>
        /// Gets or sets the item
        /// </summary>
        public object Item { get; set; }
    }
}
