/*
 * Holds the forms UI's selection and view state in one shared instance and announces changes to
 * the rest of the UI by publishing Prism events. Simple values such as the active view, tree node,
 * site type and search flag are stored and published only when the new value differs. Selections
 * are stored as item URI strings. The objects they name (documents, the hierarchy element and
 * their element formats) are fetched from the hierarchy provider on first read and cached until a
 * setter or OnSelectedHierarchyElementItemUriChanged raises a dirty flag. Each lazy getter blocks
 * on the asynchronous provider call and guards its reload with a lock and a second check of its
 * flag.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Services.Events;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.Utils;

namespace cyroRel.Forms.Services
{
    public class UIStateService : IUIStateService
    {
        /// <summary>
        /// Class-scoped logger, written to only when parsing an item URI throws.
        /// </summary>
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<UIStateService>();

        /// <summary>
        /// The constructor is private, so every caller shares this one instance through Instance.
        /// </summary>
        private static readonly UIStateService _instance = new();

        private HierarchySiteType _selectedHierarchySiteType;

        /// <summary>
        /// Receives the document and element URIs whenever those selections change; the documents
        /// setter calls it without a null check, so it must be assigned before
        /// SelectedDocumentsItemUris is set or that setter throws.
        /// </summary>
        private LastFocusedItem _elementViewLastFocusedItem;

        private bool _searchFormActive;

        private Views? _activeView;
        private ElementTreeNodeVisual _activeTreeNode;
        /// <summary>
        /// Unlike the other properties, the window size is not compared before storing, so every
        /// assignment raises WindowWidthChanged.
        /// </summary>
        private double _windowHeight;
        private double _windowWidth;

        private UIStateService()
        {
        }

        public static UIStateService Instance => _instance;

        /// <summary>
        /// Passes through the plugin manager held statically by MainViewModel; nothing is cached
        /// here.
        /// </summary>
        public PluginManager PluginManagerInstance => MainViewModel.pluginManager;

        public HierarchySiteType SelectedHierarchySiteType
        {
            get => _selectedHierarchySiteType;
            set
            {
                // Equality guard: assigning the current value again publishes nothing, so
                // subscribers only see real changes; the other publishing setters follow the same
                // pattern.
                if (_selectedHierarchySiteType != value)
                {
                    _selectedHierarchySiteType = value;
                    EventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Publish(value);
                }
            }
        }

        private IEventAggregator EventAggregator
        {
            // The aggregator is fetched from the service on every access, so events always go to
            // whichever aggregator the service holds at that moment.
            get { return EventAggregatorService.Instance.EventAggregator; }
        }

        private IHierarchyProvider HierarchyProvider => HierarchyProviderService.Instance.HierarchyProvider;

        public LastFocusedItem ElementViewLastFocusedItem
        {
            get => _elementViewLastFocusedItem;
            // Plain assignment with no event, so replacing this object is not broadcast to anyone.
            set => _elementViewLastFocusedItem = value;
        }

        public bool SearchFormActive
        {
            get => _searchFormActive;
            set
            {
                if (_searchFormActive != value)
                {
                    _searchFormActive = value;
                    EventAggregator.GetEvent<SearchFormActiveChangedEvent>().Publish(_searchFormActive);
                }
            }
        }

        public Views? ActiveView
        {
            get => _activeView;
            set
            {
                if (_activeView != value)
                {
                    _activeView = value;
                    EventAggregator.GetEvent<ActiveViewChangedEvent>().Publish(value);
                }
            }
        }

        public ElementTreeNodeVisual ActiveTreeNode
        {
            get => _activeTreeNode;
            set
            {
                if (_activeTreeNode != value)
                {
                    _activeTreeNode = value;
                    EventAggregator.GetEvent<ActiveTreeNodeChangedEvent>().Publish(value);
                }
            }
        }

        public double WindowHeight
        {
            get => _windowHeight;
            set
            {
                _windowHeight = value;
                // Both size setters raise the same event with the current pair, height first;
                // setting WindowHeight to 600 while the width is 800 invokes handlers with (600,
                // 800).
                WindowWidthChanged?.Invoke(WindowHeight, WindowWidth);
            }
        }

        public double WindowWidth
        {
            get => _windowWidth;
            set
            {

                _windowWidth = value;
                WindowWidthChanged?.Invoke(WindowHeight, WindowWidth);
            }
        }

        public delegate void SizeChanged(double height, double width);

        public event SizeChanged WindowWidthChanged;

        /// <summary>
        /// Possible values of ActiveView; because that property is nullable, null stands for no
        /// active view.
        /// </summary>
        public enum Views 
        { 
            Sites,
            Search
        }

        #region Selected Documents
        /// <summary>
        /// Raw URI list of the selected documents; SelectedDocuments turns it into documents on
        /// demand.
        /// </summary>
        private List<string> _selectedDocumentsItemUris;

        public List<string> SelectedDocumentsItemUris
        {
            get => _selectedDocumentsItemUris;
            set
            {
                // Lists are compared by reference, so mutating the same list in place and
                // assigning it again neither marks the documents stale nor publishes an event.
                if (_selectedDocumentsItemUris != value)
                {
                    _selectedDocumentsItemUris = value;
                    ElementViewLastFocusedItem.SetDocumentItemUris(_selectedDocumentsItemUris);
                    // Marks the cached documents stale so the next SelectedDocuments read reloads
                    // them.
                    _selectedDocumentsItemUrisChanged = true;
                    EventAggregator.GetEvent<SelectedDocumentsItemUrisChangedEvent>().Publish(value);
                }
            }
        }

        private bool _selectedDocumentsItemUrisChanged { get; set; }

        private List<HierarchyDocument> _selectedDocuments = new List<HierarchyDocument>();
        private readonly object _selectedDocumentsLock = new object();

        public List<HierarchyDocument> SelectedDocuments
        {
            get
            {
                // Snapshot of the list, so the whole getter works on one list even if the setter
                // replaces it meanwhile.
                List<string> selectedDocumentsItemUris = SelectedDocumentsItemUris;
                // An empty list yields a fresh empty list on every call; a null list does not take
                // this branch, because the lifted comparison with null is false.
                if (selectedDocumentsItemUris?.Count < 1)
                {
                    return new List<HierarchyDocument>();
                }

                if (_selectedDocumentsItemUrisChanged)
                {
                    // Double-checked flag: only the first caller through the lock reloads, and
                    // later waiters find the flag cleared and reuse its result.
                    lock (_selectedDocumentsLock)
                    {
                        if (_selectedDocumentsItemUrisChanged)
                        {
                            // Blocks the calling thread until the asynchronous batch lookup
                            // finishes.
                            HierarchyProviderResult<List<HierarchyDocument>> hierarchyProviderResult = AsyncHelpers.RunSync(() => HierarchyProvider.Document_GetMultipleAsync(selectedDocumentsItemUris, false, true));
                            if (hierarchyProviderResult.IsSuccess)
                            {
                                _selectedDocuments = hierarchyProviderResult.Result ?? new List<HierarchyDocument>();
                            }
                            else
                            {
                                // On failure, as with a null result, the cache holds an empty list
                                // rather than null.
                                _selectedDocuments = new List<HierarchyDocument>();
                            }

                            // The flag is cleared only if the URI list was not replaced during the
                            // load; otherwise it stays set and the next read loads the newer
                            // selection.
                            if (ReferenceEquals(selectedDocumentsItemUris, _selectedDocumentsItemUris))
                            {
                                _selectedDocumentsItemUrisChanged = false;
                            }
                        }
                    }
                }

                // Returns the cached list itself, so all callers share one instance until the next
                // reload.
                return _selectedDocuments;
            }
        }

        private ElementFormat _selectedDocumentFormat;
        /// <summary>
        /// Cache key for _selectedDocumentFormat: the parsed URI of the document whose format is
        /// cached.
        /// </summary>
        private ItemURI _selectedDocumentFormatItemURI;
        private readonly object _selectedDocumentFormatLock = new object();

        public ElementFormat SelectedDocumentFormat
        {
            get
            {
                List<HierarchyDocument> selectedDocuments = SelectedDocuments;
                // A format is resolved only for exactly one selected document; zero or several
                // give null.
                if (selectedDocuments == null || selectedDocuments.Count != 1)
                {
                    return null;
                }

                HierarchyDocument selectedDocument;
                ItemURI selectedDocumentItemURI;
                lock (_selectedDocumentFormatLock)
                {
                    selectedDocument = selectedDocuments.FirstOrDefault();

                    if (selectedDocument == null || String.IsNullOrEmpty(selectedDocument.ItemUri))
                    {
                        return null;
                    }

                    try
                    {
                        selectedDocumentItemURI = new ItemURI(selectedDocument.ItemUri);
                    }
                    catch (Exception e)
                    {
                        // A URI that cannot be parsed is logged and produces null rather than an
                        // exception.
                        _log.Error(e, "Error in SelectedDocumentFormat");
                        return null;
                    }

                    // When the document is not a link itself and its short URL equals the selected
                    // element's URI, the element's format is reused; these reads may themselves
                    // trigger the element and format loads.
                    if (!selectedDocumentItemURI.IsLinkItselve && SelectedHierarchyElement != null && SelectedElementFormat != null && !String.IsNullOrEmpty(SelectedHierarchyElement.ItemUri) && selectedDocumentItemURI.ShortItemUrl.Equals(SelectedHierarchyElement.ItemUri))
                    {
                        return SelectedElementFormat;
                    }

                    // Cache hit: the same document URI as the last successful lookup returns the
                    // stored format without a provider call.
                    if (_selectedDocumentFormat != null && _selectedDocumentFormatItemURI != null && _selectedDocumentFormatItemURI.Equals(selectedDocumentItemURI))
                    {
                        return _selectedDocumentFormat;
                    }
                }

                // Get new format
                ItemURI originalItemUri = selectedDocumentItemURI.GetLinkedItemUri();
                // The lookup runs outside the lock and uses the linked item's URI, so other
                // readers are not held up during the provider call.
                HierarchyProviderResult<ElementFormat> hierarchyProviderResult = AsyncHelpers.RunSync(() => HierarchyProvider.ElementFormat_GetByItemUriAsync(originalItemUri));

                lock (_selectedDocumentFormatLock)
                {
                    // If the first document's URI no longer matches the one looked up, the result
                    // is discarded and null returned without touching the cache.
                    if (selectedDocument.ItemUri != selectedDocuments.FirstOrDefault()?.ItemUri)
                    {
                        return null;
                    }

                    if (hierarchyProviderResult.IsSuccess)
                    {
                        _selectedDocumentFormatItemURI = selectedDocumentItemURI;
                        _selectedDocumentFormat = hierarchyProviderResult.Result;
                    }
                    else
                    {
                        // A failed lookup clears the cache, so the next read tries the provider
                        // again.
                        _selectedDocumentFormatItemURI = null;
                        _selectedDocumentFormat = null;
                    }
                    return _selectedDocumentFormat;
                }
            }
        }
        #endregion

        #region Selected HierarchyElement

        private string _selectedHierarchyElementStringItemUri;
        /// <summary>
        /// Parsed form of the string URI; it stays null for empty input, the fixed special names,
        /// or text that does not parse.
        /// </summary>
        private ItemURI _selectedHierarchyElementItemURI;

        public string SelectedHierarchyElementStringItemUri
        {
            get => _selectedHierarchyElementStringItemUri;
            set
            {
                if (_selectedHierarchyElementStringItemUri != value)
                {
                    _selectedHierarchyElementStringItemUri = value;
                    this.ElementViewLastFocusedItem?.SetElementItemUri(_selectedHierarchyElementStringItemUri);
                    // Empty input and these four fixed names are not parsed as item URIs, which
                    // leaves the parsed URI null and makes SelectedElementFormat return null.
                    if (String.IsNullOrEmpty(_selectedHierarchyElementStringItemUri) ||
                         string.Equals(_selectedHierarchyElementStringItemUri, "shareddocuments") ||
                         string.Equals(_selectedHierarchyElementStringItemUri, "favorites") ||
                         string.Equals(_selectedHierarchyElementStringItemUri, "recycleddocuments") ||
                         string.Equals(_selectedHierarchyElementStringItemUri, "favoritesearches"))
                    {
                        _selectedHierarchyElementItemURI = null;
                        // Setting a single element clears the multi-element selection in every
                        // branch.
                        _selectedHierarchyElementStringItemUris = null;
                    }
                    else
                    {

                        try
                        {
                            _selectedHierarchyElementItemURI = new ItemURI(_selectedHierarchyElementStringItemUri);
                            _selectedHierarchyElementStringItemUris = null;
                        }
                        catch (Exception e)
                        {
                            _log.Error(e, "Error in SelectedHierarchyElementStringItemUri");
                            _selectedHierarchyElementItemURI = null;
                            _selectedHierarchyElementStringItemUris = null;
                        }
                    }
                    // Two separate flags let the element and its format reload independently, each
                    // on its own first read.
                    this._selectedHierarchyElementItemURIChanged = true;
                    this._selectedHierarchyElementItemURIChangedEF = true;
                    // The event carries both the string URI and the multi-element array, which has
                    // just been cleared.
                    EventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Publish(new SelectedHierarchyElementEventArg(_selectedHierarchyElementStringItemUri, _selectedHierarchyElementStringItemUris));
                }
            }
        }

        public ItemURI SelectedHierarchyElementItemURI
        {
            // Read-only in practice: the value comes from parsing
            // SelectedHierarchyElementStringItemUri, and the setter always throws.
            get => _selectedHierarchyElementItemURI;
            set
            {
                throw new NotSupportedException("It is not allowed to call the setter of SelectedHierarchyElementItemURI");
            }
        }

        private bool _selectedHierarchyElementItemURIChanged { get; set; }

        private HierarchyElement _selectedHierarchyElement;
        private readonly object _selectedHierarchyElementLock = new Object();

        public HierarchyElement SelectedHierarchyElement
        {
            get
            {
                // A null string returns null without touching the cache; an empty string goes on
                // and caches null.
                if (SelectedHierarchyElementStringItemUri == null)
                {
                    return null;
                }

                if (_selectedHierarchyElementItemURIChanged)
                {
                    lock (_selectedHierarchyElementLock)
                    {
                        if (_selectedHierarchyElementItemURIChanged)
                        {
                            if (String.IsNullOrEmpty(_selectedHierarchyElementStringItemUri))
                            {
                                _selectedHierarchyElement = null;
                            }
                            else if (_selectedHierarchyElementItemURI != null && HierarchyProvider.HasSiteItemSync(HierarchySiteType.SharedDocuments, _selectedHierarchyElementItemURI.HierarchyID))
                            {
                                _selectedHierarchyElement = null;
                            }
                            else
                            {
                                // Blocks on the asynchronous load, passing the string form of the
                                // URI.
                                HierarchyProviderResult<HierarchyElement> providerResult = AsyncHelpers.RunSync(() => HierarchyProvider.Element_GetAsync(_selectedHierarchyElementStringItemUri));
                                if (providerResult.IsSuccess)
                                {
                                    _selectedHierarchyElement = providerResult.Result;
                                }
                                else
                                {
                                    _selectedHierarchyElement = null;
                                }
                            }

                            // Cleared in every branch, failures included, so a failed load is not
                            // retried until the URI changes or
                            // OnSelectedHierarchyElementItemUriChanged runs.
                            _selectedHierarchyElementItemURIChanged = false;
                        }
                    }
                }

                return _selectedHierarchyElement;
            }
            set
            {
                throw new NotSupportedException("It is not allowed to call the setter of SelectedHierarchyElement");
            }
        }

        private ElementFormat _selectedElementFormat;
        private readonly object _selectedElementFormatLock = new();

        /// <summary>
        /// Recupera l'ElementFormat di SelectedHierarchyElement
        /// 
        /// Oppure, se non c'è, l'ElementFormat dell'ElementItemUri
        /// </summary>
        public ElementFormat SelectedElementFormat
        {
            get
            {
                // Depends on the parsed URI, so empty, special or unparsable selections give null
                // without a lookup.
                if (_selectedHierarchyElementItemURI == null)
                {
                    return null;
                }

                if (_selectedHierarchyElementItemURIChangedEF)
                {
                    lock (_selectedElementFormatLock)
                    {
                        if (_selectedHierarchyElementItemURIChangedEF)
                        {
                            HierarchyProviderResult<ElementFormat> providerResult;

                            // Reads the cached element field, not the property, so the by-id path
                            // is used only when the element has already been loaded for this same
                            // URI; otherwise the format is looked up by URI.
                            var itemUriEqualsElement = _selectedHierarchyElement?.ItemUri == (string)_selectedHierarchyElementItemURI;

                            // Se l'ElementItemUri è lo stesso dell'Element
                            // si usa l'id (in case on Shortcut Links and maybe other cases are quicker)
                            // in the other cases it is exact the element itself
                            // or if its not exact in cases like shared document the id is needed
                            if (itemUriEqualsElement)
                            {
                                providerResult = AsyncHelpers.RunSync(() => HierarchyProvider.ElementFormat_GetByIdAsync(_selectedHierarchyElement.FormatId));
                            }
                            else
                            {
                                providerResult = AsyncHelpers.RunSync(() => HierarchyProvider.ElementFormat_GetByItemUriAsync(_selectedHierarchyElementItemURI));
                            }

                            if (providerResult.IsSuccess)
                            {
                                _selectedElementFormat = providerResult.Result;
                            }
                            else
                            {
                                _selectedElementFormat = null;
                            }

                            // Cleared whether or not the lookup succeeded, so a failure leaves
                            // null cached until the flag is raised again.
                            this._selectedHierarchyElementItemURIChangedEF = false;
                        }
                    }
                }

                return _selectedElementFormat;
            }
            set
            {
                throw new NotSupportedException("It is not allowed to call the setter of SelectedHierarchyElement");
            }
        }

        #endregion Selected HierarchyElement

        /// <summary>
        /// Multi-element selection, replaced through SelectedHierarchyElements and cleared whenever
        /// the single string URI changes.
        /// </summary>
        LazyHierarchyElement[] _selectedHierarchyElementStringItemUris;
        public LazyHierarchyElement[] SelectedHierarchyElements
        {
            get
            {
                return _selectedHierarchyElementStringItemUris;
            }
            set
            {
                // Equal arrays return early, so no event is published for a selection that is
                // already in place.
                if (cyroRel.Utils.CollectionExtensions.ArrayEquals(_selectedHierarchyElementStringItemUris, value, true))
                {
                    return;
                }
                this._selectedHierarchyElementStringItemUris = value;
                // Publishes the same event as the single-URI setter, but sets no dirty flags, so
                // the cached element and format are left as they are.
                EventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Publish(new SelectedHierarchyElementEventArg(this._selectedHierarchyElementStringItemUri, this._selectedHierarchyElementStringItemUris));
            }
        }

        /// <summary>
        /// Dirty flag for _selectedElementFormat, set together with
        /// _selectedHierarchyElementItemURIChanged but cleared only by SelectedElementFormat.
        /// </summary>
        private bool _selectedHierarchyElementItemURIChangedEF { get; set; }

        /// <summary>
        /// Forces the element and its format to reload for the current URI without changing it,
        /// then refreshes the last-focused item and republishes the selection event.
        /// </summary>
        public void OnSelectedHierarchyElementItemUriChanged()
        {
            this._selectedHierarchyElementItemURIChanged = true;
            this._selectedHierarchyElementItemURIChangedEF = true;
            ElementViewLastFocusedItem?.SetElementItemUri(_selectedHierarchyElementStringItemUri);
            EventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Publish(new SelectedHierarchyElementEventArg(_selectedHierarchyElementStringItemUri, this._selectedHierarchyElementStringItemUris));
        }
    }
}
