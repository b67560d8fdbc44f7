/*
 * Abstract base for document-template command actions: the public CanExecute, Execute and
 * ShouldBeVisible members forward to the abstract canExecute, executeAsync and canShow that
 * subclasses implement. Initialize must be called before anything else, because the helpers
 * dereference the provider, UI state and event aggregator it stores. Execute re-checks canExecute
 * and then blocks on executeAsync through AsyncHelpers.RunSync. Shared helpers expose the single
 * selected document, publish a document-list refresh, and run permission and template lookups,
 * each backed by a one-entry cache that stays valid for five seconds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.DocTemplates;
using cyroRel.Utils;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using Nornenia.Security;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    public abstract class CommandActionBase : BindableBase, ICommandAction, ICommandActionBase
    {
        /// <summary>
        /// Set only by Initialize and null until then, so any helper call before Initialize throws
        /// NullReferenceException.
        /// </summary>
        protected IUIStateService _uiStateInstance;
        protected IHierarchyProvider _hierarchyProvider;
        protected IEventAggregator _eventAggregator;

        public abstract string CommandVerb { get; }

        #region CanShow/CanExecute/Execute abstracts

        protected abstract bool canShow();

        protected abstract bool canExecute();

        protected abstract Task executeAsync();
        #endregion

        #region base interface implementation

        public string CommandOption { get; set; }

        public object CommandParam { get; set; }

        public bool CanExecute()
        {
            return canExecute();
        }

        public void Execute()
        {
            // The guard runs again here, so Execute does nothing when the action is not currently
            // allowed, even if the caller never called CanExecute.
            if (!canExecute())
                return;

            // RunSync blocks the calling thread until executeAsync finishes, so Execute returns
            // only after the whole action has completed.
            AsyncHelpers.RunSync(async () => await executeAsync());
        }

        public List<CommandActionItem> GetItems()
        {
            // This action supplies no sub-items, and callers receive null rather than an empty
            // list.
            return null;
        }

        public void Initialize(IHierarchyProvider hierarchyProvider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            // Assignments run in order, so a null later argument throws ArgumentNullException
            // after the earlier fields have already been set.
            _uiStateInstance = uiStateInstance ?? throw new ArgumentNullException("uiStateInstance");
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException("hierarchyProvider");
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException("eventAggregator");
        }

        public bool ShouldBeVisible()
        {
            return canShow();
        }

        #endregion

        /// <summary>
        /// Yields a document only when exactly one is selected: zero, several or a null collection
        /// (null Count compares unequal to 1) all give null.
        /// </summary>
        protected HierarchyDocument selectedDocument
        {
            get
            {
                //trigger re-evaluation of these conditions only
                // if there is one selected document
                if (1 != _uiStateInstance.SelectedDocuments?.Count)
                {
                    return null;
                }

                return _uiStateInstance.SelectedDocuments[0];
            }
        }

        protected void refreshDocList()
        {
            var publisher = _eventAggregator.GetEvent<cyroRel.API.Events.ElementDocumentContentChangedEvent>();
            // The payload is the currently selected hierarchy element, so subscribers reload that
            // element's document list.
            publisher.Publish(_uiStateInstance.SelectedHierarchyElement);
        }

        /// <summary>
        /// A null document becomes a null URI, which Security_IsAllowedAsync answers with false
        /// without calling the provider.
        /// </summary>
        protected Task<bool> canReadDocument(HierarchyDocument document) => Security_IsAllowedAsync(document?.ItemUri, DocumentRights.Read);
        protected Task<bool> canEditDocument(HierarchyDocument document) => Security_IsAllowedAsync(document?.ItemUri, DocumentRights.ModifyAllowed);
        
        private async Task<bool> Security_IsAllowedAsync(string docUriOrLink, DocumentRights rights = DocumentRights.Read)
        {
            if (string.IsNullOrEmpty(docUriOrLink))
            {
                return false;
            }

            //Only allow request once in 5 seconds
            if ((string.Equals(docUriOrLink, _cached2.ItemUri)) && _cached2.Rights == rights && (DateTime.Now < _cached2.CacheTime))
            {
                // Cache hit: same URI, same rights and still inside the five-second window; the
                // stored flag holds the result for whatever rights were requested.
                return _cached2.CanRead;
            }

            var allowed = await _hierarchyProvider.Security_IsAllowedAsync(docUriOrLink, rights);
            // Only successful calls are cached, for example a success at 10:00:00 is reused until
            // 10:00:05; a failure returns false and the next call queries the provider again.
            if(allowed.IsSuccess)
            _cached2 = (docUriOrLink, rights, allowed.Result, DateTime.Now.AddSeconds(5));
            return allowed.IsSuccess && allowed.Result;
        }

        /// <summary>
        /// Single-entry caches: a lookup for a different URI or rights overwrites the previous
        /// entry.
        /// </summary>
        private (string ItemUri, HierarchyProviderResult<DocTemplate> Templates , DateTime CacheTime) _cached1;
        private (string ItemUri, DocumentRights Rights, bool CanRead , DateTime CacheTime) _cached2;
        protected async Task<HierarchyProviderResult<DocTemplate>> DocTemplate_GetByDocumentItemUriAsync(string itemUri)
        {
            if (string.IsNullOrEmpty(itemUri))
            {
                // Returns null rather than a failed result, so callers must null-check before
                // reading IsSuccess.
                return null;
            }

            var cachedItem = _cached1;
            // The local copy makes all three checks read the same tuple.
            if (string.Equals(itemUri, cachedItem.ItemUri) && DateTime.Now < cachedItem.CacheTime && cachedItem.Templates != null)
            {
                return cachedItem.Templates;
            }

            var tmpl = await _hierarchyProvider.DocTemplate_GetByDocumentItemUriAsync(itemUri);
            // Failed or empty results are returned but not cached, so the next call retries the
            // provider.
            if (tmpl != null && tmpl.IsSuccess && tmpl.Result != null)
            {
                _cached1 = (itemUri, tmpl, DateTime.Now.AddSeconds(5));
            }

            return tmpl;
        }
    }
}
