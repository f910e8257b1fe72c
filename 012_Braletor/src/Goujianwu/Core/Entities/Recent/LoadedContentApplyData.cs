namespace Braletor.Goujianwu.Core.Entities.Recent
{
    using Domain;

    /// <summary>
    /// Represents a data container to apply RFA
    /// </summary>
    public class LoadedContentApplyData : ApplyData
    {
        #region Properties

        /// <summary>
        /// Null until set.
        /// </summary>
        public LoadedContentEntity Content { get; set; }

        #endregion
    }
}
