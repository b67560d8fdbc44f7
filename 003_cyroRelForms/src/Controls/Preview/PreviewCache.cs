/*
 * Keeps preview items keyed by item URI string, each with a position index, and serves them to a
 * previewer that steps forward and back. Items start unloaded: the first time one is fetched, its
 * background load starts, and so does the load of the nearest item on each side. Every item of one
 * cache writes into a single temp folder that the constructor creates and registers with the
 * global temp file manager. When built from an index map and a doc list, stepping next or previous
 * can pull one more URI from the doc list, so the cache grows as the user navigates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using cyroRel.Forms.Controls.DocList;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Forms.Controls.Preview;

[DebuggerDisplay("PreviewCache(#{_cache.Count} items)")]
public class PreviewCache : ViewModelBase
{
    /// <summary>
    /// Navigation order comes from each item's Index, not from the dictionary's enumeration order.
    /// </summary>
    private readonly Dictionary<string, PreviewCacheItem> _cache;
    /// <summary>
    /// Only the doc list constructor sets this, and only then do Next and Previous ask _docList for
    /// more URIs.
    /// </summary>
    private readonly bool _allowFurtherItemUriLoad;
    private readonly DocListViewModelBase _docList;
    private readonly string _tempPath;
    private readonly List<string> _downloadDirectFileExtensions;

    private static readonly ILogger _log = Log.ForContext<PreviewCache>();
    /// <summary>
    /// Number of items on each side of the requested one that PreLoad starts loading.
    /// </summary>
    private static readonly int NumberOfItemstoPreload = 1;


    public PreviewCache()
    {
        // Each cache gets its own subfolder with a GUID suffix in "N" format (32 hex digits, no
        // dashes). The cast throws NullReferenceException if the global instance is not a
        // TempFileManager.
        _tempPath = Path.Combine((GlobalTempFileManager.Instance as TempFileManager)!.RootPath,
            $"Preview{Guid.NewGuid():N}");

        GlobalTempFileManager.Instance.AddFolder(_tempPath);

        _cache = new Dictionary<string, PreviewCacheItem>();
        // Extensions in this comma-separated setting are downloaded as the original file; every
        // other item is fetched as a PDF.
        _downloadDirectFileExtensions =
            MainViewModel.MainSettingsProvider[SettingsName.DIRECT_DOWNLOAD_EXTENSIONS].ExtractFromCommaSeparated();
    }

    public PreviewCache(List<ItemURI> itemURIs) : this()
    {
        // Indexes follow list order after duplicates are removed, so the first occurrence keeps
        // its place: [a, b, a] gives a=0 and b=1.
        itemURIs = itemURIs.Distinct().ToList();
        for (var i = 0; i < itemURIs.Count; i++)
        {
            var itemUri = itemURIs[i].ShortUrl;
            _cache.Add(itemUri, new PreviewCacheItem(_tempPath, i, itemUri, _downloadDirectFileExtensions));
        }
    }

    public PreviewCache(List<string> itemUris) : this()
    {
        itemUris = itemUris.Distinct().ToList();
        for (var i = 0; i < itemUris.Count; i++)
        {
            if (_cache.ContainsKey(itemUris[i]))
            {
                _log.Warning("Ignoring duplicate #{Index} {ItemUri}", i, itemUris[i]);
                continue;
            }

            _cache.Add(itemUris[i], new PreviewCacheItem(_tempPath, i, itemUris[i], _downloadDirectFileExtensions));
        }
    }

    /// <summary>
    /// Keys of the map become item indexes, so they may start above 0 and have gaps.
    /// </summary>
    public PreviewCache(Dictionary<int, ItemURI> indexItemURIs, DocListViewModelBase docList) : this()
    {
        _allowFurtherItemUriLoad = true;
        _docList = docList;
        foreach (var valuePair in indexItemURIs)
        {
            if (_cache.ContainsKey((string)valuePair.Value))
            {
                _log.Warning("Ignoring duplicate #{Index} {ItemUri}", valuePair.Key, valuePair.Value);
                continue;
            }

            _cache.Add((string)valuePair.Value, new PreviewCacheItem(_tempPath, valuePair.Key, (string)valuePair.Value, _downloadDirectFileExtensions));
        }
    }

    public override string ToString()
    {
        return $"PreviewCache(#{_cache.Count} items)";
    }

    public void AddCacheItem(string itemUri, List<string> highLightWords = default)
    {
        // The index is the count before insertion, so with 3 items the new one gets index 3. An
        // existing key is replaced rather than throwing.
        _cache[itemUri] = new PreviewCacheItem(_tempPath, _cache.Count, itemUri, _downloadDirectFileExtensions, highLightWords);
    }

    public PreviewCacheItem GetPreviewCacheItemByItemUri(string itemUri)
    {
        if (string.IsNullOrEmpty(itemUri))
        {
            return null;
        }

        if (!_cache.TryGetValue(itemUri, out var previewCacheItem))
        {
            return null;
        }

        // Only the first access starts a load and the neighbour preload. The caller gets the item
        // while it is still Initializing and must wait for its Initialized event.
        if (previewCacheItem.State == PreviewCacheItemState.UnSet)
        {
            previewCacheItem.Initialize(); // no await !
            PreLoad(itemUri);
        }

        return previewCacheItem;
    }

    public PreviewCacheItem GetFirstPreviewCacheItem()
    {
        // Takes the first entry in dictionary enumeration order, not the lowest Index. On an empty
        // cache the default pair has a null Value.
        var previewCacheItem = _cache.FirstOrDefault().Value;
        if (previewCacheItem == null)
        {
            return null;
        }

        if (previewCacheItem.State == PreviewCacheItemState.UnSet)
        {
            previewCacheItem.Initialize(); // no await !
            PreLoad(previewCacheItem.ItemUri);
        }

        // Only this getter raises CurrentIndexChanged; the next, previous and by-URI getters do
        // not.
        CurrentIndexChanged?.Invoke(previewCacheItem.Index);

        return previewCacheItem;
    }

    private void PreLoad(string itemUri)
    {
        // The indexer throws for an unknown key, but both callers pass a URI they already found in
        // the cache.
        var actualIndex = _cache[itemUri].Index;
        // Neighbours are found by ordering, not by Index ± 1. With indexes 3, 5, 6 and 9 and
        // current index 5, the next item is 6 and the previous is 3.
        var nextIndexes = _cache.Values
            .Where(x => x.Index > actualIndex)
            .OrderBy(x => x.Index)
            .Take(NumberOfItemstoPreload)
            .ToList();

        var previousIndexes = _cache.Values
            .Where(x => x.Index < actualIndex)
            .OrderByDescending(x => x.Index)
            .Take(NumberOfItemstoPreload)
            .ToList();

        // Items that are already loading or loaded are left alone.
        foreach (var previewCacheItem in nextIndexes.Where(x => x.State == PreviewCacheItemState.UnSet))
        {
            previewCacheItem.Initialize(); // no await !
        }

        foreach (var previewCacheItem in previousIndexes.Where(x => x.State == PreviewCacheItemState.UnSet))
        {
            previewCacheItem.Initialize(); // no await !
        }
    }

    /// <summary>
    /// Through Next, this can also append an item from the doc list before returning.
    /// </summary>
    public PreviewCacheItem GetNextPreviewCacheItemByCurrentItemUri(string itemUri)
    {
        var next = Next(itemUri);
        return next == null ? null : GetPreviewCacheItemByItemUri(next.ItemUri);
    }


    /// <summary>
    /// Even this check can grow the cache, because it runs Next.
    /// </summary>
    public bool ExistsNextPreviewCacheItemByCurrentItemUri(string itemUri)
    {
        var next = Next(itemUri);
        return next == null ? false : true;
    }

    public PreviewCacheItem GetPreviousPreviewCacheItemByCurrentItemUri(string itemUri)
    {
        var prev = Previous(itemUri);
        return prev == null ? null : GetPreviewCacheItemByItemUri(prev.ItemUri);
    }

    public bool ExistsPreviousPreviewCacheItemByCurrentItemUri(string itemUri)
    {
        var prev = Previous(itemUri);
        return prev == null ? false : true;
    }

    private PreviewCacheItem Next(string itemUri)
    {
        _cache.TryGetValue(itemUri, out var item);
        if (item == null)
        {
            return null;
        }

        // Picks the smallest Index above the current one, so gaps are skipped.
        var nextItem = _cache.Values.Where(x => x.Index > item.Index).OrderBy(x => x.Index).FirstOrDefault();
        if (nextItem == null)
        {
            return null;
        }

        if (_allowFurtherItemUriLoad)
        {
            // Looks one step past the item returned. For example, with current 4 and next 5 and no
            // item at 6, it asks the doc list for the item after 5 and adds it, so the following
            // step has something to find.
            var nextNextIndex = nextItem.Index + 1;
            if (_cache.Values.FirstOrDefault(x => x.Index == nextNextIndex) == null)
            {
                var tuple = _docList.GetNextItemUriByStartIndex(nextItem.Index);
                // A Key of 0 or an empty URI means the doc list returned nothing.
                if (tuple.Key != 0 && !string.IsNullOrEmpty(tuple.Value))
                {
                    var itemUriNewItem = tuple.Value;
                    // Indexer assignment replaces an entry with the same URI instead of throwing.
                    _cache[itemUriNewItem] =
                        new PreviewCacheItem(_tempPath, tuple.Key, itemUriNewItem, _downloadDirectFileExtensions);
                }
            }
        }

        return nextItem;
    }

    private PreviewCacheItem Previous(string itemUri)
    {
        _cache.TryGetValue(itemUri, out var item);
        if (item == null)
        {
            return null;
        }

        var previousItem = _cache.Values.Where(x => x.Index < item.Index).OrderByDescending(x => x.Index).FirstOrDefault();
        if (previousItem == null)
        {
            return null;
        }

        if (_allowFurtherItemUriLoad)
        {
            var prevPrevIndex = previousItem.Index - 1;
            // The check stops at index 0, since no lower position exists.
            if (prevPrevIndex >= 0 && _cache.Values.FirstOrDefault(x => x.Index == prevPrevIndex) == null)
            {
                var tuple = _docList.GetPreviousItemUriByStartIndex(previousItem.Index);
                // Only the URI is checked here, because index 0 is a valid result when going
                // backwards.
                if (!string.IsNullOrEmpty(tuple.Value))
                {
                    var itemUriNewItem = tuple.Value;
                    _cache[itemUriNewItem] =
                        new PreviewCacheItem(_tempPath, tuple.Key, itemUriNewItem, _downloadDirectFileExtensions);
                }
            }
        }

        return previousItem;
    }

    public delegate void CurrentIndexChangedEvent(int index);
    public event CurrentIndexChangedEvent CurrentIndexChanged;
}
