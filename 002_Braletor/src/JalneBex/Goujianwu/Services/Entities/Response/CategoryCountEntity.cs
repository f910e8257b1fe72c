/*
 * One category's entry, read from "categoryId", "name" and "count"; only the id is nullable.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    [DataContract]
    public class CategoryCountEntity
    {
        [DataMember(Name = "categoryId")] public int? CategoryId { get; set; }
        [DataMember(Name = "count")] public int Count { get; set; }
        [DataMember(Name = "name")] public string Name { get; set; }
    }
}
