/*
 * Casts between the short content-type code and the ContentType enum with no lookup table.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.Goujianwu.Services.Converters
{
    /// <summary>
    /// 族类型和族内容类型之转换。
    /// </summary>
    internal class ContentTypeConverter:IConverter<short,ContentType>
    {
        public ContentType Convert(short target)
        {
            return (ContentType)target;
        }

        public short ConvertBack(ContentType source)
        {
            // The value passes through byte, so the returned short lies in 0 to 255.
            return (byte)source;
        }
    }
}
