/*
 * Fetches document thumbnails in the background and hands them to callers through callbacks,
 * keeping finished results in the process-wide memory cache. GetThumbnail answers from the cache
 * when it can, otherwise queues a ThumbnailCacheItem. The job started by the constructor feeds
 * that queue into a ReadyItemCollection, which calls ProcessItem to poll the preview service. Each
 * item it yields is cached under its URI and its callback is fired once with a
 * GetThumbnailResponse. The response turns the raw bytes into a full image, a top-left crop or a
 * transparent 1x1 placeholder.
 */
using log4net;
using Nornenia.Unify.Common;
using cyroRel.Utils;
using System;
using System.Collections.Concurrent;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.API.Cache
{
    /// <summary>
    /// The class is only a warning-level obsolete, but GetThumbnail and the response's image
    /// properties pass true, so code that uses them outside an obsolete context fails to compile.
    /// </summary>
    [Obsolete("Use the HierarchyProvider method Document_GetThumbnailAsync! Will be removed after 2021.1!")]
    public class ThumbnailCache
    {
        #region Privates

        /// <summary>
        /// Minutes an entry survives in memcache without being read; each read restarts the window.
        /// </summary>
        private const int CACHE_SLIDING_EXPIRATION = 5;
        /// <summary>
        /// Seconds used by the job to compute an item's next ready time, as UtcNow plus this value.
        /// </summary>
        private const int REQUEST_INTERVAL = 1;   // every x seconds

        private DocPreviewProvider _generateImageProvider;

        /// <summary>
        /// Requests waiting for the background job; filled by GetThumbnail and drained only by
        /// startJob.
        /// </summary>
        BlockingCollection<ThumbnailCacheItem> workQueue;
        CancellationTokenSource cancelToken;
        /// <summary>
        /// MemoryCache.Default is shared by the whole process, so thumbnails are keyed by their
        /// plain item URI string alongside any other entries.
        /// </summary>
        protected ObjectCache memcache = MemoryCache.Default;

        private static readonly ILog _log = LogManager.GetLogger(typeof(ThumbnailCache));

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hierarchyProvider">used to create <see cref="DocPreviewProvider"/> to query the model</param>
        [Obsolete("Use the HierarchyProvider method Document_GetThumbnailAsync! Will be removed after 2021.1!")]
        public ThumbnailCache(IHierarchyProvider hierarchyProvider)
        {
            this._generateImageProvider = new DocPreviewProvider(hierarchyProvider.Configuration.CurrentEnvironment.WebUrl, hierarchyProvider.Configuration.CurrentEnvironment.CoreUrl);
            this.workQueue              = new BlockingCollection<ThumbnailCacheItem>();
            this.cancelToken            = new CancellationTokenSource();
            // Starts the consumer loop right away, so requests queued at any later point are
            // picked up.
            this.startJob();
        }

        /// <summary>
        /// Get the thumbnail for a given <paramref name="itemUri"/>
        /// <para>
        /// When the thumbnail is available the <paramref name="callback"/> will be called.<br/>
        /// The <paramref name="callback"/> will be called with an empty item is the thumbnail is not available.
        /// </para>
        /// </summary>
        /// <param name="itemUri"><c>ItemURI</c> of the item to get the thumbnail for</param>
        /// <param name="callback">callback to call when the thumbnail is found.</param>
        [Obsolete("Use the HierarchyProvider method Document_GetThumbnailAsync! Will be removed after 2021.1!", true)]
        public void GetThumbnail(string itemUri, Action<GetThumbnailResponse> callback)
        {
            _log.Debug(() => $"GetThumbnail called with itemuri {itemUri}");
            if (this.memcache.Contains(itemUri))
            {
                // The as-cast yields null if the entry has already expired or holds another type,
                // in which case the request falls through to the queue.
                var cachedItem = this.memcache[itemUri] as ThumbnailCacheItem;

                if (cachedItem != null)
                {
                    // A cached item already carries its final Data and State, so the response
                    // reports Failed items as errors rather than retrying them.
                    callback(new GetThumbnailResponse(cachedItem));
                    _log.Debug(() => $"GetThumbnail returned itemuri {itemUri} from cache");
                    return;
                }
            }

            // add this item to the work queue
            this.workQueue.TryAdd(new ThumbnailCacheItem(itemUri, callback));
        }

        /// <summary>
        /// Startup the task to process the <c>workQueue</c>
        /// </summary>
        protected void startJob()
        {
            // Runs on a pool thread for the life of the cache; the outer while re-creates the
            // ReadyItemCollection whenever enumeration ends through an exception.
            Task.Run(() => {
                while (!this.cancelToken.Token.IsCancellationRequested)
                {
                    try
                    {
                        // GetConsumingEnumerable blocks until an item arrives or the token is
                        // cancelled; cancellation surfaces as OperationCanceledException, caught
                        // below and left to the while test.
                        foreach (var readyItem in new ReadyItemCollection<ThumbnailCacheItem>(this.workQueue.GetConsumingEnumerable(this.cancelToken.Token), this.cancelToken.Token, (thumbnail) => this.ProcessItem(thumbnail), (file) => DateTime.UtcNow.Add(TimeSpan.FromSeconds(REQUEST_INTERVAL))))
                        {//everytime an item is ready, it's processed here.

                            try
                            {
                                // The callback is taken and cleared before the item goes into
                                // memcache, so the cached copy holds no reference to the caller.
                                Action<GetThumbnailResponse> thumbnailCallback = readyItem.Callback;
                                readyItem.Callback = null;
                                // MemoryCache.Add does not replace an existing key, so if the same
                                // URI was queued twice the first finished item stays cached; both
                                // callers still get their own callback.
                                this.memcache.Add(readyItem.ItemURI, readyItem, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(CACHE_SLIDING_EXPIRATION) });

                                if (thumbnailCallback != null)
                                    thumbnailCallback(new GetThumbnailResponse(readyItem));
                            }
                            catch (Exception ex)
                            { _log.Exception(ex, "ThumbnailCache.memcache failed"); }
                        }
                    }//try
                    catch (OperationCanceledException)
                    {}
                    catch (Exception ex)
                    { _log.Exception(ex, "ThumbnailCache.readyItemCollection() failed"); }
                }//while
            });
        }

        /// <summary>
        /// deal with <paramref name="thumbnail"/>
        /// </summary>
        /// <param name="thumbnail">document to deal with</param>
        /// <returns><c>True</c>: item is done and ready to be used <c>null</c>: item could not be loaded <c>False</c>: item still needs work</returns>
        protected bool? ProcessItem(ThumbnailCacheItem thumbnail)
        {

            // Returns true once the item reaches Done or Failed, false while the service still
            // reports Processing, and null for items already finished.
            switch (thumbnail.State)
            {
                case ThumbnailCacheState.InProgress:

                    _log.Debug(() => $"ThumbnailCache fetching status for {thumbnail.ItemURI}");

                    try
                    {
                        // RunSync blocks the job thread on the async preview call, so items are
                        // polled one at a time.
                        var previewResponse = AsyncHelpers.RunSync(() =>
                        	this._generateImageProvider.GetPagePreviewResponse(this.cancelToken.Token, thumbnail.ItemURI)
                        );
                        _log.Debug(() => $"ThumbnailCache status={previewResponse.PageState.ToString()} for {previewResponse.ItemUri}");

                        // Data is stored on every poll, including Processing responses, so
                        // whatever the service returned last is what the callback sees.
                        thumbnail.Data = previewResponse.Data;

                        if (previewResponse.PageState == PagePreviewResponse.Completed)
                        {
                            thumbnail.State = ThumbnailCacheState.Done;
                            return true;
                        }
                        else if (previewResponse.PageState == PagePreviewResponse.Error)
                        {
                            thumbnail.State = ThumbnailCacheState.Failed;
                            // An Error reply counts as finished (true) so the item is cached and
                            // its callback fires with IsError set, instead of being polled again.
                            return true;
                        }

                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex, "While trying to fetch Thumbnail");
                        // Any exception from the service also ends the item as Failed, which keeps
                        // one bad URI from being retried without end.
                        thumbnail.State = ThumbnailCacheState.Failed;
                        return true;
                    }

                    // Reached only for Processing, falling through to false so the item is polled
                    // again later.
                    break;

                case ThumbnailCacheState.Done:
                case ThumbnailCacheState.Failed:
                    return null;
            }

            return false;
        }
    }//ThumbnailCache

    [Obsolete("Use the HierarchyProvider method Document_GetThumbnailAsync! Will be removed after 2021.1!")]
    public enum ThumbnailCacheState { InProgress, Done, Failed }

    [Obsolete("Use the HierarchyProvider method Document_GetThumbnailAsync! Will be removed after 2021.1!")]
    public class ThumbnailCacheItem
    {
        /// <summary>
        /// State is not set here, so it starts at the enum default InProgress, which is what
        /// ProcessItem needs to begin polling.
        /// </summary>
        public ThumbnailCacheItem(string itemUri, Action<GetThumbnailResponse> callback) { this.ItemURI = itemUri; this.Callback = callback; }

        public string ItemURI { get; set; }
        public ThumbnailCacheState State { get; set; }
        public Action<GetThumbnailResponse> Callback { get; set; }

        public byte[] Data { get; set; }
        
    }

    [Obsolete("Use the HierarchyProvider method Document_GetThumbnailAsync! Will be removed after 2021.1!")]
    public class GetThumbnailResponse
    {
        public GetThumbnailResponse(ThumbnailCacheItem thumbnail)
        {
            Data = thumbnail.Data;
            // Only Failed counts as an error; a Done item with empty Data is not flagged.
            IsError = thumbnail.State == ThumbnailCacheState.Failed;
            ImageTooSmallToCrop = false;
        }

        /// <summary>
        /// Returns an <c>BitmapSource</c> form the memory stream and frees the stream.
        /// <para>
        ///     The <c>BitmapSource</c> can be used to create new <c>BitmapFrames</c>.
        /// </para>
        /// </summary>
        [Obsolete("Use the HierarchyProvider method Document_GetThumbnailAsync! Will be removed after 2021.1!", true)]
        public System.Windows.Media.Imaging.BitmapSource Image
        {
            get
            {
                // With OnLoad caching the bitmap is fully decoded in EndInit, so the new
                // MemoryStream is no longer needed after the getter returns; each call decodes
                // again.
                if (Data != null)
                {
                    var image = new System.Windows.Media.Imaging.BitmapImage();
                    image.BeginInit();
                    image.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat;
                    image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    image.UriSource = null;
                    image.StreamSource = new System.IO.MemoryStream(Data);
                    image.EndInit();

                    return image;
                }
                else
                    return System.Windows.Media.Imaging.BitmapSource.Create(1, 1, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null, new byte[] { 0, 0, 0, 0 }, 4);
            }
        }

        [Obsolete("Use the HierarchyProvider method Document_GetThumbnailAsync! Will be removed after 2021.1!", true)]
        public System.Windows.Media.Imaging.BitmapSource CroppedImage
        {
            get
            {
                if (Data != null)
                {
                    var image = new System.Windows.Media.Imaging.BitmapImage();
                    image.BeginInit();
                    image.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat;
                    image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    image.UriSource = null;
                    image.StreamSource = new System.IO.MemoryStream(Data);
                    image.EndInit();

                    const int CROP_WIDTH=400;
                    const int CROP_HEIGHT=680;

                    // For example an 800x600 image fails the height test (600 < 680), sets
                    // ImageTooSmallToCrop and returns null; a 500x900 image passes both tests and
                    // is cut to its top-left 400x680 region.
                    if (image.PixelHeight < CROP_HEIGHT)
                    {
                        ImageTooSmallToCrop = true;
                        return null;
                    }
                    if (image.PixelWidth < CROP_WIDTH)
                    {
                        ImageTooSmallToCrop = true;
                        return null;
                    }
                    return new System.Windows.Media.Imaging.CroppedBitmap(image, new System.Windows.Int32Rect(0, 0, CROP_WIDTH, CROP_HEIGHT));
                }
                else
                    return System.Windows.Media.Imaging.BitmapSource.Create(1, 1, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null, new byte[] { 0, 0, 0, 0 }, 4);
                
            }
        }

        /// <summary>
        /// Only CroppedImage sets this, so it stays false until that getter has run on a too-small
        /// image.
        /// </summary>
        public bool ImageTooSmallToCrop { get; private set; }

        public bool IsError { get; set; }
       
        public  byte[] Data { get; set; }
    }
}
