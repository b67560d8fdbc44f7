/*
 * Plans document and element transfers between hierarchy folders. Each public operation parses the
 * source ItemURI, runs an assertion from the injected validations, and fetches the element,
 * document and formats through the validation utilities. It then returns a result object saying
 * whether the transfer can go ahead, needs classification, or needs a rename. Failures surface as
 * ItemOperationsException or its subclass ItemOperationUtilsException, built by the private Error
 * overloads, so each carries an error type and, where known, the document's WebDavName and a
 * suggested unique name. LinkDocument returns a LinkDocumentResult that CreateItemLink later turns
 * into a stored link, and ItemOperationUtilsFactory builds an instance from a payload together
 * with the collaborators it uses.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using cyroRel.Common.Resources;
using cyroRel.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Holds no state beyond the two injected collaborators, so every call depends only on its
    /// arguments and on what those collaborators return.
    /// </summary>
    [Obsolete("Partially replaced by AuthorizeForTransfer() and AuthorizeAndTransfer() in cyroRel.API.ElementProvider")]
    public class ItemOperationUtils : IItemOperationUtils
    {
        /// <summary>
        /// Used for parsing, fetching, uniqueness and link checks; the constructor rejects null, so
        /// members never null-check it.
        /// </summary>
        internal IItemValidationUtils _validationUtils { get; }
        /// <summary>
        /// Supplies the Assert checks whose ItemOperationsException&lt;ItemValidationsErrorType&gt;
        /// failures the transfer methods rewrap with their own error types.
        /// </summary>
        internal IItemValidations _validations { get; }

        public ItemOperationUtils(IItemValidations validations, IItemValidationUtils validationUtils)
        {
            _validations = validations ?? throw new ArgumentNullException(nameof(validations));
            _validationUtils = validationUtils ?? throw new ArgumentNullException(nameof(validationUtils));
        }

        /// <summary>
        /// Steps run in a fixed order: parse, reject a link URI, assert the move, fetch, reject an
        /// existing link, then decide the result. The result is DocumentClassificationNeededResult
        /// when classification is needed, MoveDocumentResult when the name is free or already
        /// resolves to the target, and RenameDocumentNeededResult otherwise.
        /// </summary>
        [Obsolete("Replaced by cyroRel.API.ElementProvider.AuthorizeAndTransfer(TransferType.MoveDocument)", true)]
        public async Task<ItemOperationUtilsDocumentResult> MoveDocument(string sourceDocumentItemUri, ItemURI targetElementItemURI, int targetElementFormatId, bool showClassificationForDefaultFormat, PreUpdateDocument preUpdateDocument = null)
        {
            var sourceDocumentItemURI = _validationUtils.ParseItemUri(sourceDocumentItemUri, Localization.Import_Error_MoveDocument);

            if (sourceDocumentItemURI == null)
                throw Error(ItemOperationUtilsErrorTypes.InvalidSourceItemURI, Localization.Import_Error_MoveDocument);

            // A URI that is itself a link is refused here with the CanNotCopy type, before any
            // validation or fetch.
            if (sourceDocumentItemURI.IsLinkItselve)
                throw Error(ItemOperationUtilsErrorTypes.CanNotCopy, Localization.Import_Error_MoveDocument);

            try
            {
                await _validations.AssertCanMoveDocumentAsync(sourceDocumentItemURI, targetElementItemURI);
            }
            catch (ItemOperationsException<ItemValidationsErrorType> ex)
            {
                // The validation failure becomes the inner exception, so callers see a CanNotMove
                // type with the original ItemValidationsErrorType kept underneath.
                throw Error(ItemOperationUtilsErrorTypes.CanNotMove, Localization.Import_Error_MoveDocument, ex);
            }

            var (sourceElement, mappedSourceDocumentNullable, targetElementFormatNullable) = await FetchElementsAndFormats(sourceDocumentItemURI, targetElementFormatId);

            // FetchElementsAndFormats returns nulls for whatever it failed to load, so any null
            // tuple member aborts here; a WebDavName is attached only if the mapped document was
            // loaded.
            if (sourceElement == null || mappedSourceDocumentNullable == null || targetElementFormatNullable == null)
                throw Error(ItemOperationUtilsErrorTypes.CanNotFetchElementsOrFormats, Localization.Import_Error_MoveDocument, mappedSourceDocumentNullable?.WebDavName);

            var targetElementFormat = targetElementFormatNullable;
            var mappedSourceDocument = mappedSourceDocumentNullable;

            // The link check works on the EID taken from the mapped document's ItemUri, not on the
            // full source URI.
            var sourceDocumentEID = new ItemURI(mappedSourceDocument.ItemUri).Eid;
            var (linkedAlready, itemLinks) = await _validationUtils.VerifyLinkAlreadyExists(targetElementItemURI, sourceDocumentEID, mappedSourceDocument.WebDavName);
            if (linkedAlready)
                throw Error(ItemOperationUtilsErrorTypes.LinkAlreadyExists, Localization.Import_Error_MoveDocument, mappedSourceDocument.WebDavName);

            // Example: source element format 3 and target format 5 gives true; equal formats give
            // true only when showClassificationForDefaultFormat is set.
            bool promptForClassification = sourceElement.FormatId != targetElementFormatId || showClassificationForDefaultFormat;

            // The callback may adjust the mapped document and target format, and its presence
            // alone suppresses the classification prompt.
            if (preUpdateDocument != null)
            {
                preUpdateDocument(mappedSourceDocument, targetElementFormat);
                promptForClassification = false;
            }

            if (promptForClassification)
            {
                return new DocumentClassificationNeededResult(mappedSourceDocument, targetElementFormat);
            }
            else
            {
                // A null WebDavName yields (true, null) here, so a nameless document ends in the
                // WebDavNameNotUnique error below; CopyDocument uses (false, null) for the same
                // case.
                var (nameIsNotUnique, isUnique) = mappedSourceDocument.WebDavName == null ? (true, null) : await _validationUtils.CheckUniqueDocumentName(mappedSourceDocument.WebDavName, targetElementItemURI);

                if (nameIsNotUnique)
                    throw Error(ItemOperationUtilsErrorTypes.WebDavNameNotUnique, Localization.Import_Error_MoveDocument, mappedSourceDocument.WebDavName, isUnique?.RecommendedName);
                
                // No uniqueness info, or a match found at the target URI itself (compared
                // case-insensitively on ShortUrl), means the document can move under its current
                // name.
                if (isUnique == null || String.Equals(isUnique.FoundItemUri, targetElementItemURI.ShortUrl, StringComparison.InvariantCultureIgnoreCase))
                    return new MoveDocumentResult(mappedSourceDocument, targetElementFormat, targetElementItemURI.ShortUrl);

                var foundItemUri = new ItemURI(isUnique.FoundItemUri);
                if (foundItemUri.IsLinkItselve && foundItemUri.GetLinkedItemUri().ShortItemUrl == (string) targetElementItemURI.GetLinkedItemUri())
                {
                    // if moveing from linked collection to normal collection
                    throw Error(ItemOperationUtilsErrorTypes.AlreadyLinkInTargetFolder, Localization.Import_Error_MoveDocument, mappedSourceDocument?.WebDavName);
                }

                // Any other match means the name is taken in the target, so the caller gets the
                // suggested name to use instead.
                var recommendedName = isUnique.RecommendedName;
                return new RenameDocumentNeededResult(mappedSourceDocument, targetElementFormat, recommendedName);
            }
        }

        /// <summary>
        /// Follows MoveDocument's steps but neither refuses link URIs nor checks for an existing
        /// link, and its assertion is called synchronously.
        /// </summary>
        [Obsolete("Replaced by cyroRel.API.ElementProvider.AuthorizeAndTransfer(TransferType.CopyDocument)", true)]
        public async Task<ItemOperationUtilsDocumentResult> CopyDocument(string sourceDocumentItemUri, ItemURI targetElementItemURI, int targetElementFormatId, bool showClassificationForDefaultFormat, PreUpdateDocument preUpdateDocument = null)
        {
            var sourceDocumentItemURI = _validationUtils.ParseItemUri(sourceDocumentItemUri, Localization.Import_Error_CopyDocument);

            if (sourceDocumentItemURI == null)
                throw Error(ItemOperationUtilsErrorTypes.InvalidSourceItemURI, Localization.Import_Error_CopyDocument);

            try
            {
                _validations.AssertCanCopyDocument(sourceDocumentItemURI, targetElementItemURI);
            }
            catch (ItemOperationsException<ItemValidationsErrorType> ex)
            {
                throw Error(ItemOperationUtilsErrorTypes.CanNotCopy, Localization.Import_Error_CopyDocument, ex);
            }

            var (sourceElement, mappedSourceDocumentNullable, targetElementFormatNullable) = await FetchElementsAndFormats(sourceDocumentItemURI, targetElementFormatId);

            if (sourceElement == null || mappedSourceDocumentNullable == null || targetElementFormatNullable == null)
                throw Error(ItemOperationUtilsErrorTypes.CanNotFetchElementsOrFormats, Localization.Import_Error_CopyDocument, mappedSourceDocumentNullable?.WebDavName);

            var targetElementFormat = targetElementFormatNullable;
            var mappedSourceDocument = mappedSourceDocumentNullable;

            var promptForClassification = sourceElement.FormatId != targetElementFormatId || showClassificationForDefaultFormat;

            if (preUpdateDocument != null)
            {
                preUpdateDocument(mappedSourceDocument, targetElementFormat);
                promptForClassification = false;
            }

            if (promptForClassification)
            {
                return new DocumentClassificationNeededResult(mappedSourceDocument, targetElementFormat);
            }
            else
            {
                // With a null WebDavName the tuple is (false, null), so the isUnique null check
                // below returns a CopyDocumentResult without any name lookup.
                var (nameIsNotUnique, isUnique) = mappedSourceDocument.WebDavName == null ? (false, null) : await _validationUtils.CheckUniqueDocumentName(mappedSourceDocument.WebDavName, targetElementItemURI);

                if (nameIsNotUnique)
                    throw Error(ItemOperationUtilsErrorTypes.WebDavNameNotUnique, Localization.Import_Error_CopyDocument, mappedSourceDocument.WebDavName, isUnique?.RecommendedName);
                
                if (isUnique == null || String.Equals(isUnique.FoundItemUri, targetElementItemURI.ShortUrl, StringComparison.InvariantCultureIgnoreCase))
                    return new CopyDocumentResult(mappedSourceDocument, targetElementFormat, targetElementItemURI.ShortUrl);

                var recommendedName = isUnique.RecommendedName;
                return new RenameDocumentNeededResult(mappedSourceDocument, targetElementFormat, recommendedName);
            }
        }

        /// <summary>
        /// There is no classification step: the element keeps its own format, fetched by
        /// sourceElement.FormatId, and the result is either MoveElementResult or
        /// RenameElementNeededResult.
        /// </summary>
        [Obsolete("Replaced by cyroRel.API.ElementProvider.AuthorizeAndTransfer(TransferType.MoveElement)", true)]
        public async Task<ItemOperationUtilsElementResult> MoveElement(string sourceElementItemUri, ItemURI targetElementItemURI, ElementType targetElementType, PreUpdateElement preUpdateElement = null)
        {
            var sourceElementItemURI = _validationUtils.ParseItemUri(sourceElementItemUri, Localization.Import_Error_MoveFolder);

            if (sourceElementItemURI is null)
                throw Error(ItemOperationUtilsErrorTypes.InvalidSourceItemURI, Localization.Import_Error_MoveFolder);

            if (sourceElementItemURI.IsLinkItselve)
                throw Error(ItemOperationUtilsErrorTypes.CanNotCopy, Localization.Import_Error_MoveFolder);

            try
            {
                await _validations.AssertCanMoveElement(sourceElementItemURI, targetElementItemURI).ConfigureAwait(false);
            }
            catch (ItemOperationsException<ItemValidationsErrorType> ex)
            {
                throw Error(ItemOperationUtilsErrorTypes.CanNotMove, Localization.Import_Error_MoveFolder, ex);
            }

            var sourceElement = await _validationUtils.FetchHierarchyElement(sourceElementItemURI, nameof(sourceElementItemURI));

            if (sourceElement == null)
                throw Error(ItemOperationUtilsErrorTypes.CanNotLink, Localization.Import_Error_MoveFolder);

            if (_validationUtils.VerifyChildTypeIsAllowed(targetElementType, sourceElement.ElementType))
                throw Error(ItemOperationUtilsErrorTypes.ChildTypeIsNotAllowed, Localization.Import_Error_MoveFolder);

            // Here the full source URI is passed, and only the first tuple item, whether a link
            // exists, is used.
            var linked = await _validationUtils.VerifyLinkAlreadyExists(targetElementItemURI, sourceElementItemURI, sourceElement.WebDavName);
            if (linked.Item1)
                throw Error(ItemOperationUtilsErrorTypes.LinkAlreadyExists, Localization.Import_Error_MoveFolder, sourceElement.WebDavName);

            var elementFormat = await _validationUtils.FetchElementFormatById(sourceElement.FormatId, nameof(sourceElement.FormatId));
            if (elementFormat == null)
                throw Error(ItemOperationUtilsErrorTypes.CanNotFetchElementsOrFormats, Localization.Import_Error_MoveFolder);

            // Unlike MoveDocument, the callback does not change which result is returned; it only
            // runs before the uniqueness check.
            preUpdateElement?.Invoke(sourceElement, elementFormat);

            var (nameIsNotUnique, isUnique) = sourceElement.WebDavName == null ? (false, null) : await _validationUtils.CheckUniqueElementName(sourceElement.WebDavName, sourceElement.FormatId, targetElementItemURI);

            if (nameIsNotUnique)
                throw Error(ItemOperationUtilsErrorTypes.WebDavNameNotUnique, Localization.Import_Error_MoveFolder, sourceElement.WebDavName, isUnique?.RecommendedName);

            // FoundItemUri is coalesced to an empty string so a null value compares as a mismatch
            // instead of throwing, which leads to the rename result.
            if (isUnique is null || (isUnique.FoundItemUri ?? "").Equals(targetElementItemURI.ShortUrl, StringComparison.InvariantCultureIgnoreCase))
                return new MoveElementResult(sourceElement, elementFormat);

            var recommendedName = isUnique.RecommendedName;
            return new RenameElementNeededResult(sourceElement, elementFormat, recommendedName);
        }

        /// <summary>
        /// With verifyOnly set, the method returns null once the target and permission checks pass,
        /// so null here means allowed, not failed. Otherwise it checks paste security, loads the
        /// document and existing links, asserts no conflict, and returns a LinkDocumentResult for
        /// CreateItemLink.
        /// </summary>
        public async Task<ItemOperationUtilsDocumentResult> LinkDocument(bool verifyOnly, string targetElementItemUri, string sourceDocumentUri)
        {
            var targetElementItemURI = _validationUtils.ParseItemUri(targetElementItemUri, nameof(targetElementItemUri));
            var targetElement = targetElementItemURI is null ? null : (await _validationUtils.FetchHierarchyElement(targetElementItemURI, nameof(targetElementItemUri)));
            var targetHierarchySiteType = targetElement?.SiteType;

            // One error covers an unparsable target URI, a missing target element and an element
            // with no site type.
            if (targetElementItemURI is null || targetElement is null || targetHierarchySiteType is null)
            {
                throw Error(ItemOperationUtilsErrorTypes.CanNotLink, "Not allowed to link");
            }

            // The single source URI travels through the params array; an empty sourceDocumentUri
            // is skipped by the per-URI check, so it does not by itself fail this step.
            if (!CanLinkDocuments(targetElement, targetHierarchySiteType.Value, targetElementItemUri, sourceDocumentUri))
            {
                throw Error(ItemOperationUtilsErrorTypes.CanNotLink, "Not allowed to link");
            }

            if (verifyOnly)
            {
                return null;
            }

            // This failure uses the ItemValidationsErrorType overload of Error, unlike the other
            // failures in this method.
            if (_validationUtils.VerifySecurityForPaste(targetElementItemURI, nameof(targetElementItemUri), true))
                throw Error(ItemValidationsErrorType.WrongPasteSecurity, "Wrong security for paste");

            // The existing links are handed to the link assertion below.
            var existingLinks = await _validationUtils.GetLinksInFolder(targetElementItemURI).ConfigureAwait(false);
            var sourceDocumentURI = _validationUtils.ParseItemUri(sourceDocumentUri, nameof(sourceDocumentUri));


            var document = await _validationUtils.FetchHierarchyDocument(sourceDocumentURI, nameof(sourceDocumentUri)).ConfigureAwait(false);

            try
            {
                // These checks raise ArgumentNullException, which neither catch clause below
                // filters, so they propagate unchanged.
                if (sourceDocumentURI is null)
                    throw new ArgumentNullException(nameof(sourceDocumentUri), $"Invalid ItemURI");
                if (document is null)
                    throw new ArgumentNullException(nameof(sourceDocumentUri), $"Document not found");
                if (document.WebDavName == null)
                    throw new ArgumentNullException(nameof(sourceDocumentUri), $"Document has no WebDavName");

                // Failures typed NameAlreadyInUse or LinkAlreadyExists match the filters below and
                // are rethrown as they are; other types pass through without matching.
                _validations.AssertDocumentLinkDoesNotExist(targetElementItemURI, sourceDocumentURI, existingLinks, document.WebDavName);
            }
            catch (ItemOperationsException<ItemValidationsErrorType> ex) when (ex.ErrorType == ItemValidationsErrorType.NameAlreadyInUse)
            {
                throw;
            }
            catch (ItemOperationsException<ItemValidationsErrorType> ex) when (ex.ErrorType == ItemValidationsErrorType.LinkAlreadyExists)
            {
                throw;
            }

            // The returned format belongs to the target element, not to the document.
            var elementFormat = await _validationUtils.FetchElementFormatById(targetElement.FormatId, nameof(targetElement.FormatId)).ConfigureAwait(false);

            return new LinkDocumentResult(document, targetElementItemURI, elementFormat);
        }

        /// <summary>
        /// Persists the link planned by LinkDocument, forwarding its description, source, target
        /// and link type, and returns the integer the utilities produce.
        /// </summary>
        public async Task<int> CreateItemLink(LinkDocumentResult result)
        {
            if (result is null)
                throw new ArgumentNullException(nameof(result));

            return await _validationUtils.ItemLink_Create(result.Description, result.SourceItemUriOrLink, result.TargetItemUriOrLink, result.LinkType).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns true only when the target may show paste-as-link and the utilities accept the
        /// execution check with the lambda below; because of &amp;&amp;,
        /// DocumentPasteAsLink_CanExecute is not called when the visibility check fails.
        /// </summary>
        public bool CanLinkDocuments(HierarchyElement targetElement, HierarchySiteType targetHierarchySiteType, string targetElementItemURI, params string[] documentUris)
        {
            if (_validationUtils.DocumentPasteAsLink_ShouldBeVisible(targetElement)
                && _validationUtils.DocumentPasteAsLink_CanExecute(targetHierarchySiteType, targetElement, targetElementItemURI,
                () =>
                {
                    // A null or empty array fails; inside it, null or empty entries are skipped
                    // and every other entry must parse to a URI with an EID. Example: { "", u }
                    // with u parsing to an EID gives true, and { "" } alone also gives true.
                    if (!(documentUris?.Any() ?? false))
                    {
                        return false;
                    }

                    foreach (var document in documentUris)
                    {
                        if (!string.IsNullOrEmpty(document))
                        {
                            if (_validationUtils.ParseItemUri(document, $"error parsing documentUri {document}")?.HasEid != true)
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
                ))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads in order and stops at the first missing piece, returning what it has with nulls
        /// for the rest; callers treat any null as failure. The source element is fetched from the
        /// document's own URI.
        /// </summary>
        private async Task<(HierarchyElement sourceElement, HierarchyDocument mappedSourceDocument, ElementFormat targetElementFormat)> FetchElementsAndFormats(ItemURI sourceDocumentItemURI, int targetElementFormatId)
        {
            var sourceElement = await _validationUtils.FetchHierarchyElement(sourceDocumentItemURI, nameof(sourceDocumentItemURI));
            if (sourceElement == null)
                return (null, null, null);

            var sourceElementFormat = await _validationUtils.FetchElementFormatById(sourceElement.FormatId, nameof(sourceElement.FormatId));
            if (sourceElementFormat == null)
                return (sourceElement, null, null);

            ElementFormat targetElementFormat;
            var elementFormatsMatch = sourceElement.FormatId == targetElementFormatId;
            // Equal format ids reuse the already loaded source format instead of fetching it a
            // second time.
            if (elementFormatsMatch)
            {
                targetElementFormat = sourceElementFormat;
            }
            else
            {
                var targetElementFormatLocal = await _validationUtils.FetchElementFormatById(targetElementFormatId, "targetElement.FormatId");
                if (targetElementFormatLocal is null)
                    return (sourceElement, null, null);

                targetElementFormat = targetElementFormatLocal;
            }

            var sourceDocument = await _validationUtils.FetchHierarchyDocument(sourceDocumentItemURI, nameof(sourceDocumentItemURI));
            if (sourceDocument == null)
                return (sourceElement, null, targetElementFormat);

            // Maps the source document from the source format to the target format by common name;
            // a null mapping is reported as a missing document.
            var mappedSourceDocument = _validationUtils.MapByCommonName(sourceDocument, sourceElementFormat, targetElementFormat);
            if (mappedSourceDocument == null)
                return (sourceElement, null, targetElementFormat);

            return (sourceElement, mappedSourceDocument, targetElementFormat);
        }

        private ItemOperationsException<ItemValidationsErrorType> Error(ItemValidationsErrorType errorType, string message)
        {
            return new ItemOperationsException<ItemValidationsErrorType>(errorType, message);
        }

        private ItemOperationsException<ItemOperationUtilsErrorTypes> Error(ItemOperationUtilsErrorTypes errorType, string message)
        {
            return new ItemOperationsException<ItemOperationUtilsErrorTypes>(errorType, message);
        }

        /// <summary>
        /// Keeps the caught validation failure as the inner exception.
        /// </summary>
        private ItemOperationsException<ItemOperationUtilsErrorTypes> Error(ItemOperationUtilsErrorTypes errprType, string message, Exception innerException)
        {
            return new ItemOperationsException<ItemOperationUtilsErrorTypes>(errprType, message, innerException);
        }

        /// <summary>
        /// Picked by overload resolution whenever the third argument is a string, so those calls
        /// produce ItemOperationUtilsException carrying the document's WebDavName.
        /// </summary>
        private ItemOperationUtilsException Error(ItemOperationUtilsErrorTypes type, string message, string mappedSourceDocumentWebDavName)
        {
            return new ItemOperationUtilsException(type, message, mappedSourceDocumentWebDavName);
        }

        /// <summary>
        /// Call sites pass the uniqueness check's RecommendedName as uniqueWebDavName.
        /// </summary>
        private ItemOperationUtilsException Error(ItemOperationUtilsErrorTypes type, string message, string mappedSourceDocumentWebDavName, string uniqueWebDavName)
        {
            return new ItemOperationUtilsException(type, message, mappedSourceDocumentWebDavName, uniqueWebDavName);
        }
    }

    /// <summary>
    /// The struct constraint admits the enum error types; ErrorType keeps the enum value so catch
    /// filters, such as those in LinkDocument, can match on it.
    /// </summary>
    public class ItemOperationsException<TErrorType> : Exception
        where TErrorType : struct
    {
        public TErrorType ErrorType { get; }

        /// <summary>
        /// Example: message "Not allowed to link" with CanNotLink gives "Not allowed to link
        /// (CanNotLink)"; a null or empty message gives just "CanNotLink".
        /// </summary>
        private static string FormatMessage(TErrorType errorType, string message)
        {
            if (!String.IsNullOrEmpty(message))
            {
                return $"{message} ({errorType})";
            }
            return $"{errorType}";
        }

        public ItemOperationsException(TErrorType errorType, string message)
            : base(FormatMessage(errorType, message))
        {
            ErrorType = errorType;
        }

        public ItemOperationsException(TErrorType errorType, string message, Exception innerException)
            : base(FormatMessage(errorType, message), innerException)
        {
            ErrorType = errorType;
        }
    }

    /// <summary>
    /// Adds the document names supplied by the string-taking Error overloads; the constructors
    /// chain, so each longer one sets everything the shorter ones do.
    /// </summary>
    public class ItemOperationUtilsException : ItemOperationsException<ItemOperationUtilsErrorTypes>
    {
        public string MappedSourceDocumentWebDavName { get; }
        public string UniqueWebDavName { get; }

        /// <summary>
        /// Both name properties stay null with this constructor.
        /// </summary>
        public ItemOperationUtilsException(ItemOperationUtilsErrorTypes errorType, string message)
            : base(errorType, message)
        {
        }

        public ItemOperationUtilsException(ItemOperationUtilsErrorTypes errorType, string message, string mappedSourceDocumentWebDavName)
            : this(errorType, message)
        {
            MappedSourceDocumentWebDavName = mappedSourceDocumentWebDavName;
        }

        public ItemOperationUtilsException(ItemOperationUtilsErrorTypes errorType, string message, string mappedSourceDocumentWebDavName, string uniqueWebDavName)
            : this(errorType, message, mappedSourceDocumentWebDavName)
        {
            UniqueWebDavName = uniqueWebDavName;
        }
    }

    public class ItemOperationUtilsFactory : IItemOperationUtilsFactory
    {
        internal IItemValidationsFactory Factory { get; }

        /// <summary>
        /// The validations factory is built once from the UI and backend utilities and the logger,
        /// and every Build call reuses it.
        /// </summary>
        public ItemOperationUtilsFactory(IItemValidationsUtilsUI uiUtils, IItemValidationsUtilsBackend backendUtils, ILogger logger)
        {
            Factory = new ItemValidationsFactory(uiUtils, backendUtils, logger);
        }
        public (IItemOperationUtils, IItemValidations, IItemValidationUtils) Build(object payload)
        {
            // The same validations and utilities instances go into ItemOperationUtils and back to
            // the caller, so both work with the same objects.
            var (validations, validationUtils) = Factory.Build(payload);
            return (new ItemOperationUtils(validations, validationUtils), validations, validationUtils);
        }
    }
}
