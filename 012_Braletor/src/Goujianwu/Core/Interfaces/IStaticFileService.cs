/*
 * Declares one method that takes a path string and returns a string.
 */
namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IStaticFileService
    {
        string GetStaticFile(string path);
    }
}
