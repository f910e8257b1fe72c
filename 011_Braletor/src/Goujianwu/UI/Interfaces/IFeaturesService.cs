/*
 * Asynchronous contract for recording feature visits, querying whether a feature has been visited,
 * and announcing changes by key.
 */
namespace Braletor.Goujianwu.UI.Interfaces
{
    using System;
    using System.Threading.Tasks;

    public interface IFeaturesService
    {
        event EventHandler<string> FeatureChanged;

        Task<bool> IsFeatureVisited(string key);

        Task<bool> IsFeatureVisited(string key, Func<int, bool> timesSelector);

        Task<bool> VisitFeature(string key);
    }
}
