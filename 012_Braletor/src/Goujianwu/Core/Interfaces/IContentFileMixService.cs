/*
 * Mixes or unmixes a content file, each reporting success as a bool.
 */
namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IContentFileMixService
    {
        bool Mix(string mixedFilePath);

        bool UnMix(string mixedFilePath, string unMixedFilePath);
	}
}
