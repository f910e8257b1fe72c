/*
 * Lazily loads global metadata. It prefers a download from the configured resource address and
 * falls back to a local meta.json copy in the runtime folder. A successful non-blank download is
 * deserialized with the DataContract JSON serializer, kept in a static field, and written to the
 * cache file on a background task so later runs can read it without the network.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Misc;
using Braletor.JalneBex.Goujianwu.Core.Properties;
using Braletor.JalneBex.Goujianwu.Tools.Serialization;
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;

namespace Braletor.JalneBex.Goujianwu.Core.Config
{
    [DataContract]
    public class GlobalMeta
    {
        private static GlobalMeta _meta;
        private static string _metaCachePath;

        [DataMember(Name="address")]
        public string Address { get; set; }

        [DataMember(Name="email")]
        public string Email { get; set; }

        [DataMember(Name="fax")]
        public string Fax { get; set; }

        [DataMember(Name="gdp")]
        public string Gdp { get; set; }

        [DataMember(Name="gdpUrl")]
        public string GdpUrl { get; set; }

        [DataMember(Name="homePage")]
        public string HomePage { get; set; }

        [DataMember(Name="phone")]
        public string Phone { get; set; }

        [DataMember(Name="qqGroup")]
        public string QQGroup { get; set; }

        [DataMember(Name="qqLink")]
        public string QQLink { get; set; }

        [DataMember(Name="uploadRegulations")]
        public Braletor.JalneBex.Goujianwu.Core.Entities.Misc.Text[] UploadRegulations { get; set; }

        /// <summary>
        /// Built once as RuntimeFolder + "/meta.json" and reused on every later access.
        /// </summary>
        private static string MetaCachePath
        {
            get
            {
                string str;
                string metaCachePath = _metaCachePath;
                if (metaCachePath != null)
                {
                    str = metaCachePath;
                }
                else
                {
                    str = _metaCachePath = GoujianwuRuntime.CurrentRuntime.RuntimeFolder + "/meta.json";
                }
                return str;
            }
        }

        public static GlobalMeta Meta
        {
            get
            {
                // Only a non-null result is cached, so after a failed or blank load every access
                // tries the download again.
                if (_meta != null)
                {
                    return _meta;
                }
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        string s = Encoding.UTF8.GetString(client.DownloadData(Resources.MetaPath));
                        // A blank response leaves _meta null and skips the cache fallback, because
                        // no exception is raised.
                        if (!string.IsNullOrWhiteSpace(s))
                        {
                            _meta = JsonSerializer.GetSerializer(JsonSerializeType.DataContract).Deserialize<GlobalMeta>(s);
                            // The file write runs after _meta is set, and its exceptions are not
                            // observed here.
                            Task.Factory.StartNew(() => File.WriteAllText(MetaCachePath, s));
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure in the download or in parsing lands here. If reading or parsing
                    // meta.json also fails, that error is swallowed and null is returned.
                    try
                    {
                        _meta = JsonSerializer.GetSerializer(JsonSerializeType.DataContract).Deserialize<GlobalMeta>(File.ReadAllText(MetaCachePath));
                    }
                    catch (Exception)
                    {
                    }
                }
                return _meta;
            }
        }
    }
}
