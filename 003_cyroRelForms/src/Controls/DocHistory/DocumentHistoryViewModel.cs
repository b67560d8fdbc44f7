/*
 * View model for a window that lists the stored versions of one document and runs actions on the
 * versions the user selects. GetHistory resolves a display format for the document, falling back
 * to format id 0, forces a few columns visible, then fetches the versions and replaces Documents;
 * refresh reruns it for the last document shown. Setting SelectedDocuments recomputes the
 * Is*Enabled flags by building each plugin command through GetCommand and asking it CanExecute.
 * The button commands build the same plugin commands from the current selection and execute them,
 * and Compare downloads the selected versions and starts an external comparer configured in user
 * settings.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Configuration;
using cyroRel.Forms.Controls.Preview;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.DocHistory
{
    public class DocumentHistoryViewModel : ViewModelBase
    {
		private static readonly ILogger _log = Log.ForContext<DocumentHistoryViewModel>();
        private readonly Window _owner;
        private readonly DocumentHistoryWindow _view;
        /// <summary>
        /// Kept across GetHistory calls: a later load that cannot resolve a format keeps the one
        /// found earlier, and the id-0 fallback runs only while this is still null.
        /// </summary>
        internal ElementFormat _format;
        /// <summary>
        /// Static, so every instance reads the same user-level comparer path and argument template;
        /// CompareFiles and the SelectedDocuments setter both read from it.
        /// </summary>
        private static readonly SettingsProvider _settingsProvider =
            new(HierarchyProviderService.Instance.HierarchyProvider, SettingsLevel.User,
                new[] { SettingsName.FileComparerPath, SettingsName.FileComparerParam });

        /// <summary>
        /// Assigned by the view; Button_Close calls it through the UI dispatcher, so it must be set
        /// before that command runs.
        /// </summary>
        public Action CloseWindow { get; set; }

        public ICommand Button_Close
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatcherHelper.InvokeUi(() => CloseWindow());
                });
            }
        }

        /// <summary>
        /// Downloads each selected version into a new cache subfolder and hands the local paths to
        /// CompareFiles, which reads only the first three.
        /// </summary>
        public DelegateCommand Button_Compare
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    if (SelectedDocumentItems.Count < 2)
                    {
                        // nothing to compare, do nothing and leave
                        return;
                    }

                    List<string> filesToCompare = new();
                    try
                    {
                        // A fresh GUID-named subfolder per comparison keeps repeated compares of
                        // the same versions from writing to the same paths.
                        string tempFolder = Path.Combine(_hierarchyProvider.Configuration.CacheFolder, Guid.NewGuid().ToString("N"));
                        _log.Debug("Downloading to temporary folder: {TempFolder}", tempFolder);
                        // Ascending version order puts the oldest version into {file1}; selecting
                        // versions 5, 2 and 3 yields the files in the order v2, v3, v5.
                        foreach (HierarchyDocumentVisual doc in SelectedDocumentItems.OrderBy(d => d.Version))
                        {
                            // For version 3 of a document whose WebDavName is report.docx, this
                            // gives v3_report.docx inside the temporary folder.
                            string targetFile = Path.Combine(tempFolder, "v" + doc.Version + "_" + doc.WebDavName);
                            _log.Debug("Downloading {ItemUri} to {TargetFile}", doc.HierarchyDocument.ItemUri, targetFile);
                            // RunSync blocks until each download finishes, and the list receives
                            // the path returned in result.Result rather than targetFile.
                            HierarchyProviderResult<string> result = AsyncHelpers.RunSync(() => { return _hierarchyProvider.Document_DownloadAsync(doc.HierarchyDocument.ItemUri, targetFile); });

                            if (result.IsSuccess)
                            {
                                filesToCompare.Add(result.Result);
                            }
                            else
                            {
                                // A failed download is only logged and the loop continues, so the
                                // comparer still starts if at least two other downloads succeeded.
                                _log.Error("Download failed. targetFile={TargetFile}", targetFile);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "While downloading files to compare");
                        CommonService.MessageBoxHelper.ShowFailure(this._owner, Localization.Failure_RetrieveDocsToCompare);
                        // Emptying the list makes the count check below fail, so the comparer is
                        // not started with a partial set after an exception.
                        filesToCompare.Clear(); // at least one failed, better delete all already downloaded files
                    }

                    // The comparer needs at least two local files; CompareFiles indexes the first
                    // two without checking.
                    if (filesToCompare.Count > 1)
                    {
                        CompareFiles(_owner, filesToCompare);
                    }
                });
            }
        }

        public DelegateCommand Button_SaveAs
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // A null command means the plugin could not be found, in which case the button
                    // does nothing.
                    GetSaveAsCommand()?.Execute();
                });
            }
        }

        public DelegateCommand Button_Open
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    GetOpenCommand()?.Execute();
                });
            }
        }

        public DelegateCommand Button_Activate
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The history is reloaded synchronously afterwards so the grid reflects the
                    // version state the plugin may have changed.
                    GetActivateCommand()?.Execute();
					refresh();
                });
            }
        }

        public DelegateCommand Button_DeleteVersions
        {
            get
            {
                return new DelegateCommand(() =>
                {
					// Like Activate, this reloads the list synchronously so removed versions
					// disappear from the grid.
					GetDeleteVersionsCommand()?.Execute();
					refresh();
				});
            }
        }

		/// <summary>
		/// Takes no list, so Save As always works on the current grid selection.
		/// </summary>
		public ICommandAction GetSaveAsCommand()
        {
			var (command, _) = GetCommand("DocumentSaveAsCommandAction");
			return command;
		}

		public ICommandAction GetOpenCommand(List<HierarchyDocumentVisual> hierarchyDocumentVisuals = null)
        {
			var (command, _) = GetCommand("DocumentOpenCommandAction", hierarchyDocumentVisuals);
			return command;
		}

		public ICommandAction GetActivateCommand(List<HierarchyDocumentVisual> hierarchyDocumentVisuals = null)
        {
			var (command, _) = GetCommand("DocumentActivateCommandAction", hierarchyDocumentVisuals);
			return command;
		}
		
		/// <summary>
		/// Besides the selection, the delete plugin receives through CommandParam the version
		/// numbers that are not selected.
		/// </summary>
		public ICommandAction GetDeleteVersionsCommand(List<HierarchyDocumentVisual> hierarchyDocumentVisuals = null)
		{
			var (command, stateContext) = GetCommand("DocumentDeleteVersionsCommandAction", hierarchyDocumentVisuals);
			if (command == null)
			{
				return null;
			}
			// These are the versions of listed rows whose ItemUri is not in the selection; with
			// versions 1, 2, 3 listed and 2 selected, CommandParam becomes [1, 3].
			List<int> versions = Documents.Where(d => !stateContext.SelectedDocumentsItemUris.Contains(d.HierarchyDocument.ItemUri)).Select(d => d.Version).ToList();
			command.CommandParam = versions;
			return command;
		}

		/// <summary>
		/// Looks up the plugin by name and initializes it with the provider, a state object
		/// describing the chosen documents and the event aggregator; returns (null, null) when no
		/// plugin has that name, which every caller turns into a disabled or no-op action.
		/// </summary>
		private (ICommandAction ICommandAction, UIStateServiceBasic stateContext) GetCommand(string commandActionName, List<HierarchyDocumentVisual> hierarchyDocumentVisuals = null)
		{
			var commandAction = MainViewModel.GetPluginByName(commandActionName);
			if (commandAction == null)
			{
				return (null, null);
			}
			// An explicit list, such as the double-clicked row, takes precedence over the grid
			// selection.
			hierarchyDocumentVisuals ??= SelectedDocumentItems ?? new List<HierarchyDocumentVisual>();
			UIStateServiceBasic stateContext = new()
			{
				SelectedDocuments = hierarchyDocumentVisuals.Select(d => d.HierarchyDocument).ToList(),
				SelectedDocumentsItemUris = hierarchyDocumentVisuals.Select(d => d.HierarchyDocument.ItemUri).ToList(),
				SelectedHierarchySiteType = UIStateService.Instance.SelectedHierarchySiteType,
			};
			// Initialize runs every time a command is built, so the plugin always receives state
			// for the documents chosen at that moment.
			commandAction.Initialize(HierarchyProviderService.Instance.HierarchyProvider, stateContext, EventAggregatorService.Instance.EventAggregator);
			return (commandAction, stateContext);
		}

        /// <summary>
        /// Fills the argument template from settings with the given paths and starts the comparer
        /// without waiting for it; true only means that starting did not throw. For the template
        /// "{file1} {file2} /t={name1}" and two files ending in v2_a.txt and v5_a.txt, it produces
        /// the two full paths followed by /t=v2_a.txt, while {file3} and {name3} become empty.
        /// Paths are inserted as they are, without added quotes.
        /// </summary>
        public static bool CompareFiles(Window owner, List<string> filesToCompare)
        {
            string comparerPath = _settingsProvider[SettingsName.FileComparerPath];
            string arguments = _settingsProvider[SettingsName.FileComparerParam];
            arguments = arguments.Replace("{file1}", filesToCompare[0]);
            arguments = arguments.Replace("{file2}", filesToCompare[1]);
            arguments = arguments.Replace("{file3}", filesToCompare.Count > 2 ? filesToCompare[2] : string.Empty);
            arguments = arguments.Replace("{name1}", Path.GetFileName(filesToCompare[0]));
            arguments = arguments.Replace("{name2}", Path.GetFileName(filesToCompare[1]));
            arguments = arguments.Replace("{name3}", filesToCompare.Count > 2 ? Path.GetFileName(filesToCompare[2]) : string.Empty);
            _log.Debug("Executing: {ComparerPath} {Arguments}", comparerPath, arguments);

            try
            {
                ProcessHelper.Start(comparerPath, arguments); // no waiting for finish
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Cannot start comparerPath={ComparerPath}", comparerPath);
                // The failure message shows the configured comparer path together with the
                // exception text so a wrong setting can be seen.
                CommonService.MessageBoxHelper.ShowFailure(owner, comparerPath + Environment.NewLine + ex.Message);
                return false;
            }
        }

        public ObservableCollection<ContextMenuItemVisual> CommandActions { get; set; }

        private ContextMenuItemVisual _selectedCommandAction;

        /// <summary>
        /// Picking an entry runs it immediately: its command is executed with a null parameter
        /// after the setter publishes the ItemUris of every listed row, not only the selected ones,
        /// to the global UIStateService.
        /// </summary>
        public ContextMenuItemVisual SelectedCommandAction
        {
            get
            {
                return _selectedCommandAction;
            }
            set
            {
                SetProperty(ref _selectedCommandAction, value);

                UIStateService.Instance.SelectedDocumentsItemUris = Documents.Select(d => d.HierarchyDocument.ItemUri).ToList();

                try
                {
                    _selectedCommandAction.Command.Execute(null);
                }
                catch (Exception ex)
                {
                    // Any exception from the command is logged and shown instead of propagating
                    // out of the binding.
                    _log.Error(ex, "Error reading SelectedCommandAction");
                    CommonService.MessageBoxHelper.ShowFailure(ex.Message);
                }
            }
        }

        /// <summary>
        /// Rebuilt from the raw selection array on every read, and an empty list when nothing has
        /// been assigned yet.
        /// </summary>
        public List<HierarchyDocumentVisual> SelectedDocumentItems
        {
            get
            {
                if (_selectedDocuments == null)
                {
                    return new List<HierarchyDocumentVisual>();
                }
                return _selectedDocuments.Cast<HierarchyDocumentVisual>().ToList();
            }
        }

        private object[] _selectedDocuments;

        /// <summary>
        /// Bound to the grid selection; SelectedDocumentItems derives from it, hence the extra
        /// change notification.
        /// </summary>
        public object[] SelectedDocuments
        {
            get => _selectedDocuments;
            set
            {
                SetProperty(ref _selectedDocuments, value);
                RaisePropertyChanged(nameof(SelectedDocumentItems));

                // Invoke runs the block synchronously on the dispatcher, so all flags are updated
                // before the setter returns.
                Helper.CurrentDispatcher.Invoke(() =>
                {
                    string comparerPath = _settingsProvider[SettingsName.FileComparerPath];
                    string arguments = _settingsProvider[SettingsName.FileComparerParam];

                    // Compare needs at least two selected rows and both comparer settings
                    // non-empty.
                    IsCompareEnabled = _selectedDocuments != null && _selectedDocuments.Length > 1 && !string.IsNullOrEmpty(comparerPath) && !string.IsNullOrEmpty(arguments);
                    // Each flag falls back to false when its plugin cannot be found.
                    IsSaveAsEnabled = GetSaveAsCommand()?.CanExecute() ?? false;
                    IsOpenEnabled = GetOpenCommand()?.CanExecute() ?? false;
                    IsActivateEnabled = GetActivateCommand()?.CanExecute() ?? false;
                    IsDeleteVersionsEnabled = GetDeleteVersionsCommand()?.CanExecute() ?? false;
                });
            }
        }

        /// <summary>
        /// The enable flags are set in this class only by the SelectedDocuments setter, and
        /// DocumentDoubleClicked reads IsOpenEnabled as a guard.
        /// </summary>
        private bool _isCompareEnabled;

        public bool IsCompareEnabled
        {
            get
            {
                return _isCompareEnabled;
            }
            set
            {
                SetProperty(ref _isCompareEnabled, value);
            }
        }

        private bool _isSaveAsEnabled;

        public bool IsSaveAsEnabled
        {
            get
            {
                return _isSaveAsEnabled;
            }
            set
            {
                SetProperty(ref _isSaveAsEnabled, value);
            }
        }

        private bool _isIsOpenEnabled;

        public bool IsOpenEnabled
        {
            get
            {
                return _isIsOpenEnabled;
            }
            set
            {
                SetProperty(ref _isIsOpenEnabled, value);
            }
        }

        private bool _isIsActivateEnabled;

        public bool IsActivateEnabled
        {
            get
            {
                return _isIsActivateEnabled;
            }
            set
            {
                SetProperty(ref _isIsActivateEnabled, value);
            }
        }

        private bool _isDeleteVersionsEnabled;

        public bool IsDeleteVersionsEnabled
        {
            get
            {
                return _isDeleteVersionsEnabled;
            }
            set
            {
                SetProperty(ref _isDeleteVersionsEnabled, value);
            }
        }

        private ObservableCollection<HierarchyDocumentHistoryVisual> _documents;

        public ObservableCollection<HierarchyDocumentHistoryVisual> Documents
        {
            get => _documents;
            set => SetProperty(ref _documents, value);
        }

        /// <summary>
        /// Starts true and is set false once GetHistory fills Documents or gives up after a failed
        /// format or version lookup.
        /// </summary>
        public bool DocumentsLoading
        {
            get => _documentsLoading;
            set => SetProperty(ref _documentsLoading, value);
        }

        private bool _documentsLoading = true;

        /// <summary>
        /// Filter row and group-by area of the history grid (the names the document grid's view
        /// model uses); the window offers no toggle for them, so both stay off.
        /// </summary>
        public bool Filtering { get; }

        public bool Grouping { get; }

        /// <summary>
        /// Error-level Obsolete prevents compiled code from calling it; it only supplies three
        /// sample rows.
        /// </summary>
        [System.Obsolete("Design time contructor", true)]
        public DocumentHistoryViewModel()
        {
            Documents = new()
            {
                new(new() { ModifiedName = "mod1", LastModifiedMachine = "ma1" }, new ElementFormat()),
                new(new() { ModifiedName = "mod2", LastModifiedMachine = "ma2" }, new ElementFormat()),
                new(new() { ModifiedName = "mod3", LastModifiedMachine = "ma3" }, new ElementFormat()),
            };
        }

        /// <summary>
        /// Nothing is loaded here; GetHistory must be called afterwards to fill Documents.
        /// </summary>
        public DocumentHistoryViewModel(DocumentHistoryWindow view, Window owner)
        {
            _view = view;
            _owner = owner;
            DocumentsLoading = true;
        }

		/// <summary>
		/// Blocks on GetHistory for the last document passed to it, so it is meaningful only after
		/// a first GetHistory call.
		/// </summary>
		private void refresh()
		{
			AsyncHelpers.RunSync(() => GetHistory(_lastShownDocument));
		}

		private HierarchyDocument _lastShownDocument;

		/// <summary>
		/// Loads the document history for the specified document and updates the Documents collection.
		/// </summary>
		/// <param name="doc">The hierarchy document to retrieve history for.</param>
		/// <returns>A task representing the asynchronous operation.</returns>
		public async Task GetHistory(HierarchyDocument doc)
        {
            // Stored so refresh can reload the same document after Activate or DeleteVersions.
            _lastShownDocument = doc; 

			// load ElementFormat from HierarchyDocument.ItemUri
			if (doc != null && !string.IsNullOrEmpty(doc.ItemUri))
            {
                ItemURI itemUri = null;
                try
                {
                    itemUri = new ItemURI(doc.ItemUri);
                    // The format is looked up by ItemUri; a failure or exception here is only
                    // logged, leaving the fallback below to supply a format.
                    HierarchyProviderResult<ElementFormat> formatResult = await _hierarchyProvider.ElementFormat_GetByItemUriAsync(itemUri);
                    if (formatResult.IsSuccess)
                    {
                        _format = formatResult.Result;
                    }
                    else
                    {
                        _log.Error("Could not get Format for itemUri={ItemUri}", itemUri);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Error in GetHistory()");
                }
            }

            // if no format found, try to get default format
            if (_format == null)
            {
                // Format id 0 serves as the default; without any format the method stops and
                // leaves Documents unchanged.
                HierarchyProviderResult<ElementFormat> formatResult = await _hierarchyProvider.ElementFormat_GetByIdAsync(0);
                if (formatResult.IsSuccess && formatResult.Result != null)
                {
                    _format = formatResult.Result;
                }
                else
                {
                    _log.Error("Failed getting DefaultFormat");
                    DocumentsLoading = false;
                    return;
                }
            }

			// columns in the history view that contribute to the fetched data result set should be made visible
			DocumentFieldViewSettings id = _format.DocumentFieldViewSettings.FirstOrDefault(f => f.Field == DocumentField.Id);
			if (id != null)
            {
                id.SetDefaultVisibility();
				// Order 0 moves the Id column to the front of the history grid.
				id.Order = 0;
            }

			DocumentFieldViewSettings modifiedOn = _format.GetSetting(DocumentField.ModifiedDate);
            if (modifiedOn != null)
            {
                modifiedOn.SetDefaultVisibility();
				// Modification dates are displayed converted to local time.
				modifiedOn.Format = CustomFormats.LocalTime;
            }
            
			DocumentFieldViewSettings comment = _format.GetSetting(DocumentField.Comment);
            if (comment != null)
            {
                comment.SetDefaultVisibility();
            }

			// Versions are fetched through the service singleton's provider by the document's
			// ItemUri.
			HierarchyProviderResult<List<HierarchyDocument>> historyResult = await cyroRel.Forms.Services.HierarchyProviderService.Instance.HierarchyProvider.Document_GetVersionsAsync(doc.ItemUri);

            // Only a null result object or a null list counts as failure; IsSuccess is not
            // consulted.
            if (historyResult?.Result == null)
            {
                _log.Error("Failed getting versions for itemUri={ItemUri}", doc.ItemUri);
                DocumentsLoading = false;
                return;
            }

            // Building a new collection and assigning it once means the view sees a single
            // Documents change instead of one notification per row.
            var documents = new ObservableCollection<HierarchyDocumentHistoryVisual>();
            foreach (HierarchyDocument document in historyResult.Result)
            {
                HierarchyDocumentHistoryVisual hierarchyDocumentHistoryVisual = new(document, _format);
                // Each row gets its own command that opens a preview of that row's document.
                hierarchyDocumentHistoryVisual.OpenFastViewer = new Prism.Commands.DelegateCommand<object>(OpenFastViewer);
                documents.Add(hierarchyDocumentHistoryVisual);
            }
            Documents = documents;
            DocumentsLoading = false;
        }

        /// <summary>
        /// Ignores null and any parameter that is not a HierarchyDocumentVisual; each valid call
        /// opens a separate non-modal preview window.
        /// </summary>
        private void OpenFastViewer(object param)
        {
            if (param is null)
            {
                return;
            }

            if (param is HierarchyDocumentVisual hierarchyDocumentVisual)
            {
                PreviewWindow previewWindow = new(hierarchyDocumentVisual.HierarchyDocument.ItemUri);
                Helper.SetWindowCloseHandler(previewWindow);
                previewWindow.Show();
            }
        }

        public void DocumentDoubleClicked(HierarchyDocumentHistoryVisual hierarchyDocumentHistoryVisual)
        {
            if (hierarchyDocumentHistoryVisual is null) { return; }

            // The row is passed explicitly so only the double-clicked version opens, whatever else
            // is selected; the flag comes from the last selection change.
            if (IsOpenEnabled)
            {
                GetOpenCommand(new() { hierarchyDocumentHistoryVisual }).Execute();
            }
        }
    }
}
