/*
 * Backs a document basket window: on construction it loads a default element format, builds the
 * basket's context-menu actions and fetches the basket contents, wrapping each document in a
 * visual that can open a preview. The contents are fetched again whenever a RefreshDocumentBasket
 * event is published and after a chosen command action runs. Choosing an action runs the matching
 * plugin against every basket document, then clears the selection at idle priority so the same
 * action can be chosen again. Clearing empties the basket through the hierarchy provider and then
 * closes the window through the CloseWindow callback.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.Preview;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;

namespace cyroRel.Forms.Controls.Basket;

public class DocumentBasketViewModel : ViewModelBase
{
    private static readonly ILogger _log = Log.ForContext<DocumentBasketViewModel>();
    private readonly DocumentBasket _view;
    /// <summary>
    /// Default element format (id 0) passed to every document visual; it stays unset if the lookup
    /// fails.
    /// </summary>
    private readonly ElementFormat _format;
    private ObservableCollection<ContextMenuItemVisual> _commandActions;
    private ContextMenuItemVisual _selectedCommandAction;
    /// <summary>
    /// Must be set by the view before Button_Close or a successful ClearAll runs, because both
    /// invoke it directly.
    /// </summary>
    public System.Action CloseWindow { get; set; }
    public DelegateCommand Button_ClearAll { get; }

    private void ClearAll()
    {
        // Blocks until the provider answers; only a successful call that reports true empties the
        // list and closes the window, otherwise a failure message is shown and the window stays
        // open.
        var deleteResult = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.Document_ClearBasketAsync());
        if (deleteResult.IsSuccess && deleteResult.Result)
        {
            DispatcherHelper.InvokeUi(() => Documents = new ObservableCollection<HierarchyDocumentVisual>());
            DispatcherHelper.InvokeUi(() => CloseWindow());
        }
        else
        {
            CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_DeleteDocsFromBasket);
        }
    }


    public DelegateCommand Button_Close
    {
        get
        {
            // A new command instance is built on every read of this property.
            return new DelegateCommand(() =>
            {
                DispatcherHelper.InvokeUi(() => CloseWindow());
            });
        }
    }

    public ObservableCollection<ContextMenuItemVisual> CommandActions
    {
        get => _commandActions;
        set => SetProperty(ref _commandActions, value);
    }

    public ContextMenuItemVisual SelectedCommandAction
    {
        get => _selectedCommandAction;
        set
        {
            // The deferred reset assigns null, which stores the value and stops at the check
            // below, so the reset does not loop.
            SetProperty(ref _selectedCommandAction, value);

            if (value == null)
            {
                return;
            }

            // The basket has not loaded yet; clear the selection so the action can be picked again.
            if (Documents == null)
            {
                Helper.CurrentDispatcher.BeginInvoke(new System.Action(() => SelectedCommandAction = null), DispatcherPriority.ApplicationIdle);
                return;
            }

            // Every document in the basket is handed to the action as selected, not only the rows
            // in SelectedDocuments.
            var state = new UIStateServiceBasic
            {
                SelectedDocuments = Documents.Select(d => d.HierarchyDocument).ToList(),
                SelectedHierarchySiteType = HierarchySiteType.Documents,
                SelectedHierarchyElement = UIStateService.Instance.SelectedHierarchyElement,
                SelectedHierarchyElementItemURI = UIStateService.Instance.SelectedHierarchyElementItemURI,
                SelectedHierarchyElementStringItemUri = UIStateService.Instance.SelectedHierarchyElementStringItemUri,
                SelectedDocumentsItemUris = [.. Documents.Select(d => d.HierarchyDocument.ItemUri)],
            };

            // Plugins are found by name, e.g. verb "Delete" looks up "DeleteCommandAction".
            ICommandAction selCommandAction = MainViewModel.GetPluginByName(_selectedCommandAction.CommandVerb + "CommandAction");

            if (selCommandAction == null)
            {
                CommonService.MessageBoxHelper.ShowFailure("Command named " + _selectedCommandAction.CommandVerb + "CommandAction not found!");
            }
            else
            {
                try
                {
                    // The "Basket" parameter lasts only for this call; the finally block clears it
                    // even if Execute throws, and in that case the refresh below is skipped.
                    selCommandAction.CommandParam = "Basket";
                    selCommandAction.Initialize(HierarchyProviderService.Instance.HierarchyProvider, state, EventAggregatorService.Instance.EventAggregator);
                    selCommandAction.Execute();
                }
                finally
                {
                    selCommandAction.CommandParam = null;
                }
                RefreshDocuments();
            }

            // Deferred to idle priority so the reset happens after the current selection change
            // has finished.
            Helper.CurrentDispatcher.BeginInvoke(new System.Action(() => SelectedCommandAction = null), DispatcherPriority.ApplicationIdle);

        }
    }

    public List<HierarchyDocumentVisual> SelectedDocumentItems
    {
        get
        {
            // Returns an empty list when nothing is selected.
            return _selectedDocuments == null
                ? []
                : _selectedDocuments.Cast<HierarchyDocumentVisual>().ToList();
        }
    }

    private object[] _selectedDocuments;
    public object[] SelectedDocuments
    {
        get => _selectedDocuments;
        set => SetProperty(ref _selectedDocuments, value);
    }

    private ObservableCollection<HierarchyDocumentVisual> _documents;
    public ObservableCollection<HierarchyDocumentVisual> Documents
    {
        get => _documents;
        set
        {
            SetProperty(ref _documents, value);
            // Runs on every assignment, since each refresh replaces the whole collection.
            notifyOnHasDocumentsChanged();
        }
    }

    public bool _hasDocuments;
    public bool HasDocuments
    {
        get
        {
            return Documents?.Count > 0;
        }
    }

    /// <summary>
    /// Raises notifications only when HasDocuments flips, e.g. 0 to 3 documents raises them, 3 to 5
    /// does not.
    /// </summary>
    private void notifyOnHasDocumentsChanged()
    {
        if (_hasDocuments == HasDocuments)
        {
            return;
        }
        _hasDocuments = HasDocuments;
        DispatcherHelper.InvokeUi(() => RaisePropertyChanged(nameof(HasDocuments)));
        DispatcherHelper.InvokeUi(() => Button_ClearAll.RaiseCanExecuteChanged());
    }

    public DocumentBasketViewModel(DocumentBasket view) 
    {
        _view = view;

        // Blocks the constructor until the format with id 0 is fetched.
        var defaultFormat = AsyncHelpers.RunSync(() => _hierarchyProvider.ElementFormat_GetByIdAsync(0));

        if (defaultFormat.IsSuccess)
        {
            _format = defaultFormat.Result;
        }
        else
        {
            _log.Error("Failed getting DefaultFormat");
        }

        // Not awaited, so CommandActions stays null until the menu has been built.
        getCommandActions();

        _eventAggregator.GetEvent<RefreshDocumentBasket>().Subscribe(r => RefreshDocuments());

        // Must exist before any Documents assignment, because notifyOnHasDocumentsChanged raises
        // this command's CanExecuteChanged.
        Button_ClearAll = new DelegateCommand(ClearAll, () => HasDocuments);

        RefreshDocuments();
    }

    private async void getCommandActions()
    {
        CommandActions = await cyroRel.Forms.Services.ContextMenuManager.ContextMenuManager.BuildMenu("Basket");      
    }

    private void RefreshDocuments()
    {
        // The continuation may run off the UI thread, so the collection is built here and only the
        // assignment is marshalled to the UI.
        HierarchyProviderService.Instance.HierarchyProvider.Document_GetBasketAsync().ContinueWith(result =>
        {
            var docResult = result.Result;

            if (docResult.IsSuccess)
            {
                var docVisual = new ObservableCollection<HierarchyDocumentVisual>();
                foreach (var doc in docResult.Result)
                {
                    var visual = new HierarchyDocumentVisual(doc, _format)
                    {
                       OpenFastViewer = new DelegateCommand<object>(openFastViewer)
                    };
                    docVisual.Add(visual);
                }
                DispatcherHelper.InvokeUi(() => Documents = docVisual);
            }
            else
            {
                // On a failed fetch the list is emptied rather than left showing stale documents.
                DispatcherHelper.InvokeUi(() => Documents = new ObservableCollection<HierarchyDocumentVisual>());
            }
        });
    }

    private void openFastViewer(object param)
    {
        if (param == null)
        {
            return;
        }

        // Any parameter that is not a HierarchyDocumentVisual is ignored.
        var visual = param as HierarchyDocumentVisual;
        if (visual is not null)
        {
            var win = new PreviewWindow(visual.HierarchyDocument.ItemUri);
            Helper.SetWindowCloseHandler(win);
            // Opened without blocking, so several previews can be open at once.
            win.Show();
        }
    }
}
