/*
 * Holds one full-text search hit for display. The constructor turns the raw title and extra fields
 * into a display Title and an ordered field list, and which path it takes depends on whether a
 * subclass marks the hit as a document or an element. Setters go through SetProperty, so bound
 * views see each change. For documents, AnnounceImageRequired and ReleaseImage drive a thumbnail
 * cycle through ThumbnailLoaded: bytes are fetched in the background through a process-wide cache,
 * and a shared two-slot semaphore limits how many fetches run at once. The commands publish an
 * open request or open the document.
 */
namespace cyroRel.Forms.Controls.FullTextResult {
using Helper = cyroRel.Forms.Helper;
using Resources = cyroRel.Resources;
    using cyroRel.API;
    using cyroRel.API.Events;
    using cyroRel.API.Icons;
    using cyroRel.Common;
    using cyroRel.Common.WPF;
    using cyroRel.Forms.Controls.SearchResult;
    using cyroRel.Forms.ViewModel;
    using Nornenia.Unify.Common;
    using Nornenia.Unify.CommonItemURI;
    using Prism.Mvvm;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Caching;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using IconPaths = cyroRel.API.IconPaths;

    public class OneSearchResultVisual : ViewModelBase, IAnnounceImageRequired {
        protected static readonly ILogger _log = Serilog.Log.ForContext<OneSearchResultVisual>();
        private BitmapSource _documentThumbnailCropped;
        private BitmapSource _documentThumbnail;
        private Boolean _useOriginalThumbnailImage = false;
        private Boolean _isErrorDocumentThumbnail = false;

        private String _status;
        private Boolean _hideElementTypeIcon = true;

        private string _iconClickTooltip;
        private string _titleClickTooltip;

        protected BreadcrumbData _breadcrumb;

        protected readonly ItemURI _itemURI;

        protected SearchResultType _searchResultType;

        /// <summary>
        /// The value is in minutes and sets the sliding expiration of cached thumbnail bytes, so
        /// each read within five minutes of the last one keeps the entry alive.
        /// </summary>
        private const Int32 CACHE_SLIDING_EXPIRATION = 5;

        /// <summary>
        /// This is static, so all instances share it: at most two thumbnail fetches run at once
        /// across every hit, and the rest wait in WaitAsync.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(2);

        public OneSearchResultVisual(string searchString, string itemUri, string title, List<SearchResultItemExtraField> extraFields, ElementType? elementType = null) {
            _itemURI = new ItemURI(itemUri);
            SearchString = searchString;

            var itemExtraFields = new List<SearchResultItemExtraFieldViewModel>();

            // IsElement and IsDocument are virtual and return false in this class, so these
            // branches run only for a subclass that overrides them; otherwise Title stays null and
            // ExtraFields is an empty list.
            if (IsElement) {
                ElementTypeIcon = IconPaths.IconPathFromElementType(elementType.Value);
                // An empty icon path leaves HideElementTypeIcon at its default of true.
                if (!string.IsNullOrEmpty(ElementTypeIcon)) {
                    HideElementTypeIcon = false;
                }                
                Title = title;

                if (extraFields != null) {
                    // OrderBy is stable, so fields with equal Order keep their incoming order.
                    foreach (var efield in extraFields.OrderBy(x => x.Order)) {
                        itemExtraFields.Add(new SearchResultItemExtraFieldViewModel(efield));
                    }
                }
            }

            if (IsDocument) {
                // Mailbox items take their title from the Subject extra field instead of the title
                // argument; if extraFields is null or holds no Subject with a value, Title stays
                // null.
                if (_hierarchyProvider.HasSiteItemSync(HierarchySiteType.MailBox, _itemURI.HierarchyID)) {
                    if (extraFields != null) {
                        SearchResultItemExtraField field = extraFields.Find(x => x.MailField == MailField.Subject);
                        if (field != null && field.Value != null)
                            Title = field.Value.ToString();

                        foreach (var efield in extraFields.OrderBy(x => x.Order)) {
                            // The subject is already shown as Title, so it is left out of the
                            // field list.
                            if (efield.MailField != MailField.Subject) {
                                itemExtraFields.Add(new SearchResultItemExtraFieldViewModel(efield));
                            }
                        }
                    }
                } else {
                    if (!string.IsNullOrEmpty(title)) {
                        // This strips folder and extension, e.g. "reports/q1.pdf" becomes "q1".
                        Title = Path.GetFileNameWithoutExtension(title);
                    }

                    if (extraFields != null) {
                        foreach (var efield in extraFields.OrderBy(x => x.Order)) {
                            itemExtraFields.Add(new SearchResultItemExtraFieldViewModel(efield));
                        }
                    }
                }
            }

            ExtraFields = itemExtraFields;
        }

