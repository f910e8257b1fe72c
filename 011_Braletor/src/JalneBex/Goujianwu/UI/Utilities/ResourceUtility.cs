/*
 * Loads XAML resource dictionaries by URI through Application.LoadComponent and caches each one in
 * a static map, so later calls for the same URI return the same instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;

namespace Braletor.JalneBex.Goujianwu.UI.Utilities
{
    internal static class ResourceUtility
    {
        private static readonly IDictionary<Uri, ResourceDictionary> ResourceDictionaries =
            new ConcurrentDictionary<Uri, ResourceDictionary>();

        internal static ResourceDictionary GetResourceDictionary(Uri uri)
        {
            if (!ResourceDictionaries.ContainsKey(uri))
            {
                // A failed load, or a component that is not a ResourceDictionary, returns null and
                // caches nothing, so the next call tries again.
                try
                {
                    var resourceDictionary = (ResourceDictionary)Application.LoadComponent(uri);
                    ResourceDictionaries.Add(uri, resourceDictionary);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return ResourceDictionaries[uri];
        }
    }
}
