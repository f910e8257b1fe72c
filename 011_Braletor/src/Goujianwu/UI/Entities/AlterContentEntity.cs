namespace Braletor.Goujianwu.UI.Entities
{
    using System.Collections.Generic;

    using Braletor.Goujianwu.Core.Entities.Domain;
    using Braletor.Goujianwu.Core.Interfaces.Model;
    using Braletor.Goujianwu.Tools.Basic;

    /// <summary>
    /// 资料修改实体
    /// </summary>
    internal class AlterContentEntity : IContent
    {
        /// <summary>
        /// 初始化 AlterContentEntity
        /// </summary>
        /// <param name="content">The content.</param>
        internal AlterContentEntity(IContent content)
        {
            this.Id = content.Id;
            this.Name = content.Name;
            this.CategoryId = content.CategoryId;
            this.ContentSourceId = content.ContentSourceId;
            this.ContentLocalPath = content.ContentLocalPath;
            this.HasPrint = content.HasPrint;
            this.IsParametric = content.IsParametric;
            this.ParentContentId = content.ParentContentId;
            this.PartitionId = content.PartitionId;
            this.SpaceId = content.SpaceId;
            this.Status = content.Status;
            // Tags and Versions share the source's references rather than being copied.
            this.Tags = content.Tags;
            this.Type = content.Type;
            // Thumbnail is not copied and starts as null.
            this.Versions = content.Versions;
        }

        /// <summary>
        /// 所在分类
        /// </summary>
        public EntityId CategoryId { get; set; }

        /// <summary>
        /// 内容存储路径(若存储在本地则为本地路径)
        /// </summary>
        public string ContentLocalPath { get; set; }

        /// <summary>
        /// 内容来源Id
        /// </summary>
        public EntityId ContentSourceId { get; }

        /// <summary>
        /// 内容是否有打印样式
        /// </summary>
        public bool HasPrint { get; }

        /// <summary>
        /// 内容Id
        /// </summary>
        public EntityId Id { get; }

        /// <summary>
        /// 内容是否有参数化类型定义
        /// </summary>
        public bool IsParametric { get; }

        /// <summary>
        /// 内容名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 父级内容
        /// </summary>
        public EntityId ParentContentId { get; set; }

        /// <summary>
        /// 所在分区
        /// </summary>
        public EntityId PartitionId { get; set; }

        /// <summary>
        /// 所在空间
        /// </summary>
        public EntityId SpaceId { get; set; }

        /// <summary>
        /// 内容状态
        /// </summary>
        public ProcessStatus Status { get; }

        /// <summary>
        /// 内容标签
        /// </summary>
        public IEnumerable<TagEntity> Tags { get; set; }

        /// <summary>
        /// 缩略图文件Id
        /// </summary>
        public string Thumbnail { get; set; }

        /// <summary>
        /// 内容类型
        /// </summary>
        public ContentType Type { get; }

        /// <summary>
        /// Revit版本
        /// </summary>
        public int[] Versions { get; }
    }
}
