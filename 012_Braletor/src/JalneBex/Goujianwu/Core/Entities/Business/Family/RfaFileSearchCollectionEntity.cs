/*
 * Search result page that adds category trees to an RfaFileCollectionEntity; the inherited Equals
 * does not compare CategoryTrees.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {

    [DataContract]
    [JsonObject]
    public class RfaFileSearchCollectionEntity : RfaFileCollectionEntity {
        [DataMember(Name = "categoryTrees")]
        [JsonProperty(PropertyName = "categoryTrees")]
        public List<CategoryEntity> CategoryTrees { get; set; }
    }
    }
