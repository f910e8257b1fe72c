/*
 * A search hit whose Source always reads "private"; all other fields come from the shared base.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;

    [DataContract]
    internal class ResponsePrivateSearchContentEntity : ResponseSearchContentEntity
    {
        public override string Source { get; } = "private";
    }
}
