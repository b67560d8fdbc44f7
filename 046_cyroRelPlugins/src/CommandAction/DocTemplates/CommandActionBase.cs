/*
 * Provides a base for command actions that work on one selected document. Initialize stores three
 * services, and the public CanExecute, ShouldBeVisible and Execute members hand off to abstract
 * hooks that a subclass supplies. Execute checks canExecute again, then blocks until executeAsync
 * finishes. Subclasses get helpers for the single selected document, for refreshing the document
 * list, for read and modify permission checks and for template lookup. The permission checks and
 * the template lookup each keep a single-entry cache that lasts five seconds, so repeated checks
 * within that window reuse one provider answer.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.DocTemplates;
using cyroRel.Utils;
using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public abstract class CommandActionBase : BindableBase, ICommandAction
    {
        #region Service Provider Methods

        /// <summary>
        /// Set by Initialize and null until then, so every member that reaches these services needs
        /// Initialize to have run first.
        /// </summary>
        protected IUIStateService _uiStateInstance;
        protected IHierarchyProvider _hierarchyProvider;
        protected IEventAggregator _eventAggregator;

        #endregion Service Provider Methods

        #region IInplaceAction

        public abstract string CommandVerb { get; }
        public string CommandOption { get; set; }
        public object CommandParam { get; set; }

        public bool CanExecute()
            => canExecute();

        public void Execute() {
            // Repeats the check so that a direct call without a prior CanExecute does nothing when
            // not allowed.
            if (!canExecute()) {
                return;
            }
            // Blocks the calling thread until the asynchronous work completes.
            AsyncHelpers.RunSync(async () => await executeAsync());
        }

        /// <summary>
        /// Gets all child commands - we have just one command "decorated" and not a collection subcommands.
        /// </summary>
        public List<CommandActionItem> GetItems()
            => null;

        /// <summary>
        /// Throws ArgumentNullException for any null argument; the fields are assigned in this
        /// order, so earlier ones may already be stored when a later argument is null.
        /// </summary>
        public void Initialize(IHierarchyProvider hierarchyProvider, IUIStateService uiStateInstance, IEventAggregator eventAggregator) {
            _uiStateInstance = uiStateInstance ?? throw new System.ArgumentNullException(nameof(uiStateInstance));
            _hierarchyProvider = hierarchyProvider ?? throw new System.ArgumentNullException(nameof(hierarchyProvider));
            _eventAggregator = eventAggregator ?? throw new System.ArgumentNullException(nameof(eventAggregator));
        }
        public bool ShouldBeVisible()
            => canShow();
        #endregion

        protected abstract bool canShow();
        protected abstract bool canExecute();
        protected abstract Task executeAsync();

        /// <summary>
        /// Wrapper around _uiStateInstance.SelectedDocuments with check for amount of selected docuemnts
        /// </summary>
        protected Nornenia.Unify.Common.HierarchyDocument selectedDocument 
            => _uiStateInstance.SelectedDocuments?.Count == 1
                ? _uiStateInstance.SelectedDocuments[0]
                : null;

        /// <summary>
        /// Refresh document list
        /// </summary>
        protected void refreshDocList() 
            => _eventAggregator.GetEvent<API.Events.ElementDocumentContentChangedEvent>().Publish(_uiStateInstance.SelectedHierarchyElement);

        #region "Security checks"
        /// <summary>
        /// A null document gives a null URI, which Security_IsAllowedAsync answers with false
        /// without asking the provider.
        /// </summary>
        protected Task<bool> canReadDocument(Nornenia.Unify.Common.HierarchyDocument document)
            => Security_IsAllowedAsync(document?.ItemUri, Nornenia.Security.DocumentRights.Read);

        protected Task<bool> canEditDocument(Nornenia.Unify.Common.HierarchyDocument document)
            => Security_IsAllowedAsync(document?.ItemUri, Nornenia.Security.DocumentRights.ModifyAllowed);


        #region Cache
        /// <summary>
        /// Holds the item URI, the lookup result and the expiry time.
        /// </summary>
        System.ValueTuple<string, HierarchyProviderResult<DocTemplate>, System.DateTime> _cached1;

        /// <summary>
        /// Returns null for an empty URI. A call at time t stores a result that a call at t+3s
        /// reuses, while a call at t+6s asks the provider again. Results that fail or carry no
        /// value are returned but not stored, so the next call retries.
        /// </summary>
        protected async Task<HierarchyProviderResult<DocTemplate>> DocTemplate_GetByDocumentItemUriAsync(string itemUri) {
            if (string.IsNullOrEmpty(itemUri)) {
                return null;
            }
            var cached = _cached1;
            if (string.Equals(itemUri, cached.Item1) && System.DateTime.Now < cached.Item3 && cached.Item2 != null) {
                return cached.Item2;
            }
            var res = await _hierarchyProvider.DocTemplate_GetByDocumentItemUriAsync(itemUri);
            if (res != null && res.OperationResult == HierarchyProviderOperationResult.Success && res.Result != null) {
                _cached1 = (itemUri, res, System.DateTime.Now.AddSeconds(5));
            }
            return res;
        }

        /// <summary>
        /// Single-entry cache of right and URI, answer and expiry; the right checked is part of the key.
        /// </summary>
        System.ValueTuple<string, bool, System.DateTime> _cached2;
        private async Task<bool> Security_IsAllowedAsync(string docUriOrLink, Nornenia.Security.DocumentRights rights = Nornenia.Security.DocumentRights.Read) {
            if (string.IsNullOrEmpty(docUriOrLink)) {
                return false;
            }
            var cached = _cached2;
            // For example, "Read|uri" and "ModifyAllowed|uri" are different keys, and the cache
            // has one slot, so checking one right replaces the cached answer for the other.
            var key = rights + "|" + docUriOrLink;
            // A hit returns the stored answer only for the same right and URI within five seconds.
            if (string.Equals(key, cached.Item1) && System.DateTime.Now < cached.Item3) {
                return cached.Item2;
            }
            var res = await _hierarchyProvider.Security_IsAllowedAsync(docUriOrLink, rights);
            // Stores both true and false answers, but only when the call succeeded.
            if (res.OperationResult == HierarchyProviderOperationResult.Success) {
                _cached2 = (key, res.Result, System.DateTime.Now.AddSeconds(5));
            }
            // A failed provider call yields false, so access is denied when the answer is unknown.
            return res.OperationResult == HierarchyProviderOperationResult.Success && res.Result == true;
        }
        #endregion

        #endregion

    }
}
