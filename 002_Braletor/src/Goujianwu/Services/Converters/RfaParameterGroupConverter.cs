/*
 * Maps parameter groups between the server response shape and the core entity in both directions.
 * Name and size are copied, and each contained parameter is converted by the parameter converter
 * resolved from the IoC container.
 */
using System.Linq;
using Braletor.Goujianwu.Core.Entities.Business.Detail;
using Braletor.Goujianwu.Services.Entities.Detail;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Services.Converters
{
    internal class RfaParameterGroupConverter : ContainerObject, IConverter<ResponseRfaParameterGroupEntity, RfaParameterGroupEntity>
    {
        /// <summary>
        /// Filled on the first read of RfaParameterConverter, so the container is not queried until
        /// a conversion runs.
        /// </summary>
        private IConverter<ResponseRfaParameterEntity, RfaParameterEntity> _rfaParameterConverter;

        private IConverter<ResponseRfaParameterEntity, RfaParameterEntity> RfaParameterConverter
        {
            get { return _rfaParameterConverter ?? (_rfaParameterConverter = Container.GetService<IConverter<ResponseRfaParameterEntity, RfaParameterEntity>>()); }
        }

        public RfaParameterGroupEntity Convert(ResponseRfaParameterGroupEntity source)
        {
            // Parameters becomes a new array with one converted element per source parameter, in
            // the same order; an empty source gives an empty array.
            return new RfaParameterGroupEntity
            {
                Name = source.Name,
                Size = source.Size,
                Parameters = source.Parameters.Select(
                    parameter => RfaParameterConverter.Convert(parameter)).ToArray()
            };
        }

        public ResponseRfaParameterGroupEntity ConvertBack(RfaParameterGroupEntity target)
        {
            // Mirror of Convert, applying the parameter converter's ConvertBack to each element.
            return new ResponseRfaParameterGroupEntity
            {
                Name = target.Name,
                Size = target.Size,
                Parameters = target.Parameters.Select(
                    parameter => RfaParameterConverter.ConvertBack(parameter)).ToArray()
            };
        }
    }
}
