/*
 * Turns a BreadcrumbData model into a list of per-part view models and keeps their item URIs,
 * enabled state and highlight in step with later updates. SetBreadcrumbData rebuilds the list when
 * the text changes. A rebuild picks a site icon and creates either one visual per path part or a
 * single site visual, then assigns item URIs part by part or by walking parent URIs from one item
 * URI. The list is exposed through a default collection view, which is refreshed after each
 * rebuild. Each OneBreadcrumbVisual works out its link colour, command state, strikethrough and
 * tooltip from its URI, enabled flag and deleted state, and publishes an open request when
 * clicked.
 */
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using cyroRel.Utils;
using IconPaths = cyroRel.API.IconPaths;

namespace cyroRel.Forms.Controls.Breadcrumb
{
using Resources = cyroRel.Resources;
    public class BreadcrumbViewModel : ViewModel.ViewModelBase
    {
        protected static readonly Serilog.ILogger _log = Serilog.Log.ForContext<BreadcrumbViewModel>();

        /// <summary>
        /// Parameterless path, which takes the shared event aggregator and hierarchy provider from
        /// their service singletons.
        /// </summary>
        public BreadcrumbViewModel()
            : this(EventAggregatorService.Instance.EventAggregator, Services.HierarchyProviderService.Instance.HierarchyProvider)
        { }

        internal BreadcrumbViewModel(IEventAggregator eventAggregator, IHierarchyProvider hierarchyProvider)
            : base(eventAggregator, hierarchyProvider)
        {
            BreadcrumbsList = new List<OneBreadcrumbVisual>();
            // The view wraps a plain List, which raises no change notifications, so each rebuild
            // calls Refresh on the view.
            _breadcrumbs = CollectionViewSource.GetDefaultView(BreadcrumbsList);
            // Until the first rebuild, the site icon is the one for the System site type.
            _siteImage = IconPaths.IconPathFromHierarchySiteType(Nornenia.Unify.Common.HierarchySiteType.System);
        }

        private ICollectionView _breadcrumbs;
        public ICollectionView Breadcrumbs { get => _breadcrumbs; set => SetProperty(ref _breadcrumbs, value); }
        public List<OneBreadcrumbVisual> BreadcrumbsList { get; }

        private string _siteImage;
        public string SiteImage { get => _siteImage; set => SetProperty(ref _siteImage, value); }

        /// <summary>
        /// Both obsolete setters combine one new value with the other value already in Data and
        /// pass the result to SetBreadcrumbData.
        /// </summary>
        [Obsolete("Replaced with SetBreadcrumb", error: true)]
        public void SetBreadcrumbText(string? text) => SetBreadcrumbData(BreadcrumbData.New(text, Data?.ItemUri));
        [Obsolete("Replaced with SetBreadcrumb", error: true)]
        public void SetItemUri(string? itemUri) => SetBreadcrumbData(BreadcrumbData.New(Data?.Text, itemUri));

        public BreadcrumbData? Data { get; private set; }
        /// <summary>
        /// New version
        /// Sets to Breadcrumb data model of the component.
        /// </summary>
        /// <param name="breadcrumbData">Data model of the BC</param>
        /// <returns>True if there was an update to the text or the itemuri, false if nothing changed.</returns>
        public bool SetBreadcrumbData(BreadcrumbData? breadcrumbData)
        {
            // A null current or incoming model is replaced by an empty one, so the comparisons
            // never see null. Data is stored before either refresh runs.
            var oldData = Data ?? BreadcrumbData.New();
            var newData = breadcrumbData ?? BreadcrumbData.New();
            Data = newData;

            bool changed = false;

            // A text change rebuilds every part visual, and the new visuals lose their URIs, so
            // changed also forces the URI pass below.
            if (!Comparer.EqualsText(oldData, newData))
            {
                try
                {
                    // changed is set before the refresh runs. A refresh that throws is logged, not
                    // rethrown, and still counts as a change.
                    changed = true;
                    RefreshBreadcrumbText(Data!);
                }
                catch (Exception e) { _log.Error(e, "Failed to set Breadcrumb Text {Text}", Data!.Text); }
            }
            if (changed || !Comparer.EqualsItemUri(oldData, newData))
            {
                try
                {
                    changed = true;
                    ProcessItemUris(Data!);
                }
                catch (Exception e) { _log.Error(e, "Failed to set Breadcrumb ItemUri {ItemUri}", Data!.ItemUri); }
            }
            return changed;
        }
        private static BreadcrumbDataEqualityComparer Comparer { get; } = new BreadcrumbDataEqualityComparer();


