/*
 * Resolves endpoint templates by alias from a JSON map of alias to template, downloaded from a
 * static file. The constructor starts the download without waiting for it. Lookups made before it
 * completes, or after it fails or returns blank text, find no dictionary and get null. The
 * serializer and the static file service are created on first use.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Script.Serialization;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Services.Services
{
    public class RemoteEndpointTemplateService : LogObject, IEndpointTemplateService
    {
        public RemoteEndpointTemplateService()
        {
            RefreshEndPointsDictionary();
        }

        private IDictionary<string, string> EndPointsDictionary { get; set; }

        private async void RefreshEndPointsDictionary()
        {
            try
            {
                using (var client = new WebClient())
                {
                    var endpointCachedContent = await client.DownloadStringTaskAsync(
                        StaticFileService.GetStaticFile("/common/gjw_api_endpoints.json"));
                    // Blank content leaves EndPointsDictionary null, so every lookup keeps
                    // returning null.
                    if (!string.IsNullOrWhiteSpace(endpointCachedContent))
                    {
                        EndPointsDictionary =
                            JavaScriptSerializer.Deserialize<IDictionary<string, string>>(endpointCachedContent);
                    }
                }
            }
            catch (Exception e)
            {
                Error($"Fail to refresh endpoints dictionary from remote. {e}");
            }
        }

        public string GetEndpointTemplateByAlias(string alias)
        {
            // Covers both a dictionary that isn't loaded yet and an alias missing from it; either
            // way the result is null.
            if (!(EndPointsDictionary?.ContainsKey(alias) ?? false))
            {
                return null;
            }
            return EndPointsDictionary[alias];
        }

        private JavaScriptSerializer _javaScriptSerializer;

        private JavaScriptSerializer JavaScriptSerializer
            => _javaScriptSerializer ?? (_javaScriptSerializer = new JavaScriptSerializer());

        private IStaticFileService _staticFileService;

        private IStaticFileService StaticFileService
            => _staticFileService ?? (_staticFileService = Container.GetService<StaticFileService>());
    }
}
