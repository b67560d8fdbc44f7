/*
 * Backs a document list grid whose commands each take a grid row's cell collection, resolve the
 * row's item URI and open one per-document action, such as follow-up, sharing, relations, notes or
 * workflow report, through command actions obtained from the main view model. Each action gets a
 * one-document UI state built from the hierarchy provider and the global UI selection. Preview
 * requests pass through a half-second throttle. The preview window gets a cache of the list's URIs
 * and reports document changes back, so the list reselects the shown row. DocListControl and
 * SelectItemUris must be assigned before previewing or navigating, since both are dereferenced
 * without checks.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.CommandAction.DocumentRelated;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using cyroRel.Utils;
using cyroRel.Utils.WPF;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input; // ICommand
using Infragistics.Windows.DataPresenter;
using cyroRel.Forms.Controls.Preview;

namespace cyroRel.Forms.Controls.DocList
{
    /// <summary>
    /// Carries the previous and new value of a loading flag to event handlers; both values are
    /// fixed at construction.
    /// </summary>
    public class IsLoadingEventArgs : EventArgs
    {
        public bool OldValue { get; private set; }
        public bool NewValue { get; private set; }

        public IsLoadingEventArgs(bool oldValue, bool newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    public class DocListViewModelBase : ViewModelBase, IDisposable
    {
        private static readonly ILogger _log = Log.ForContext<DocListViewModelBase>();
        /// <summary>
        /// Collects (handler name, parameter) pairs and calls ActionFired with them as an array,
        /// using the half-second interval set in the constructor.
        /// </summary>
        protected readonly ThrottleUiAction<(string, object)> _throttleAction;
        private bool _isDisposed;
        /// <summary>
        /// Grid control that supplies URI lists for the preview cache and the neighbour lookups; it
        /// is used only on the dispatcher thread or directly from command handlers.
        /// </summary>
        public DocList DocListControl { get; set; }

        public ICommand OpenDocPreview { get; set; }
        public ICommand OpenReminder { get; set; }
        public ICommand OpenShare { get; set; }
        public ICommand OpenRelation { get; set; }
        public ICommand OpenNote { get; set; }
        public ICommand OpenWFReport { get; set; }
        public ICommand OpenPDF { get; set; }
        public ICommand OpenLink { get; set; }
        public ICommand OpenLocked { get; set; }
        public ICommand OpenTemplate { get; set; }
        public ICommand OpenCloudSync { get; set; }
        public ICommand OpenHyperlink { get; set; }
        // execute actions
        public Action RefreshUriAction { get; set; }
        public Action RefreshAllAction { get; set; }
        /// <summary>
        /// Called on the dispatcher with a one-element array when the preview window switches
        /// documents, so the list selects the row being previewed.
        /// </summary>
        public Action<string[]> SelectItemUris { get; set; }

        /// <summary>
        /// Binds every command to its handler; only preview requests, including PDF, go through the
        /// throttle created below, and all other commands run immediately.
        /// </summary>
        public DocListViewModelBase()
        {
            OpenDocPreview = new DelegateCommand<object>(OpenDocPreview_Execute);
            OpenReminder = new DelegateCommand<object>(OpenReminder_Execute);
            OpenShare = new DelegateCommand<object>(OpenShare_Execute);
            OpenRelation = new DelegateCommand<object>(OpenRelation_Execute);
            OpenNote = new DelegateCommand<object>(OpenNote_Execute);
            OpenWFReport = new DelegateCommand<object>(OpenWFReport_Execute);
            OpenPDF = new DelegateCommand<object>(OpenPDF_Execute);
            OpenLink = new DelegateCommand<object>(OpenLink_Execute);
            OpenLocked = new DelegateCommand<object>(OpenLocked_Execute);
            OpenTemplate = new DelegateCommand<object>(OpenTemplate_Execute);
            OpenCloudSync = new DelegateCommand<object>(OpenCloudSync_Execute);
            OpenHyperlink = new DelegateCommand<object>(OpenHyperlink_Execute);

            //19.10.2022 vysporiadanie sa s problemami zapisu statusu paternerov (viacnasobne klikanie)
            _throttleAction = new ThrottleUiAction<(string, object)>(TimeSpan.FromSeconds(0.5), ActionFired);
        }
        // ------------------ DISPOSE -------------------
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops; the throttle is released only on the
            // disposing path.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // free managed resources
                    _throttleAction?.Dispose();
                }
                _isDisposed = true;
            }
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Opens at most one preview per batch: the first OpenDocPreview entry wins and the rest
        /// are dropped. For example, [("x", a), (preview, p1), (preview, p2)] opens only p1, which
        /// turns repeated clicks into a single window.
        /// </summary>
        protected virtual void ActionFired((string, object)[] args)
        {
            foreach (var a in args)
            {
                if (a.Item1 == nameof(OpenDocPreview_Execute))
                {
                    OpenDocPreview_Execute2(a.Item2);
                    return;
                }
            }
        }

        /// <summary>
        /// Opens nothing itself; it queues the request tagged with this method's name so that
        /// ActionFired can recognise it.
        /// </summary>
        public void OpenDocPreview_Execute(object param)
        {
            _throttleAction.Trigger((nameof(OpenDocPreview_Execute), param));
        }

        /// <summary>
        /// Otvara okno s nahladom na dokument. Toto okno kusisti v sebe objekt PreveiwCache s nacitaymi daata pre nahlod
        /// doalsich dokumentov
        /// </summary>
        /// <param name="param"></param>
        protected void OpenDocPreview_Execute2(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (string.IsNullOrEmpty(docItemUri))
                return;

            // toto je len kvalifikator sa je way4 pre firmy nemaju
            ItemURI uri = new ItemURI(docItemUri);
            // Documents whose URI has no EID get no preview window at all.
            if (!uri.HasEid)
                return;

            PreviewCache cache = null;
            // The control decides whether the cache is built from the rows in the current view,
            // with their positions, or from every URI in the data.
            if (DocListControl.ForDocShouldBeItemUriReload())
            {
                // spravit item uri len pre aktualne zobrazenie a nie pre cele dta
                var uirs = DocListControl.GetItemUrisCurrentView();
                if (uirs != null && uirs.Count > 0)
                {
                    // Keys keep each row's position in the current view, and rows without an EID
                    // are left out. Passing this gives the cache the view model itself, including
                    // its public neighbour lookups.
                    var dict = new Dictionary<int, ItemURI>();
                    foreach (var item in uirs)
                    {
                        var uriLocal = new ItemURI(item.Value);
                        if (uriLocal.HasEid == true) // iba preview pre WAY4
                            dict.Add(item.Key, uriLocal);
                    }
                    cache = new PreviewCache(dict, this);
                }
            }
            else
            {
                // spravit item uri pre 
                var uirs = DocListControl.GetItemUrisAll();
                if (uirs != null && uirs.Count > 0)
                {
                    // Here the cache gets a plain list with no row positions, again filtered to
                    // URIs that have an EID.
                    cache = new PreviewCache(uirs.Select(i => new ItemURI(i)).Where(i => i.HasEid == true).ToList() // iba preview pre WAY4
                        );
                }
            }
            // If the list returned no URIs, cache stays null and the window still opens for the
            // chosen document alone.
            var window = new PreviewWindow(cache, docItemUri);
            Helper.SetWindowCloseHandler(window);
            // Lets the list follow the preview: every document switch in the window reselects the
            // matching row.
            window.DocumentChanged += PreviewWindow_DocumentChanged;
            window.Show();
        }
        // Connections, note etc
        public void OpenReminder_Execute(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (String.IsNullOrEmpty(docItemUri))
                return;
            BaseCommand cmd;
            // Factories are passed instead of values. GetUIStateServiceBasic yields null when the
            // document cannot be loaded, and a null cmd means nothing runs.
            cmd = MainViewModel.GetAndInitializeCommandAction<DocumentFollowUp>(
                        () => HierarchyProviderService.Instance.HierarchyProvider,
                        () => GetUIStateServiceBasic(docItemUri),
                        () => EventAggregatorService.Instance.EventAggregator);
            cmd?.Execute();
        }
        public void OpenShare_Execute(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (String.IsNullOrEmpty(docItemUri))
                return;

            var cmd = MainViewModel.GetAndInitializeCommandAction<DocumentShare>(
                () => HierarchyProviderService.Instance.HierarchyProvider,
                () => GetUIStateServiceBasic(docItemUri),
                () => EventAggregatorService.Instance.EventAggregator);

            cmd?.Execute();
        }
        public void OpenRelation_Execute(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (String.IsNullOrEmpty(docItemUri))
                return;

            var cmd = MainViewModel.GetAndInitializeCommandAction<DocumentRelated>(
                   () => HierarchyProviderService.Instance.HierarchyProvider,
                   () => GetUIStateServiceBasic(docItemUri),
                   () => EventAggregatorService.Instance.EventAggregator);

            cmd?.Execute();
        }
        public void OpenNote_Execute(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (String.IsNullOrEmpty(docItemUri))
                return;

            var cmd = MainViewModel.GetAndInitializeCommandAction<DocumentEditAttributes>(
                   () => HierarchyProviderService.Instance.HierarchyProvider,
                   () => GetUIStateServiceBasic(docItemUri),
                   () => EventAggregatorService.Instance.EventAggregator);
            if (cmd != null)
            {
                // The same command action class serves both notes and file properties;
                // CommandOption selects the notes view here.
                cmd.CommandOption = "ItemNotes";
                cmd.Execute();
            }
        }
        // WF, pdf, link, locked, Template
        public void OpenWFReport_Execute(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (String.IsNullOrEmpty(docItemUri))
                return;

            var cmd = MainViewModel.GetAndInitializeCommandAction<DocumentOpenWFReport>(
                   () => HierarchyProviderService.Instance.HierarchyProvider,
                   () => GetUIStateServiceBasic(docItemUri),
                   () => EventAggregatorService.Instance.EventAggregator);
            cmd?.Execute();
        }
        public void OpenPDF_Execute(object param)
        {
            // Shares the throttled preview path, so PDF and preview clicks are merged into the
            // same batch.
            OpenDocPreview_Execute(param);
        }
        public void OpenLink_Execute(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (String.IsNullOrEmpty(docItemUri))
                return;

            var cmd = MainViewModel.GetAndInitializeCommandAction<DocumentOpenLinkSource>(
                   () => HierarchyProviderService.Instance.HierarchyProvider,
                   () => GetUIStateServiceBasic(docItemUri),
                   () => EventAggregatorService.Instance.EventAggregator);
            cmd?.Execute();
        }


        public void OpenLocked_Execute(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (String.IsNullOrEmpty(docItemUri))
                return;

            var cmd = MainViewModel.GetAndInitializeCommandAction<DocumentEditAttributes>(
                   () => HierarchyProviderService.Instance.HierarchyProvider,
                   () => GetUIStateServiceBasic(docItemUri),
                   () => EventAggregatorService.Instance.EventAggregator);
            if (cmd != null)
            {
                // Same class as OpenNote, with the option switched to the file properties view.
                cmd.CommandOption = "FileProperties";
                cmd.Execute();
            }
        }
        public void OpenTemplate_Execute(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (String.IsNullOrEmpty(docItemUri))
                return;

            // The template editor is a plugin looked up by name and initialized by hand; it runs
            // only when the provider, the UI state and the aggregator are all present.
            var cmd = MainViewModel.GetPluginByName("EditDocTemplateCommandAction");
            if (cmd != null)
            {
                var hp = HierarchyProviderService.Instance.HierarchyProvider;
                var uis = GetUIStateServiceBasic(docItemUri);
                var ea = EventAggregatorService.Instance.EventAggregator;
                if (hp != null && uis != null && ea != null)
                {
                    cmd.Initialize(hp, uis, ea);
                    cmd.Execute();
                }
            }
        }


        public void OpenCloudSync_Execute(object param)
        {
            string docItemUri = GetDocumentItemUri(param);
            if (string.IsNullOrEmpty(docItemUri))
                return;

            // Blocks the calling thread until the provider answers; both a failed call and a false
            // result show the same failure message.
            var openInBrowserResult = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.Document_OpenInBrowserAsync(docItemUri));
            if (openInBrowserResult.IsFailure || openInBrowserResult.Result == false)
                CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_OpenDocument_InCloud);
        }

        public void OpenHyperlink_Execute(object param)
        {
            if (param == null)
                return;
            string uri = param.ToString();
            // URIs with the item scheme are opened inside the application through the aggregator
            // event; any other text is handed to the system to launch.
            if (uri.StartsWith("nornenia-item://"))
            {
                EventAggregatorService.Instance.EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(uri);
            }
            else
            {
                try
                {
                    // A launch failure is only logged, so a malformed link never escapes the
                    // command.
                    ProcessHelper.StartURL(uri);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Failed to start a new process for uri={Uri}", uri);
                }
            }
        }
        // Oobecne pre kazdu akciu

        private UIStateServiceBasic GetUIStateServiceBasic(string docItemUri)
        {
            // Loads the document synchronously; a failed or empty result returns null, which the
            // command actions receive through their factories.
            var selDoc = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_GetByItemUriAsync(docItemUri, false));

            if ((selDoc.IsSuccess && selDoc.Result is not null))
            {
                // Selection holds exactly this one document, with site type TypeB. The hierarchy
                // element fields are copied from the global UI state, so they reflect whatever
                // element is currently selected elsewhere.
                return new UIStateServiceBasic
                {
                    SelectedDocuments = new List<HierarchyDocument> { selDoc.Result },
                    SelectedHierarchySiteType = HierarchySiteType.TypeB,
                    SelectedHierarchyElement = UIStateService.Instance.SelectedHierarchyElement,
                    SelectedElementFormat = UIStateService.Instance.SelectedElementFormat,
                    SelectedHierarchyElementItemURI = UIStateService.Instance.SelectedHierarchyElementItemURI,
                    SelectedDocumentFormat = GetSelectedDocumentFormat(docItemUri),
                    SelectedHierarchyElementStringItemUri = UIStateService.Instance.SelectedHierarchyElementStringItemUri,
                    SelectedDocumentsItemUris = new List<string> { docItemUri },
                };
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Ziska formate pre selectnuty dokument
        /// </summary>
        /// <returns></returns>
        private ElementFormat GetSelectedDocumentFormat(string docItemUri)
        {
            // if empty dont find 
            if (string.IsNullOrEmpty(docItemUri))
            {
                return null;
            }

            ItemURI itemUri = null;
            try
            {
                itemUri = new ItemURI(docItemUri);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error in GetSelectedDocumentFormat({ItemUri})", itemUri);
            }

            // An unparsable URI is logged and yields null instead of throwing.
            if (itemUri == null)
            {
                return null;
            }

            // For a link item the format is looked up on the item it points to, not on the link.
            if (itemUri.IsLinkItselve)
            {
                itemUri = itemUri.GetLinkedItemUri();
            }


            // A failed lookup and a null format both end in null.
            var formatResult = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetByItemUriAsync(itemUri));
            if (formatResult.IsSuccess && formatResult.Result != null)
            {
                return formatResult.Result;
            }
            return null;
        }
        /// <summary>
        /// Ziskanie item uri empty item ak nemaju data
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private string GetDocumentItemUri(object param)
        {
            // Only a non-empty cell collection with a field named ITEMURI yields a URI. Any other
            // parameter, a missing cell or a null value gives string.Empty.
            if (param is CellCollection cc && cc.Count > 0)
            {
                Cell itemUri = cc.FirstOrDefault(f => f.Field.Name.Equals("ITEMURI"));
                if (itemUri != null && itemUri.Value != null)
                {
                    // A non-string cell value becomes null, which callers reject with their
                    // IsNullOrEmpty check just like an empty string.
                    return itemUri.Value as string;
                }
            }
            return string.Empty;
        }

        public KeyValuePair<int, string> GetNextItemUriByStartIndex(int index)
        {
            // Runs the lookup synchronously on the dispatcher, so a caller on any thread reads the
            // grid on its owning thread and gets back the row index with its URI.
            return Helper.CurrentDispatcher.Invoke(() => DocListControl.GetNextItemUriByStartIndex(index));
        }
        public KeyValuePair<int, string> GetPreviousItemUriByStartIndex(int index)
        {
            return Helper.CurrentDispatcher.Invoke(() => DocListControl.GetPreviousItemUriByStartIndex(index));
        }

        private void DocPreviewWindow_DocumentChanged(ItemURI itemURI)
        {
            // Selects the row by the URI's short form and is queued asynchronously, so the caller
            // does not wait for the grid.
            Helper.CurrentDispatcher.InvokeAsync(() => { SelectItemUris(new[] { itemURI.ShortUrl }); });
        }

        private void PreviewWindow_DocumentChanged(string itemUri)
        {
            // Queued asynchronously on the dispatcher, so the window's event does not wait for the
            // grid to update its selection.
            Helper.CurrentDispatcher.InvokeAsync(() => { SelectItemUris(new[] { itemUri }); });
        }
    }
}
