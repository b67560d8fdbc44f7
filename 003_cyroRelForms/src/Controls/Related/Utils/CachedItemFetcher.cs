/*
 * Memoizing wrapper around another item fetcher. Each Get method looks its key up in its own
 * dictionary through BaseCache.GetOrFetch and asks Parent only on a miss, passing the window
 * along. Documents, shortcut elements and original elements are keyed by the ItemURI the caller
 * gives, and element formats by their integer id. PutDocuments preloads documents the caller
 * already holds, keyed by a copy of each document's ItemUri.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.API;
using Nornenia.Unify.Common;
using static Nornenia.Unify.Common.NorneniaStopWatch;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Forms.Controls.Related.Utils
{
	public class CachedItemFetcher : BaseCache, IItemFetcher, IItemFetcherCache
	{
		private readonly Dictionary<ItemURI, HierarchyDocument> _documentCache = new Dictionary<ItemURI, HierarchyDocument>();
		/// <summary>
		/// Shortcut and original elements use separate maps, so the same ItemURI can hold a
		/// different element in each.
		/// </summary>
		private readonly Dictionary<ItemURI, HierarchyElement> _shortCutElementCache = new Dictionary<ItemURI, HierarchyElement>();
		private readonly Dictionary<ItemURI, HierarchyElement> _originalElementCache = new Dictionary<ItemURI, HierarchyElement>();
		private readonly Dictionary<int, ElementFormat> _elementFormatCache = new Dictionary<int, ElementFormat>();

		private static readonly ILogger __log = Log.ForContext<CachedItemFetcher>();
		private static readonly SwLog __swLog = new SwLog(typeof(CachedItemFetcher).FullName);
		protected override ILogger _log => __log;
		protected override SwLog _swLog => __swLog;

		public IItemFetcher Parent { get; }

		public CachedItemFetcher(IItemFetcher parent)
		{
			Parent = parent ?? throw new System.ArgumentNullException(nameof(parent));
		}

		public override void Clear()
		{
			// Clear empties the three ItemURI maps but leaves _elementFormatCache untouched, so
			// formats outlive Clear and Dispose.
			_documentCache.Clear();
			_shortCutElementCache.Clear();
			_originalElementCache.Clear();
		}


		public Task<HierarchyDocument> GetDocument(System.Windows.Window window, ItemURI documentItemURIorShortcut)
		{
			return GetOrFetch(documentItemURIorShortcut, _documentCache, async a => await Parent.GetDocument(window, a));
		}

		public void PutDocuments(List<HierarchyDocument> documents)
		{
			// A null list or null entries are skipped without error.
			if (documents != null)
			{
				foreach (var doc in documents)
				{
					if (doc != null)
					{
						var docItemURI = new ItemURI(doc.ItemUri);		// make a copy
						// An entry already present, whether fetched or put earlier, is kept; a put
						// never replaces it.
						if (!_documentCache.ContainsKey(docItemURI))
						{
							_log.Debug("cache put[{ItemURI}]={Document}", docItemURI, doc);
							_documentCache[docItemURI] = doc;
						}
					}
				}
			}
		}

		public Task<HierarchyElement> GetShortCutElement(System.Windows.Window window, ItemURI documentItemURIorShortcut)
		{
			return GetOrFetch(documentItemURIorShortcut, _shortCutElementCache, async a => await Parent.GetShortCutElement(window, a));
		}

		public Task<HierarchyElement> GetOriginalElement(System.Windows.Window window, ItemURI documentItemURIorShortcut)
		{
			return GetOrFetch(documentItemURIorShortcut, _originalElementCache, async a => await Parent.GetOriginalElement(window, a));
		}

		public Task<ElementFormat> GetElementFormat(System.Windows.Window window, int formatId)
		{
			return GetOrFetch(formatId, _elementFormatCache, async a => await Parent.GetElementFormat(window, a));
		}

	}
}
