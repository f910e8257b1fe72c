#region using

using Braletor.Goujianwu.Core.Interfaces.Model;
#endregion

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    /// <summary>
    /// Represents a data container to apply RFA
    /// </summary>
    public class ContentApplyData : ApplyData
    {
        #region Properties

        /// <summary>
        /// Gets or sets a <see cref="IContent"/> object
        /// </summary>
        public IContent Content { get; set; }

        #endregion
    }
}
