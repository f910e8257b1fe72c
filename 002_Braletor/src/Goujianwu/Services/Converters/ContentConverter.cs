/*
 * Turns content transfer objects into ContentEntity and back, resolving the short-to-ContentType
 * converter from the container on first use. The IContent interface path does no mapping: it
 * returns the response object itself and casts back with as.
 */
using System;

using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Services.Entities;

namespace Braletor.Goujianwu.Services.Converters
{
    /// <summary>
    /// <see cref="IContent"/>及其派生对象与网络传输对象之转换器。
    /// </summary>
    internal class ContentConverter : ContainerObject, IConverter<ResponseContentEntity, ContentEntity>, IConverter<ResponseContentEntity, IContent>
    {
        private IConverter<short, ContentType> contentTypeConverter;
        /// <summary>
        /// 取得一个内容类型转换器。
        /// </summary>
        protected IConverter<short, ContentType> ContentTypeConverter
        {
            get
            {
                // Resolved from Container only while the field is null, then cached for the life
                // of this instance.
                return contentTypeConverter ??
                    (contentTypeConverter = Container.GetService<IConverter<short, ContentType>>());
            }
        }
        /// <summary>
        /// Virtual so subclasses can change the mapping; a null input yields null.
        /// </summary>
        public virtual ContentEntity Convert(ResponseContentEntity target)
        {
            if (target == null)
                return null;
            // A missing ParentId becomes EntityId.InvalidEntityId. A ParametricSize of null or 0
            // gives IsParametric false, while 3 gives true. A null Status becomes ProcessStatus
            // -1.
            var content = new ContentEntity(new EntityId(target.Id))
            {
                Name = target.Name,
                CategoryId = new EntityId(target.CategoryId),
                ContentSourceId = new EntityId(target.RfaId),
                ParentContentId = !target.ParentId.HasValue ? EntityId.InvalidEntityId : new EntityId(target.ParentId),
                IsParametric = target.ParametricSize.GetValueOrDefault() > 0,
                Type = ContentTypeConverter.Convert(target.Type),
                Status = (ProcessStatus)(target.Status.HasValue ? target.Status.Value : -1)
            };
            return content;
        }

        public virtual ResponseContentEntity ConvertBack(ContentEntity source)
        {
            if (null == source)
                return null;
            // Type goes through the same lazily resolved converter as in Convert, and Status is
            // written as the enum's integer value.
            return new ResponseContentEntity
            {
                Id = source.Id.AsInt64(),
                CategoryId = source.CategoryId.AsInt32(),
                RfaId = source.ContentSourceId.AsInt64(),
                Name = source.Name,
                ParentId = source.ParentContentId.AsInt64(),
                Type = ContentTypeConverter.ConvertBack(source.Type),
                Status = (int)source.Status
            };
        }

        IContent IConverter<ResponseContentEntity, IContent>.Convert(ResponseContentEntity source)
        {
            return source;
        }

        /// <summary>
        /// Null when target is any other IContent implementation.
        /// </summary>
        public ResponseContentEntity ConvertBack(IContent target)
        {
            return target as ResponseContentEntity;
        }
    }
}
