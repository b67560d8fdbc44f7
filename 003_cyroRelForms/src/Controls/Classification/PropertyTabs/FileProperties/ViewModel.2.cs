/*
 * Drives the file-properties tab shown for a hierarchy document. The host calls Initialize once
 * with its services, then calls GetViewControl per document. GetViewControl stores the element
 * format and document, then starts a background load of breadcrumbs and the file icon, marshalling
 * the results to the UI thread. The Document setter re-raises every visibility flag, and those
 * flags come from the element format's per-field view settings. When AllowUnlock holds, an unlock
 * command is offered; ExecuteCommand performs the unlock synchronously and refreshes the lock
 * state. Two small command classes call back into ExecuteCommand with string IDs.
 */
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Classification.PropertyTabs.FolderProperties;
using cyroRel.Utils;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CommonServices = cyroRel.Common.WPF.CommonServices;
using Clas = Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.FileProperties
{
using Resources = cyroRel.Resources;
    [ExportPropertyTab(0, true, "FileProperties", "FileProperties Property Tab.", PropertyTabHost.DocumentProperties)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ViewModel : BindableBase, IPropertyTab
    {
        /// <summary>
        /// Set by Initialize. InitializeAsync, GetBreadcrumb, IsFavorite and the unlock path all
        /// use it, so Initialize must run before GetViewControl.
        /// </summary>
        private API.IHierarchyProvider _hierarchyProvider;
        private API.IUIStateService _uiStateService;
        private IEventAggregator _eventAggregator;
        private PropertyTabHost _currentHost;
        private Clas.ElementFormat _elementFormat;

        /// <summary>
        /// Set after a successful unlock. It hides the lock row and turns AllowUnlock off for the
        /// rest of this instance's life.
        /// </summary>
        private bool _wasUnlockDone;
        private FilePropertiesUnlockPropertyTabCommand _unlockCommand;
        private bool _isValid = true;
        private bool _isDirty;
        private Common.BreadcrumbData _breadcrumb;
        private Common.BreadcrumbData _breadcrumbOriginal;
        private BitmapSource _iconPath;
        private Clas.HierarchyDocument _document;

        public Window Owner { get; private set; }

        public string Header => Resources.Localization.Classification_ItemProperties;

        public string Icon => @"pack://application:,,,/cyroRel.Resources;Component/Icons/ctx_edit_attributes_16.png";

        public bool IsValid
        {
            get => _isValid; set => SetProperty(ref _isValid, value);
        }

        public bool IsDirty
        {
            get => _isDirty;
            set => SetProperty(ref _isDirty, value);
        }

        public void Initialize(API.IHierarchyProvider provider, API.IUIStateService UIStateInstance, IEventAggregator EventAggregator,
            PropertyTabHost currentHost)
        {
            _hierarchyProvider = provider;
            _uiStateService = UIStateInstance;
            _eventAggregator = EventAggregator;
            _currentHost = currentHost;
        }

        public object GetViewControl(Clas.ElementFormat elementFormat, Clas.HierarchyElement parentHierarchyElement, Clas.HierarchyItem hierarchyItem, object obj = null)
        {
            // Owner becomes the parent window for the message boxes shown by ExecuteCommand.
            Owner = obj.GetWindowFromGetViewControlObject();

            // The format is stored before Document because the Document setter raises
            // notifications for visibility properties that read `_elementFormat`.
            _elementFormat = elementFormat;
            Document = hierarchyItem as Clas.HierarchyDocument;
            // The task is not awaited, so the view returns at once and fills in as breadcrumbs and
            // the icon arrive.
            var initTask = Task.Run(InitializeAsync);
            return new PropertyTab()
            {
                DataContext = this
            };
        }
        /// <summary>
        /// Runs on a thread-pool thread, so every property assignment is sent through
        /// DispatcherHelper.InvokeUi. A null breadcrumb leaves the property unset.
        /// </summary>
        private async Task InitializeAsync()
        {
            var breadCrumb = await GetBreadcrumb(Document.ItemUri);
            if (breadCrumb != null) DispatcherHelper.InvokeUi(()=>Breadcrumb = breadCrumb);

            var uri = new Nornenia.Unify.CommonItemURI.ItemURI(Document.ItemUri);
            // Only for non-share URIs: when the linked item URI differs from the document's own,
            // its breadcrumb is shown as BreadcrumbOriginal.
            if (!uri.IsShare)
            {
                var linkedUri = uri.GetLinkedItemUri().ToString();
                if (linkedUri != Document.ItemUri)
                {
                    breadCrumb = await GetBreadcrumb(linkedUri);
                    if (breadCrumb != null) DispatcherHelper.InvokeUi(() => BreadcrumbOriginal = breadCrumb);
                }
            }

            // The bitmap is built from the WebDAV name; the IconBitmap setter freezes it.
            DispatcherHelper.InvokeUi(() => IconBitmap = API.IconCreator.GetFileBitmapNetFix(Document.WebDavName));
        }
        Task<Common.BreadcrumbData> GetBreadcrumb(string itemUri) => FolderProperties.ViewModel.GetBreadcrumb(_hierarchyProvider, itemUri);

        /// <summary>
        /// Returns null when unlocking is not allowed. The created command is kept in
        /// `_unlockCommand` so ExecuteCommand can refresh its CanExecute after an unlock.
        /// </summary>
        public List<IPropertyTabCommand> GetCustomCommands()
        {
            if (AllowUnlock)
            {
                _unlockCommand = new FilePropertiesUnlockPropertyTabCommand(this);
                return [_unlockCommand];
            }

            return null;
        }

        /// <summary>
        /// Dispatches on the string IDs sent by the command classes below. It returns true for
        /// every ID, including unknown ones.
        /// </summary>
        public bool ExecuteCommand(string ID, Clas.HierarchyItem hierarchyItem)
        {
            switch (ID)
            {
                case "SAVEAS":
                    Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowInfoUI(Owner, "TODO: SAVEAS ???");
                    break;

                case "UNLOCK":
                    // Blocks the calling thread until the unlock call completes.
                    var unlockTask = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_UnlockAsync(hierarchyItem.ItemUri));
                    if (unlockTask.IsSuccess)
                    {
                        _wasUnlockDone = true;
                        Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowInfoUI(Owner, Resources.Localization.Classification_Properties_UnlockSucceeded);
                        // IsLockedVisible now reads false because `_wasUnlockDone` is set.
                        // Requerying the command re-evaluates AllowUnlock, which disables the
                        // button.
                        RaisePropertyChanged(nameof(IsLockedVisible));
                        if (_unlockCommand != null) ((Common.WPF.DelegateCommandBase)_unlockCommand.Command)?.RaiseCanExecuteChanged();
                    }
                    else Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowInfoUI(Owner, Resources.Localization.Classification_Properties_UnlockFailed);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Enabled for any item; visible only when the item is a document.
        /// </summary>
        public bool IsEnabled(Clas.HierarchyItem hierarchyItem) => hierarchyItem is not null;

        public bool IsVisible(Clas.HierarchyItem hierarchyItem) => hierarchyItem is Clas.HierarchyDocument;

        public Common.BreadcrumbData Breadcrumb
        {
            get => _breadcrumb;
            set => SetProperty(ref _breadcrumb, value);
        }

        public Common.BreadcrumbData BreadcrumbOriginal
        {
            get => _breadcrumbOriginal;

            set
            {
                var changed = SetProperty(ref _breadcrumbOriginal, value);
                // The derived visibility is raised only when the breadcrumb actually changed.
                if (changed) RaisePropertyChanged(nameof(BreadcrumbOriginalVisibility));
            }
        }

        /// <summary>
        /// Collapsed when there is no original breadcrumb or it reports no breadcrumb.
        /// </summary>
        public Visibility BreadcrumbOriginalVisibility => (BreadcrumbOriginal?.HasBreadcrumb).GetValueOrDefault() ? Visibility.Visible : Visibility.Collapsed;

        public BitmapSource IconBitmap
        {
            get => _iconPath;
            set
            {
                _iconPath = value;
                // Freezing makes the bitmap immutable, so WPF can share it across threads.
                value?.Freeze();
                RaisePropertyChanged(nameof(IconBitmap));
            }
        }

        /// <summary>
        /// Reads the provider and `_document` directly, so both Initialize and Document must have
        /// been set before bindings query this.
        /// </summary>
        public bool IsFavorite => _hierarchyProvider.FavoriteItemUris.Contains(_document.ItemUri);

        public bool IsSubscribed => _document.ItemStatus.HasFlag(Clas.ItemStatuses.Subscribed);

        public Clas.HierarchyDocument Document
        {
            get => _document;
            set
            {
                // Raises every dependent flag even when the same document is assigned again, so
                // the view always re-reads them.
                SetProperty(ref _document, value);

                RaisePropertyChanged(nameof(IsFavorite));
                RaisePropertyChanged(nameof(IsSubscribed));

                RaisePropertyChanged(nameof(IsAnyVisible));

                RaisePropertyChanged(nameof(IsSizeVisible));
                RaisePropertyChanged(nameof(IsTypeVisible));
                RaisePropertyChanged(nameof(IsVersionVisible));

                RaisePropertyChanged(nameof(IsLockedVisible));
                
                RaisePropertyChanged(nameof(IsCreatedVisible));
                RaisePropertyChanged(nameof(IsCreatedByVisibility));
                RaisePropertyChanged(nameof(IsCreationOnVisibility));
                
                RaisePropertyChanged(nameof(IsModifiedVisible));
                RaisePropertyChanged(nameof(IsModifiedByVisibility));
                RaisePropertyChanged(nameof(IsModifiedOnVisibility));
            }
        }

        /// <summary>
        /// True when at least one of the size, type, version, created or modified sections is
        /// shown.
        /// </summary>
        public bool IsAnyVisible=> IsVisible(IsSizeVisible, IsTypeVisible, IsVersionVisible, IsCreatedVisible, IsModifiedVisible);
        
        public bool IsSizeVisible => IsVisible(Clas.DocumentField.FileSize);
        public bool IsTypeVisible => IsVisible(Clas.DocumentField.DocumentType);
        public bool IsVersionVisible => IsVisible(Clas.DocumentField.Version);
        
        /// <summary>
        /// The lock row shows unless the status maps to CheckedOutByOther, and never after this
        /// tab's unlock has succeeded.
        /// </summary>
        public bool IsLockedVisible => (cyroRel.API.Service.CheckOutStatus)_document.CheckoutStatus != cyroRel.API.Service.CheckOutStatus.CheckedOutByOther && !_wasUnlockDone;
        /// <summary>
        /// Needs both a positive checkout id and a non-empty checkout name.
        /// </summary>
        public Visibility IsLockedByVisibility => _document.CheckoutId > 0 && !string.IsNullOrEmpty(_document.CheckoutName) ? Visibility.Visible : Visibility.Collapsed;
        public Visibility IsLockedOnVisibility => _document.CheckoutDate.HasValue ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Unlock is offered exactly when the lock row is shown.
        /// </summary>
        public bool AllowUnlock => IsLockedVisible;
        
        public Visibility IsCreatedByVisibility => HasVisibility(Clas.DocumentField.CreatorName);
        public Visibility IsCreationOnVisibility => HasVisibility(Clas.DocumentField.CreationDate);
        
        public Visibility IsModifiedByVisibility => HasVisibility(Clas.DocumentField.ModifiedName);
        public Visibility IsModifiedOnVisibility => HasVisibility(Clas.DocumentField.ModifiedDate);

        private Visibility HasVisibility(Clas.DocumentField elementField) => IsVisible(elementField) ? Visibility.Visible : Visibility.Collapsed;

        private bool IsVisible(Clas.DocumentField elementField)
        {
            // SingleOrDefault throws if the format lists the same field twice. A field counts as
            // visible only when its flags contain every bit of VisibleInViewAndEditRequired.
            var settings = _elementFormat.DocumentFieldViewSettings.SingleOrDefault(a => a.Field == elementField);
            return settings != null && settings.Visibility.HasFlag(Clas.DocumentVisibility.VisibleInViewAndEditRequired);
        }
        /// <summary>
        /// True if any argument is Visible.
        /// </summary>
        private bool IsVisible(params Visibility[] visilibities)
        {
            return visilibities.Any(a => a == Visibility.Visible);
        }
        /// <summary>
        /// True if any argument is true; false when called with none.
        /// </summary>
        private bool IsVisible(params bool[] visibles)
        {
            return visibles.Any(a => a);
        }
    }

    /// <summary>
    /// A command whose ExecuteCommand call passes a null item.
    /// </summary>
    public class FilePropertiesSaveAsPropertyTabCommand : BindableBase, IPropertyTabCommand
    {
        protected readonly ViewModel vm;
        private ICommand _command;

        public string ID => nameof(FilePropertiesSaveAsPropertyTabCommand);

        public object Content => @"Save as...";

        public ICommand Command => _command;

        public FilePropertiesSaveAsPropertyTabCommand(ViewModel vm)
        {
            this.vm = vm;
            _command = new Common.WPF.DelegateCommand(() => { this.vm.ExecuteCommand("SAVEAS", null); }, () => true);
        }
    }

    public class FilePropertiesUnlockPropertyTabCommand : BindableBase, IPropertyTabCommand
    {
        protected readonly ViewModel vm;
        private Common.WPF.DelegateCommand _dc;

        public string ID => nameof(FilePropertiesUnlockPropertyTabCommand);

        public object Content => Resources.Localization.Classification_Properties_Unlock;

        /// <summary>
        /// Created lazily on first read. CanExecute follows vm.AllowUnlock, and Execute unlocks the
        /// view model's current Document.
        /// </summary>
        public ICommand Command => _dc ??= new Common.WPF.DelegateCommand(() => { vm.ExecuteCommand("UNLOCK", vm.Document); }, () => vm.AllowUnlock);

        public FilePropertiesUnlockPropertyTabCommand(ViewModel vm)
        {
            this.vm = vm;
        }
    }
}
