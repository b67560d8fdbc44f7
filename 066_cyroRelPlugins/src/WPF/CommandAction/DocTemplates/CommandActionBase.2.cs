/*
 * Base for document-template command actions. Initialize stores three services, and it must run
 * before any other member, because the selection, refresh and lookup helpers dereference them.
 * CanExecute and ShouldBeVisible pass straight to the abstract hooks. Execute checks canExecute
 * again and then blocks on executeAsync. Two single-entry caches keep the last template lookup and
 * the last permission answer for five seconds, so checks repeated in quick succession reach the
 * provider only once.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Events;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.Templates.Abstractions.CommonEvents;
using Prism.Commands;
using Prism.Events;
using cyroRel.Utils;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.CommandAction.DocTemplates;
using cyroRel.Common.DocTemplates;
using System.Windows.Interop;
using Nornenia.Security;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    public abstract class CommandActionBase : BindableBase, ICommandAction
    {
        protected IUIStateService _uiStateInstance = null;
        protected IHierarchyProvider _hierarchyProvider = null;
        protected IEventAggregator _eventAggregator = null;

        public abstract string CommandVerb { get; }

        protected abstract bool canShow();

        protected abstract bool canExecute();

        protected abstract System.Threading.Tasks.Task executeAsync();

        public string CommandOption { get; set; }

        public object CommandParam { get; set; }

        public bool CanExecute()
        {
            return canExecute();
        }

        /// <summary>
        /// Re-checks canExecute instead of relying on the caller having called CanExecute, then
        /// blocks the calling thread until executeAsync finishes.
        /// </summary>
        public void Execute()
        {
            if (!canExecute())
                return;

            AsyncHelpers.RunSync(async () => await executeAsync());
        }

        public List<CommandActionItem> GetItems()
        {
            return null;
        }

        /// <summary>
        /// Throws ArgumentNullException if any argument is null, leaving the earlier fields already
        /// assigned.
        /// </summary>
        public void Initialize(IHierarchyProvider hierarchyProvider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            _uiStateInstance = uiStateInstance ?? throw new ArgumentNullException(nameof(uiStateInstance));
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
        }

        public bool ShouldBeVisible()
        {
            return canShow();
        }

        /// <summary>
        /// Null when the selection list is null, empty or holds two or more documents; only a
        /// single selection yields a document.
        /// </summary>
        protected HierarchyDocument selectedDocument => (_uiStateInstance.SelectedDocuments?.Count == 1)
            ? _uiStateInstance.SelectedDocuments[0]
            : null;

        protected void refreshDocList()
        {
            // The selected hierarchy element is the event payload.
            _eventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(_uiStateInstance.SelectedHierarchyElement);
        }

        // caching
        private (string ItemUri, HierarchyProviderResult<DocTemplate> HierarchyProviderResult, DateTime Timestamp) _cached1;
        /// <summary>
        /// The Timestamp in both caches is an expiry time, set five seconds after the provider
        /// answered, not when the entry was created.
        /// </summary>
        private (string ItemUri, DocumentRights Rights, bool Result, DateTime Timestamp) _cached2;

        /// <summary>
        /// A null document gives a null URI, which is answered false without a provider call.
        /// </summary>
        protected System.Threading.Tasks.Task<bool> canReadDocument(HierarchyDocument document) => Security_IsAllowedAsync(document?.ItemUri, DocumentRights.Read);
        protected System.Threading.Tasks.Task<bool> canEditDocument(HierarchyDocument document) => Security_IsAllowedAsync(document?.ItemUri, DocumentRights.EditContent);

        protected async System.Threading.Tasks.Task<HierarchyProviderResult<DocTemplate>> DocTemplate_GetByDocumentItemUriAsync(string itemUri)
        {
            if (string.IsNullOrEmpty(itemUri))
                return null;

            // Copies the tuple to a local so the URI, result and expiry checked all come from one
            // snapshot.
            var cache = _cached1;
            // A hit needs an exact, case-sensitive URI match, an unexpired entry and a stored
            // result; for example, an entry stored at 10:00:00 serves calls until 10:00:05.
            if (string.Equals(itemUri, cache.ItemUri) && DateTime.Now < cache.Timestamp && cache.HierarchyProviderResult != null)
                return cache.HierarchyProviderResult;

            var result = await _hierarchyProvider.DocTemplate_GetByDocumentItemUriAsync(itemUri);
            // Only successful lookups that found a template are cached, so failures and documents
            // without a template reach the provider on every call.
            if (result != null && result.OperationResult == HierarchyProviderOperationResult.Success && result.Result != null)
                _cached1 = (itemUri, result, DateTime.Now.AddSeconds(5));

            return result;
        }

        private async System.Threading.Tasks.Task<bool> Security_IsAllowedAsync(string docUriOrLink, DocumentRights rights = DocumentRights.Read)
        {
            if (string.IsNullOrEmpty(docUriOrLink))
                return false;

            var cache = _cached2;
            // The right is part of the key, so a cached Read answer does not answer an EditContent
            // check for the same URI.
            if (string.Equals(docUriOrLink, cache.ItemUri) && cache.Rights == rights && DateTime.Now < cache.Timestamp)
                return cache.Result;

            HierarchyProviderResult<bool> result = await _hierarchyProvider.Security_IsAllowedAsync(docUriOrLink, rights);
            // Both allowed and denied answers are cached, but only when the provider call
            // succeeded.
            if (result.OperationResult == HierarchyProviderOperationResult.Success)
                _cached2 = (docUriOrLink, rights, result.Result, DateTime.Now.AddSeconds(5));

            // A failed provider call counts as denied.
            return result.OperationResult == HierarchyProviderOperationResult.Success && result.Result;
        }
    }
}
