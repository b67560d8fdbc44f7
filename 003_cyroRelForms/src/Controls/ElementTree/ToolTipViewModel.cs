/*
 * Holds the tooltip contents for one tree item, identified by an item URI string. Show moves
 * Status to Loading inside a dispatcher callback and then fetches ToolTipData through
 * _hierarchyProvider. Name, Breadcrumb and each entry in Items are set back on the UI dispatcher.
 * The load ends with Status set to Loaded, where HasDetails is true when Items is not empty. A
 * loaded result is reused for 15 seconds before ShouldLoad permits another load.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Utils;
using Serilog;

namespace cyroRel.Forms.Controls.ElementTree
{
    public class ToolTipViewModel : ViewModelBase
    {
        /// <summary>
        /// Freshness window for loaded data: ShouldLoad stays false while LoadedAt is younger than
        /// this.
        /// </summary>
        private static readonly TimeSpan _loadingTimeout = TimeSpan.FromSeconds(15);
        /// <summary>
        /// Static, so a single lock covers the Status check-and-set in Show for every instance.
        /// </summary>
        private static readonly object _lock = new object();
        private static readonly ILogger _log = Serilog.Log.ForContext<ToolTipViewModel>();

        private string _name;
        private string _breadcrumb;
        private bool _hasBreadcrumb;
        private int _maxWidth;
        private int _maxLabelWidth;
        /// <summary>
        /// Set only by the two-argument constructor; the design-time instance leaves it null.
        /// </summary>
        private string ItemUri { get; }

        //needed since it's allowed to replace the items collection
        private ObservableCollection<ToolTipItemViewModel> _items;
        /// <summary>
        /// Replaced as a whole object each time, which lets Show detect a change by reference
        /// comparison.
        /// </summary>
        private LoadingStatus _status;
        private bool _hasBreadcrumbOrDetails;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Breadcrumb
        {
            get => _breadcrumb;
            set
            {
                if (SetProperty(ref _breadcrumb, value))
                {
                    HasBreadcrumb = !string.IsNullOrEmpty(_breadcrumb);
                    // Both the Breadcrumb and the Status setters recompute this flag, so a change
                    // to either one updates it.
                    HasBreadcrumbOrDetails = HasBreadcrumb || Status?.HasDetails == true;
                }
            }
        }

        public bool HasBreadcrumb
        {
            get => _hasBreadcrumb;
            set => SetProperty(ref _hasBreadcrumb, value);
        }

        public int MaxWidth
        {
            get => _maxWidth;
            set => SetProperty(ref _maxWidth, value);
        }

        public int MaxLabelWidth
        {
            get => _maxLabelWidth;
            set => SetProperty(ref _maxLabelWidth, value);
        }

        public ObservableCollection<ToolTipItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public LoadingStatus Status
        {
            get => _status;
            set
            {
                if (SetProperty(ref _status, value))
                {
                    HasBreadcrumbOrDetails = HasBreadcrumb || Status?.HasDetails == true;
                }
            }
        }

        public bool HasBreadcrumbOrDetails
        {
            get => _hasBreadcrumbOrDetails;
            set => SetProperty(ref _hasBreadcrumbOrDetails, value);
        }

        /// <summary>
        /// Leaves Items, Status and ItemUri null.
        /// </summary>
        [Obsolete("Constructor only used at design time")]
        public ToolTipViewModel()
        { }

        public ToolTipViewModel(string itemUri, string name)
        {
            ItemUri = itemUri;

            Name = name;
            // Status is still null at this point, which is why the setters read
            // Status?.HasDetails.
            Breadcrumb = "";

            Items = new ObservableCollection<ToolTipItemViewModel>();
            // Unloaded has no LoadedAt, so ShouldLoad is true and the first Show performs a load.
            Status = LoadingStatus.Unloaded;

            SetMaxWidth();
        }

        private void SetMaxWidth()
        {
            MaxWidth = 800;
            MaxLabelWidth = 600;
        }

        public class LoadingStatus
        {
            /// <summary>
            /// Loading and Unloaded are shared instances, while Loaded creates a new instance
            /// stamped with the current UTC time.
            /// </summary>
            public static readonly LoadingStatus Loading   = new LoadingStatus(isLoading: true, hasDetails: false);
            public static readonly LoadingStatus Unloaded  = new LoadingStatus(isLoading: false, hasDetails: false);

            public static LoadingStatus Loaded(bool hasDetails) =>
                new LoadingStatus(isLoading: false, hasDetails, DateTime.UtcNow);

            public bool IsLoading { get; }
            public bool HasDetails { get; }

            /// <summary>
            /// returns if the data are Unloaded or loaded but old enough that they should be reloaded.
            /// </summary>
            public bool ShouldLoad
            {
                get
                {
                    if (IsLoading)
                        return false;

                    // Example: loaded at 10:00:00 UTC and shown at 10:00:10, the age is 10 s < 15
                    // s, so no reload; shown at 10:00:20, it reloads.
                    if (LoadedAt.HasValue && DateTime.UtcNow - LoadedAt.Value < _loadingTimeout)
                        return false;

                    return true;
                }
            }

            public DateTime? LoadedAt { get; }

            public LoadingStatus(bool isLoading = false, bool hasDetails = false, DateTime? loadedAt = null)
            {
                IsLoading = isLoading;
                HasDetails = hasDetails;
                LoadedAt = loadedAt;
            }
        }

        public async Task Show(bool show)
        {
            if (!show) 
                return;

            // The snapshot is taken off the UI thread and compared with the live Status inside the
            // dispatcher callback.
            var status = Status;
            if (!status.ShouldLoad)
                return;

            var proceed = await Invoke(() =>
            {
                lock (_lock)
                {
                    // If another call has already replaced Status with Loading or a fresh Loaded,
                    // this call stops. An unchanged Status proceeds, because the snapshot already
                    // said it should load.
                    if (status != Status && !Status.ShouldLoad)
                    {
                        return false;
                    }
                    // Setting Loading here makes later Show calls see IsLoading and return early.
                    Status = LoadingStatus.Loading;
                    return true;
                }
            }).ConfigureAwait(false);

            if (!proceed)
                return;

            _log.Debug("loading tooltip data for: {ItemUri}", ItemUri);
            try
            {
                await LoadItems().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // LoadItems handles its own service errors, so this catches only what escapes from
                // it.
                await ReportError(e).ConfigureAwait(false);
            }
            finally
            {
                // Runs on success or failure, so Status always leaves Loading and a reload becomes
                // possible after the timeout.
                await LoadingFinished().ConfigureAwait(false);
            }
        }

        private async Task LoadItems()
        {
            // URIs without the nornenia-item scheme, folder-root URIs and URIs without a primary key
            // get no server call.
            if (!IsValidItemUri(ItemUri))
            {
                // A rejected URI gets no server call and no items, so the status ends as Loaded
                // with HasDetails false.
                Breadcrumb = "";
                await LoadingFinished().ConfigureAwait(false);
                return;
            }

            // RunSync blocks the current background thread until the provider call returns.
            var result = AsyncHelpers.RunSync(() => _hierarchyProvider.GetToolTipDataAsync(ItemUri));

            try
            {
                // A failed or empty result is raised as an exception so that it reaches
                // ReportError, which adds one error row.
                if (result.IsFailure || result.Result is null)
                    throw new Exception("The last service call faulted. Got no details for the ToolTip!");

                await UpdateItems(result.Result).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                await ReportError(e).ConfigureAwait(false);
            }

            await LoadingFinished().ConfigureAwait(false);
        }

        private bool IsValidItemUri(string itemURI)
        {
            // The null check comes first so StartsWith never receives null; the URI is parsed for
            // a primary key only after both prefix checks pass.
            return
                !string.IsNullOrEmpty(itemURI) &&
                itemURI.StartsWith("nornenia-item://", StringComparison.Ordinal) &&
                !itemURI.StartsWith("nornenia-item://hierarchy=0@sf=", StringComparison.Ordinal) &&
                !string.IsNullOrEmpty(new ItemURI(itemURI).FirstPrimaryKeyAsString);
        }

        private async Task UpdateItems(ToolTipData result)
        {
            try
            {
                // without the delay the ToolTip will be shown empty when it first pops up
                await Task.Delay(1); 
                // Name, Breadcrumb and the clearing of old items happen in one dispatcher call,
                // before any new rows are added.
                await Invoke(() =>
                {
                    Name = FormatValue(result.Name);
                    Breadcrumb = result.Breadcrumb;
                    Items.Clear();
                }).ConfigureAwait(false);

                foreach (var field in result.Fields)
                {
                    // Formatting runs off the UI thread; a null or whitespace-only value adds no
                    // row.
                    var value = FormatValue(field);

                    if (!String.IsNullOrWhiteSpace(value))
                    {
                        // Each row is added through its own dispatcher call, so the
                        // ObservableCollection changes only on the UI thread.
                        await Invoke(() => Items.Add(new ToolTipItemViewModel(field.Caption, value))).ConfigureAwait(false);
                    }
                }

                _log.Debug("finished loading tooltip data for: {ItemUri}", ItemUri);
            }
            catch (Exception e)
            {
                await ReportError(e).ConfigureAwait(false);
            }
        }

        private string FormatValue(ToolTipField field)
        {
            // A null value skips the field's formatter and yields null.
            if (field.Value is not null)
            {
                return field.Format.FormattedValue(field.Value, true, null);
            }
            return null;
        }

        private async Task ReportError(Exception ex)
        {
            _log.Error(ex, "error loading details for item {ItemUri}", ItemUri);
            // The value is omitted, so Value becomes "" and the error row shows no separator.
            await Invoke(() => Items.Add(new("Error loading details."))).ConfigureAwait(false);
        }

        private async Task LoadingFinished()
        {
            await Invoke(() =>
            {
                // Items.Count is read on the dispatcher; an error row counts, so a failed load
                // still reports HasDetails true.
                return Status = LoadingStatus.Loaded(Items.Count > 0);
            }).ConfigureAwait(false);
        }

        private async Task Invoke(Action action)
        {
            // Queues the action on Helper.CurrentDispatcher and completes once it has run.
            await Helper.CurrentDispatcher.InvokeAsync(action);
        }

        private async Task<T> Invoke<T>(Func<T> func)
        {
            // Returns the function's result from the dispatcher, which is how Show gets its
            // proceed flag.
            return await Helper.CurrentDispatcher.InvokeAsync(func);
        }
    }
}
