/*
 * Adapts a window, a message box helper and a hierarchy provider to the
 * IItemValidationsUtils_Callbacks contract. Message calls ignore their payload, are marshalled to
 * the UI thread through runUI, and are shown against the stored window. Provider calls are
 * awaited, and their result objects are turned into (value, exception) tuples. On Success the
 * tuple holds the result and null, and on any other OperationResult it holds a default value and
 * the provider's exception. Security checks and site lookups go straight to the provider.
 */
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Configuration;
using cyroRel.Forms.ViewModel;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Controls.Import
{
    public class ItemValidationsUtils_Callbacks : IItemValidationsUtils_Callbacks
    {
        #region Service Declarations
        private readonly Window _window;
        private readonly IMessageBoxHelper _messageBoxHelper;
        private readonly IHierarchyProvider _hierarchyProvider;
        private readonly ILogger _log;
        #endregion

        public ItemValidationsUtils_Callbacks(
            Window window,
            IMessageBoxHelper messageBoxHelper,
            IHierarchyProvider hierarchyProvider,
            ILogger log)
        {
            // The checks run in order and the first null throws ArgumentNullException with that
            // parameter's name, so every field is non-null after construction.
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _messageBoxHelper = messageBoxHelper ?? throw new ArgumentNullException(nameof(messageBoxHelper));
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }


        #region Interface Implementation

        #region IMessageBoxHelper

        public void ShowWarning(string errorMessage, string caption, object payload)
        {
            // runUI's bool result is dropped, so if showing the box throws, the exception is only
            // logged and the caller continues.
            runUI(a => a.ShowWarning(_window, errorMessage, caption));
        }

        public void ShowFailure(string errorMessage, string caption, object payload)
        {
            runUI(a => a.ShowFailure(_window, errorMessage, caption));
        }

        /// <summary>
        /// The overload is chosen by the right's type. FolderRights comes here and DocumentRights
        /// goes to the next overload.
        /// </summary>
        public void ShowNoRight(FolderRights folderRight, string caption, object payload)
        {
            runUI(a => a.ShowNoRight(_window, folderRight, caption));
        }

        public void ShowNoRight(DocumentRights documentRight, string caption, object payload)
        {
            runUI(a => a.ShowNoRight(_window, documentRight, caption));
        }
        #endregion

        #region ISecurityProvider
        /// <summary>
        /// Takes the SiteType of the first site item whose HierarchyId equals the URI's
        /// HierarchyID. With a null itemUri the compared value is null. When no item matches, the
        /// method returns null instead of throwing.
        /// </summary>
        public HierarchySiteType? GetSiteType(ItemURI itemUri)
            => _hierarchyProvider.SiteItems.FirstOrDefault(s => s.HierarchyId == itemUri?.HierarchyID)?.SiteType;

        /// <summary>
        /// Both overloads pass the string and right through unchanged, and the right's type picks
        /// the provider overload.
        /// </summary>
        public bool Security_IsAllowed(string docUriOrLink, DocumentRights right)
            => _hierarchyProvider.Security_IsAllowed(docUriOrLink, right);
        public bool Security_IsAllowed(string itemUri, FolderRights right)
            => _hierarchyProvider.Security_IsAllowed(itemUri, right);
        #endregion

        #region IItemLinkProvider
        /// <summary>
        /// Any OperationResult other than Success gives (null, exception). Callers should test the
        /// exception, or the null list, before using the links.
        /// </summary>
        public async System.Threading.Tasks.Task<(System.Collections.Generic.List<ItemLink>, Exception)> ItemLinks_GetLinksInFolder(ItemURI targetFolderItemUriOrLink)
        {
            var result = await _hierarchyProvider.ItemLinks_GetLinksInFolder(targetFolderItemUriOrLink);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (null, result.Exception);
        }
        #endregion

        #region IElementProvider
        /// <summary>
        /// On failure the count comes back as 0, so a real zero can only be told apart by checking
        /// that the exception is null.
        /// </summary>
        public async System.Threading.Tasks.Task<(int, Exception)> Element_GetLevelCountAsync(string itemUri)
        {
            var result = await _hierarchyProvider.Element_GetLevelCountAsync(itemUri);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (0, result.Exception);
        }

        /// <summary>
        /// On Success the tuple holds the NameUnique the provider returned for the proposed name
        /// under the given parent.
        /// </summary>
        public async System.Threading.Tasks.Task<(NameUnique name, Exception ex)> Document_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri)
        {
            var result = await _hierarchyProvider.Document_ValidateNameForCreateAsync(webDavName, parentElementItemUri);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (null, result.Exception);
        }
        /// <summary>
        /// Same as the document check, but formatId is also forwarded so the provider can validate
        /// against the element format.
        /// </summary>
        public async System.Threading.Tasks.Task<(NameUnique name, Exception ex)> Element_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId)
        {
            var result = await _hierarchyProvider.Element_ValidateNameForCreateAsync(webDavName, parentElementItemUri, elementFormatId);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (null, result.Exception);
        }

        /// <summary>
        /// returnDeleted defaults to false and is forwarded as is.
        /// </summary>
        public async System.Threading.Tasks.Task<(HierarchyDocument doc, Exception ex)> Document_GetByItemUriAsync(string documentItemUri, bool returnDeleted = false)
        {
            var result = await _hierarchyProvider.Document_GetByItemUriAsync(documentItemUri, returnDeleted);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (null, result.Exception);
        }

        public async System.Threading.Tasks.Task<(HierarchyElement element, Exception ex)> Element_GetAsync(string itemUri)
        {
            var result = await _hierarchyProvider.Element_GetAsync(itemUri);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (null, result.Exception);
        }

        public async System.Threading.Tasks.Task<(ElementFormat elementFormat, Exception ex)> ElementFormat_GetByIdAsync(int ownerFormatId)
        {
            var result = await _hierarchyProvider.ElementFormat_GetByIdAsync(ownerFormatId);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (null, result.Exception);
        }

        /// <summary>
        /// On Success, uri is the string the provider returned for the move. On failure it is null.
        /// </summary>
        public async System.Threading.Tasks.Task<(string uri, Exception ex)> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri)
        {
            var result = await _hierarchyProvider.Document_MoveAsync(sourceDocument, targetItemUri);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (null, result.Exception);
        }

        public async System.Threading.Tasks.Task<(string uri, Exception ex)> Document_CopyAsync(HierarchyDocument sourceDocument, string targetItemUri)
        {
            var result = await _hierarchyProvider.Document_CopyAsync(sourceDocument, targetItemUri);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (null, result.Exception);
        }
        /// <summary>
        /// Unlike the document move, this takes both source and target as element objects rather
        /// than a target URI.
        /// </summary>
        public async System.Threading.Tasks.Task<(string uri, Exception ex)> Element_MoveAsync(HierarchyElement sourceFolder, HierarchyElement targetFolder)
        {
            var result = await _hierarchyProvider.Element_MoveAsync(sourceFolder, targetFolder);
            if (result.OperationResult == HierarchyProviderOperationResult.Success) return (result.Result, null);
            return (null, result.Exception);
        }
        #endregion
        #endregion

        /// <summary>
        /// Hands a lambda to DispatcherHelper.InvokeUi and returns whatever InvokeUi yields from
        /// it. The lambda runs the action with the message box helper and gives false when the
        /// action completes, including a null action that ?.Invoke skips. It gives true when the
        /// action threw. No exception from the action reaches the caller.
        /// </summary>
        private bool runUI(Action<IMessageBoxHelper> action)
        {
            return DispatcherHelper.InvokeUi(() =>
            {
                try
                {
                    action?.Invoke(_messageBoxHelper);
                    return false;
                }
                catch (Exception ex)
                {
                    // The log entry uses the exception message as its error text, attaches the
                    // full exception, and Log() writes it before true is returned.
                    _log.WithError(ex.Message)
                        .Exception(ex)
                        .Log();
                    return true;
                }
            });
        }
    }
}
