/*
 * Maps content process status between the transfer object and ContentProcessEntity, keyed by
 * content id. Neither direction checks for null, so callers must pass a non-null object.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Services.Entities;

namespace Braletor.Goujianwu.Services.Converters
{
    /// <summary>
    /// <see cref="ContentProcessEntity"/>与网络传输对象之转换器。
    /// </summary>
    internal class ContentProcessConverter : IConverter<ResponseContentProcessEntity, ContentProcessEntity>
    {
        public ContentProcessEntity Convert(ResponseContentProcessEntity source)
        {
            var process = new ContentProcessEntity(new Tools.Basic.EntityId(source.ContentId))
            {
                Status = (ProcessStatus)source.Status
            };
            return process;
        }

        public ResponseContentProcessEntity ConvertBack(ContentProcessEntity target)
        {
            // Status is narrowed to sbyte, so it fits the transfer field only for enum values
            // between -128 and 127.
            var process = new ResponseContentProcessEntity
            {
                ContentId = target.Id.AsInt64(),
                Status = (sbyte)target.Status
            };
            return process;
        }
    }
}