        public Boolean HideElementTypeIcon {
            get {
                return _hideElementTypeIcon;
            }
            set {
                SetProperty(ref _hideElementTypeIcon, value);
            }
        }

        public string ElementTypeIcon {
            get;
        }


        public virtual Boolean IsDocument {
            get {
                return false;
            }
        }

        public virtual Boolean IsElement {
            get {
                return false;
            }
        }

        public BitmapSource DocumentThumbnailCropped {
            get { return _documentThumbnailCropped; }
            set { SetProperty(ref _documentThumbnailCropped, value); }
        }

        public BitmapSource DocumentThumbnail {
            get { return _documentThumbnail; }
            set { SetProperty(ref _documentThumbnail, value); }
        }

        public Boolean UseOriginalThumbnailImage {
            get {
                return _useOriginalThumbnailImage;
            }
            set {
                SetProperty(ref _useOriginalThumbnailImage, value);
            }
        }

        public Boolean IsErrorDocumentThumbnail {
            get {
                return _isErrorDocumentThumbnail;
            }
            set {
                SetProperty(ref _isErrorDocumentThumbnail, value);
            }
        }

        public string Status {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }        

        public ICommand TitleClickCommand {
            get {
                // A new command object is built on each read, and it publishes this hit's URI as a
                // single open request.
                return new DelegateCommand(() => {
                    _eventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOne(_itemURI);
                });
            }
        }

        public ICommand Button_Open_Document {
            get {
                return new DelegateCommand(async () => {
                    // Nothing happens when the lookup fails or returns no document.
                    var result = await _hierarchyProvider.Document_GetByItemUriAsync(_itemURI);
                    if (result.IsSuccess) {
                        if (result.Result != null) {
                            _hierarchyProvider.Document_OpenAsync(result.Result);
                        }
                    }
                });
            }
        }

        public String IconClickTooltip {
            get {
                if (_iconClickTooltip == null) {
                    // The text is computed once on first read and then cached; non-documents reuse
                    // the title tooltip, so a folder hit shows the folder title text on its icon
                    // as well.
                    _iconClickTooltip = IsDocument ? Resources.Localization.FTResult_IconClick_Tooltip_Document : TitleClickTooltip;
                }

                return _iconClickTooltip;
            }
        }

        public String TitleClickTooltip {
            get {
                if (_titleClickTooltip == null) {
                    _titleClickTooltip = IsDocument ? Resources.Localization.FTResult_TitleClick_Tooltip_Document : Resources.Localization.FTResult_TitleClick_Tooltip_Folder;
                }

                return _titleClickTooltip;
            }
        }

        public String SearchString {
            get;
            set;
        }

        public String Title {
            get;
        }

        public List<SearchResultItemExtraFieldViewModel> ExtraFields {
            get;
        }

        public BreadcrumbData Breadcrumb {
            get {
                return _breadcrumb;
            }
            set {
                SetProperty(ref _breadcrumb, value);
            }
        }

        public string ItemURI {
            get {
                return _itemURI.ToString();
            }
        }

