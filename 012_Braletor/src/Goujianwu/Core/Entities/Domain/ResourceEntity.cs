/*
 * Resource record that extends BaseEntity with category, source, partition, space and parent ids,
 * a local path, print and parametric flags, tags and a content type. It has three constructors: by
 * id, empty, and a copy constructor that hands the source to the base constructor and then copies
 * its own properties.
 */
using Braletor.Goujianwu.Tools.Basic;
using System;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    /// <summary>
    /// 资源
    /// </summary>
    public class ResourceEntity : BaseEntity
    {
        public ResourceEntity(EntityId id) : base(id)
        {
        }

        public ResourceEntity()
        {
        }

        /// <summary>
        /// Properties are copied one by one. Tags is assigned by reference, so both entities share
        /// one tag sequence, and changes to a mutable collection behind it show in both.
        /// </summary>
        public ResourceEntity(ResourceEntity entity):base(entity)
        {
            this.CategoryId = entity.CategoryId;
            this.ContentLocalPath = entity.ContentLocalPath;
            this.ContentSourceId = entity.ContentSourceId;
            this.HasPrint = entity.HasPrint;
            this.IsParametric = entity.IsParametric;
            this.PartitionId = entity.PartitionId;
            this.SpaceId = entity.SpaceId;
            this.ParentContentId = entity.ParentContentId;
            this.Tags = entity.Tags;
            this.Type = entity.Type;
        }
        public EntityId CategoryId { get; set; }

        public string ContentLocalPath { get; set; }

        public EntityId ContentSourceId { get; set; }

        public bool HasPrint { get; set; }

		public bool IsParametric { get; set; }

        public EntityId ParentContentId { get; set; }

        public EntityId PartitionId { get; set; }

        public EntityId SpaceId { get; set; }

        public string Status { get; set; }

        public IEnumerable<TagEntity> Tags { get; set; }

		public  ContentType Type { get; set; }
	}
}
