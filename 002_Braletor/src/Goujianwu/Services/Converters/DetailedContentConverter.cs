/*
 * Builds detailed content from its transfer form in two steps. It first converts the shared
 * content fields with the container's ResponseContentEntity-to-ContentEntity converter, then
 * layers the detail fields on top, and ConvertBack mirrors this. The IDetailedContent path returns
 * the response object itself and casts back with as.
 */
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Services.Entities;

namespace Braletor.Goujianwu.Services.Converters
{
    internal class DetailedContentConverter : ContainerObject, IConverter<ResponseDetailedContentEntity, DetailedContentEntity>, IConverter<ResponseDetailedContentEntity, IDetailedContent>
    {
        private IConverter<ResponseContentEntity, ContentEntity> contentConverter;
        private IConverter<ResponseContentEntity, ContentEntity> ContentConverter
        {
            get
            {
                return contentConverter ??
                    (contentConverter = Container.GetService<IConverter<ResponseContentEntity, ContentEntity>>());
            }
        }
        public DetailedContentEntity Convert(ResponseDetailedContentEntity source)
        {
            if (source == null)
                return null;
            // The response object goes in as a ResponseContentEntity, and the ContentEntity that
            // comes out seeds the DetailedContentEntity constructor. ParametricParameters and
            // FamilyTypes are assigned as-is with no converter, and Owner becomes Author.
            var content = new DetailedContentEntity(ContentConverter.Convert(source))
            {
                ParametricParameters = source.ParametricParameters,
                FamilyTypes = source.FamilyTypes,
                Author = source.Owner
            };
            return content;
        }

        public ResponseDetailedContentEntity ConvertBack(DetailedContentEntity target)
        {
            if (null == target)
                return null;
            // Same order in reverse: base fields first through ConvertBack, then the detail
            // fields, with Author written back as Owner.
            return new ResponseDetailedContentEntity(ContentConverter.ConvertBack(target))
            {
                ParametricParameters = target.ParametricParameters,
                FamilyTypes = target.FamilyTypes,
                Owner = target.Author
            };
        }

        IDetailedContent IConverter<ResponseDetailedContentEntity, IDetailedContent>.Convert(ResponseDetailedContentEntity source)
        {
            return source;
        }

        public ResponseDetailedContentEntity ConvertBack(IDetailedContent target)
        {
            return target as ResponseDetailedContentEntity;
        }
    }
}
