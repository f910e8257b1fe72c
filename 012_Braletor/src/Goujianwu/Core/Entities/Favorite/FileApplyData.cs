/*
 * Apply data for a favorite file, adding the original file path.
 */
namespace Braletor.Goujianwu.Core.Entities.Favorite
{
    using Domain;

    public class FileApplyData : ApplyData
    {
        public string OriginalFilePath { get; set; }
    }
}
