/*
 * Converts a page of content transfer objects to ContentCollectionEntity and back. Each item is
 * delegated to the IConverter<ResponseContentEntity, IContent> that the container supplies, and
 * TotalCount is carried across unchanged. Null in gives null out.
 */
using System.Linq;

using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Services.Entities;

namespace Braletor.Goujianwu.Services.Converters
{
    /// <summary>
    /// <see cref="ContentCollectionEntity"/>及其派生对象与网络传输对象之转换器。
    /// </summary>
    internal class ContentsConverter : ContainerObject, IConverter<ResponseContentCollectionEntity, ContentCollectionEntity>
    {
        private IConverter<ResponseContentEntity, IContent> contentConverter;
        /// <summary>
        /// 取得一个域内容转换器。
        /// </summary>
        private IConverter<ResponseContentEntity, IContent> ContentConverter
        {
            get
            {
                // Looked up on first use and kept for the life of this converter.
                return contentConverter ??
                    (contentConverter = Container.GetService<IConverter<ResponseContentEntity, IContent>>());
            }
        }
        public ContentCollectionEntity Convert(ResponseContentCollectionEntity source)
        {
            if (source == null)
                return null;
            // Select is deferred: the converter is resolved now, but each item is converted only
            // when the collection enumerates the sequence. TotalCount is passed as given, not
            // counted from the items.
            return new ContentCollectionEntity(source.Select(ContentConverter.Convert), source.TotalCount);
        }

        public ResponseContentCollectionEntity ConvertBack(ContentCollectionEntity target)
        {
            if (target == null)
                return null;
            return new ResponseContentCollectionEntity(target.Select(ContentConverter.ConvertBack)) { TotalCount = target.TotalCount };
        }
    }
}
