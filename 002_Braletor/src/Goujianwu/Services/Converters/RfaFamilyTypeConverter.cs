/*
 * Maps an Rfa family type between transfer and domain form. It copies Name and converts every
 * parameter group through the group converter, which is resolved from the container on first use.
 */
using System.Linq;
using Braletor.Goujianwu.Core.Entities.Business.Detail;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Services.Entities.Detail;

namespace Braletor.Goujianwu.Services.Converters
{
    /// <summary>
    /// <see cref="ResponseRfaFamilyTypeEntity"/>及其派生对象与<see cref="RfaFamilyTypeEntity"/>之转换器。
    /// </summary>
    internal class RfaFamilyTypeConverter : ContainerObject, IConverter<ResponseRfaFamilyTypeEntity, RfaFamilyTypeEntity>
    {
        private IConverter<ResponseRfaParameterGroupEntity, RfaParameterGroupEntity> rfaParameterGroupConverter;
        private IConverter<ResponseRfaParameterGroupEntity, RfaParameterGroupEntity> RfaParameterGroupConverter
        {
            get
            {
                // Cached once resolved, so later conversions by this instance reuse the same
                // converter.
                return rfaParameterGroupConverter ??
                    (rfaParameterGroupConverter = Container.GetService<IConverter<ResponseRfaParameterGroupEntity, RfaParameterGroupEntity>>());
            }
        }
        public RfaFamilyTypeEntity Convert(ResponseRfaFamilyTypeEntity source)
        {
            // ToArray runs every group conversion now and keeps their order. A null source or null
            // ParameterGroups throws rather than returning null.
            return new RfaFamilyTypeEntity
            {
                Name = source.Name,
                ParameterGroups = source.ParameterGroups.Select(RfaParameterGroupConverter.Convert).ToArray()
            };
        }

        public ResponseRfaFamilyTypeEntity ConvertBack(RfaFamilyTypeEntity target)
        {
            // The reverse path does the same eager per-group conversion, using the same
            // converter's ConvertBack.
            return new ResponseRfaFamilyTypeEntity
            {
                Name = target.Name,
                ParameterGroups = target.ParameterGroups.Select(RfaParameterGroupConverter.ConvertBack).ToArray()
            };
        }
    }
}
