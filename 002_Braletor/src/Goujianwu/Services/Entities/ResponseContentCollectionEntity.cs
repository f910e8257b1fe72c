/*
 * Wraps one page of content entries as a list that also carries a TotalCount through IPaging.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Collections.Generic;
    using JetBrains.Annotations;
    using Newtonsoft.Json;
    using Braletor.Goujianwu.Services.Interfaces;
    using Tools.Basic;

    internal class ResponseContentCollectionEntity : List<ResponseContentEntity>, IPaging
    {
        /// <summary>
        /// Parameterless constructor that Json.NET calls before it adds the entries from JSON.
        /// </summary>
        [JsonConstructor]
        internal ResponseContentCollectionEntity()
        {
        }

        internal ResponseContentCollectionEntity([NotNull] IEnumerable<ResponseContentEntity> contents)
            : base(contents)
        {
        }

        #region IPaging Members

        public int TotalCount { get; set; }

        #endregion
    }
}
