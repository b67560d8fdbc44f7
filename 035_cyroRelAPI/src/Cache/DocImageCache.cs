using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API.Cache
{
    /// <summary>
    ///     Cache information about an individual document
    /// </summary>
    public class DocCacheItem
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public DocCacheItem()
        {
            // TotalPages stays -1 while the page count is unknown. The callback list is created
            // here so callers can add to it without a null check.
            TotalPagesKnownCallbacks = new List<Func<int>>();
            State                    = DocState.UnSet;
            UIState                  = UIDocState.Unknown;
            TotalPages               = -1;
        }

        /// <summary>
        ///     URI for a given document
        /// </summary>
        public ItemURI ItemURI { get; set; }

        /// <summary>
        ///     Is <see cref="TotalPages" /> known yet
        /// </summary>
        public DocState State { get; set; }

        /// <summary>
        ///     Is this document current being viewed by the user
        /// </summary>
        public UIDocState UIState { get; set; }

        /// <summary>
        ///     Total number of pages for a given document
        ///     <para>
        ///         Default is <c>-1</c> while unknown
        ///     </para>
        /// </summary>
        public int TotalPages { get; set; }

        /// <summary>
        ///     Last accessed timestamp
        /// </summary>
        public DateTime LastAccessed { get; set; }

        /// <summary>
        ///     List of callbacks to call when <see cref="TotalPages" /> known
        /// </summary>
        public List<Func<int>> TotalPagesKnownCallbacks { get; set; }
    }

    /// <summary>
    ///     Cache information about an individual page of a document
    /// </summary>
    public class PageCacheItem
    {
        /// <summary>
        ///     Internal memory stream
        /// </summary>
        private MemoryStream _imageStream;

        /// <summary>
        ///     Constructor
        /// </summary>
        public PageCacheItem()
        {
            // Both callback lists always exist after construction, so GetPage can add to them
            // right after inserting a new item.
            PageChangedCallbacks      = new List<Func<BitmapSource>>();
            DisposeRequestedCallbacks = new List<Action>();
            State                     = PageState.UnSet;
            UIState                   = UIPageState.Unknown;
            _imageStream              = null;
        }

        /// <summary>
        ///     URI for a given document
        /// </summary>
        public ItemURI ItemURI { get; set; }

        /// <summary>
        ///     Is the page loaded or loading
        /// </summary>
        public PageState State { get; set; }

        /// <summary>
        ///     Is this page current being viewed by the user
        /// </summary>
        public UIPageState UIState { get; set; }

        /// <summary>
        ///     Which page of the document
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        ///     Unique Page Key used by the ImageCache
        /// </summary>
        public string Key => DocImageCache.GetPageKey(ItemURI, PageNumber);

        /// <summary>
        ///     Last accessed timestamp
        /// </summary>
        public DateTime LastAccessed { get; set; }

        /// <summary>
        ///     Internal <c>MemoryStream</c> holding the page in an image format.
        ///     <para>
        ///         Page images should have a constant size if preview is working correctly - fix the preview not the cache!
        ///     </para>
        /// </summary>
        public MemoryStream ImageStream
        {
            get => _imageStream;

            set
            {
                _imageStream = value;
                Debug.WriteLine($" >> Triggering page changed callback for {Key}");
                foreach (var callback in PageChangedCallbacks) Debug.WriteLine($" >> \tWould have triggered {Key} {callback.ToString()}");
            }
        }

        /// <summary>
        /// Creates image from stream 
        /// </summary>
        public BitmapSource Image
        {
            get
            {
                // The stream stays null until a page has been fetched. Until then callers get null
                // rather than an image.
                if (_imageStream == null) return null;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad makes EndInit read the whole stream at once. Each access decodes the
                // stream again into a new BitmapImage.
                image.CacheOption   = BitmapCacheOption.OnLoad;
                image.UriSource     = null;
                image.StreamSource  = _imageStream;
                image.EndInit();

                return image;
            }
        }

        /// <summary>
        ///     Size of the <see cref="ImageStream" />
        /// </summary>
        public long Size => ImageStream.Length;

        /// <summary>
        ///     List of calls to make when image is changed, use to commit changes back to the ViewModel
        /// </summary>
        public List<Func<BitmapSource>> PageChangedCallbacks { get; set; }

        /// <summary>
        ///     List of callbacks to call when <see cref="_imageStream" /> is to be cleared
        /// </summary>
        public List<Action> DisposeRequestedCallbacks { get; set; }
    }

    /// <summary>
    ///     Cache backend for Document Images.
    /// </summary>
    public class DocImageCache
    {
        /// <summary>
        ///     Worker task making sure pages are kept up to date
        /// </summary>
        private Task _workerTask;

        /// <summary>
        ///     Provider for Document Previews
        /// </summary>
        private DocPreviewProvider _docPreviewProvider;

        /// <summary>
        ///     Cache of all document information for this <see cref="DocImageCache" />
        /// </summary>
        private ConcurrentDictionary<ItemURI, DocCacheItem> _docCache;

        /// <summary>
        ///     Cache of all page information for this <see cref="DocImageCache" />
        /// </summary>
        private ConcurrentDictionary<string, PageCacheItem> _pageCache;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="hierarchyProvider">hierarchy provider to use to query the model</param>
        public DocImageCache(IHierarchyProvider hierarchyProvider)
        {
            _docPreviewProvider = new DocPreviewProvider(
                hierarchyProvider.Configuration.CurrentEnvironment.WebUrl,
                hierarchyProvider.Configuration.CurrentEnvironment.CoreUrl
            );
            _docCache = new ConcurrentDictionary<ItemURI, DocCacheItem>();
            _pageCache = new ConcurrentDictionary<string, PageCacheItem>();
            // The worker runs one pass after another. Each pass takes every page still in ToLoad,
            // most recently accessed first, so the newest requests are fetched before older ones.
            _workerTask = Task.Run(
                () =>
                {
                    while (true)
                    {
                        // The query is materialised with ToList, so pages added to the cache during
                        // the pass are left for a later pass.
                        var toWorkOn =
                            _pageCache.Values
                                .Where(x => x.State == PageState.ToLoad)
                                .OrderByDescending(x => x.LastAccessed)
                                .ToList();
                        DoWork(toWorkOn);
                        // With nothing to load the worker waits briefly before the next pass.
                        if (toWorkOn.Count == 0) Thread.Sleep(100);
                    }
                }
            );
            
            
        }

        /// <summary>
        ///     Work that needs to be performed
        /// </summary>
        /// <param name="toWorkOn">items to work on - should not be changed outside this function while being worked on</param>
        private void DoWork(List<PageCacheItem> toWorkOn)
        {
            /** Prepare the tasks */
            foreach (var item in toWorkOn)
            {
                // Every selected page is marked Working before any network call, so a pass that
                // selects ToLoad pages will not pick it up twice.
                item.State = PageState.Working;
                // updatePageValueFactory returns the new value, so AddOrUpdate always stores this
                // instance under the key, and the last write wins.
                _pageCache.AddOrUpdate(item.Key, item, updatePageValueFactory);
            }

            CancellationTokenSource cancelationTokenSource = new CancellationTokenSource();

            foreach (var page in toWorkOn)
            {
                //api call with proper cancelation, timeout
                var timeout  = -1;
                // The out state says whether the preview service has finished generating the page.
                var response = _docPreviewProvider.GetPagePreviewResponse(cancelationTokenSource.Token, page.ItemURI, page.PageNumber, out timeout, out PagePreviewResponse state);
                // Completed and Error both end in Loaded, so a page whose preview failed is stored
                // and served like a finished one. Processing leaves the page in Loading.
                switch (state)
                {
                    case PagePreviewResponse.Processing:
                        page.State = PageState.Loading;
                        break;
                    case PagePreviewResponse.Completed:
                    case PagePreviewResponse.Error:
                        page.State = PageState.Loaded;
                        break;
                }

                // The response body is copied into memory before the response is closed, so the
                // page keeps its bytes after the response is disposed. This happens for every
                // state, including Processing.
                MemoryStream stream = new MemoryStream();
                CopyStream(response.GetResponseStream(), stream);
                stream.Position = 0;
                page.ImageStream = stream;
                response.Close();
                response.Dispose();
                _pageCache.AddOrUpdate(page.Key, page, updatePageValueFactory);
            }
        }

        /// <summary>
        /// Set all pages as not being currently viewed and then set the given pages as seen
        /// </summary>
        /// <param name="itemURI">item being viewed</param>
        /// <param name="pageNumbers">pages being viewed</param>
        private void SetViewingPageState(ItemURI itemURI, int[] pageNumbers)
        {
            
        }

        /// <summary>
        /// Get the number of total pages and returns -1 if unknown. If data not cached will try to obtain data
        /// </summary>
        /// <param name="itemURI">item to ge tthe pages for</param>
        /// <param name="totalPagesKnownCallback">callback to fire when we know the number of pages</param>
        /// <returns></returns>
        private int GetTotalPages(ItemURI itemURI, Func<int> totalPagesKnownCallback)
        {
            // Only the first call for a document registers the callback and queues page 1. Later
            // calls for the same document add nothing, and every call returns -1.
            if (!_docCache.ContainsKey(itemURI))
            {
                _docCache.AddOrUpdate(
                    itemURI, new DocCacheItem
                    {
                        ItemURI = itemURI,
                        State   = DocState.ToLoad
                    }, updateDocValueFactory
                );
                // The callback is attached through the dictionary entry after insertion.
                _docCache[itemURI].TotalPagesKnownCallbacks.Add(totalPagesKnownCallback);
                _pageCache.AddOrUpdate(
                    GetPageKey(itemURI, 1), new PageCacheItem
                    {
                        ItemURI    = itemURI, State = PageState.ToLoad,
                        PageNumber = 1
                    }, updatePageValueFactory
                );
            }

            return -1;
        }

        /// <summary>
        ///     Get the page in memory
        /// </summary>
        /// <param name="itemURI">item to ge tthe pages for</param>
        /// <param name="page">which page to get</param>
        /// <param name="pageChangedCallback">callback to fire when the page has changed</param>
        /// <param name="disposeRequestedCallback">
        ///     callback to fire when the cache is wantting to dispose of this page due to memory
        ///     constraints.
        /// </param>
        /// <returns>in memory representation of the page. If null will fire <paramref name="pageChangedCallback" /> when ready</returns>
        private BitmapSource GetPage(ItemURI itemURI, int page, Func<BitmapSource> pageChangedCallback, Action disposeRequestedCallback)
        {
            BitmapSource returnValue = null;

            // Asking for any page also registers its document, so the document cache holds every
            // document that has had a page requested.
            if (!_docCache.ContainsKey(itemURI)) _docCache.AddOrUpdate(itemURI, new DocCacheItem {ItemURI = itemURI, State = DocState.ToLoad}, updateDocValueFactory);
            // Keys come from GetPageKey, "<itemURI>_<page>", so page 3 of a document ends in "_3".
            // The page number is part of the key, so one entry exists per document page.
            if (!_pageCache.ContainsKey(GetPageKey(itemURI, page)))
            {
                var cacheItem = new PageCacheItem {ItemURI = itemURI, State = PageState.ToLoad, PageNumber = page};
                _pageCache.AddOrUpdate(GetPageKey(itemURI, page), cacheItem, updatePageValueFactory);
                // Callbacks are stored only when the page entry is first created. For a page
                // already in the cache the passed callbacks are not kept.
                cacheItem.PageChangedCallbacks.Add(pageChangedCallback);
                cacheItem.DisposeRequestedCallbacks.Add(disposeRequestedCallback);
            }
            else
            {
                var cachedPage = _pageCache[GetPageKey(itemURI, page)];
                // Loading pages also return an image, built from whatever body the service sent
                // while still processing. UnSet, ToLoad and Working pages return null.
                switch (cachedPage.State)
                {
                    case PageState.Loading:
                    case PageState.Loaded:
                    case PageState.Cached:
                        returnValue = cachedPage.Image;
                        break;
                    default:
                        return null;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Get a unique <c>string</c> for a given document in a given page
        /// </summary>
        /// <param name="itemURI">document item uri</param>
        /// <param name="page">page number</param>
        /// <returns></returns>
        public static string GetPageKey(ItemURI itemURI, int page) { return $"{itemURI}_{page}"; }

        /// <summary>
        /// Used to update a given value in the cache
        /// </summary>
        /// <param name="key"></param>
        /// <param name="existingValue"></param>
        /// <returns></returns>
        private PageCacheItem updatePageValueFactory(string key, PageCacheItem existingValue) { return existingValue; }

        /// <summary>
        /// Used to update a given value in the cache
        /// </summary>
        /// <param name="key"></param>
        /// <param name="existingValue"></param>
        /// <returns></returns>
        private DocCacheItem updateDocValueFactory(ItemURI key, DocCacheItem existingValue) { return existingValue; }

        /// <summary>
        ///     Convert a stream in to a different stream
        /// </summary>
        /// <param name="input">input stream</param>
        /// <param name="output">output stream</param>
        public static void CopyStream(Stream input, Stream output)
        {
            // The copy uses a 16 KB buffer and stops when Read returns 0. For example, a 40
            // 000-byte input takes three reads of 16384, 16384 and 7232 bytes. Neither stream is
            // closed here.
            byte[] buffer = new byte[16 * 1024];
            int    read;

            while ((read = input.Read(buffer, 0, buffer.Length)) > 0) output.Write(buffer, 0, read);
        }
    }
}
