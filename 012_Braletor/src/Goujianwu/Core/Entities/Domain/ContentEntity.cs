#region using

using System.Collections.Generic;
using Braletor.Goujianwu.Tools.Basic;

#endregion

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    /// <summary>
    /// Base content model; its identity comes from BaseEntity.
    /// </summary>
    public class ContentEntity : BaseEntity
    {
        #region Constructor

        public ContentEntity(EntityId id) : base(id)
        {
        }

        public ContentEntity()
        {
        }

        /// <summary>
        /// Copies base data, category, local path, source id, the flags, partition, space, parent
        /// id, tags and type. Tags is assigned by reference, so both entities share one sequence.
        /// Status keeps its default value.
        /// </summary>
        public ContentEntity(ContentEntity entity) : base(entity)
        {
            CategoryId = entity.CategoryId;
            ContentLocalPath = entity.ContentLocalPath;
            ContentSourceId = entity.ContentSourceId;
            HasPrint = entity.HasPrint;
            IsParametric = entity.IsParametric;
            PartitionId = entity.PartitionId;
            SpaceId = entity.SpaceId;
            ParentContentId = entity.ParentContentId;
            Tags = entity.Tags;
            Type = entity.Type;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the category id
        /// </summary>
        /// <value>The category id.</value>
        public EntityId CategoryId { get; set; }

        /// <summary>
        /// Gets or sets the content local path
        /// </summary>
        /// <value>The content local path.</value>
        public string ContentLocalPath { get; set; }

        /// <summary>
        /// Gets or sets the content source identifier
        /// </summary>
        /// <value>The content source identifier.</value>
        public EntityId ContentSourceId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has print
        /// </summary>
        /// <value><c>true</c> if this instance has print; otherwise, <c>false</c>.</value>
        public bool HasPrint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is parametric
        /// </summary>
        /// <value><c>true</c> if this instance is parametric; otherwise, <c>false</c>.</value>
        public bool IsParametric { get; set; }

        /// <summary>
        /// Gets or sets the parent content id
        /// </summary>
        /// <value>The parent content id.</value>
        public EntityId ParentContentId { get; set; }
        /// <summary>
        /// Gets or sets the partition identifier
        /// </summary>
        /// <value>The partition identifier.</value>
        public EntityId PartitionId { get; set; }

        /// <summary>
        /// Gets or sets the space identifier
        /// </summary>
        /// <value>The space identifier.</value>
        public EntityId SpaceId { get; set; }

        /// <summary>
        /// Gets or sets the status
        /// </summary>
        /// <value>The status.</value>
        public ProcessStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the tags
        /// </summary>
        /// <value>The tags.</value>
        public IEnumerable<TagEntity> Tags { get; set; }

        public ContentType Type { get; set; }

        #endregion
    }
}
