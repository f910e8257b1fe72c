/*
 * Category counts from a response: a per-category list under "categoryCounts" and an overall
 * "total".
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    [DataContract]
    public class CategoryCountCollectionEntity
    {
        [DataMember(Name = "categoryCounts")] public List<CategoryCountEntity> CategoryCounts { get; set; }
        [DataMember(Name = "total")] public int Total { get; set; }
    }
}
