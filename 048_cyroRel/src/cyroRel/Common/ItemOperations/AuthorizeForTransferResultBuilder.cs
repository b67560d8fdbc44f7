/*
 * Builds AuthorizeForTransferResult objects that record why a move, copy or link of hierarchy
 * items is refused. Each Build method sets a Reason, an English diagnostic Message and the fields
 * that a later localization needs. LocalizeMessage then switches on Reason to a private Localize
 * method that turns those stored fields into user text from the Localization resources, using the
 * injected ISecurityLocalizer to name missing rights. For deep or hidden items, BuildForRecursive
 * yields the raw results, CollectRecursive groups them by item, and RemoveDuplicates trims and
 * sorts the groups. RemoveDuplicates throws on a group that mixes recursive and non-recursive
 * reasons, so it expects groups shaped by CollectRecursive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Common.Resources;
using cyroRel.Utils;

namespace cyroRel.Common.ItemOperations;

/// <summary>
/// Holds no state besides the security localizer, and every Build method returns a new result
/// object, so results never share instances.
/// </summary>
public class AuthorizeForTransferResultBuilder : IAuthorizeForTransferResultBuilder
{
    private ISecurityLocalizer SecurityLocalizer { get; }

    public AuthorizeForTransferResultBuilder(ISecurityLocalizer securityLocalizer)
    {
        // The localizer is required here, at construction, because LocalizeRight calls it
        // unguarded whenever a security result is localized.
        SecurityLocalizer = securityLocalizer ?? throw new ArgumentNullException(nameof(securityLocalizer));
    }

    /// <summary>
    /// A null result gives null rather than throwing. Otherwise the text comes only from the fields
    /// that the matching Build method stored. The Generic and CanNotMapFormat reasons return the
    /// stored Message itself.
    /// </summary>
    public string LocalizeMessage(AuthorizeForTransferResult result)
    {
        if (result == null)
        {
            return null;
        }
        // Each case must be paired with the Build method that filled the fields its Localize
        // method reads; a result built for one reason but labelled with another would format empty
        // or default fields.
        switch (result.Reason)
        {
            case CannotTransferReason.Generic: return LocalizeGeneric(result);
            case CannotTransferReason.OperationCanceled: return LocalizeOperationCanceled(result);
            case CannotTransferReason.SourceIsLinkItself: return LocalizeSourceIsLinkItself(result);
            case CannotTransferReason.CanNotFetchElement: return LocalizeCanNotFetchElement(result);
            case CannotTransferReason.CanNotFetchFormat: return LocalizeCanNotFetchFormat(result);
            case CannotTransferReason.CanNotMapFormat: return LocalizeCanNotMapFormat(result);
            case CannotTransferReason.ChildTypeIsNotAllowed: return LocalizeChildTypeIsNotAllowed(result);
            case CannotTransferReason.LinkAlreadyExists: return LocalizeLinkAlreadyExist(result);
            case CannotTransferReason.SameFolder: return LocalizeSameFolder(result);
            case CannotTransferReason.WrongHierarchy: return LocalizeWrongHierarchy(result);
            case CannotTransferReason.WrongSite: return LocalizeWrongSite(result);
            case CannotTransferReason.TargetIsNotChildFolder: return LocalizeTargetIsNotChildFolder(result);
            case CannotTransferReason.SourceIsDirectChildFolder: return LocalizeSourceIsDirectChildFolder(result);
            case CannotTransferReason.WrongCutSecurity: return LocalizeWrongCutSecurity(result);
            case CannotTransferReason.WrongCopySecurity: return LocalizeWrongCopySecurity(result);
            case CannotTransferReason.WrongPasteSecurity: return LocalizeWrongPasteSecurity(result);
            case CannotTransferReason.WebDavNameNotUnique: return LocalizeWebDavNameNotUnique(result);
            case CannotTransferReason.TooManyLevels: return LocalizeTooManyLevels(result);
            case CannotTransferReason.TooManyLevelsDeleted: return LocalizeTooManyLevelsDeleted(result);
            case CannotTransferReason.HiddenElements: return LocalizeHiddenElements(result);
            case CannotTransferReason.HiddenAndDeletedElements: return LocalizeHiddenAndDeletedElements(result);

            // not supported
            case CannotTransferReason.InvalidSourceItemURI:
            case CannotTransferReason.CanNotMove:
            case CannotTransferReason.CanNotCopy:
            case CannotTransferReason.CanNotLink:
            case CannotTransferReason.CanNotFetchElementsOrFormats:
                // These five reasons have no localization at all, so passing a result that carries
                // one of them is an error for the caller rather than a fallback text.
                throw new NotImplementedException($"The reason {result.Reason} (of type {typeof(CannotTransferReason)}) is currently not supported - it should be unused?");
            default:
                // Catches integer values outside the named members too; the message prints both
                // the name and the numeric value to identify them.
                throw new NotImplementedException($"Unknown reason {result.Reason} #{(int)result.Reason} (of type {typeof(CannotTransferReason)})");
        }
    }

    /// <summary>
    /// A null or empty message yields the plain generic text; any other text is inserted into the
    /// generic format resource. The Message is therefore already localized when built, which is why
    /// LocalizeGeneric just returns it.
    /// </summary>
    public AuthorizeForTransferResult BuildGeneric(string message = null)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.Generic,
            Message = string.IsNullOrEmpty(message) ? Localization.AuthorizeForMove_GenericError : string.Format(Localization.AuthorizeForMove_GenericErrorFormat, message)
        };
    }

    /// <summary>
    /// The null-conditional only matters for direct calls, since LocalizeMessage has already
    /// returned null for a null result.
    /// </summary>
    private string LocalizeGeneric(AuthorizeForTransferResult result)
    {
        return result?.Message;
    }

    /// <summary>
    /// The English Message is only diagnostic; LocalizeOperationCanceled ignores it and always
    /// returns the resource text.
    /// </summary>
    public AuthorizeForTransferResult BuildOperationCanceled()
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.OperationCanceled,
            Message = "Operation timed out - not all elements checked"
        };
    }

    private string LocalizeOperationCanceled(AuthorizeForTransferResult result)
    {
        return Localization.AuthorizeForMove_OperationCanceledError;
    }

    /// <summary>
    /// The source URI is kept as ItemUri so the caller can point at the offending item;
    /// localization needs no other field.
    /// </summary>
    public AuthorizeForTransferResult BuildSourceIsLinkItself(ItemURI sourceItemURI)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.SourceIsLinkItself,
            Message = "Source cannot be a link itself!",
            ItemUri = sourceItemURI
        };
    }

    private string LocalizeSourceIsLinkItself(AuthorizeForTransferResult result)
    {
        return Localization.AuthorizeForMove_SourceIsLinkItself;
    }

    /// <summary>
    /// ItemType is stored because LocalizeCanNotFetchElement rebuilds the text from it instead of
    /// reading Message.
    /// </summary>
    public AuthorizeForTransferResult BuildCanNotFetchElement(ItemURI itemUri, UiItemType itemType)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.CanNotFetchElement,
            Message = GetCanNotFetchElementMessage(itemType),
            ItemUri = itemUri,
            ItemType = itemType,
        };
    }

    private string LocalizeCanNotFetchElement(AuthorizeForTransferResult result)
    {
        return GetCanNotFetchElementMessage(result.ItemType);
    }

    /// <summary>
    /// Only SourceDocument and SourceElement have their own texts; every other UiItemType value
    /// falls through to the target-element text.
    /// </summary>
    private string GetCanNotFetchElementMessage(UiItemType itemType)
    {
        return itemType switch
        {
            UiItemType.SourceDocument => Localization.AuthorizeForMove_CanNotFetchElementSourceDocument,
            UiItemType.SourceElement => Localization.AuthorizeForMove_CanNotFetchElementSourceElement,
            _ => Localization.AuthorizeForMove_CanNotFetchElementTargetElement,
        };
    }

    /// <summary>
    /// The item must not be null, since its ItemUri and WebDavName are read directly. The name is
    /// stored so localization can format it again.
    /// </summary>
    public AuthorizeForTransferResult BuildCanNotFetchFormat(HierarchyItem item, UiItemType itemType)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.CanNotFetchFormat,
            Message = GetCanNotFetchFormatMessage(itemType, item.WebDavName),
            ItemUri = item.ItemUri,
            WebDavName = item.WebDavName,
            ItemType = itemType,
        };
    }

    private string LocalizeCanNotFetchFormat(AuthorizeForTransferResult result)
    {
        return GetCanNotFetchFormatMessage(result.ItemType, result.WebDavName);
    }

    /// <summary>
    /// Uses the same fallback as the fetch-element text: any type other than the two source kinds
    /// is reported as a target element, with webDavName inserted into the chosen format.
    /// </summary>
    private string GetCanNotFetchFormatMessage(UiItemType itemType, string webDavName)
    {
        return itemType switch
        {
            UiItemType.SourceDocument => string.Format(Localization.AuthorizeForMove_CanNotFetchFormatSourceDocumentFormat, webDavName),
            UiItemType.SourceElement => string.Format(Localization.AuthorizeForMove_CanNotFetchFormatSourceElementFormat, webDavName),
            _ => string.Format(Localization.AuthorizeForMove_CanNotFetchFormatTargetElementFormat, webDavName),
        };
    }

    /// <summary>
    /// The message lists the document name and URI plus both format ids and captions. When
    /// notMappedSourceFields has any entry, their CommonName values are joined and appended. A null
    /// or empty list makes the ternary yield null, and concatenating null adds nothing.
    /// LocalizeCanNotMapFormat returns this Message unchanged.
    /// </summary>
    public AuthorizeForTransferResult BuildCanNotMapFormat(HierarchyDocument document, ElementFormat sourceFormat, ElementFormat targetFormat, List<DocumentFieldViewSettings> notMappedSourceFields = null)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.CanNotMapFormat,
            Message = $"Cannot map document '{document.WebDavName}' {document.ItemUri} from element format #{sourceFormat.Id} '{sourceFormat.Caption} into element format #{targetFormat.Id} '{targetFormat.Caption}'." + (notMappedSourceFields?.Any() == true ? $" Some fields could not be mapped: {notMappedSourceFields.Select(a => a?.CommonName).JoinNotNullOrEmpty()}" : null),
            ItemUri = document.ItemUri
        };
    }

    private string LocalizeCanNotMapFormat(AuthorizeForTransferResult result)
    {
        return result.Message;
    }

    /// <summary>
    /// The document overload sets SourceIsDocument so localization picks the document-link text.
    /// ItemUri is the target element, and the source EID appears only in the English message.
    /// </summary>
    public AuthorizeForTransferResult BuildLinkAlreadyExists(ItemURI targetElementItemURI, EID sourceDocumentEID, string sourceDocumentWebDavName)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.LinkAlreadyExists,
            Message = $"A link to the document '{sourceDocumentWebDavName}' {sourceDocumentEID} already exists at {targetElementItemURI}",
            ItemUri = targetElementItemURI,
            WebDavName = sourceDocumentWebDavName,
            SourceIsDocument = true
        };
    }

    /// <summary>
    /// The folder overload sets SourceIsDocument false, so the folder-link text is chosen. Only the
    /// source folder's WebDavName survives for localization; its URI appears only in Message.
    /// </summary>
    public AuthorizeForTransferResult BuildLinkAlreadyExists(ItemURI targetElementItemURI, ItemURI sourceElementItemURI, string sourceElementWebDavName)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.LinkAlreadyExists,
            Message = $"A link to the folder '{sourceElementWebDavName}' {sourceElementItemURI} already exists at {targetElementItemURI}",
            ItemUri = targetElementItemURI,
            WebDavName = sourceElementWebDavName,
            SourceIsDocument = false
        };
    }

    /// <summary>
    /// The only input is WebDavName, inserted into the document or folder format depending on
    /// SourceIsDocument.
    /// </summary>
    private string LocalizeLinkAlreadyExist(AuthorizeForTransferResult result)
    {
        return result.SourceIsDocument ?
            string.Format(Localization.ValidationError_DocumentLinkExists_Format, result.WebDavName) :
            string.Format(Localization.ValidationError_FolderLinkExists_Format, result.WebDavName);
    }

    /// <summary>
    /// ItemUri is the parent, that is the target, element. Both element types appear only in the
    /// English message, so the localized text is fixed.
    /// </summary>
    public AuthorizeForTransferResult BuildChildTypeIsNotAllowed(HierarchyElement parentElement, HierarchyElement childElement)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.ChildTypeIsNotAllowed,
            Message = $"The type of the source element is not allowed as child of the target element! sourceElementType={childElement.ElementType}, targetElementType={parentElement.ElementType}",
            ItemUri = parentElement.ItemUri
        };
    }

    private string LocalizeChildTypeIsNotAllowed(AuthorizeForTransferResult result)
    {
        return Localization.AuthorizeForMove_ChildTypeIsNotAllowed;
    }

    /// <summary>
    /// A source URI with an EID is treated as a document, otherwise as a folder. For example, a
    /// source URI with an EID gives the "already in the target folder" message and SourceIsDocument
    /// true, and LocalizeSameFolder then picks the document text.
    /// </summary>
    public AuthorizeForTransferResult BuildSameFolder(ItemURI sourceItemURI, ItemURI targetItemURI)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.SameFolder,
            Message = sourceItemURI.HasEid 
                ? $"The document which should be moved is already in the specified target folder! source={sourceItemURI}, target={targetItemURI}"
                : $"The folder which should be moved is the same as the target folder! source={sourceItemURI}, target={targetItemURI}",
            ItemUri = targetItemURI,
            SourceIsDocument = sourceItemURI.HasEid
        };
    }

    private string LocalizeSameFolder(AuthorizeForTransferResult result)
    {
        return result.SourceIsDocument
            ? string.Format(Localization.ValidationError_MoveDocumentToSameFolder)
            : string.Format(Localization.ValidationError_MoveFolderIsSame);
    }

    /// <summary>
    /// All flags are set in the initializer before LocalizeWrongHierarchy runs on the partly built
    /// result, so Message begins with the localized text and ends with English source and target
    /// detail. Comparing the nullable site types treats two nulls as the same site, and one null
    /// with one value as different sites.
    /// </summary>
    public AuthorizeForTransferResult BuildHierarchyForMove(ItemURI sourceItemURI, ItemURI targetItemURI, HierarchySiteType? sourceSite, HierarchySiteType? targetSite)
    {
        var result = new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.WrongHierarchy,
            ItemUri = targetItemURI,
            SourceIsDocument = sourceItemURI.HasEid,
            DifferentSites = sourceSite != targetSite,
            ForCopy = false
        };
        result.Message = LocalizeWrongHierarchy(result) + $" source={sourceItemURI} of type {sourceSite}, target={targetItemURI} of type {targetSite}";
        return result;
    }

    /// <summary>
    /// ForFlatAU is true when either side is AUSites. Because it is checked first during
    /// localization, it outweighs DifferentSites for copies.
    /// </summary>
    public AuthorizeForTransferResult BuildHierarchyForCopy(ItemURI sourceItemURI, ItemURI targetItemURI, HierarchySiteType? sourceSite, HierarchySiteType? targetSite)
    {
        var result = new AuthorizeForTransferResult()
        {
            Reason = CannotTransferReason.WrongHierarchy,
            ItemUri = targetItemURI,
            SourceIsDocument = sourceItemURI.HasEid,
            DifferentSites = sourceSite != targetSite,
            ForCopy = true,
            ForFlatAU = sourceSite == HierarchySiteType.AUSites || targetSite == HierarchySiteType.AUSites
        };
        result.Message = LocalizeWrongHierarchy(result) + $" source={sourceItemURI} of type {sourceSite}, target={targetItemURI} of type {targetSite}";
        return result;
    }

    /// <summary>
    /// A copy checks flat AU first, then different sites, and otherwise gives the GSR text,
    /// ignoring SourceIsDocument. A move branches on document or folder, then on sites. For
    /// example, a copy from an AUSites source to another site type sets both ForFlatAU and
    /// DifferentSites, and returns the flat-AU text.
    /// </summary>
    private string LocalizeWrongHierarchy(AuthorizeForTransferResult result)
    {
        if (result.ForCopy)
        {
            if (result.ForFlatAU)
            {
                return Localization.ValidationError_CopyDocFromFlatAU;
            }
            if (result.DifferentSites)
            {
                return Localization.ValidationError_CopyDocBetweenSites;
            }
            return Localization.ValidationError_CopyDocBetweenGSR;
        }
        if (result.SourceIsDocument)
        {
            if (result.DifferentSites)
            {
                return Localization.ValidationError_MoveDocBetweenSites;
            }
            return Localization.ValidationError_MoveDocBetweenGSR;
        }
        if (result.DifferentSites)
        {
            return Localization.ValidationError_MoveFolderBetweenSites;
        }
        return Localization.ValidationError_MoveFolderBetweenGSR;
    }

    /// <summary>
    /// The localized text is always the folder site-id text, whatever the source kind, since no
    /// SourceIsDocument is recorded here.
    /// </summary>
    public AuthorizeForTransferResult BuildWrongSite(ItemURI sourceItemURI, ItemURI targetItemURI)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.WrongSite,
            Message = $"Source and target ItemURI SiteIds are NOT the same! source={sourceItemURI}, target={targetItemURI}",
            ItemUri = targetItemURI
        };
    }

    private string LocalizeWrongSite(AuthorizeForTransferResult result)
    {
        return Localization.ValidationError_MoveFolderBetweenSiteIds;
    }

    /// <summary>
    /// Despite the reason name, the English message reports that the target lies below the source;
    /// only the URIs are recorded.
    /// </summary>
    public AuthorizeForTransferResult BuildTargetIsNotChildFolder(ItemURI sourceItemURI, ItemURI targetItemURI)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.TargetIsNotChildFolder,
            Message = $"Target is a child element of the source! source={sourceItemURI}, target={targetItemURI}",
            ItemUri = targetItemURI
        };
    }

    private string LocalizeTargetIsNotChildFolder(AuthorizeForTransferResult result)
    {
        return Localization.AuthorizeForMove_TargetIsNotChildFolder;
    }

    /// <summary>
    /// The reason applies when the source already sits directly under the target; localization
    /// returns a fixed resource text.
    /// </summary>
    public AuthorizeForTransferResult BuildSourceIsDirectChildFolder(ItemURI sourceItemURI, ItemURI targetItemURI)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.SourceIsDirectChildFolder,
            Message = $"Source is already a child of the target! source={sourceItemURI}, target={targetItemURI}",
            ItemUri = targetItemURI
        };
    }

    private string LocalizeSourceIsDirectChildFolder(AuthorizeForTransferResult result)
    {
        return Localization.AuthorizeForMove_SourceIsDirectChildFolder;
    }

    /// <summary>
    /// Fills only DocumentRight. The shared LocalizeWrongCutSecurity formats each non-zero right
    /// field, so the folder overload reuses the same localizer.
    /// </summary>
    public AuthorizeForTransferResult BuildWrongCutSecurity(ItemURI sourceDocumentItemUri, DocumentRights missingRight)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.WrongCutSecurity,
            Message = $"Missing security to cut the document {sourceDocumentItemUri}, missing permission={missingRight}",
            ItemUri = sourceDocumentItemUri,
            DocumentRight = missingRight
        };
    }

    /// <summary>
    /// Fills only FolderRight, leaving DocumentRight at whatever the result type defaults it to.
    /// </summary>
    public AuthorizeForTransferResult BuildWrongCutSecurity(ItemURI sourceFolderItemUri, FolderRights missingRight)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.WrongCutSecurity,
            Message = $"Missing security to cut the folder {sourceFolderItemUri}, missing permission={missingRight}",
            ItemUri = sourceFolderItemUri,
            FolderRight = missingRight
        };
    }

    /// <summary>
    /// Each non-zero right becomes one formatted sentence, and the two are concatenated. A zero
    /// right contributes null, which concatenates as nothing, so with both at zero the result is an
    /// empty string. For example, a folder cut with DocumentRight zero yields only the folder
    /// sentence.
    /// </summary>
    private string LocalizeWrongCutSecurity(AuthorizeForTransferResult result)
    {
        return
            (result.DocumentRight == 0 ? null : string.Format(Localization.AuthorizeForMove_WrongCutSecurityFormat, LocalizeRight(result.DocumentRight))) +
            (result.FolderRight == 0 ? null : string.Format(Localization.AuthorizeForMove_WrongCutSecurityFormat, LocalizeRight(result.FolderRight)));
    }

    /// <summary>
    /// Copy has only a document overload, but LocalizeWrongCopySecurity still checks FolderRight,
    /// following the same two-part pattern as cut and paste.
    /// </summary>
    public AuthorizeForTransferResult BuildWrongCopySecurity(ItemURI itemUri, DocumentRights missingRight)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.WrongCopySecurity,
            Message = $"Missing security to copy the document {itemUri}, missing permission={missingRight}",
            ItemUri = itemUri,
            DocumentRight = missingRight
        };
    }

    /// <summary>
    /// Uses the same null-concatenation rule as the cut text: only the non-zero rights appear, each
    /// formatted with the copy resource.
    /// </summary>
    private string LocalizeWrongCopySecurity(AuthorizeForTransferResult result)
    {
        return
            (result.DocumentRight == 0 ? null : string.Format(Localization.AuthorizeForMove_WrongCopySecurityFormat, LocalizeRight(result.DocumentRight))) +
            (result.FolderRight == 0 ? null : string.Format(Localization.AuthorizeForMove_WrongCopySecurityFormat, LocalizeRight(result.FolderRight)));
    }

    /// <summary>
    /// The folder-rights overload of paste stores FolderRight; the target element is both ItemUri
    /// and the place named in Message.
    /// </summary>
    public AuthorizeForTransferResult BuildWrongPasteSecurity(ItemURI targetElementItemURI, FolderRights missingRight)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.WrongPasteSecurity,
            Message = $"Missing security to paste folders into {targetElementItemURI}, missing permission={missingRight}",
            ItemUri = targetElementItemURI,
            FolderRight = missingRight
        };
    }

    public AuthorizeForTransferResult BuildWrongPasteSecurity(ItemURI targetElementItemURI, DocumentRights missingRight)
    {
        return new AuthorizeForTransferResult
        {
            Reason = CannotTransferReason.WrongPasteSecurity,
            Message = $"Missing security to paste documents into {targetElementItemURI}, missing permission={missingRight}",
            ItemUri = targetElementItemURI,
            DocumentRight = missingRight
        };
    }

    /// <summary>
    /// If both rights were set on one result, both paste sentences would be joined back to back.
    /// </summary>
    private string LocalizeWrongPasteSecurity(AuthorizeForTransferResult result)
    {
        return
            (result.DocumentRight == 0 ? null : string.Format(Localization.AuthorizeForMove_WrongPasteSecurityFormat, LocalizeRight(result.DocumentRight))) +
            (result.FolderRight == 0 ? null : string.Format(Localization.AuthorizeForMove_WrongPasteSecurityFormat, LocalizeRight(result.FolderRight)));
    }

    /// <summary>
    /// Gets the names for the rights from the security localizer, joins them, and prefixes the
    /// document label so the reader can tell document rights from folder rights.
    /// </summary>
    private string LocalizeRight(DocumentRights rights)
    {
        var names = SecurityLocalizer.Localize(rights, true, true).ToArray();
        return $"{Localization.Security_Doc} - {names.JoinNotNullOrEmpty()}";
    }

    /// <summary>
    /// Mirrors the document variant but uses the folder label, so a folder right is never shown
    /// under the document heading.
    /// </summary>
    private string LocalizeRight(FolderRights rights)
    {
        var names = SecurityLocalizer.Localize(rights, true, true).ToArray();
        return $"{Localization.Security_Folder} - {names.JoinNotNullOrEmpty()}";
    }

    /// <summary>
    /// ItemUri is the already existing conflicting item, not the source. WebDavName holds the
    /// recommended free name, so the localized text offers that suggestion rather than the clashing
    /// name. SourceIsDocument is left unset, which selects the folder text.
    /// </summary>
    public AuthorizeForTransferResult BuildWebDavNameNotUnique(HierarchyElement sourceElement, NameUnique unique)
    {
        return new AuthorizeForTransferResult()
        {
            Reason = CannotTransferReason.WebDavNameNotUnique,
            Message = $"An element with WebDavName '{sourceElement.WebDavName}' {unique.FoundItemUri} already exists at the target. You can use the name '{unique.RecommendedName}'",
            ItemUri = unique.FoundItemUri,
            WebDavName = unique.RecommendedName
        };
    }

    /// <summary>
    /// Same as the element overload but marks SourceIsDocument, which switches
    /// LocalizeWebDavNameNotUnique to the document format.
    /// </summary>
    public AuthorizeForTransferResult BuildWebDavNameNotUnique(HierarchyDocument sourceDocument, NameUnique unique)
    {
        return new AuthorizeForTransferResult()
        {
            Reason = CannotTransferReason.WebDavNameNotUnique,
            Message = $"A document with WebDavName '{sourceDocument.WebDavName}' {unique.FoundItemUri} already exists at the target. You can use the name '{unique.RecommendedName}'",
            ItemUri = unique.FoundItemUri,
            WebDavName = unique.RecommendedName,
            SourceIsDocument = true
        };
    }

    /// <summary>
    /// The format receives the recommended name stored at build time; the original clashing name
    /// appears only in the English Message.
    /// </summary>
    private string LocalizeWebDavNameNotUnique(AuthorizeForTransferResult result)
    {
        return result.SourceIsDocument
            ? string.Format(Localization.AuthorizeForMove_DocumentWebDavNameNotUniqueFormat, result.WebDavName)
            : string.Format(Localization.AuthorizeForMove_FolderWebDavNameNotUniqueFormat, result.WebDavName);
    }

    /// <summary>
    /// Build the occurring error ordered by recursion result
    /// </summary>
    public IEnumerable<AuthorizeForTransferResult> BuildForRecursive(string itemUri, string webDavName = null, bool tooManyLevels = false, bool missingPermissions = false, BreadcrumbDataDeletedValues deleted = BreadcrumbDataDeletedValues.UNKNOWN)
    {
        // Only DIRECTLY_DELETED and INDIRECTLY_DELETED count as deleted; the UNKNOWN default and
        // any other value yield the non-deleted variants.
        var isDeleted = Nornenia.Unify.Common.EnumExtensions.IsAny(deleted, BreadcrumbDataDeletedValues.DIRECTLY_DELETED, BreadcrumbDataDeletedValues.INDIRECTLY_DELETED);

        // Because this is an iterator, nothing runs until the sequence is enumerated. It yields
        // zero, one or two results: the depth result first, then the permission result. For
        // example, passing both flags with DIRECTLY_DELETED yields TooManyLevelsDeleted followed
        // by HiddenAndDeletedElements.
        if (tooManyLevels)
        {
            if (isDeleted)
            {
                yield return BuildTooManyLevelsDeleted(itemUri, webDavName, deleted);
            }
            else
            {
                yield return BuildTooManyLevels(itemUri, webDavName);
            }
        }
        // Missing permissions map to the hidden-element reasons, with the deleted variant chosen
        // by the same isDeleted test as above.
        if (missingPermissions)
        {
            if (isDeleted)
            {
                yield return BuildHiddenAndDeletedElements(itemUri, webDavName, deleted);
            }
            else
            {
                yield return BuildHiddenElements(itemUri, webDavName);
            }
        }
    }

    /// <summary>
    /// collect messages into array by reason to filter us duplicities
    /// </summary>
    public List<List<AuthorizeForTransferResult>> CollectRecursive(IEnumerable<AuthorizeForTransferResult> results)
    {
        // Non-recursive results never merge; each one becomes its own single-item group.
        var normalGroups = new List<List<AuthorizeForTransferResult>>();
        // Recursive results share a group when their ItemUri matches, so one item reported by
        // several recursion checks ends up together.
        var recursiveGroups = new List<List<AuthorizeForTransferResult>>();

        // A null sequence or null entries are skipped, so the output can be empty but is never
        // null.
        if (results != null)
        {
            foreach (var result in results)
            {
                if (result != null)
                {
                    if (Nornenia.Unify.Common.EnumExtensions.IsAny(result.Reason, RecursiveReasons))
                    {
                        var found = false;

                        foreach (var group in recursiveGroups)
                        {
                            // A group's key is its first non-null ItemUri. Groups only gain
                            // results with a non-null ItemUri, so this is normally the first
                            // entry's URI.
                            var groupItemUri = group.Where(a => a.ItemUri != null).FirstOrDefault()?.ItemUri;

                            // Matching ignores case with an ordinal comparison. A recursive result
                            // with a null ItemUri never joins an existing group and always starts
                            // a new one.
                            if (result.ItemUri != null && string.Equals(groupItemUri, result.ItemUri, StringComparison.OrdinalIgnoreCase))
                            {
                                group.Add(result);
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            recursiveGroups.Add(new List<AuthorizeForTransferResult>() { result });
                        }
                    }
                    else
                    {
                        normalGroups.Add(new List<AuthorizeForTransferResult>() { result });
                    }
                }
            }
        }

        // Non-recursive groups come first and recursive groups after them, each list in input
        // order. RemoveDuplicates later reorders everything by ItemUri.
        return normalGroups.Concat(recursiveGroups).ToList();
    }

    /// <summary>
    /// remove duplicities (by CannotTransferReason) and messages with less data
    /// </summary>
    public List<AuthorizeForTransferResultGroup> RemoveDuplicates(List<List<AuthorizeForTransferResult>> groups)
    {
        // Each input group becomes at most one AuthorizeForTransferResultGroup; groups that are
        // null, empty or contain only null entries are dropped.
        var result = new List<AuthorizeForTransferResultGroup>();

        if (groups != null)
        {
            foreach (var group in groups)
            {
                if (group != null)
                {
                    // These two flags classify the group. A group from CollectRecursive is either
                    // all recursive or a single non-recursive entry, so both being true means the
                    // input was grouped some other way.
                    var recursive = group.Any(a => a != null && RecursiveReasons.Contains(a.Reason));
                    var normal = group.Any(a => a != null && !RecursiveReasons.Contains(a.Reason));

                    if (recursive && normal)
                    {
                        throw new ArgumentException($"Invalid group with recursive and on non-recursive items", nameof(group));
                    }
                    else if (recursive || normal)
                    {
                        if (recursive)
                        {
                            // Recursive groups are first reduced to at most one result per reason
                            // before being wrapped.
                            var newGroup = AuthorizeForTransferResultGroup.New(RemoveRecursiveDuplicates(group));

                            // New may return null, and such groups are left out of the result.
                            if (newGroup != null)
                            {
                                result.Add(newGroup);
                            }
                        }
                        else if (normal)
                        {
                            // Non-recursive groups are wrapped as they are; duplicate normal
                            // results are not merged.
                            var newGroup = AuthorizeForTransferResultGroup.New(group);

                            if (newGroup != null)
                            {
                                result.Add(newGroup);
                            }
                        }
                    }

                }
            }
        }
        // LINQ's OrderBy is stable, so groups with equal ItemUri keep their earlier relative
        // order.
        return result.OrderBy(a => a.ItemUri).ToList();
    }
    /// <summary>
    /// These four are exactly the reasons that BuildForRecursive produces. Membership in this list
    /// decides both grouping in CollectRecursive and trimming in RemoveDuplicates.
    /// </summary>
    private static readonly CannotTransferReason[] RecursiveReasons = new CannotTransferReason[]
    {
        CannotTransferReason.TooManyLevels,
        CannotTransferReason.TooManyLevelsDeleted,
        CannotTransferReason.HiddenElements,
        CannotTransferReason.HiddenAndDeletedElements,
    };

    /// <summary>
    /// remove duplicates by reason and alphabetic order of element
    /// </summary>
    private List<AuthorizeForTransferResult> RemoveRecursiveDuplicates(List<AuthorizeForTransferResult> groupWithDuplicates)
    {
        // For each of the four reasons, the helper below picks one representative: named entries
        // before unnamed ones, then the alphabetically first name.
        AuthorizeForTransferResult firstTooManyLevels = of(groupWithDuplicates, CannotTransferReason.TooManyLevels);
        AuthorizeForTransferResult firstTooManyLevelsDeleted = of(groupWithDuplicates, CannotTransferReason.TooManyLevelsDeleted);
       
        AuthorizeForTransferResult firstHiddenItems = of(groupWithDuplicates, CannotTransferReason.HiddenElements);
        AuthorizeForTransferResult firstHiddenItemsDeleted = of(groupWithDuplicates, CannotTransferReason.HiddenAndDeletedElements);

        // When the same item has both a plain and a deleted depth result, the deleted one is kept
        // because it carries more information.
        if (firstTooManyLevels != null && firstTooManyLevelsDeleted != null)
        {
            firstTooManyLevels = null;
        }

        // The same rule applies to the permission results: HiddenAndDeletedElements replaces
        // HiddenElements.
        if (firstHiddenItems != null && firstHiddenItemsDeleted != null)
        {
            firstHiddenItems = null;
        }

        // At most two results remain, one depth and one permission, ordered by the numeric Reason
        // value. For example, two TooManyLevels results named 'b' and 'a' plus one unnamed
        // HiddenElements leave 'a' and the hidden entry.
        return new AuthorizeForTransferResult[] { firstTooManyLevels, firstTooManyLevelsDeleted, firstHiddenItems, firstHiddenItemsDeleted }.Where(a => a != null).OrderBy(a => a.Reason).Cast<AuthorizeForTransferResult>().ToList();
    }

    // find by reason, prefer entries with a webdav name and then order webdav name alphabetically
    internal static AuthorizeForTransferResult of(List<AuthorizeForTransferResult> g, CannotTransferReason r) => g.Where(a => a != null).Where(a => a.Reason == r).OrderBy(a => string.IsNullOrEmpty(a.WebDavName) ? 1 : 0).ThenBy(a => a.WebDavName).FirstOrDefault();

    /// <summary>
    /// ItemUri here is the string that CollectRecursive groups on. The English message leaves out
    /// the quoted name when webDavName is null or empty.
    /// </summary>
    public AuthorizeForTransferResult BuildTooManyLevels(string itemUri, string webDavName = null)
    {
        return new AuthorizeForTransferResult()
        {
            Reason = CannotTransferReason.TooManyLevels,
            ItemUri = itemUri,
            Message = string.IsNullOrEmpty(webDavName) ? "Item " + itemUri + " is too deep to be moved to the target!" : $"Item '{webDavName}' {itemUri} is too deep to be moved to the target!",
            WebDavName = webDavName
        };
    }

    /// <summary>
    /// With no name, the plain resource is used; otherwise the name is inserted into the format
    /// resource.
    /// </summary>
    private string LocalizeTooManyLevels(AuthorizeForTransferResult result)
    {
        return string.IsNullOrEmpty(result.WebDavName) ? Localization.AuthorizeForMove_TooManyLevels : string.Format(Localization.AuthorizeForMove_TooManyLevelsFormat, result.WebDavName);
    }

    /// <summary>
    /// Deleted is stored along with the reason, so the result keeps how the item was deleted.
    /// </summary>
    public AuthorizeForTransferResult BuildTooManyLevelsDeleted(string itemUri, string webDavName = null, BreadcrumbDataDeletedValues deleted = BreadcrumbDataDeletedValues.UNKNOWN)
    {
        return new AuthorizeForTransferResult()
        {
            Reason = CannotTransferReason.TooManyLevelsDeleted,
            ItemUri = itemUri,
            Message = string.IsNullOrEmpty(webDavName) ? "Deleted item " + itemUri + " is too deep to be moved to the target!" : $"Deleted item '{webDavName}' {itemUri} is too deep to be moved to the target!",
            WebDavName = webDavName,
            Deleted = deleted
        };
    }

    /// <summary>
    /// Uses the same empty-name fallback as LocalizeTooManyLevels, with the deleted resources.
    /// </summary>
    private string LocalizeTooManyLevelsDeleted(AuthorizeForTransferResult result)
    {
        return string.IsNullOrEmpty(result.WebDavName) ? Localization.AuthorizeForMove_TooManyLevelsDeleted : string.Format(Localization.AuthorizeForMove_TooManyLevelsDeletedFormat, result.WebDavName);
    }

    /// <summary>
    /// Marks an item that permission checks hide from the user. Like the depth results, it carries
    /// a string URI and an optional name.
    /// </summary>
    public AuthorizeForTransferResult BuildHiddenElements(string itemUri, string webDavName = null)
    {
        return new AuthorizeForTransferResult()
        {
            Reason = CannotTransferReason.HiddenElements,
            ItemUri = itemUri,
            Message = string.IsNullOrEmpty(webDavName) ? "Item " + itemUri + " cannot be moved to the target: Missing permissions!" : $"Item '{webDavName}' {itemUri} cannot be moved to the target: Missing permissions!",
            WebDavName = webDavName
        };
    }

    /// <summary>
    /// An empty WebDavName selects the generic hidden-elements text instead of the name format.
    /// </summary>
    private string LocalizeHiddenElements(AuthorizeForTransferResult result)
    {
        return string.IsNullOrEmpty(result.WebDavName) ? Localization.AuthorizeForMove_HiddenElements : string.Format(Localization.AuthorizeForMove_HiddenElementsFormat, result.WebDavName);
    }

    /// <summary>
    /// Combines missing permission with deletion; Deleted is kept so the result records the
    /// deletion kind.
    /// </summary>
    public AuthorizeForTransferResult BuildHiddenAndDeletedElements(string itemUri, string webDavName = null, BreadcrumbDataDeletedValues deleted = BreadcrumbDataDeletedValues.UNKNOWN)
    {
        return new AuthorizeForTransferResult()
        {
            Reason = CannotTransferReason.HiddenAndDeletedElements,
            ItemUri = itemUri,
            Message = string.IsNullOrEmpty(webDavName) ? "Deleted item " + itemUri + " cannot be moved to the target: Missing permissions and deleted!" : $"Deleted item '{webDavName}' {itemUri} cannot be moved to the target: Missing permissions and deleted!",
            WebDavName = webDavName,
            Deleted = deleted,
        };
    }

    /// <summary>
    /// Uses the same name fallback as the other recursive reasons, choosing the plain or formatted
    /// hidden-and-deleted resource.
    /// </summary>
    private string LocalizeHiddenAndDeletedElements(AuthorizeForTransferResult result)
    {
        return string.IsNullOrEmpty(result.WebDavName) ? Localization.AuthorizeForMove_HiddenAndDeletedElements : string.Format(Localization.AuthorizeForMove_HiddenAndDeletedElementsFormat, result.WebDavName);
    }
}
