/*
 * Memoizes child-folder lists per folder URI with the dictionary's default case-sensitive keys;
 * Add overwrites an existing entry, and a null URI throws.
 */
using System.Collections.Generic;

namespace cyroRel.API.ItemsFetcher
{
  public class SimpleFolderCache
  {
    readonly Dictionary<string, IReadOnlyList<SimpleFolder>> Cache = new Dictionary<string, IReadOnlyList<SimpleFolder>>();

    public bool TryGetValue(string uri, out IReadOnlyList<SimpleFolder> cached)
    {
      if(Cache.TryGetValue(uri, out var found))
      {
        cached = found;
        return true;
      }
      cached = null;
      return false;
    }

    public void Add(string uri, IReadOnlyList<SimpleFolder> items)
    {
      Cache[uri] = items;
    }
  }
}
