/*
 * Keeps one entry per document URI with an ordering index, builds each preview view model on its
 * first request and returns the same instance until it is removed. Navigation finds neighbours by
 * the closest larger or smaller index, not by insertion order. When the cache is built from an
 * index map with a document list, each neighbour lookup also asks that list for the entry one step
 * further and adds it, so the cache grows as the user pages. SetCurrentViewModel reports the
 * chosen entry's index through CurrentIndexChanged.
 */
using log4net;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Forms.ViewModel;
using cyroRel.API;
using cyroRel.Forms.Controls.DocList;

using cyroRel.Utils;
namespace cyroRel.Forms.Controls.DocPreview
{
	public class DocPreviewCache
	{
		private static readonly ILog _log = LogManager.GetLogger("cyroRel.Forms.Controls.DocPreview.DocPreviewCache");
		/// <summary>
		/// Holds a URI, its ordering index and the lazily built view model; State records whether
		/// that model has been created or queued for creation.
		/// </summary>
		public class DocPreviewCacheItem
		{
			public DocPreviewCacheItem(int index, ItemURI itemUri)
			{
				Index = index;
				ItemUri = itemUri;
				State = State.UnSet;
				DocPreviewViewModel = null;
				HighLightWords = new List<string>();
			}

			public DocPreviewCacheItem(int index, ItemURI itemUri, List<string> highLightWords)
				: this(index, itemUri)
			{
				// A null argument replaces the empty default list, so HighLightWords can end up
				// null.
				HighLightWords = highLightWords;
			}


			public void Destroy(bool withGC = false)
			{
				HighLightWords?.Clear();
				HighLightWords = null;
				ItemUri = null;

				DocPreviewViewModel?.Destroy(false);
				DocPreviewViewModel = null;

				if (withGC)
				{
					GC.Collect();
					GC.WaitForPendingFinalizers();
				}
			}

			public List<string> HighLightWords { get; set; }
			public ItemURI ItemUri { get; set; }
			public State State { get; set; }
			public int Index { get; set; }
			public DocPreviewViewModel DocPreviewViewModel { get; set; }
		}

		public enum State
		{
			UnSet,
			Initialized
		}
		private Dictionary<ItemURI, DocPreviewCacheItem> _asyncCache;

		public DocPreviewCache()
		{
			_log.MyInfo("called", ".ctor");

			_asyncCache = new Dictionary<ItemURI, DocPreviewCacheItem>();

			_log.MyInfo("finished", ".ctor");
		}

		public DocPreviewCache(List<ItemURI> itemURIs)
			: this()
		{
			_log.MyInfo("called", ".ctor");
			_log.Debug(() => $"itemURIs='{itemURIs.ToStringEx()}'");

			// Duplicates are dropped so that Add does not throw; indexes follow the de-duplicated
			// order, e.g. [A, B, A] gives A=0 and B=1.
			itemURIs = itemURIs.Distinct().ToList();

			for (int i = 0; i < itemURIs.Count; i++)
				_asyncCache.Add(itemURIs[i], new DocPreviewCacheItem(i, itemURIs[i]));

			_log.MyInfo("finished", ".ctor");
		}

		/// <summary>
		/// Set only by the document-list constructor; it lets Next and Previous pull further URIs
		/// from _docList.
		/// </summary>
		private bool _allowFurtherItemUriLoad;
		private DocListViewModelBase _docList;
		public DocPreviewCache(Dictionary<int, ItemURI> indexItemURIs, DocListViewModelBase docList)
			: this()
		{
			_log.MyInfo("called", ".ctor");
			_log.Debug(() => $"itemURIs='{indexItemURIs.ToStringEx()}'");

			_allowFurtherItemUriLoad = true;
			_docList = docList;

			// The map's keys become the indexes, so they can start anywhere and have gaps; a URI
			// under two keys makes Add throw.
			foreach (var kvp in indexItemURIs)
				_asyncCache.Add(kvp.Value, new DocPreviewCacheItem(kvp.Key, kvp.Value));

			_log.MyInfo("finished", ".ctor");
		}

