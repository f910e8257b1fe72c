/*
 * Translates text between English and Chinese; the enum's extra names are aliases of ENG and CHS.
 */
using Braletor.Goujianwu.Tools.Basic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public enum Language { ENG, CHS, EN = ENG, English = ENG, ZH = CHS, Chinese = CHS }

    public interface ITranslator
    {
        Task<ResultWrapper<string>> Translate(string text, Language source, Language target);
    }
}