        private string? BreadcrumbText { get; set; }
        /// <summary>
        /// Order matters: the text and list are reset first, and parts are built with the current
        /// enabled flag. Then the highlight is reapplied and the view refreshed.
        /// </summary>
        private void RefreshBreadcrumbText(BreadcrumbData data)
        {
            BreadcrumbText = data?.Text ?? string.Empty;
            BreadcrumbsList.Clear();

            var parts = data?.Parts ?? Array.Empty<BreadcrumbData.PartValue>();
            // When the model gives NotSet, the slash case looks up the site from the first part's
            // name. So that case needs at least one part, and any exception here is caught and
            // logged by SetBreadcrumbData.
            var siteType = data?.SiteType ?? HierarchySiteType.NotSet;

            // A slash in the text builds one visual per part. Text without a slash builds a single
            // site visual.
            if (data!.Text?.Contains('/') == true)
            {
                // This is a "parts breadcrumb", try to figure out the site type
                if (siteType == HierarchySiteType.NotSet)
                    siteType = GetSiteType(parts[0].WebDavName);

                SiteImage = IconPaths.IconPathFromHierarchySiteType(siteType);

                // The first part names the site and is dropped unless the site type is
                // TargetFolders. Example: text Site/A/B with three parts and another site type
                // gives visuals A and B, with B marked last.
                int skipcount = siteType != HierarchySiteType.TargetFolders ? 1 : 0;
                parts = parts.Skip(skipcount).ToArray();

                for (int index = 0; index < parts.Length; index++)
                {
                    var onePart = parts[index];
                    BreadcrumbsList.Add(OneBreadcrumbVisual.CreateForPart(this, onePart, isLast: index == parts.Length - 1, IsEnabled));
                }
            }
            else
            {
                if (siteType == HierarchySiteType.NotSet)
                    siteType = GetSiteType(data?.Text?.TrimEnd());

                SiteImage = IconPaths.IconPathFromHierarchySiteType(siteType);

                // Other site types show their localized name with no URI. TargetFolders shows the
                // trimmed text itself.
                var single = (siteType != HierarchySiteType.TargetFolders)
                    ? OneBreadcrumbVisual.CreateForSite(this, siteType)
                    : OneBreadcrumbVisual.CreateForSite(this, siteType, data?.Text?.TrimEnd() ?? string.Empty);
                BreadcrumbsList.Add(single);
            }

            RefreshHighlightTextInBreadcrumbList();
            _breadcrumbs.Refresh();
        }


        /// <summary>
        /// Matches the name against the provider's site items, ignoring case. With no provider or
        /// no match, the result is NotSet.
        /// </summary>
        private Nornenia.Unify.Common.HierarchySiteType GetSiteType(string? siteItemWebDavName)
        {
            var siteItem = _hierarchyProvider?.GetSiteItemsSync().Find(si => string.Equals(si.WebDavName, siteItemWebDavName, StringComparison.InvariantCultureIgnoreCase));
            if (siteItem is not null)
                return siteItem.SiteType;
            return Nornenia.Unify.Common.HierarchySiteType.NotSet;
        }

        private void ProcessItemUris(BreadcrumbData data)
        {
            // BreadcrumbText is set only by a rebuild, so URIs are ignored until a rebuild has
            // produced non-empty text.
            if (string.IsNullOrEmpty(this.BreadcrumbText))
            {
                return;
            }

            // Example: parts Site, A, B against visuals A, B give 2 + 1 == 3, so visual 0 pairs
            // with part 1 and visual 1 with part 2. A visual takes the part's URI only when its
            // name equals the part's name.
            if (BreadcrumbsList.Count + 1 == data.Parts.Length)
            {
                // New version
                // +1 in count because of the first default breadcrumb-visual
                for (int indexInCurrentBreadcrumbs = 0; indexInCurrentBreadcrumbs < data.Parts.Length - 1; indexInCurrentBreadcrumbs++)
                {
                    var viewModel = BreadcrumbsList[indexInCurrentBreadcrumbs];
                    var part = data.Parts[indexInCurrentBreadcrumbs + 1];
                    if (viewModel.WebDavName == part.WebDavName)
                    {
                        viewModel.ItemUri = part.ItemURI;
                    }
                }
            }
            else
            {
                // Old version
                var itemUri = data.ItemURI is null ? new ItemURI() : new ItemURI(data.ItemURI);
                // Checks if the URI contains an EID, if it does, then we know it is a document and we
                // can update the last item first. Then, for the rest of the Breadcrumbs  we use the ItemURI recurive parent
                if (itemUri.Eid != null)
                {
                    // Example: for visuals A, B, Doc and a URI carrying an Eid, Doc gets the URI
                    // and B gets the same URI with Eid cleared. A then gets the parent of B's URI.
                    BreadcrumbsList[BreadcrumbsList.Count - 1].ItemUri = itemUri;
                    var item = new ItemURI(itemUri) { Eid = null };
                    for (int index = BreadcrumbsList.Count - 2; index >= 0; index--)
                    {
                        BreadcrumbsList[index].ItemUri = item;
                        item = new ItemURI(item.Parent.Url);
                    }
                }
                else
                {
                    // In this case, we know it is not a document if no Eid exist, so we use the ItemURI recurive parent to update all Breadcrumbs
                    var firstItem = itemUri;
                    // Without an Eid, the last visual gets the URI itself and each earlier one
                    // gets the parent of the next visual's URI.
                    for (int index = BreadcrumbsList.Count - 1; index >= 0; index--)
                    {
                        BreadcrumbsList[index].ItemUri = firstItem;
                        firstItem = new ItemURI(firstItem.Parent.Url);
                    }
                }
            }
        }