		public void AddCacheItem(ItemURI itemUri, List<string> highLightWords = null)
		{
			// The new index is the entry count before insertion. Re-adding a cached URI replaces
			// its entry: with A=0, B=1 and C=2, adding B gives B=3 and no entry holds index 1 any
			// more.
			_asyncCache[itemUri] = new DocPreviewCacheItem(_asyncCache.Count, itemUri, highLightWords);
		}

		/// <summary>
		/// Returns null for an unknown URI. The first request builds the model, marks the entry
		/// Initialized and preloads neighbours. Later requests return the stored model; for an
		/// entry queued by PreLoad, that model stays null until the dispatcher has run its
		/// constructor.
		/// </summary>
		public DocPreviewViewModel GetViewModelByItemURI(ItemURI itemURI)
		{
			DocPreviewViewModel doPreviewVM = null;
			_asyncCache.TryGetValue(itemURI, out var cacheItem);
			if (cacheItem == null)
				return null;

			switch (cacheItem.State)
			{
				case State.UnSet:
					doPreviewVM = new DocPreviewViewModel(itemURI, cacheItem.HighLightWords);
					cacheItem.State = State.Initialized;
					cacheItem.DocPreviewViewModel = doPreviewVM;

					PreLoad(itemURI); // pre-load

					break;
				case State.Initialized:
					doPreviewVM = cacheItem.DocPreviewViewModel;
					break;
			}

			return doPreviewVM;
		}

		/// <summary>
		/// With 0, Take selects no neighbours, so PreLoad queues nothing.
		/// </summary>
		private static int NumberOfVMtoPreload = 0;

		/// <summary>
		/// Neighbours are chosen on the calling thread. A background task then queues their
		/// construction on the dispatcher and marks them Initialized at once, so a concurrent
		/// request does not build a second model.
		/// </summary>
		private void PreLoad(ItemURI itemURI)
		{
			var actualIndex = _asyncCache[itemURI].Index;

			var nextToInitialize = _asyncCache.Values.Where(x => x.Index > actualIndex).OrderBy(x => x.Index).Take(NumberOfVMtoPreload).ToList();
			var prevToInitialize = _asyncCache.Values.Where(x => x.Index < actualIndex).OrderByDescending(x => x.Index).Take(NumberOfVMtoPreload).ToList();

			Task.Run(() =>
			{
				foreach (var item in nextToInitialize.Where(x => x.State == State.UnSet))
				{
					Helper.CurrentDispatcher.InvokeAsync(() =>
					{
						item.DocPreviewViewModel = new DocPreviewViewModel(item.ItemUri, item.HighLightWords);
					});
					item.State = State.Initialized;
				}

				foreach (var item in prevToInitialize.Where(x => x.State == State.UnSet))
				{
					Helper.CurrentDispatcher.InvokeAsync(() =>
					{
						item.DocPreviewViewModel = new DocPreviewViewModel(item.ItemUri, item.HighLightWords);
					});
					item.State = State.Initialized;
				}
			});
		}

		public DocPreviewViewModel GetViewModelByItemURI(string itemURI)
		{
			return GetViewModelByItemURI(new ItemURI(itemURI));
		}

		public void Destroy(bool withGC = false)
		{
			_asyncCache?.Foreach(x => x.Value?.Destroy(false));
			_asyncCache?.Clear();
			_asyncCache = null;

			_docList = null;

			if (withGC)
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}

