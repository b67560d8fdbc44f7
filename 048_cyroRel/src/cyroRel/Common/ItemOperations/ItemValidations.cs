/*
 * Checks whether a document copy, a document or folder move, or a document link can go ahead, and
 * throws an ItemOperationsException carrying an ItemValidationsErrorType when it cannot. The copy
 * check asks Utils three yes/no questions. The move checks ask Utils.AuthorizeForTransfer for a
 * list of objections, group them by reason, and then take the reasons one by one in a fixed order.
 * The first reason present shows a warning or a missing-right notice through Utils and throws. The
 * link check only compares short URLs, with no call to Utils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Common.Resources;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Validations used when deciding if transfer (cut/copy/move/create document link/paste) can be done
    /// </summary>
    public class ItemValidations : IItemValidations
    {
        /// <summary>
        /// The only collaborator: every verification, authorization, warning and missing-right
        /// notice goes through it. It is set once by the constructor, which rejects null.
        /// </summary>
        internal IItemValidationUtils Utils { get; }

        /// <summary>
        /// Initialize a new instance of the <see cref="ItemValidations"/> class
        /// </summary>
        /// <param name="utils">Utils used for validations. Do not call from UI threads</param>
        public ItemValidations(IItemValidationUtils utils) =>
            this.Utils = utils ?? throw new ArgumentNullException(nameof(utils));

        /// <inheritdoc cref="IItemValidations.AssertCanCopyDocument"/>
        public void AssertCanCopyDocument(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI)
        {
            // A true result from each Verify call is treated as a failure. The three checks run in
            // order (hierarchy, copy security, paste security), and the first failure throws, so
            // the later checks are not called.
            if (this.Utils.VerifyHierarchyForCopy(sourceDocumentItemURI, targetElementItemURI))
                throw Error(ItemValidationsErrorType.WrongHierarchy, "Wrong hierarchy for copy");

            // nameof passes the parameter's name as a plain string alongside the URI.
            if (this.Utils.VerifySecurityForCopy(sourceDocumentItemURI, nameof(sourceDocumentItemURI)))
                throw Error(ItemValidationsErrorType.WrongCopySecurity, "Wrong security for copy");

            if (this.Utils.VerifySecurityForPaste(targetElementItemURI, nameof(targetElementItemURI), true))
                throw Error(ItemValidationsErrorType.WrongPasteSecurity, "Wrong security for paste");
        }


        /// <summary>Validates if the document can be moved to the target folder or not. Context = move action</summary>
        /// <param name="sourceDocumentItemURI">The absolute or short item url pointing to the source document</param>
        /// <param name="targetElementItemURI">The absolute or short item url pointing to the target folder</param>
        /// <exception cref="ItemOperationsException{T}">
        /// Any generic validation which cannot be correlated to a move error, emphasizes an ItemValidationsErrorType
        /// </exception>
        [Obsolete("Consider calling AssertCanMoveDocumentAsync", error: true)]
        public void AssertCanMoveDocument(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI)
            => AsyncHelpers.RunSync(() => AssertCanMoveDocumentAsync(sourceDocumentItemURI, targetElementItemURI));

        /// <inheritdoc cref="AssertCanMoveDocument" />
        /// <summary>Asynchronously check if able to run validations</summary>
        public async Task AssertCanMoveDocumentAsync(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI)
        {
            // Both URIs are cast to string, and TransferType.MoveDocument selects the
            // document-move rules. ConfigureAwait(false) lets the rest of the method run without
            // the caller's synchronization context.
            var authorizeResult = await Utils.AuthorizeForTransfer((string)sourceDocumentItemURI,
                                    (string)targetElementItemURI, TransferType.MoveDocument)
                                 .ConfigureAwait(false);
            // A null or empty result means there are no objections, and the method completes
            // without throwing.
            bool hasErrors = authorizeResult?.Any() ?? false;
            if (hasErrors)
            {
                // Grouping gathers every result for a reason under one key, so each reason is
                // handled once; for example, two WrongPasteSecurity results become one array of
                // two.
                var responseDict = authorizeResult.GroupBy(a => a.Reason)
                                                  .ToDictionary(k => k.Key, v => v.ToArray());
                // The order of these ConsumeKey checks sets priority. Every matching branch
                // throws, so only the first reason present is reported; for example, results with
                // both SameFolder and WrongCutSecurity report SameFolder. Here only one message is
                // passed, so the warning and the exception text are the same.
                if (ConsumeKey(responseDict, CannotTransferReason.OperationCanceled, out var items))
                    WarnAndFail(ItemValidationsErrorType.WrongOperation,
                                OneOrMessageElseFallback(items,
                                    Localization.AuthorizeForMove_OperationCanceledError));

                // From here on, the exception gets a fixed English text, while the warning gets
                // the localized or result-supplied message.
                if (ConsumeKey(responseDict, CannotTransferReason.SameFolder, out items))
                    WarnAndFail(ItemValidationsErrorType.SameFolder, "Same folder",
                                OneOrMessageElseFallback(items,
                                                Localization.ValidationError_MoveFolderIsSame));

                if (ConsumeKey(responseDict, CannotTransferReason.WrongHierarchy, out items))
                    WarnAndFail(ItemValidationsErrorType.WrongHierarchy, "Wrong hierarchy for move",
                                OneOrMessageElseFallback(items,
                                                Localization.ValidationError_MoveDocBetweenSites));

                if (ConsumeKey(responseDict, CannotTransferReason.WrongSite, out items))
                    WarnAndFail(ItemValidationsErrorType.WrongSite, "Wrong site for move",
                                OneOrMessageElseFallback(items,
                                                Localization.ValidationError_MoveFolderBetweenSiteIds));

                // Security reasons go through WarnAndFailRight, which prefers to show the specific
                // right that was found over a plain warning.
                if (ConsumeKey(responseDict, CannotTransferReason.WrongCutSecurity, out items))
                    WarnAndFailRight(ItemValidationsErrorType.WrongCutSecurity,
                                     OneOrMessageElseFallback(items, "Wrong security for cut"), items);

                if (ConsumeKey(responseDict, CannotTransferReason.WrongPasteSecurity, out items))
                    WarnAndFailRight(ItemValidationsErrorType.WrongPasteSecurity,
                                     OneOrMessageElseFallback(items, "Wrong security for paste"), items);

                // The first result's Message is used as the exception text and, in the fallback
                // warning, as the recommended name.
                if (ConsumeKey(responseDict, CannotTransferReason.WebDavNameNotUnique, out items))
                    WarnAndFail(ItemValidationsErrorType.NameAlreadyInUse, items?.FirstOrDefault()?.Message,
                        OneOrMessageElseFallback(items,
                            $"Duplicate WebDavName. Recommended name={items?.FirstOrDefault()?.Message}"));

                // Every Generic result contributes one line, made of a newline, a tab and its
                // Message, and the lines are joined with an empty separator.
                if (ConsumeKey(responseDict, CannotTransferReason.Generic, out items))
                {
                    var descriptions = items != null
                        ? items.Select(a => Environment.NewLine + "\t" + a.Message)
                               .JoinNotNullOrEmpty("") : null;
                    WarnAndFail(ItemValidationsErrorType.WrongOperation, "Unknown error:" + descriptions);
                }

                // Each handled reason was removed from the dictionary, so anything still left is a
                // reason with no branch above. Each remaining result is listed as "Reason:
                // Message" on its own line.
                if (responseDict.Any())
                {
                    string otherReasons =
                        responseDict.Values.SelectMany(a => a).Select(a => $"{Environment.NewLine}\t{a.Reason}: {a.Message}")
                            .JoinNotNullOrEmpty("");
                    WarnAndFail(ItemValidationsErrorType.WrongOperation, "Other unknown errors:" + otherReasons);
                }
            }

            // Prefers the message localized through a new AuthorizeForTransferResultBuilder with a
            // SecurityLocalizer, then the result's own Message, then the fallback. first may be
            // null when there are no results.
            static string MessageElseFallback(AuthorizeForTransferResult first, string fallbackMessage) =>
                new AuthorizeForTransferResultBuilder(new SecurityLocalizer()).LocalizeMessage(first) ??
                first?.Message ?? fallbackMessage;

            // Only the first result of a reason supplies the message; any other results with that
            // reason are not shown.
            static string OneOrMessageElseFallback(AuthorizeForTransferResult[] results, string fallbackMessage) =>
                MessageElseFallback(results?.FirstOrDefault(), fallbackMessage);
        }
        /// <summary>Validates if the element can be moved to the target folder or not. Context = move action</summary>
        /// <param name="sourceElementItemURI">The absolute or short item url pointing to the source folder</param>
        /// <param name="targetElementItemURI">The absolute or short item url pointing to the target folder</param>
        /// <exception cref="ItemOperationsException{T}">
        /// Whenever the item cannot be moved, or if the move operation targets an invalid location, an
        /// <see cref="ItemOperationsException{T}"/> is thrown
        /// </exception>
        public async Task AssertCanMoveElement(ItemURI sourceElementItemURI, ItemURI targetElementItemURI)
        {
            // Same flow as the document move, but TransferType.MoveFolder selects the folder
            // rules, and more reasons are handled below.
            var authorizeResult = await Utils.AuthorizeForTransfer((string)sourceElementItemURI,
                                            (string)targetElementItemURI, TransferType.MoveFolder)
                                         .ConfigureAwait(false);
            bool hasErrors = authorizeResult?.Any() ?? false;
            if (hasErrors)
            {
                var responseDict = authorizeResult.GroupBy(a => a.Reason)
                                                  .ToDictionary(k => k.Key, v => v.ToArray());
                // Reasons are again taken in priority order, and the first one present throws.
                // OperationCanceled passes a single message, so the warning and the exception
                // share it.
                if (ConsumeKey(responseDict, CannotTransferReason.OperationCanceled, out var items))
                    WarnAndFail(ItemValidationsErrorType.WrongOperation,
                                OneOrMessageElseFallback(items,
                                                Localization.AuthorizeForMove_OperationCanceledError));

                if (ConsumeKey(responseDict, CannotTransferReason.SameFolder, out items))
                    WarnAndFail(ItemValidationsErrorType.SameFolder, "Same folder",
                                OneOrMessageElseFallback(items,
                                    Localization.ValidationError_MoveFolderIsSame));

                if (ConsumeKey(responseDict, CannotTransferReason.WrongHierarchy, out items))
                    WarnAndFail(ItemValidationsErrorType.WrongHierarchy, "Wrong hierarchy for move",
                                OneOrMessageElseFallback(items, Localization.ValidationError_MoveFolderBetweenSites));

                if (ConsumeKey(responseDict, CannotTransferReason.WrongSite, out items))
                    WarnAndFail(ItemValidationsErrorType.WrongSite, "Wrong site for move",
                                OneOrMessageElseFallback(items,
                                                Localization.ValidationError_MoveFolderBetweenSiteIds));

                // Raised with its own error type. The fixed text says the target is not a child
                // folder, while the fallback warning says a folder cannot be moved into its child.
                if (ConsumeKey(responseDict, CannotTransferReason.TargetIsNotChildFolder, out items))
                    WarnAndFail(ItemValidationsErrorType.TargetIsNotChildFolder,
                                "The target is not a child folder of the source",
                                OneOrMessageElseFallback(items,
                                    Localization.ValidationError_CannotMoveToChildFolder));

                // The source already sits directly under the target, so the move would change
                // nothing.
                if (ConsumeKey(responseDict, CannotTransferReason.SourceIsDirectChildFolder, out items))
                    WarnAndFail(ItemValidationsErrorType.SourceIsDirectChildFolder,
                                "The source already a direct child folder of the target",
                                OneOrMessageElseFallback(items,
                                    Localization.ValidationError_MoveFolderAlreadyExists));

                if (ConsumeKey(responseDict, CannotTransferReason.WrongCutSecurity, out items))
                    WarnAndFailRight(ItemValidationsErrorType.WrongCutSecurity,
                                     OneOrMessageElseFallback(items, "Wrong security for cut"), items);

                // Copy security is also checked for a folder move, unlike the document move, which
                // only handles cut and paste security.
                if (ConsumeKey(responseDict, CannotTransferReason.WrongCopySecurity, out items))
                    WarnAndFailRight(ItemValidationsErrorType.WrongCopySecurity,
                                     OneOrMessageElseFallback(items, "Wrong security for copy"), items);

                if (ConsumeKey(responseDict, CannotTransferReason.WrongPasteSecurity, out items))
                    WarnAndFailRight(ItemValidationsErrorType.WrongPasteSecurity,
                                     OneOrMessageElseFallback(items, "Wrong security for paste"), items);

                // This and the three deleted or hidden variants below all map to
                // ItemValidationsErrorType.TooManyLevels and differ only in their messages.
                if (ConsumeKey(responseDict, CannotTransferReason.TooManyLevels, out items))
                    WarnAndFail(ItemValidationsErrorType.TooManyLevels, "Too many levels",
                        OneOrMessageElseFallback(items,
                                        Localization.ValidationError_ToManySubFolders));

                if (ConsumeKey(responseDict, CannotTransferReason.LinkAlreadyExists, out items))
                    WarnAndFail(ItemValidationsErrorType.LinkAlreadyExists, "Error creating link",
                        OneOrMessageElseFallback(items, "Error creating link"));

                // The fallback message states a limit of 10 levels; that number appears only in
                // this text and is not checked here.
                if (ConsumeKey(responseDict, CannotTransferReason.TooManyLevelsDeleted, out items))
                    WarnAndFail(ItemValidationsErrorType.TooManyLevels,
                                "Too many levels (deleted elements)",
                                OneOrMessageElseFallback(items,
                                                "It is not possible to move the folder because it contains " +
                                                "too many (deleted) sub-folders (a maximum of 10 levels are allowed)."));

                if (ConsumeKey(responseDict, CannotTransferReason.HiddenElements, out items))
                    WarnAndFail(ItemValidationsErrorType.TooManyLevels,
                                "There are hidden elements",
                                OneOrMessageElseFallback(items,
                                                "It is not possible to move the folder because it contains " +
                                                "too many (hidden) sub-folders (a maximum of 10 levels are allowed)."));

                if (ConsumeKey(responseDict, CannotTransferReason.HiddenAndDeletedElements, out items))
                    WarnAndFail(ItemValidationsErrorType.TooManyLevels,
                                "There are deleted hidden elements",
                                OneOrMessageElseFallback(items,
                                                "It is not possible to move the folder because it contains " +
                                                "too many (hidden) sub-folders (a maximum of 10 levels are allowed)."));

                // As for documents, the first result's Message stands for the recommended name in
                // both the exception and the fallback.
                if (ConsumeKey(responseDict, CannotTransferReason.WebDavNameNotUnique, out items))
                    WarnAndFail(ItemValidationsErrorType.NameAlreadyInUse, items?.FirstOrDefault()?.Message,
                        OneOrMessageElseFallback(items,
                            $"Duplicate WebDavName. Recommended name={items?.FirstOrDefault()?.Message}"));

                // The source is itself a link (shortcut), which this move does not accept.
                if (ConsumeKey(responseDict, CannotTransferReason.SourceIsLinkItself, out items))
                    WarnAndFail(ItemValidationsErrorType.WrongOperation, "Move does not work on document shortcuts",
                                OneOrMessageElseFallback(items,
                                                "Move does not work on document shortcuts."));

                // The two fetch failures below are reported as WrongOperation, each with its own
                // message.
                if (ConsumeKey(responseDict, CannotTransferReason.CanNotFetchElement, out items))
                    WarnAndFail(ItemValidationsErrorType.WrongOperation, "Could not fetch the hierarchy element",
                                OneOrMessageElseFallback(items,
                                                "Could not fetch the hierarchy element."));

                if (ConsumeKey(responseDict, CannotTransferReason.CanNotFetchFormat, out items))
                    WarnAndFail(ItemValidationsErrorType.WrongOperation, "Could not fetch the element format",
                                OneOrMessageElseFallback(items,
                                                "Could not fetch the element format."));
                // The source's element type is not allowed under the target element.
                if (ConsumeKey(responseDict, CannotTransferReason.ChildTypeIsNotAllowed, out items))
                    WarnAndFail(ItemValidationsErrorType.WrongOperation,
                                "The element type of the source is not allowed at the target element",
                                OneOrMessageElseFallback(items,
                                    "The element type of the source is not allowed at the target element."));
                // Generic results are joined line by line as in the document move.
                if (ConsumeKey(responseDict, CannotTransferReason.Generic, out items))
                {
                    var descriptions = items != null
                        ? items.Select(a => Environment.NewLine + "\t" + a.Message)
                               .JoinNotNullOrEmpty("") : null;
                    WarnAndFail(ItemValidationsErrorType.WrongOperation, "Unknown error:" + descriptions);
                }

                // Anything not consumed above (for example LinkAlreadyExists is handled here, but
                // any other reason would not be) is listed as "Reason: Message".
                if (responseDict.Any())
                {
                    string otherReasons =
                        responseDict.Values.SelectMany(a => a).Select(a => $"{Environment.NewLine}\t{a.Reason}: {a.Message}")
                            .JoinNotNullOrEmpty("");
                    WarnAndFail(ItemValidationsErrorType.WrongOperation, "Other unknown errors:" + otherReasons);
                }
            }

            static string MessageElseFallback(AuthorizeForTransferResult first, string fallbackMessage) =>
                new AuthorizeForTransferResultBuilder(new SecurityLocalizer()).LocalizeMessage(first) ??
                first?.Message ?? fallbackMessage;

            static string OneOrMessageElseFallback(AuthorizeForTransferResult[] results, string fallbackMessage) =>
                MessageElseFallback(results?.FirstOrDefault(), fallbackMessage);
        }

        /// <summary>
        /// The warning text falls back from uiMessage to exceptionMessage to a placeholder. The
        /// method always throws, so no code after a call to it runs.
        /// </summary>
        private void WarnAndFail(ItemValidationsErrorType reason, string exceptionMessage,
                                 string uiMessage = null)
        {
            ShowWarning(uiMessage ?? exceptionMessage ?? "<no message?>");
            throw Error(reason, exceptionMessage);
        }

        /// <summary>
        /// Looks for the first result that grants some right, meaning its folder or document right
        /// is not NoAccess. A document right is shown before a folder right; if no result
        /// qualifies, a plain warning is shown. It always throws.
        /// </summary>
        private void WarnAndFailRight(ItemValidationsErrorType reason, string exceptionMessage, AuthorizeForTransferResult[] reasons)
        {
            var item = reasons?.Where(a => a.FolderRight != FolderRights.NoAccess || a.DocumentRight != DocumentRights.NoAccess)
                              .FirstOrDefault();
            if (item is { DocumentRight: not DocumentRights.NoAccess })
            {
                this.ShowNoRight(item.DocumentRight);
            }
            else if (item is { FolderRight: not FolderRights.NoAccess })
            {
                this.ShowNoRight(item.FolderRight);
            }
            else this.ShowWarning(exceptionMessage);
            throw Error(reason, exceptionMessage);
        }

        /// <summary>
        /// Removing the key as it is read means the final leftover check sees only reasons with no
        /// branch of their own. found is null when the reason is absent.
        /// </summary>
        bool ConsumeKey(Dictionary<CannotTransferReason, AuthorizeForTransferResult[]> all, CannotTransferReason reason,
                        out AuthorizeForTransferResult[] found)
        {
            if (all.TryGetValue(reason, out found))
            {
                all.Remove(reason);
                return true;
            }
            found = null;
            return false;
        }

        /// <summary>
        /// The null-conditional call makes these helpers do nothing if Utils is null.
        /// </summary>
        void ShowWarning(string message) => this.Utils?.ShowWarning(message);

        void ShowNoRight(FolderRights folderRight) => this.Utils?.ShowNoRight(folderRight);
        void ShowNoRight(DocumentRights documentRight) => this.Utils?.ShowNoRight(documentRight);

        /// <summary>Check that the document does not exist yet in the current existing Links of the folder</summary>
        /// <param name="folderUri">
        /// Gets the folder URI (possibly ItemURI which is extended to contain the linked URI)
        /// </param>
        /// <param name="docUri">Document URI</param>
        /// <param name="existingLinks">List of document links in a folder</param>
        /// <param name="documentName">Document name (just to display it)</param>
        public void AssertDocumentLinkDoesNotExist(ItemURI folderUri, ItemURI docUri,
                ItemURI[] existingLinks, string documentName)
        {
            // Both URIs go through GetLinkedItemUri before they are compared.
            ItemURI destFldUri = folderUri.GetLinkedItemUri();
            ItemURI destDocURI = docUri.GetLinkedItemUri();
            // Equal ShortItemUrl values for the folder and the document are reported as a name
            // clash (NameAlreadyInUse), with the document name put into the localized text.
            if (string.Equals(destFldUri.ShortItemUrl, destDocURI.ShortItemUrl)) //The same folder
            {
                var errorMessage = string.Format(Localization.DocumentPasteAsLink_Failed_NameExists_Format, documentName);
                throw Error(ItemValidationsErrorType.NameAlreadyInUse, errorMessage);
            }
            // The version is set to 0 before ShortUrl is read, so the string compared with the
            // existing links is built with version 0.
            destDocURI.EidVersion = 0;
            string docUriShortUrl = destDocURI.ShortUrl;
            // A null existingLinks array, or null entries in it, do not fail; "== true" turns a
            // null result into false.
            if (existingLinks?.Any(a => string.Equals(a?.ShortUrl, docUriShortUrl)) == true)
            {
                var errorMessage = string.Format(Localization.ValidationError_DocumentLinkExists_Format, documentName);
                throw Error(ItemValidationsErrorType.LinkAlreadyExists, errorMessage);
            }
        }

        /// <summary>
        /// Only builds the exception, pairing the error type with the message; every caller throws
        /// it itself.
        /// </summary>
        ItemOperationsException<ItemValidationsErrorType> Error(ItemValidationsErrorType type, string message) => new(type, message);
    }
}