        private string? HighlightText { get; set; }

        public void SetHighLightText(string? highlightText)
        {
            HighlightText = highlightText;
            RefreshHighlightTextInBreadcrumbList();
        }

        private void RefreshHighlightTextInBreadcrumbList()
        {
#nullable disable // This has runtime null-check
            // A null or empty highlight is not pushed, so existing visuals keep their previous
            // highlight, and visuals from a later rebuild start with none.
            if (!string.IsNullOrEmpty(HighlightText))
                BreadcrumbsList.Foreach(one => one.HighlightText = HighlightText);
#nullable restore
        }

        private bool _isEnabled;
        private bool IsEnabled { get => _isEnabled; set => _isEnabled = value; }
        /// <summary>
        /// The flag is kept for visuals built by later rebuilds as well as set on the current ones.
        /// </summary>
        public void SetIsEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
            BreadcrumbsList.Foreach(one => one.IsEnabled = isEnabled);
        }
    }

    /// <summary>
    /// One visible breadcrumb part. Its computed display properties are raised again when ItemUri
    /// or IsEnabled changes.
    /// </summary>
    public class OneBreadcrumbVisual : ViewModel.ViewModelBase
    {
        private BreadcrumbViewModel ViewModel { get; }

        public static OneBreadcrumbVisual CreateForSite(BreadcrumbViewModel viewModel, Nornenia.Unify.Common.HierarchySiteType siteType, string? name = null)
        {
            // Site visuals have no URI and are always marked last, and IsEnabled starts false. The
            // name defaults to the localized name of the site type.
            return new OneBreadcrumbVisual(viewModel, name ?? Common.WPF.Localizations.ValueFromHierarchySiteType(siteType), itemURI: null, isLast: true);
        }

        public static OneBreadcrumbVisual CreateForPart(BreadcrumbViewModel viewModel, BreadcrumbData.PartValue splitCrumb, bool isLast, bool isEnabled)
        {
            return new OneBreadcrumbVisual(viewModel, splitCrumb.WebDavName, splitCrumb.ItemURI, isLast, isEnabled, splitCrumb.IsDeleted, splitCrumb.ToolTip);
        }

        private OneBreadcrumbVisual(BreadcrumbViewModel viewModel, string name, ItemURI? itemURI = null, bool isLast = false, bool isEnabled = false,
            BreadcrumbDataDeletedValues isDeleted = BreadcrumbDataDeletedValues.UNKNOWN, string? toolTip = null)
        {
            this.ViewModel = viewModel;
            Button_Click = new(Button_Click_Execute, Button_Click_CanExecute);

            WebDavName = name;
            IsLast = isLast;
            ItemUri = itemURI;
            IsEnabled = isEnabled;
            // Both deleted values mark the part deleted and give it a strikethrough, but only the
            // recycler value also sets IsRecycler. UNKNOWN and any other value mean not deleted.
            IsDeleted = Nornenia.Unify.Common.EnumExtensions.IsAny(isDeleted, BreadcrumbDataDeletedValues.DIRECTLY_DELETED, BreadcrumbDataDeletedValues.DeletedFromRecycler);
            IsRecycler = isDeleted == BreadcrumbDataDeletedValues.DeletedFromRecycler;
            // Parts start visible, and the control's resize handler toggles this flag to collapse
            // and restore them.
            IsVisible = true;
            ForceToolTip = toolTip; // This will never update
        }

        internal bool HasItemURI => ItemUri != null;
        private bool IsDocument => ItemUri?.HasEid == true;

        private ItemURI? _itemUri;
        public ItemURI? ItemUri
        {
            get => _itemUri;
            set
            {
                // Null maps to the text <null> and a null string form maps to empty, so a null URI
                // and a URI with empty text count as different.
                string oldUrl = _itemUri is not null ? ((string)_itemUri ?? string.Empty) : "<null>";
                string newUrl = value is not null ? ((string)value ?? string.Empty) : "<null>";
                bool urlChanged = oldUrl != newUrl;
                SetProperty(ref _itemUri, value);
                // Only a change in the URL text raises IsLink, the command state, foreground and
                // tooltip again. Assigning an equal URI leaves them alone.
                if (urlChanged) { RaisePropertyChanged(nameof(IsLink)); HyperlinkChanged(); ToolTipChanged(); }
            }
        }
        public bool IsLink => ItemUri?.IsLinkItselve == true;

        /// <summary>
        /// A part is drawn in the link colour only when it is enabled and holds a URI. Otherwise it
        /// uses the normal control text brush.
        /// </summary>
        internal bool RenderAsHyperlink => IsEnabled && HasItemURI;
        public System.Windows.Media.Brush ButtonForeground => RenderAsHyperlink ? LinkColor : TextColor;
        internal static System.Windows.Media.Brush LinkColor => System.Windows.SystemColors.HotTrackBrush;
        internal static System.Windows.Media.Brush TextColor => System.Windows.SystemColors.ControlTextBrush;

        public DelegateCommand Button_Click { get; }
        /// <summary>
        /// The command can run whenever a URI exists. Execute also checks IsEnabled before
        /// publishing the URI through the event aggregator.
        /// </summary>
        private bool Button_Click_CanExecute() => HasItemURI;
        private void Button_Click_Execute()
        {
            if (IsEnabled)
            {
                _eventAggregator.GetEvent<API.Events.OpenItemURIsRequestedEvent>().PublishOne(ItemUri);
            }
        }

        private void HyperlinkChanged()
        {
            Button_Click.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(ButtonForeground));
        }

        public bool IsRecycler { get; }
        private bool _isVisible;
        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }
        public string WebDavName { get; }
        public bool IsLast { get; }
        private bool _isEnabled;
        /// <summary>
        /// Only an actual change of the flag refreshes the link state and the tooltip.
        /// </summary>
        public bool IsEnabled { get => _isEnabled; set { if (SetProperty(ref _isEnabled, value)) { HyperlinkChanged(); ToolTipChanged(); } } }
        public bool IsDeleted { get; }
        public TextDecorationCollection? PartTextDecorations => IsDeleted ? MyStrikethrough : null;
        internal static TextDecorationCollection MyStrikethrough
        {
            get
            {
                // Built once and shared by every deleted part. It clones the standard
                // strikethrough with a half-transparent grey pen 0.2 em thick, then freezes it so
                // the shared instance cannot be modified.
                if (_myStrikethrough is null)
                {
                    var localStrike = System.Windows.TextDecorations.Strikethrough.Clone();
                    localStrike[0].Pen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(new System.Windows.Media.Color() { R = 128, G = 128, B = 128, A = 128 }), .2);
                    localStrike[0].PenThicknessUnit = TextDecorationUnit.FontRenderingEmSize;
                    localStrike.Freeze();
                    _myStrikethrough = localStrike;
                }
                return _myStrikethrough;
            }
        }
        private static TextDecorationCollection? _myStrikethrough;

        private string? _highlightText;
        public string? HighlightText { get => _highlightText; set => SetProperty(ref _highlightText, value); }

        private void ToolTipChanged()
        {
            // Clearing the cache makes the next ClickToolTip read rebuild the text for the new URI
            // or enabled state.
            _clickToolTipCache = null;
            RaisePropertyChanged(nameof(ClickToolTip));
            RaisePropertyChanged(nameof(HasToolTip));
        }
        /// <summary>
        /// Besides a forced tooltip, any enabled part with a URI also shows a tooltip.
        /// </summary>
        public bool HasToolTip => !string.IsNullOrEmpty(ForceToolTip) // There is always a tooltip if its set
            || (IsEnabled && HasItemURI);
        public string? ForceToolTip { get; }
        public string ClickToolTip
        {
            get
            {
                // A forced tooltip always wins, even when it is empty. Otherwise the text is built
                // once and cached: empty when disabled, or else one of four localized formats
                // chosen by deleted and document state and filled with the part name.
                if (ForceToolTip is not null)
                    return ForceToolTip;
                else if (_clickToolTipCache is null)
                {
                    if (IsEnabled)
                    {
                        if (IsDeleted)
                        {
                            if (IsDocument)
                                _clickToolTipCache = string.Format(Resources.Localization.BreadCrumb_ClickToolTip_NavigateDeletedDocument, WebDavName);
                            else
                                _clickToolTipCache = string.Format(Resources.Localization.BreadCrumb_ClickToolTip_NavigateDeletedFolder, WebDavName);
                        }
                        else if (IsDocument)
                            _clickToolTipCache = string.Format(Resources.Localization.BreadCrumb_ClickToolTip_NavigateDocument, WebDavName);
                        else
                            _clickToolTipCache = string.Format(Resources.Localization.BreadCrumb_ClickToolTip_NavigateFolder, WebDavName);
                    }
                    else
                    {
                        _clickToolTipCache = string.Empty;
                    }
                }
                return _clickToolTipCache;
            }
        }
        private string? _clickToolTipCache = null;
    }
}
