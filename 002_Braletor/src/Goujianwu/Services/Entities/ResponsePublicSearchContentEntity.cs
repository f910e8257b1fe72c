/*
 * Same as the private variant, except that Source always reads "public".
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;

    [DataContract]
    internal class ResponsePublicSearchContentEntity : ResponseSearchContentEntity
    {
        public override string Source { get; } = "public";
    }
}
