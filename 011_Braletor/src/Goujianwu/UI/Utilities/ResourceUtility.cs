/*
 * Loads resource dictionaries by Uri through Application.LoadComponent and caches every successful
 * load in a static dictionary, so later calls for that Uri reuse it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;

namespace Braletor.Goujianwu.UI.Utilities
{
  internal static class ResourceUtility
  {
    private static readonly IDictionary<Uri, ResourceDictionary> ResourceDictionaries =
      new ConcurrentDictionary<Uri, ResourceDictionary>();

    internal static ResourceDictionary GetResourceDictionary(Uri uri)
    {
      if (!ResourceDictionaries.ContainsKey(uri))
      {
        try
        {
          var dictionary = (ResourceDictionary)Application.LoadComponent(uri);
          ResourceDictionaries.Add(uri, dictionary);
        }
        catch (Exception)
        {
          // Any failure, including a root that is not a ResourceDictionary, returns null and
          // caches nothing, so the next call tries again.
          return null;
        }
      }
      return ResourceDictionaries[uri];
    }
  }
}
