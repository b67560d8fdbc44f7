/*
 * Supplies the folder properties tab, which shows the selected element's breadcrumb, icon,
 * favorite, offline and subscription state, and creator and modifier fields. Initialize must run
 * first, because GetViewControl and the computed properties read the hierarchy provider it stores.
 * GetViewControl sets the element, clears both breadcrumbs, starts InitializeAsync on the thread
 * pool and returns a PropertyTab bound to this same shared instance. InitializeAsync loads the
 * breadcrumb for the element and, for non-share items, for the item it links to. It assigns each
 * result on the UI thread only if the element has not been replaced in the meantime.
 */
using cyroRel.API;
using cyroRel.API.Breadcrumb;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.FolderProperties
{
    [ExportPropertyTab(0, true, "FolderProperties", "FolderProperties Property Tab.",
        PropertyTabHost.FolderProperties
    )]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ViewModel : BindableBase, IPropertyTab
    {
        private IHierarchyProvider _hierarchyProvider;
        private IUIStateService _uiStateService;
        private IEventAggregator _eventAggregator;
        private PropertyTabHost _currentHost;
        /// <summary>
        /// Holds the format from the latest GetViewControl call; HasVisibility reads its field view
        /// settings for the creator and modifier fields.
        /// </summary>
        private ElementFormat _elementFormat;
        private bool _isDirty = false;

        private BreadcrumbData _breadcrumb;
        private BreadcrumbData _breadcrumbOriginal;
        private HierarchyElement _element;
        public string Header { get { return Localization.Classification_ItemProperties; } }
        public string Icon
        {
            get { return @"pack://application:,,,/cyroRel.Resources;Component/Icons/ctx_edit_attributes_16.png"; }
        }
        private bool _isValid = true;
        public bool IsValid
        {
            get { return _isValid; }
            set { SetProperty(ref _isValid, value); }
        }
        public bool IsDirty
        {
            get { return _isDirty; }
            set { SetProperty(ref _isDirty, value); }
        }
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance,
                               IEventAggregator EventAggregator, PropertyTabHost currentHost)
        {
            _hierarchyProvider = provider;
            _uiStateService = UIStateInstance;
            _eventAggregator = EventAggregator;
            _currentHost = currentHost;
        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyElement parentHierarchyElement, HierarchyItem hierarchyItem, object obj = null)
        {
            _elementFormat = elementFormat;
            Element = hierarchyItem as HierarchyElement;
            // Clears both breadcrumbs so values from the previous element do not show while the
            // new ones load.
            Breadcrumb = null;
            BreadcrumbOriginal = null;
            // The task is discarded, so the control returns at once and the breadcrumbs appear
            // later through property change notification.
            _ = Task.Run(InitializeAsync);
            return new PropertyTab() { DataContext = this };
        }

        private async Task InitializeAsync()
        {
            // Captures the element this load belongs to; the instance is shared, so a later
            // GetViewControl call can replace Element before the awaits finish.
            var element = Element;
            var breadCrumb = await GetBreadcrumb(element.ItemUri);
            if (breadCrumb != null)
            {
                // The equality check drops a stale result when the user has since moved to another
                // element.
                DispatcherHelper.InvokeUi(() => { if (Element == element) Breadcrumb = breadCrumb; });
            }

            var item = new ItemURI(element.ItemUri);
            // Share items skip the linked-item lookup, so BreadcrumbOriginal stays null and its
            // row stays collapsed.
            if (!item.IsShare)
            {
                string uri = item.GetLinkedItemUri().ToString();
                // A second breadcrumb is fetched only when the linked URI differs from the
                // element's own, meaning the element points at another item.
                if (uri != element.ItemUri)
                {
                    var originalBreadcrumb = await GetBreadcrumb(uri);
                    if (originalBreadcrumb != null)
                    {
                        DispatcherHelper.InvokeUi(() => { if (Element == element) BreadcrumbOriginal = originalBreadcrumb; });
                    }
                }
            }
        }

        /// <summary>
        /// Binds the static helper to the provider stored by Initialize.
        /// </summary>
        private Task<BreadcrumbData> GetBreadcrumb(string itemUri)
            => GetBreadcrumb(_hierarchyProvider, itemUri);

        /// <summary>
        /// Returns null when the provider reports failure, so callers skip the assignment and the
        /// breadcrumb stays empty.
        /// </summary>
        internal static async Task<BreadcrumbData> GetBreadcrumb(IHierarchyProvider provider, string itemUri)
        {
            HierarchyProviderResult<BreadcrumbData> result = await provider.BreadCrumb_GetDataExAsync(itemUri, false);
            if (result.IsSuccess)
            {
                return result.Result;
            }
            return null;
        }

        /// <summary>
        /// Null means this tab contributes no custom commands.
        /// </summary>
        public List<IPropertyTabCommand> GetCustomCommands()
            => null;

        public bool ExecuteCommand(string ID, HierarchyItem hierarchyItem)
            => true;

        /// <summary>
        /// The tab is enabled for any non-null item but, per IsVisible, shown only for elements.
        /// </summary>
        public bool IsEnabled(HierarchyItem hierarchyItem)
            => hierarchyItem != null;

        public bool IsVisible(HierarchyItem hierarchyItem)
            => hierarchyItem is HierarchyElement;

        public BreadcrumbData Breadcrumb
        {
            get => _breadcrumb;
            set => SetProperty(ref _breadcrumb, value);
        }

        public BreadcrumbData BreadcrumbOriginal
        {
            get => _breadcrumbOriginal;
            set
            {
                // SetProperty returns true only when the value changed, so the dependent
                // visibility is re-raised only then.
                if (SetProperty(ref _breadcrumbOriginal, value))
                    RaisePropertyChanged(nameof(BreadcrumbOriginalVisibility));
            }
        }

        public Visibility BreadcrumbOriginalVisibility
        {
            get
            {
                // Collapsed when no linked breadcrumb was loaded or it reports no breadcrumb.
                if (BreadcrumbOriginal?.HasBreadcrumb == true)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }


        public string IconSource
            => IconPaths.IconPathFromElementType(_element.ElementType);


        public bool IsFavorite
            => _hierarchyProvider.FavoriteItemUris.Contains(_element.ItemUri);

        /// <summary>
        /// False when the client settings hold no offline list; otherwise true if any entry's URI
        /// matches the element's, ignoring case.
        /// </summary>
        public bool IsOffline
            => _hierarchyProvider.ClientSettings.ClientSettings.OfflineItems != null &&
            _hierarchyProvider.ClientSettings.ClientSettings.OfflineItems
                .FirstOrDefault(i => i.ItemUri.Equals(_element.ItemUri, 
                StringComparison.InvariantCultureIgnoreCase)) != null;

        /// <summary>
        /// Read from the element's status flags, so it is true whenever the Subscribed bit is set
        /// alongside others.
        /// </summary>
        public bool IsSubscribed
            => _element.ItemStatus.HasFlag(ItemStatuses.Subscribed);


        public HierarchyElement Element
        {
            get => _element;
            private set
            {
                // These properties are all computed from the element or the format, so each is
                // re-raised by hand for bindings to refresh.
                SetProperty(ref _element, value);
                RaisePropertyChanged(nameof(IsFavorite));
                RaisePropertyChanged(nameof(IsOffline));
                RaisePropertyChanged(nameof(IconSource));
                RaisePropertyChanged(nameof(IsAnyVisible));
                RaisePropertyChanged(nameof(IsCreatedVisible));
                RaisePropertyChanged(nameof(IsCreatedByVisibility));
                RaisePropertyChanged(nameof(IsCreationOnVisibility));
                RaisePropertyChanged(nameof(IsModifiedVisible));
                RaisePropertyChanged(nameof(IsModifiedByVisibility));
                RaisePropertyChanged(nameof(IsModifiedOnVisibility));
            }
        }

        /// <summary>
        /// Maps one field's view setting to a WPF visibility. A field with no setting, or whose
        /// flags lack Show, is collapsed. SingleOrDefault throws if the format lists the same field
        /// twice.
        /// </summary>
        private Visibility HasVisibility(ElementField elementField)
        {
            ElementFieldViewSettings elementFieldSetting = _elementFormat.ElementFieldViewSettings.SingleOrDefault(a => a.Field == elementField);
            if (elementFieldSetting == null || !elementFieldSetting.Visibility.HasFlag(ElementVisibility.Show))
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        /// <summary>
        /// Which overload runs depends on the types of IsCreatedVisible and IsModifiedVisible;
        /// either way the result is true if at least one is set.
        /// </summary>
        public bool IsAnyVisible => IsVisible(IsCreatedVisible,
                                              IsModifiedVisible);

        public Visibility IsCreatedByVisibility => HasVisibility(ElementField.CreatorName);
        public Visibility IsCreationOnVisibility => HasVisibility(ElementField.CreationDate);
        public Visibility IsModifiedByVisibility => HasVisibility(ElementField.ModifiedName);
        public Visibility IsModifiedOnVisibility => HasVisibility(ElementField.ModifiedDate);

        /// <summary>
        /// Returns false for an empty array, since Any finds no match.
        /// </summary>
        private bool IsVisible(params Visibility[] visilibities) =>
            visilibities.Any(a => a == Visibility.Visible);

        private bool IsVisible(params bool[] visibles) =>
            visibles.Any(a => a == true);
    }
}
