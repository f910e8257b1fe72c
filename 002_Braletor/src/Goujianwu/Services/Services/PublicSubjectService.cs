/*
 * Asks the business HTTP endpoint for the subject strings that match the filter in
 * ListSubjectOptions, and returns the array it gets.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Requests.V1.PublicContent;

namespace Braletor.Goujianwu.Services.Services
{
    internal class PublicSubjectService : HttpService, IPublicSubjectService
    {
        public PublicSubjectService() : base("business")
        {
        }

        public async Task<string[]> GetSubjects(ListSubjectOptions options)
        {
            try
            {
                // Platform is lower-cased; a null platform stays null instead of throwing.
                var d = new PublicContentSubjectsRequestData
                {
                    CategoryId = options.CategoryId,
                    IsParametric = options.IsParametric,
                    Platform = options.Platform?.ToLower(),
                    ShopId = options.ShopId,
                    Version = options.Version,
                    Keyword = options.Keyword
                };
                return await FetchAsync<string[]>(d);
            }
            catch (Exception e)
            {
                // Any failure is logged and turned into an empty array, so callers see the same
                // result as a search with no matches.
                Error(e);
                return new string[0];
            }
        }
    }
}
