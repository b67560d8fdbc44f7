/*
 * Drives the element pane, which shows a classification editor for the hierarchy element selected
 * elsewhere. Subscriptions react to selection, site type, format change, format refresh and item
 * change events. A new selection either clears the editor, for special or undefined elements, or
 * takes the format from UIStateService. Assigning a format builds a fresh
 * ClassificationEditViewModel for the element and format. Before any editor is replaced, unsaved
 * valid edits trigger a save prompt, and an absent editor is shown as a lazily built empty
 * placeholder.
 */
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using cyroRel.SharedRibbon;
using Nornenia.Security;
using Nornenia.Unify.Common;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace cyroRel.Forms.ViewModel
{
using Resources = cyroRel.Resources;
    public class ElementViewModel : ViewModelBase
    {
        /// <summary>
        /// Handed to every ClassificationEditViewModel this class creates; the constructor rejects
        /// null.
        /// </summary>
        private readonly ISaveClassificationHelper _saveClassificationHelper;
        private MainViewModel _mainViewModel;
        private ISharedRibbon _sharedRibbon;
        private HierarchySiteType _selectedHierarchySiteType;
        private ElementTreeViewModel _eleTreeViewModel;
        private HierarchyElement _selectedHierarchyElement = null;
        private ElementFormat _selectedElementFormat = null;
        /// <summary>
        /// The current editor; null means the getter returns the empty placeholder instead.
        /// </summary>
        private ClassificationEditViewModel _selectedElementAttributes = null;
        /// <summary>
        /// Placeholder editors built once on first use and then reused: one blank, one carrying a
        /// no-access message.
        /// </summary>
        private ClassificationEditViewModel _emptyElementAttributes = null;
        private ClassificationEditViewModel _noAccessElementAttributes = null;

        public ElementViewModel(MainViewModel mainViewModel, ISharedRibbon sharedRibbon, ISaveClassificationHelper saveClassificationHelper)
        {
            _saveClassificationHelper = saveClassificationHelper ?? throw new ArgumentNullException(nameof(saveClassificationHelper));
            _mainViewModel = mainViewModel;
            _sharedRibbon = sharedRibbon;
            // Each new instance starts with a fresh last-focused-item record in the shared UI
            // state.
            UIStateService.Instance.ElementViewLastFocusedItem = new LastFocusedItem();

            _eleTreeViewModel = new ElementTreeViewModel(_mainViewModel);


            _eventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(OnSelectedHierarchyElementStringItemUriChangedEvent);
            _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Subscribe(siteType => SelectedHierarchySiteType = siteType);
            _eventAggregator.GetEvent<API.Events.ElementFormatChangedEvent>().Subscribe(format => RefreshElementFormat(format));
            _eventAggregator.GetEvent<RefreshCurrentSelectedElementFormat>().Subscribe(o => RefreshElementFormat());
            _eventAggregator.GetEvent<API.Events.HierarchyItemChangedEvent>().Subscribe(itemUri => RefreshElement(itemUri));
        }

        /// <summary>
        /// The element itself comes from UIStateService; the event's URI is used only for the
        /// access check below.
        /// </summary>
        private void OnSelectedHierarchyElementStringItemUriChangedEvent(SelectedHierarchyElementEventArg i)
        {
            var selectedItem = UIStateService.Instance.SelectedHierarchyElement;

            SelectedHierarchyElement = selectedItem;
            // When a URI is given but no element was resolved, only an explicit denial of
            // FullAccess switches to the no-access editor. A null provider makes the comparison
            // false, so it leaves the editor as it is.
            if (!string.IsNullOrEmpty(i.Uri) && SelectedHierarchyElement == null)
            {
                if (false == _hierarchyProvider?.Security_IsAllowed(i.Uri, FolderRights.FullAccess))
                    SelectedElementAttributes = NoAccessElementAttributes;
            }
        }

        #region Properties

        public HierarchySiteType SelectedHierarchySiteType
        {
            get => _selectedHierarchySiteType;
            set => SetProperty(ref _selectedHierarchySiteType, value, nameof(SelectedHierarchySiteType));
        }

        public ElementTreeViewModel EleTreeViewModel
        {
            get => _eleTreeViewModel;
        }

        public HierarchyElement SelectedHierarchyElement
        {
            get => _selectedHierarchyElement;
            set
            {
                // Reference comparison: assigning the same instance again does nothing, so the
                // format is not re-read.
                if (_selectedHierarchyElement != value)
                {
                    _selectedHierarchyElement = value;
                    // Null or undefined elements, empty URIs, the listed fixed URIs and URIs with
                    // this prefix get no editor. The return skips reading a format for them.
                    if (null == _selectedHierarchyElement ||
                        _selectedHierarchyElement.ElementType == ElementType.Undefined ||
                        string.IsNullOrEmpty(_selectedHierarchyElement.ItemUri) ||
                        string.Equals(_selectedHierarchyElement.ItemUri, "shareddocuments") ||
                        string.Equals(_selectedHierarchyElement.ItemUri, "recycleddocuments") ||
                        string.Equals(_selectedHierarchyElement.ItemUri, "favorites") ||
                        string.Equals(_selectedHierarchyElement.ItemUri, "favoritesearches") ||
                        _selectedHierarchyElement.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=")) // From Site Folder
                    {
                        SelectedElementAttributes = null;
                        return;
                    }
                    // Goes through the SelectedElementFormat setter, which builds the editor for
                    // this element.
                    SelectedElementFormat = UIStateService.Instance.SelectedElementFormat;
                }
            }
        }

        public ElementFormat SelectedElementFormat
        {
            get => _selectedElementFormat;
            set
            {
                if (_selectedElementFormat != value)
                {
                    _selectedElementFormat = value;
                }
                // This runs even when the same format is assigned again, so every assignment
                // builds a fresh editor; a null element or null format clears it instead.
                if (null != _selectedHierarchyElement && null != _selectedElementFormat)
                {
                    SelectedElementAttributes = new ClassificationEditViewModel(_saveClassificationHelper, _mainViewModel.MainWindow);
                    SelectedElementAttributes.StartEditElement(_selectedHierarchyElement, _selectedElementFormat);
                }
                else
                {
                    SelectedElementAttributes = null;
                }
            }
        }

        public ClassificationEditViewModel SelectedElementAttributes
        {
            get => _selectedElementAttributes ?? EmptyElementAttributes;
            set
            {
                // A dirty and valid editor prompts before being replaced: Yes saves it and No
                // discards the edits. A dirty but invalid editor is replaced without asking.
                if (_selectedElementAttributes != null && _selectedElementAttributes.IsDirty && _selectedElementAttributes.IsValid) // ask to save changes
                    if (MessageBox.Show(new Form() { TopMost = true }, string.Format(Resources.Localization.Classification_SaveChanges, SelectedElementAttributes._element.WebDavName), "cyroRel", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        _selectedElementAttributes.Button_Save_Execute();
                _selectedElementAttributes = value;
                Notify("SelectedElementAttributes");
            }
        }

        private ClassificationEditViewModel EmptyElementAttributes
        {
            get
            {
                if (_emptyElementAttributes == null)
                {
                    _emptyElementAttributes = new ClassificationEditViewModel(_saveClassificationHelper, _mainViewModel.MainWindow);
                    _emptyElementAttributes.StartDefaultElement(null);
                }
                return _emptyElementAttributes;
            }
        }

        private ClassificationEditViewModel NoAccessElementAttributes
        {
            get
            {
                if (_noAccessElementAttributes == null)
                {
                    _noAccessElementAttributes = new ClassificationEditViewModel(_saveClassificationHelper, _mainViewModel.MainWindow);
                    // Shown when FullAccess is denied; its message names that right.
                    _noAccessElementAttributes.StartDefaultElement(Localizations.FormatNoRightMessage(FolderRights.FullAccess));
                }
                return _noAccessElementAttributes;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// With no format argument it always refetches; otherwise only when the argument's id
        /// equals the selected element's FormatId. For example, with FormatId 7, a change to format
        /// 5 is ignored.
        /// </summary>
        public void RefreshElementFormat(ElementFormat format = null)
        {
            if (null != _selectedHierarchyElement)
            {
                if (format is null || (format != null && _selectedHierarchyElement.FormatId == format.Id))
                {
                    // The fetch runs off the UI thread, and only the result handling is marshalled
                    // back.
                    Task.Run(async () =>
                    {
                        var result = await _hierarchyProvider.ElementFormat_GetByIdAsync(_selectedHierarchyElement.FormatId);
                        // The editor is built and shown on the UI thread.
                        Helper.CurrentDispatcher.Invoke(() =>
                        {
                            if (result.IsSuccess && result.Result != null)
                            {
                                // The result is applied only if the element still has that
                                // FormatId, so a selection made during the fetch is not
                                // overwritten. A failed or empty result clears the format, which
                                // leaves the empty placeholder on screen.
                                if (result.Result.Id == _selectedHierarchyElement?.FormatId)
                                    SelectedElementFormat = result.Result;
                            }
                            else // Do it for default format
                            {
                                SelectedElementFormat = null;
                            }
                        });
                    });
                }
            }
        }

        void RefreshElement(string itemUri)
        {
            // Matches the selected element's URI case-insensitively; changes to any other item are
            // ignored.
            if (!string.Equals(_selectedHierarchyElement?.ItemUri, itemUri, StringComparison.CurrentCultureIgnoreCase))
                return;

            // NOTE: Refresh element view
            UIStateService.Instance.SelectedHierarchyElementStringItemUri = null;
            // The URI is cleared and then set back rather than set once, because it is the same
            // URI that is already selected.
            UIStateService.Instance.SelectedHierarchyElementStringItemUri = itemUri;
        }

        public void Unloaded()
        {
        }

        #endregion methods

    }
}
