/*
 * Builds a tree of documents related to one root document for a window: the root, the documents
 * related to it, and the documents related to each of those. Initialize must run first to load the
 * default element format. FindAllRelations then builds the tree, puts it into Documents and clears
 * DocumentsLoading. searchRelations gathers candidates either from a shortcut's linked target
 * alone or from four relation searches. Each candidate passes through createAndAddVisual, which
 * skips any URI the factory's UsedItemUriChecker already holds. Choosing a command action runs its
 * command, and selecting a document publishes an open request for it.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.Related.Utils;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Forms.Controls.Related.Documents;

public class RelatedDocumentsViewModel : ViewModelBase
{
	#region properties

	private static readonly ILogger _log = Log.ForContext<RelatedDocumentsViewModel>();
	/// <summary>
	/// May be a shortcut; searchRelations then follows only its link.
	/// </summary>
	private readonly ItemURI _rootDocumentItemURIorShortcut;
	private readonly RelatedDocumentsWindow _window;
	private readonly IRelatedFactory _rf;
	/// <summary>
	/// Null until Initialize loads it; FindAllRelations uses it to build the root visual.
	/// </summary>
	private Nornenia.Unify.Common.ElementFormat _defaultFormat;
	/// <summary>
	/// Raw selection from the view; SelectedDocumentItems exposes it as typed visuals.
	/// </summary>
	private object[] _selectedDocuments;
	private ContextMenuItemVisual _selectedCommandAction;
	private bool _button_Close = true;
	/// <summary>
	/// Starts true, so the progress bar shows until FindAllRelations finishes.
	/// </summary>
	private bool _documentsLoading = true;

	public DelegateCommand Button_Close { get; }
	public Action CloseWindow { get; set; }
	public Action ExportAction { get; set; }

	/// <summary>
	/// Every read creates a new command; running it does nothing while ExportAction is null.
	/// </summary>
	public DelegateCommand Button_Export =>
		new DelegateCommand(() => ExportAction?.Invoke());

	public ObservableCollection<ContextMenuItemVisual> CommandActions { get; set; }
	public ContextMenuItemVisual SelectedCommandAction
	{
		get => _selectedCommandAction;
		set
		{
			SetProperty(ref _selectedCommandAction, value);
			// Stores the URIs of the top-level Documents, which FindAllRelations fills with the
			// single root, not the selected items; Documents must already be set, because this
			// runs outside the try.
			UIStateService.Instance.SelectedDocumentsItemUris = Documents.Select(d => d.HierarchyDocument.ItemUri).ToList();
			try
			{
				// Failures of the command are logged and shown as a failure box over the window
				// instead of propagating to the binding.
				_selectedCommandAction.Command.Execute(null);
			}
			catch (Exception e)
			{
				_log.Error(e, e.Message);
				CommonService.MessageBoxHelper.ShowFailure(_window, e.Message);
			}
		}
	}

	/// <summary>
	/// Never returns null: no selection gives an empty list; every selected object must be a
	/// HierarchyDocumentVisual or the cast throws.
	/// </summary>
	public List<HierarchyDocumentVisual> SelectedDocumentItems =>
		_selectedDocuments == null ?
			new List<HierarchyDocumentVisual>() :
			_selectedDocuments.Cast<HierarchyDocumentVisual>().ToList();

	public object[] SelectedDocuments
	{
		get => _selectedDocuments;
		set
		{
			SetProperty(ref _selectedDocuments, value);
			// Only the first selected item counts, and only if it is a visual with children; an
			// empty or null selection publishes nothing.
			if (_selectedDocuments?.FirstOrDefault() is HierarchyDocumentVisualWithChildren visual)
				EventAggregatorService.Instance.EventAggregator
					.GetEvent<OpenItemURIsRequestedEvent>()
					.PublishOneS(visual.HierarchyDocument.ItemUri);
		}
	}

	private ObservableCollection<HierarchyDocumentVisualWithChildren> _documents;
	public ObservableCollection<HierarchyDocumentVisualWithChildren> Documents
	{
		get => _documents;
		set => SetProperty(ref _documents, value);
	}

	/// <summary>
	/// True zeigt einen Progress-Balkenan und gibt die <see cref="SelectedDocuments"/> aus.
	/// </summary>
	public bool DocumentsLoading
	{
		get => _documentsLoading;
		set => this.SetProperty(ref _documentsLoading, value);
	}
	#endregion

	/// <summary>
	/// Every argument is null-checked; the event aggregator and hierarchy provider go to the base
	/// class.
	/// </summary>
	public RelatedDocumentsViewModel(
		ItemURI rootDocumentItemURIorShortcut,
		RelatedDocumentsWindow window,
		IHierarchyProvider hierarchyProvider,
		IEventAggregator eventAggregator,
		IRelatedFactory relatedFactory) : base(
		eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator)),
		hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider)))
	{
		_rootDocumentItemURIorShortcut = rootDocumentItemURIorShortcut ?? throw new ArgumentNullException(nameof(rootDocumentItemURIorShortcut));
		_window = window ?? throw new ArgumentNullException(nameof(window));
		_rf = relatedFactory ?? throw new ArgumentNullException(nameof(relatedFactory));

		// wird auf true gesetzt um momentan UI zu blockieren. Wird wieder automatisch gesetzt in metode FindAllRelation() wenn Ladevorgang zu ende ist.
		DocumentsLoading = true;
		// init commands
		Button_Close = new DelegateCommand(Button_Close_Execute, Button_Close_CanExecute);
	}

	public async Task<bool> Initialize()
	{
		_defaultFormat = await _rf.ItemFetcher.GetElementFormat(_window, 0);
		if (_defaultFormat == null)
			return false; // if defaultFormat is missing no result would be found -> documents list would stay empty and therefore no related window would be opened -> not very helpfull
		return true;
	}

	#region public methods

	/// <summary>
	/// mit dieser Metode wird der gesamte Relations-Baum gefüllt.
	/// Über die Objekte LinkedItemURI und TitleAndRelation werden Beziehungstypen dargestellt, die Eigenschaften Children beinhalten tragen die gefundenen Relationen.
	/// </summary>
	public async void FindAllRelations()
	{
		// Registering the root first makes addDocVisual skip any search result that points back to
		// the root.
		_rf.UsedItemUriChecker.AddItemUri(_rootDocumentItemURIorShortcut);
		var rootDocument = await _rf.ItemFetcher.GetDocument(_window, _rootDocumentItemURIorShortcut);
		// On either early return Documents stays null and DocumentsLoading stays true.
		if (rootDocument == null)
			return;
		var root = await HierarchyDocumentVisualWithChildren.Create(_rootDocumentItemURIorShortcut, rootDocument, _defaultFormat, RelationType.Root);
		if (root is null)
			return;
		// First level: relations of the root, awaited before the second level starts.
		root.Children = await searchRelations(_rootDocumentItemURIorShortcut);
		// Second level: one search per child runs concurrently and the results are assigned in the
		// continuation; grandchildren are not searched further. Because the checker is shared, a
		// document already placed is not repeated. Example: root A relates to B and C, and B and C
		// both relate to D. Then D appears under whichever of B and C registers it first.
		await Task.WhenAll(root.Children.Select(async visual => new { visual, children = await searchRelations(visual.DocumentItemURIorShortcut) }).ToArray()).ContinueWith(t => t.Result.ForEach(child => child.visual.Children = child.children)).ConfigureAwait(false);
		// ConfigureAwait(false) may resume off the UI thread, so Documents is assigned through the
		// dispatcher.
		DispatcherHelper.InvokeUi(() => Documents = new ObservableCollection<HierarchyDocumentVisualWithChildren> { root });
		DocumentsLoading = false;
	}
	#endregion
	#region private methods

	/// <summary>
	/// Returns direct relations sorted by creation date. A URI with a link yields only its target,
	/// typed Shortcut. Otherwise the searches run in a fixed order, and since the first to add a
	/// URI wins, that order decides which relation type a duplicate keeps.
	/// </summary>
	private async Task<ObservableCollection<HierarchyDocumentVisualWithChildren>> searchRelations(ItemURI documentItemURIorShortcut)
	{
		var result = new List<HierarchyDocumentVisualWithChildren>();
		string parentTextEid = documentItemURIorShortcut.TextEid;
		if (documentItemURIorShortcut.HasLink)
		{
			var linkedItemURI = documentItemURIorShortcut.GetLinkedItemUri();
			await createAndAddVisual(result, linkedItemURI, RelationType.Shortcut, parentTextEid);
			return new ObservableCollection<HierarchyDocumentVisualWithChildren>(result.ToArray());
		}
		await addSearchFromLinks(documentItemURIorShortcut, result, parentTextEid);
		await addSearchToLinks(documentItemURIorShortcut, result, parentTextEid);
		var hierarchyDocument = await _rf.ItemFetcher.GetDocument(_window, documentItemURIorShortcut);
		// The hash search needs the fetched document; the rel-hash search also needs its original
		// element.
		if (hierarchyDocument != null)
		{
			await addSearchHashRelations(documentItemURIorShortcut, result, parentTextEid, hierarchyDocument.Hash);
			var originalElement = await _rf.ItemFetcher.GetOriginalElement(_window, documentItemURIorShortcut);
			if (originalElement != null)
				await addSearchRelHashRelations(documentItemURIorShortcut, result, parentTextEid, hierarchyDocument, originalElement);
		}
		return new ObservableCollection<HierarchyDocumentVisualWithChildren>(result
			.OrderBy(i => i.HierarchyDocument.CreationDate)
			.ToArray());
	}

	/// <summary>
	/// Adds each from-link result through createAndAddVisual and logs how many passed the duplicate
	/// check.
	/// </summary>
	private async Task addSearchFromLinks(ItemURI documentItemURIorShortcut, List<HierarchyDocumentVisualWithChildren> result, string parentTextEid)
	{
		_log.Debug("SearchFromLinks {DocumentItemURIorShortcut}...", documentItemURIorShortcut);
		var retultList = await _rf.RelationsHelper.SearchFromLinks(documentItemURIorShortcut);
		_log.Debug("SearchFromLinks returned {Count} Items", retultList?.Count);
		int added = 0;
		foreach (var item in retultList)
			added += await createAndAddVisual(result, item.ItemURI, item.RelationType, parentTextEid) ? 1 : 0;
		_log.Debug("SearchFromLinks added {Added} items to result.", added);
	}

	/// <summary>
	/// Same pattern as addSearchFromLinks, for links pointing to the document.
	/// </summary>
	private async Task addSearchToLinks(ItemURI documentItemURIorShortcut, List<HierarchyDocumentVisualWithChildren> result, string parentTextEid)
	{
		_log.Debug("SearchToLinks {DocumentItemURIorShortcut}...", documentItemURIorShortcut);
		var retultList = await _rf.RelationsHelper.SearchToLinks(documentItemURIorShortcut);
		_log.Debug("SearchToLinks returned {Count} Items", retultList?.Count);
		int added = 0;
		foreach (var item in retultList)
			added += await createAndAddVisual(result, item.ItemURI, item.RelationType, parentTextEid) ? 1 : 0;
		_log.Debug("SearchToLinks added {Added} items to result.", added);
	}

	/// <summary>
	/// Searches by the document hash and ignores results that are themselves shortcuts.
	/// </summary>
	private async Task addSearchHashRelations(ItemURI documentItemURIorShortcut, List<HierarchyDocumentVisualWithChildren> result, string parentTextEid, string documentHash)
	{
		_log.Debug("SearchHashRelations {DocumentItemURIorShortcut}...", documentItemURIorShortcut);
		var retultList = await _rf.RelationsHelper.SearchHashRelations(documentHash);
		_log.Debug("SearchHashRelations returned {Count} Items", retultList?.Count);
		int added = 0;
		foreach (var item in retultList)
			if (!item.ItemURI.HasLink)
				added += await createAndAddVisual(result, item.ItemURI, item.RelationType, parentTextEid) ? 1 : 0;
		_log.Debug("SearchHashRelations added {Added} items to result.", added);
	}

	/// <summary>
	/// Searches using both the document and its original element, adding results like the other
	/// searches.
	/// </summary>
	private async Task addSearchRelHashRelations(ItemURI documentItemURIorShortcut, List<HierarchyDocumentVisualWithChildren> result, string parentTextEid, Nornenia.Unify.Common.HierarchyDocument document, Nornenia.Unify.Common.HierarchyElement element)
	{
		_log.Debug("SearchRelHashRelations {DocumentItemURIorShortcut}...", documentItemURIorShortcut);
		var retultList = await _rf.RelationsHelper.SearchRelHashRelations(document, element);
		_log.Debug("SearchRelHashRelations returned {Count} Items", retultList?.Count);
		int added = 0;
		foreach (var item in retultList)
			added += await createAndAddVisual(result, item.ItemURI, item.RelationType, parentTextEid) ? 1 : 0;
		_log.Debug("SearchRelHashRelations added {Added} items to result.", added);
	}

	/// <summary>
	/// True only when a visual could be built and its URI was not yet registered.
	/// </summary>
	private async Task<bool> createAndAddVisual(List<HierarchyDocumentVisualWithChildren> list, ItemURI documentItemURIorShortcut, RelationType relationType, string parentTextEid)
	{
		var visual = await createDocumentVisual(documentItemURIorShortcut, relationType);
		if (visual is null)
			return false;
		return addDocVisual(list, visual, parentTextEid);
	}

	/// <summary>
	/// use createAndAddVisual
	/// </summary>
	private async Task<HierarchyDocumentVisualWithChildren> createDocumentVisual(ItemURI documentItemURIorShortcut, RelationType relationType)
	{
		// Returns null when the document or the element format cannot be fetched. The format is
		// fetched again here instead of reusing _defaultFormat.
		var hierarchyDocument = await _rf.ItemFetcher.GetDocument(_window, documentItemURIorShortcut);
		if (hierarchyDocument == null)
			return null;
		var format = await _rf.ItemFetcher.GetElementFormat(_window, 0); // wird für PHID benötigt, siehe GetDocument
		if (format == null)
			return null;
		return await HierarchyDocumentVisualWithChildren.Create(documentItemURIorShortcut, hierarchyDocument, format, relationType);
	}

	/// <summary>
	/// use createAndAddVisual
	/// </summary>
	private bool addDocVisual(List<HierarchyDocumentVisualWithChildren> list, HierarchyDocumentVisualWithChildren visual, string parentTextEid)
	{
		// The check covers the root and every URI added so far by any search at either level.
		if (thisDocumentWasAlreadyAdded(visual.DocumentItemURIorShortcut))
			return false;
		// Adding to the list and registering the URI happen together on the UI thread.
		return DispatcherHelper.InvokeUi(() =>
		{
			list.Add(visual);
			_rf.UsedItemUriChecker.AddItemUri(visual.DocumentItemURIorShortcut);
			return true;
		});
	}

	private bool thisDocumentWasAlreadyAdded(ItemURI documentItemURIorShortcut)
	{
		return _rf.UsedItemUriChecker.WasItemUriAlreadyAdded(documentItemURIorShortcut);
	}

	public bool Button_Close_CanExecute() => true == _button_Close;

	/// <summary>
	/// CloseWindow must be assigned before this command runs; it is invoked on the current
	/// dispatcher.
	/// </summary>
	public void Button_Close_Execute() => Helper.CurrentDispatcher.Invoke(() => CloseWindow());
	#endregion
}
