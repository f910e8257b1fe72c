/*
 * Declares the shape of a content item as IModel plus location, status and classification. Ids for
 * category, source, parent, partition and space place it, and Versions lists integer versions.
 * Only some members are settable; the rest are read-only through this interface.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface IContent : IModel
    {
        EntityId CategoryId { get; }

        string ContentLocalPath { get; set; }

        EntityId ContentSourceId { get; }

        bool HasPrint { get; }

        bool IsParametric { get; }

        EntityId ParentContentId { get; set; }

        EntityId PartitionId { get; set; }

        EntityId SpaceId { get; set; }

        ProcessStatus Status { get; }

        IEnumerable<TagEntity> Tags { get; set; }

        string Thumbnail { get; set; }

        ContentType Type { get; }

        int[] Versions { get; }
    }
}
