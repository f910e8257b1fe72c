/*
 * Translates English text to Chinese by looking it up in a key-value table read from a remote JSON
 * configuration. The first call downloads the file through the static file service, takes its
 * "login" object and caches its entries as strings; later calls reuse that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Attributes;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Services.Services.Translators
{
    /// <summary>
    /// TranslatorFactory reads this language pair to register the type.
    /// </summary>
    [Translator(Language.English,Language.Chinese)]
    public class En2ChsTranslator : LogObject, ITranslator
    {
        private IStaticFileService StaticFileService => Container.GetService<IStaticFileService>();

        /// <summary>
        /// Null until a download yields a "login" object; while it stays null, every call downloads
        /// again.
        /// </summary>
        private IDictionary<string, string> Translations { get; set; }

        public async Task<ResultWrapper<string>> Translate(string text, Language source, Language target)
        {
            try
            {
                if (Translations == null)
                {
                    using (var client = new WebClient{Encoding = Encoding.UTF8})
                    {
                        var content = await client.DownloadStringTaskAsync(StaticFileService.GetStaticFile("/common/revit_gjw_code_message_config.json"));

                        var serializer = new JavaScriptSerializer();

                        // Only a top-level object holding a "login" object is accepted; any other
                        // shape leaves the cache unset.
                        if (serializer.DeserializeObject(content) is IDictionary<string, object> wholeConfiguration && wholeConfiguration.TryGetValue("login", out object configuration) && configuration is IDictionary<string, object> loginConfiguration)
                        {
                            // Null values stay null; other values become their ToString text.
                            this.Translations = loginConfiguration.ToDictionary(kv => kv.Key, kv => kv.Value?.ToString());
                        }
                    }
                }
                
                if (Translations == null)
                {
                    return ResultWrapper.CreateByBoolean(false, text, "translations is null");
                }

                // An empty "login" object is still cached, so this failure repeats on later calls
                // without a new download.
                if (Translations.Count <= 0)
                {
                    return ResultWrapper.CreateByBoolean(false, text, "translations is empty");
                }

                // ToDictionary uses the default string comparer, so keys must match exactly and
                // case-sensitively; a miss returns failure with the original text as data.
                if (!Translations.TryGetValue(text, out string translatedResult))
                {
                    return ResultWrapper.CreateByBoolean(false, text, "fail to get value from translations");
                }

                return ResultWrapper<string>.CreateByBoolean(true, translatedResult);
            }
            catch (Exception e)
            {
                Error(e);
                // Download and parse errors are logged and reported as failure carrying the
                // original text.
                return ResultWrapper<string>.CreateByBoolean(false, text, e.Message);
            }
        }
    }
}
