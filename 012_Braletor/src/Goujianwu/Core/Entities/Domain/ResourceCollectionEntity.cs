/*
 * IContent collection over BaseCollectionEntity. Each constructor materializes its input with
 * ToList, which throws on null, and the second also passes a total count.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class ResourceCollectionEntity : BaseCollectionEntity<IContent>
    {
        public ResourceCollectionEntity(IEnumerable<IContent> contents) : base(contents.ToList())
        {
        }

        public ResourceCollectionEntity(IEnumerable<IContent> list, int totalCount) : base(list.ToList(), totalCount)
        {
        }
    }
}