        public string SearchResultTypeString {
            get {
                return _searchResultType.ToString();
            }
        }


        public bool IsShare {
            get;set;
        }


        public bool IsFollowUp {
            get;set;
        }

        public bool IsRSS
        {
            get; set;
        }

        private bool? _thumbnailLoaded;
        public bool? ThumbnailLoaded {
            get { return _thumbnailLoaded; }
            set { SetProperty(ref _thumbnailLoaded, value); }
        }

        /// <summary>
        /// Only the first call per hit, or the first after a release, starts a load: null means
        /// not requested, false loading, true done.
        /// </summary>
        public void AnnounceImageRequired() {
            if (this.IsDocument) {
                if (!ThumbnailLoaded.HasValue) {
                    ThumbnailLoaded = false;
                    Status = $"image required, waiting";
                    Task.Run(async () => {
                        Byte[] thumbnail = null;

                        // Every instance with the same URI uses the same key, so repeated hits for
                        // one document reuse one cached byte array.
                        String thumb_itemUri = "Thumbnail_" + ItemURI;

                        if (MemoryCache.Default.Contains(thumb_itemUri)) {
                            // If the entry expired between Contains and Get, or is not a byte
                            // array, thumbnail stays null and the fetch below runs.
                            thumbnail = MemoryCache.Default.Get(thumb_itemUri) as Byte[];
                        }

                        if (thumbnail == null) {
                            // The cache is checked before waiting, so a cached thumbnail never
                            // queues behind the semaphore.
                            await _semaphore.WaitAsync();
                            try {
                                var result = await _hierarchyProvider.Document_GetThumbnailAsync(ItemURI);
                                // Only successful non-null results are cached; after a failed
                                // fetch, the next load following ReleaseImage fetches again.
                                if (result.IsSuccess && result.Result != null) {
                                    thumbnail = result.Result;
                                    MemoryCache.Default.Add(thumb_itemUri, thumbnail, new CacheItemPolicy() { SlidingExpiration = TimeSpan.FromMinutes(CACHE_SLIDING_EXPIRATION) });
                                }
                            } finally {
                                // The slot is released in finally, so a throwing fetch cannot keep
                                // one of the two slots forever.
                                _semaphore.Release();
                            }
                        }

                        // The property changes are made inside Helper.CurrentDispatcher.Invoke
                        // rather than directly on the pool thread running this task.
                        Helper.CurrentDispatcher.Invoke(() => {
                            Status = $"image received and set";
                            // A null or zero-length result sets the error flag instead of building
                            // a bitmap.
                            if (thumbnail == null || thumbnail.Length == 0) {
                                IsErrorDocumentThumbnail = true;
                            } else {
                                DocumentThumbnail = thumbnail.CreateBitmapImage();
                                UseOriginalThumbnailImage = true;
                            }
                            // This is set last, after the image or error flag, so ThumbnailLoaded
                            // turns true only once the result is in place.
                            ThumbnailLoaded = true;
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Frees the bitmaps and, once a load has finished, clears ThumbnailLoaded so
        /// AnnounceImageRequired will reload it.
        /// </summary>
        public void ReleaseImage() {
            // IsErrorDocumentThumbnail and UseOriginalThumbnailImage are not reset here and keep
            // their last values.
            DocumentThumbnailCropped = null;
            DocumentThumbnail = null;
            // A release during loading (false) keeps false, so a second AnnounceImageRequired does
            // not start a duplicate fetch; the running load still sets DocumentThumbnail when it
            // completes.
            if (ThumbnailLoaded == true) {
                ThumbnailLoaded = null;
            }
            Status = $"image released";
        }

        private Boolean _docPreviewSelected = false;
        public Boolean DocPreviewSelected {
            get {
                return _docPreviewSelected;
            }
            set {
                SetProperty(ref _docPreviewSelected, value);
            }
        }
    }
}
