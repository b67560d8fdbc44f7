/*
 * View model behind a paged document preview: it loads page images through per-page view models,
 * tracks the current page, and offers rotation plus next/previous document navigation. The
 * item-URI constructor flags mailbox documents, hides some controls for versioned items, then
 * initializes and starts loading. The visual-based constructor only initializes, so its caller
 * must call BeginLoad. BeginLoad creates a prefetch batch of pages, and the first page to report
 * its total page count triggers CreateAllPages, which resizes the collection on the dispatcher.
 * Scrolling restarts a short timer whose tick loads the visible pages, and Destroy unhooks events,
 * cancels loads and clears all references.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using System.Windows.Threading;
using cyroRel.Forms.Services;
using cyroRel.API;
using System.Windows;
using cyroRel.Utils;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;

namespace cyroRel.Forms.Controls.DocPreview
{
    public class DocPreviewViewModel : ViewModelBase
    {
        #region global const

        /// <summary>
        /// Signature of the next/previous events; handlers receive this preview's own item URI and
        /// decide which document to show.
        /// </summary>
        public delegate void DocumentChangeRequestedHandler(Nornenia.Unify.CommonItemURI.ItemURI itemURI);

        #region Logging

        static readonly log4net.ILog _log = log4net.LogManager.GetLogger(
            typeof(DocPreviewViewModel)
        );
        #endregion
        #endregion

        #region global vars
        /// <summary>
        /// 1-based page number; 0 means not yet set, and the CurrentPageNumber getter reports it as
        /// 1.
        /// </summary>
        int _currentPageNumber = 0;
        int _pageNumberCount = 0;
        /// <summary>
        /// Set after the first BeginLoad so a second call does not create the pages again.
        /// </summary>
        bool _loadInitialized = false;
        /// <summary>
        /// Ensures CreateAllPages runs once per instance, no matter how many pages raise
        /// ImageLoaded.
        /// </summary>
        bool ImageLoadedFired = false;
        ObservableCollection<DocPageViewModel> _docPageViewModels;
        /// <summary>
        /// Its token goes to every page view model, so the Cancel call in Destroy reaches all
        /// pending page loads.
        /// </summary>
        CancellationTokenSource _cancelSource;
        MailBoxDocument _mailBoxDocument;

        /// <summary>
        /// Static, so every instance shares one value, and Destroy on any instance clears it for
        /// all of them.
        /// </summary>
        public static DocPreviewWindow Window { get; set; }

        bool _show_DocPreview_Attributes = true;
        bool _show_DocPreview_OpenDocument = true;

        // Next + Prev Navigation
        HierarchyDocument _hierarchyDocument;
        bool _existsPrevious = false;
        bool _existsNext = false;
        public DocPreviewProvider DocPreview;

        public string ItemUri;
        public Nornenia.Unify.CommonItemURI.ItemURI ItemURI;

        public bool IsClassificationOpen = false;

        /// <summary>
        /// Rotation steps cycled in order by Button_Rotate_Execute.
        /// </summary>
        static List<double> _availableAngels = new List<double>() { 0, 90, 180, 270 };

        double _angle = 0;

        /// <summary>
        /// Set by the item-URI constructor when the item's hierarchy is a mailbox site; it switches
        /// the window title to the mail subject.
        /// </summary>
        bool _docIsMailBoxItem = false;

        List<string> _highLightWords;

        #region Infinite Scrolling Events & Global variables
        /// <summary>
        /// The scroll tick casts these two values to int and uses them directly as page indices.
        /// </summary>
        double _VerticalOffset;
        double _ViewportHeight;

        DispatcherTimer _ImageLoadOnScrollTimer;
        #endregion

        #endregion

        public event DocumentChangeRequestedHandler NextDocumentRequested;

        public event DocumentChangeRequestedHandler PreviousDocumentRequested;

        public event EventHandler WindowCloseRequested;

        #region domain properties
        // Next Prev Navigation
        public DocPreviewViewModel Previous { get; set; }

        public DocPreviewViewModel Next { get; set; }

        /// <summary>
        /// Loaded lazily and synchronously on first read when no document is set and ItemUri is
        /// non-empty. The mailbox flag comes from the globally selected site type, not from
        /// DocIsMailBoxItem.
        /// </summary>
        public HierarchyDocument HierarchyDocument
        {
            get
            {
                if (_hierarchyDocument == null)
                {
                    if (!String.IsNullOrEmpty(ItemUri))
                    {
                        // RunSync blocks the calling thread until the lookup completes, so the
                        // first read of this property can stall the UI.
                        var result = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_GetByItemUriAsync(ItemUri,
                            UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.MailBox));
                        _hierarchyDocument = result.Result;
                    }
                }
                return _hierarchyDocument;
            }

            set
            {
                _hierarchyDocument = value;
            }
        }

        /// <summary>
        /// The setter also raises Button_Navigation_Visible because that property depends on both
        /// ExistsPrevious and ExistsNext.
        /// </summary>
        public bool ExistsPrevious
        {
            get { return _existsPrevious; }
            set
            {
                SetProperty(ref _existsPrevious, value);
                Notify("Button_Navigation_Visible");
            }
        }

        public bool ExistsNext
        {
            get { return _existsNext; }
            set
            {
                SetProperty(ref _existsNext, value);
                Notify("Button_Navigation_Visible");
            }
        }

        public ICommand Close_FastViewer_Button { get; set; }
        public DelegateCommand Button_Next_Document { get; set; }

        public DelegateCommand Button_Previous_Document { get; set; }

        public ICommand Rotate { get; set; }

        public double Angle
        {
            get { return _angle; }
            set
            {
                SetProperty(ref _angle, value);
            }
        }

        /// <summary>
        /// Setting true also hides the attribute panel; setting false leaves it as it was.
        /// </summary>
        public bool DocIsMailBoxItem
        {
            get
            {
                return _docIsMailBoxItem;
            }
            set
            {
                SetProperty(ref _docIsMailBoxItem, value);
                if (value)
                {
                    Show_DocPreview_Attributes = false;
                }
            }
        }
        public bool Show_DocPreview_Attributes
        {
            get
            {
                return _show_DocPreview_Attributes;
            }
            set
            {
                SetProperty(ref _show_DocPreview_Attributes, value);
            }
        }

        public bool Show_DocPreview_OpenDocument
        {
            get
            {
                return _show_DocPreview_OpenDocument;
            }
            set
            {
                SetProperty(ref _show_DocPreview_OpenDocument, value);
            }
        }
        #endregion

        /// <summary>
        /// Full constructor. Initialize must run before BeginLoad, because BeginLoad adds pages to
        /// the collection that Initialize creates.
        /// </summary>
        public DocPreviewViewModel(ItemURI docItemURI, List<string> highLightWords = null)
        {
            _highLightWords = highLightWords;
            _cancelSource = new CancellationTokenSource();

            // A document counts as a mailbox item when its hierarchy ID matches a site of type
            // MailBox. Only then is the mail document fetched, synchronously, for the window
            // title.
            if(_hierarchyProvider.SiteItems.FirstOrDefault(x => x.SiteType == HierarchySiteType.MailBox && x.HierarchyId == docItemURI.HierarchyID) != null)
            {
                DocIsMailBoxItem = true;

                var result = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_GetMailBoxDocumentAsync((string)docItemURI));
                _mailBoxDocument = result.Result;
            }

            // A non-zero EidVersion means a specific version is shown, so the attribute and
            // open-document controls are hidden.
            if (docItemURI.EidVersion != 0)
            {
                Show_DocPreview_Attributes = false;
                Show_DocPreview_OpenDocument = false;
            }

            this.ItemUri = (string)docItemURI;
            this.ItemURI = docItemURI;

            this.Initialize();
            this.BeginLoad();
        }

        /// <summary>
        /// This constructor neither checks for a mailbox nor starts loading, and it passes no
        /// highlight words; the caller must invoke BeginLoad.
        /// </summary>
        public DocPreviewViewModel(HierarchyDocumentVisual hierarchyDocumentVisual)
        {
            _cancelSource = new CancellationTokenSource();

            this.ItemUri = hierarchyDocumentVisual.HierarchyDocument.ItemUri;
            this.ItemURI = new ItemURI(hierarchyDocumentVisual.HierarchyDocument.ItemUri);

            this.HierarchyDocument = hierarchyDocumentVisual.HierarchyDocument;

            this.Initialize();
        }

        /// <summary>
        /// Teardown order matters: the tick handler is detached before the timer stops, the token
        /// is cancelled so running page loads can stop, and ImageLoaded is unsubscribed before
        /// pages are destroyed. withGC forces a full collection afterwards.
        /// </summary>
        public void Destroy(bool withGC = false)
        {
            if (_ImageLoadOnScrollTimer != null)
            {
                _ImageLoadOnScrollTimer.Tick -= ImageLoadOnScrollTimer_Tick;
            }

            _ImageLoadOnScrollTimer?.Stop();
            _ImageLoadOnScrollTimer = null;

            _hierarchyProvider = null;

            _cancelSource?.Cancel();
            _cancelSource = null;

            ItemUri = null;
            ItemURI = null;

            HierarchyDocument = null;

            Previous = null;
            Next = null;

            // ToList takes a snapshot, so the loop does not walk the live collection while pages
            // are being changed.
            _docPageViewModels?.ToList().Foreach(p => p.ImageLoaded -= DocPageViewModel_ImageLoaded);

            _docPageViewModels?.ToList().Foreach(p => p?.Destroy(withGC));

            _docPageViewModels?.Clear();
            _docPageViewModels = null;

            Window = null;

            DocPreview = null;

            if (withGC == true)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        #region Functions

        /// <summary>
        /// Creates the scroll timer, preview provider, page collection and commands. The
        /// VerticalOffset setter uses the timer, so it needs this method to have run first.
        /// </summary>
        void Initialize()
        {
            _log.Debug(() => $"DocPreviewViewModel.Initialize for ItemUri='{ItemUri.ToStringEx()}'");

            _ImageLoadOnScrollTimer = new DispatcherTimer();

            DocPreview = new DocPreviewProvider(
                    _hierarchyProvider.Configuration.CurrentEnvironment.WebUrl,
                    _hierarchyProvider.Configuration.CurrentEnvironment.CoreUrl
                    );

            this.DocPageViewModels = new ObservableCollection<DocPageViewModel>();

            this.Button_Next_Document = new DelegateCommand(Button_Next_Document_Execute, Button_Next_Document_CanExecute);
            this.Button_Previous_Document = new DelegateCommand(Button_Previous_Document_Execute, Button_Previous_Document_CanExecute);
            this.Close_FastViewer_Button = new DelegateCommand(Close_FastViewer_Button_Execute);
            this.Rotate = new DelegateCommand(this.Button_Rotate_Execute);

            // Besides setting page 1, this raises the notifications for the images and the page
            // buttons.
            this.CurrentPageNumber = 1;
        }

        /// <summary>
        /// Moves to the next angle and wraps around: 270 is at index 3, becomes 4, which equals
        /// Count, so it resets to 0. An angle outside the list gives IndexOf -1, which moves to
        /// index 0 (0 degrees).
        /// </summary>
        void Button_Rotate_Execute()
        {
            int angleIndex = _availableAngels.IndexOf(Angle);

            angleIndex++;

            if (angleIndex == _availableAngels.Count)
            {
                angleIndex = 0;
            }

            Angle = _availableAngels[angleIndex];
        }

        /// <summary>
        /// The setter does not clamp the value. It raises every property that depends on the
        /// current page, so bound images and buttons refresh together.
        /// </summary>
        public int CurrentPageNumber
        {
            get
            {
                return _currentPageNumber == 0 ? 1 : _currentPageNumber;
            }
            set
            {
                _currentPageNumber = value;
                this.Notify("CurrentPageNumber");
                this.Notify("CurrentPageIndex");
                this.Notify("CurrentImage");
                this.Notify("NextImage");
                this.Notify("PreviousImage");
                this.Notify("Button_Left_Visible");
                this.Notify("Button_Right_Visible");
            }
        }



        /// <summary>
        /// Zero-based view of the page number: page 3 is index 2, and setting index 2 sets page 3.
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                return CurrentPageNumber - 1;
            }
            set
            {
                CurrentPageNumber = value + 1;
                this.Notify("CurrentPageIndex");
            }
        }

        /// <summary>
        /// Starts as the prefetch count and is replaced by the real total in CreateAllPages.
        /// </summary>
        public int PageNumberCount
        {
            get
            {
                return _pageNumberCount;
            }
            set
            {
                _pageNumberCount = value;
                this.Notify("PageNumbers");
            }
        }

        #region Infinite Scrolling Properties

        public ObservableCollection<DocPageViewModel> DocPageViewModels
        {
            get
            {
                return _docPageViewModels;
            }
            set
            {
                _docPageViewModels = value;
                this.Notify("DocPageViewModels");
            }
        }
        #endregion

        #region UI Properties
        public string DocumentPreviewWindowTitle
        {
            get
            {
                if (DocIsMailBoxItem && _mailBoxDocument is object)
                {
                    return _mailBoxDocument.Mail_Subject;
                }
                else
                {
                    if (HierarchyDocument != null)
                    {
                        return HierarchyDocument.WebDavName;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null while the page for the current index has not been created yet, for example
        /// index 5 when only 3 pages exist.
        /// </summary>
        public BitmapSource CurrentImage
        {
            get
            {
                if (DocPageViewModels.Count <= CurrentPageIndex)
                {
                    return null;
                }

                return DocPageViewModels[CurrentPageIndex].Image;
            }
        }

        /// <summary>
        /// Only returns an image when a later page exists: with 4 pages, index 3 has no next image.
        /// </summary>
        public BitmapSource NextImage
        {
            get
            {
                if (CurrentPageIndex < DocPageViewModels.Count - 1)
                {
                    return DocPageViewModels[CurrentPageIndex + 1].Image;
                }
                else
                {
                    return null;
                }
            }
        }

        public BitmapSource PreviousImage
        {
            get
            {
                if (CurrentPageIndex > 0)
                {
                    return DocPageViewModels[CurrentPageIndex - 1].Image;
                }
                else
                {
                    return null;
                }
            }
        }


        public void Close_FastViewer_Button_Execute()
        {
            WindowCloseRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Button_Left_Execute()
        {
            this.CurrentPageNumber--;
        }

        /// <summary>
        /// Keeps the page number at or above 1.
        /// </summary>
        public bool Button_Left_CanExecute()
        {
            return this.CurrentPageNumber > 1;
        }

        public void Button_Right_Execute()
        {
            this.CurrentPageNumber++;
        }

        /// <summary>
        /// Compares against PageNumberCount, which is only the prefetch count until the real total
        /// arrives.
        /// </summary>
        public bool Button_Right_CanExecute()
        {
            return this.CurrentPageNumber < this.PageNumberCount;
        }

        #region Navigation

        /// <summary>
        /// Sends this document's URI; the subscriber works out the following document.
        /// </summary>
        public void Button_Next_Document_Execute()
        {
            NextDocumentRequested?.Invoke(new ItemURI(ItemUri));
        }

        public bool Button_Next_Document_CanExecute()
        {
            return ExistsNext;
        }

        public void Button_Previous_Document_Execute()
        {
            PreviousDocumentRequested?.Invoke(new ItemURI(ItemUri));
        }

        public bool Button_Previous_Document_CanExecute()
        {
            return ExistsPrevious;
        }
        #endregion

        #region Infinite Scrolling Events & Functions

        /// <summary>
        /// Debounce: every scroll change restarts a 0.2 s timer, so images load only after
        /// scrolling pauses. The handler is removed before it is added so it is never attached
        /// twice.
        /// </summary>
        public double VerticalOffset
        {
            get { return _VerticalOffset; }
            set
            {
                _VerticalOffset = value;
                this.Notify("VerticalOffset");

                _ImageLoadOnScrollTimer.Stop();
                _ImageLoadOnScrollTimer.Interval = TimeSpan.FromSeconds(0.2);
                _ImageLoadOnScrollTimer.Tick -= ImageLoadOnScrollTimer_Tick;
                _ImageLoadOnScrollTimer.Tick += ImageLoadOnScrollTimer_Tick;
                _ImageLoadOnScrollTimer.Start();
            }
        }

        public double ViewportHeight
        {
            get { return _ViewportHeight; }
            set
            {
                _ViewportHeight = value;
                this.Notify("ViewportHeight");
            }
        }

        /// <summary>
        /// Loads pages from the integer part of the offset up to the integer part of offset plus
        /// height plus 1, excluding that end. For example, offset 2.4 and height 3 give i from 2 to
        /// 5. Indices past the collection are skipped, and the timer is stopped so it fires once
        /// per pause.
        /// </summary>
        void ImageLoadOnScrollTimer_Tick(object sender, EventArgs e)
        {
            if (this.DocPageViewModels != null)
            {
                for (int i = (int)_VerticalOffset; i < (int)(this.ViewportHeight + _VerticalOffset + 1); i++)
                {
                    if (i < this.DocPageViewModels.Count)
                    {
                        this.DocPageViewModels[i].LoadImageAsync();
                    }
                }

                ((DispatcherTimer)sender).Stop();

                // Raises a change notification named ImageLoaded so bindings can react once the
                // visible pages have been requested.
                NotifyPropertyChanged("ImageLoaded");
            }
        }

        #endregion

        #region Goto Page Button
        /// <summary>
        /// Collapsed on the first page and also while CurrentPageNumber is 1 because no page was
        /// set.
        /// </summary>
        public Visibility Button_Left_Visible
        {
            get
            {
                return (CurrentPageNumber == 1) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility Button_Right_Visible
        {
            get
            {
                // Uses an equality check, so the button stays visible if the page number ever
                // exceeds the count.
                return (CurrentPageNumber == PageNumberCount) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility Button_Navigation_Visible
        {
            get
            {
                // Hidden only when neither a previous nor a next document exists.
                return (!ExistsNext && !ExistsPrevious) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        #endregion

        #endregion

        #endregion

        #region save functions

        /// <summary>
        /// Creates PrefetchNumberOfDocPageViewModels pages, links each to its predecessor,
        /// subscribes to their ImageLoaded, starts every load and selects the first page. It does
        /// nothing on later calls.
        /// </summary>
        public void BeginLoad()
        {
            if (!_loadInitialized)
            {
                for (int i = 0; i < DocPageViewModel.PrefetchNumberOfDocPageViewModels; i++)
                {
                    DocPageViewModel prevDocPageViewModel = null;

                    // Captures the page added in the previous pass before the new one is appended,
                    // so it can be set as the new page's Previous.
                    if (i != 0)
                    {
                        prevDocPageViewModel = _docPageViewModels.Last();
                    }

                    this.DocPageViewModels.Add(new DocPageViewModel(i, this, _cancelSource.Token, _highLightWords));

                    if (i != 0 && prevDocPageViewModel != null)
                    {
                        this._docPageViewModels.Last().Previous = prevDocPageViewModel;
                    }
                }

                // A provisional count until a page reports the real total.
                this.PageNumberCount = DocPageViewModel.PrefetchNumberOfDocPageViewModels;
                this.CurrentPageNumber = 1;

                foreach (DocPageViewModel currentDocPageViewModel in this.DocPageViewModels)
                {
                    currentDocPageViewModel.ImageLoaded += DocPageViewModel_ImageLoaded;

                    currentDocPageViewModel.LoadImageAsync();
                }

                this.DocPageViewModels[0].Selected = true;
            }

            _loadInitialized = true;
        }

        #region helper Functions
        /// <summary>
        /// Handles only the first report. Invoke runs CreateAllPages synchronously on the UI
        /// dispatcher, because the bound ObservableCollection has to be changed on that thread.
        /// </summary>
        void DocPageViewModel_ImageLoaded(int TotalPages)
        {
            if (!ImageLoadedFired)
            {
                ImageLoadedFired = true;

                Helper.CurrentDispatcher.Invoke(() => CreateAllPages(TotalPages));
            }
        }

        /// <summary>
        /// Grows or trims the collection to TotalPages. With 5 prefetched pages and a total of 12,
        /// indices 5 to 11 are added, each chained to its predecessor; a total of 2 removes three
        /// pages from the end. Added pages get no ImageLoaded handler and are not loaded here; the
        /// scroll tick loads them.
        /// </summary>
        void CreateAllPages(int TotalPages)
        {
            PageNumberCount = TotalPages;

            for (int i = DocPageViewModels.Count; i < TotalPages; i++)
            {
                DocPageViewModel prevDocPageViewModel = null;

                if (i != 0)
                {
                    prevDocPageViewModel = _docPageViewModels.Last();
                }

                DocPageViewModels.Add(new DocPageViewModel(i, this, _cancelSource.Token, _highLightWords));

                if (i != 0 && prevDocPageViewModel != null)
                {
                    _docPageViewModels.Last().Previous = prevDocPageViewModel;
                }
            }

            // The if guard is needed because the do-while body always runs once, even when nothing
            // should be removed.
            if (TotalPages < DocPageViewModels.Count)
            {
                do
                {
                    DocPageViewModels.Remove(DocPageViewModels.Last());
                } while (DocPageViewModels.Count > TotalPages);
            }

            // Assigning the property to itself re-raises the image and button notifications, which
            // now depend on the new page count.
            CurrentPageNumber = CurrentPageNumber;
        }
        #endregion


        /// <summary>
        /// Public wrapper so code outside this class can raise property-change notifications
        /// through Notify.
        /// </summary>
        public void NotifyPropertyChanged(string name)
        {
            this.Notify(name);
        }

        #endregion
    }
}