		/// <summary>
		/// Destroys only the view model and resets the entry to UnSet, keeping its URI and index,
		/// so the next request rebuilds it.
		/// </summary>
		public void RemoveViewModel(DocPreviewViewModel vm)
		{
			if (_asyncCache.TryGetValue(vm.ItemURI, out var cacheItem))
			{
				cacheItem.DocPreviewViewModel?.Destroy(true);
				cacheItem.DocPreviewViewModel = null;
				cacheItem.State = State.UnSet;
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}

		public DocPreviewViewModel GetNextViewModelByCurrentItemURI(ItemURI itemURI)
		{
			DocPreviewCacheItem next = Next(itemURI);
			if (next == null)
				return null;

			return GetViewModelByItemURI(next.ItemUri);
		}
		/// <summary>
		/// Goes through Next, so in document-list mode this check can also add a further URI to the
		/// cache.
		/// </summary>
		public bool ExistsNextViewModelByCurrentItemURI(ItemURI itemURI)
		{
			DocPreviewCacheItem next = Next(itemURI);
			if (next == null)
				return false;

			return true;
		}

		public DocPreviewViewModel GetPreviousViewModelByCurrentItemURI(ItemURI itemURI)
		{
			DocPreviewCacheItem previous = Previous(itemURI);
			if (previous == null)
				return null;

			return GetViewModelByItemURI(previous.ItemUri);
		}
		public bool ExistsPreviousViewModelByCurrentItemURI(ItemURI itemURI)
		{
			DocPreviewCacheItem previous = Previous(itemURI);
			if (previous == null)
				return false;

			return true;
		}

		/// <summary>
		/// Returns the entry with the smallest index above the current one, or null when the URI is
		/// unknown or its entry is last.
		/// </summary>
		private DocPreviewCacheItem Next(ItemURI uri)
		{
			_asyncCache.TryGetValue(uri, out var cacheItemActual);
			if (cacheItemActual == null)
				return null;

			var next = _asyncCache.Values.Where(x => x.Index > cacheItemActual.Index).OrderBy(x => x.Index).FirstOrDefault();
			if (next == null)
				return null;

			if (_allowFurtherItemUriLoad)
			{
				// cache next itemURI when it does not exist inside cache (order cannot be deduced like ascending or descending
				int nextNextIndex = next.Index + 1;
				var nextNext = _asyncCache.Values.FirstOrDefault(x => x.Index == nextNextIndex);
				if (nextNext == null)
				{
					// Example: with entries 4 and 5 and current 4, next is 5; index 6 is missing,
					// so the list is asked for the item after 5. If it returns a non-zero key and
					// a URI, that entry is added and a later Next from 5 finds it.
					var i = _docList.GetNextItemUriByStartIndex(next.Index);
					if (i.Key != 0 && !string.IsNullOrEmpty(i.Value))
					{
						var itemUri = new ItemURI(i.Value);
						_asyncCache[itemUri] = new DocPreviewCacheItem(i.Key, itemUri);
					}
				}
			}

			return next;
		}

		/// <summary>
		/// Mirrors Next using the largest smaller index.
		/// </summary>
		private DocPreviewCacheItem Previous(ItemURI uri)
		{
			_asyncCache.TryGetValue(uri, out var cacheItemActual);
			if (cacheItemActual == null)
				return null;

			var previous = _asyncCache.Values.Where(x => x.Index < cacheItemActual.Index).OrderByDescending(x => x.Index).FirstOrDefault();
			if (previous == null)
				return null;

			if (_allowFurtherItemUriLoad)
			{
				// cache previous itemURI when it does not exist inside cache (order cannot be deduced like ascending or descending
				int previousPreviousIndex = previous.Index - 1;
				// No lookup happens when the neighbour is index 0; unlike in Next, a returned key
				// of 0 is accepted here.
				if (previousPreviousIndex >= 0)
				{
					var previousPrevious = _asyncCache.Values.FirstOrDefault(x => x.Index == previousPreviousIndex);
					if (previousPrevious == null)
					{
						var i = _docList.GetPreviousItemUriByStartIndex(previous.Index);
						if (i.Key >= 0 && !string.IsNullOrEmpty(i.Value))
						{
							var itemUri = new ItemURI(i.Value);
							_asyncCache[itemUri] = new DocPreviewCacheItem(i.Key, itemUri);
						}
					}
				}
			}

			return previous;
		}

		public delegate void CurrentIndexChangedEvent(int index);
		public event CurrentIndexChangedEvent CurrentIndexChanged;

		/// <summary>
		/// A null URI reports -1; a URI that is not in the cache raises no event.
		/// </summary>
		public void SetCurrentViewModel(ItemURI itemUri)
		{
			if (itemUri == null)
			{
				CurrentIndexChanged?.Invoke(-1);
				return;
			}

			_asyncCache.TryGetValue(itemUri, out var actual);
			if (actual == null)
				return;

			CurrentIndexChanged?.Invoke(actual.Index);
		}
	}
}
