/*
 * Declares two settable strings, a path and a UI event name.
 */
namespace Braletor.RalreNix.Interfaces
{
    interface IAnalyzeSource
    {
        string Path { get; set; }
        string UIEvent { get; set; }
    }
}
