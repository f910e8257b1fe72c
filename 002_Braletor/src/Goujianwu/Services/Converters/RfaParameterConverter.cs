/*
 * Copies an Rfa parameter's Name, Value and IsParametric between transfer and domain form, one
 * property each way with no transformation. Neither method checks for null.
 */
using Braletor.Goujianwu.Core.Entities.Business.Detail;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Services.Entities.Detail;

namespace Braletor.Goujianwu.Services.Converters
{
    /// <summary>
    /// <see cref="ResponseRfaParameterEntity"/>及其派生对象与<see cref="RfaParameterEntity"/>之转换器。
    /// </summary>
    internal class RfaParameterConverter : IConverter<ResponseRfaParameterEntity, RfaParameterEntity>
    {
        public RfaParameterEntity Convert(ResponseRfaParameterEntity source)
        {
            // A null source throws here, since its properties are read directly.
            return new RfaParameterEntity
            {
                Name = source.Name,
                IsParametric = source.IsParametric,
                Value = source.Value
            };
        }

        public ResponseRfaParameterEntity ConvertBack(RfaParameterEntity target)
        {
            return new ResponseRfaParameterEntity
            {
                Name = target.Name,
                Value = target.Value,
                IsParametric = target.IsParametric
            };
        }
    }
}
