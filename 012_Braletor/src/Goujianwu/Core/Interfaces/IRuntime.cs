/*
 * Declares string accessors for the app name, versions and several paths, plus copying a named
 * file into the runtime folder. ignoreOnFileNotFound defaults to false.
 */
namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IRuntime
    {
        string CopyFileToRuntimeFolder(string fileName, bool ignoreOnFileNotFound = false);

        string GetAppName();

        string GetAppVersion();

        string GetGoujianwuVersion();

        string GetInstallationPath();

        string GetLogPath();

        string GetRuntimePath();

        string GetManifestPath();
    }
}
