using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Common
{
    public interface IItemValidationUtils
    {
        /// <summary>
        /// Parse string to ItemUri
        /// </summary>
        ItemURI ParseItemUri(string sourceItemUri, string errorMessage);



        /// <summary>
        /// Verify if we are trying to copy in the same folder
        /// </summary>
        bool VerifyNotSameFolder(ItemURI sourceItemURI, ItemURI targetItemURI, string errorMessage);



        /// <summary>
        /// Verify if Link exists, when source URI starts with doc
        /// </summary>
        Task<(bool HasConflict, List<ItemLink> ItemLinksInFolder)> VerifyLinkAlreadyExists(ItemURI targetFolderItemURI,
                                                                         EID documentEID,
                                                                         string sourceDocumentName);



        /// <summary>
        /// Verify if Link exists, when source URI starts with elem
        /// </summary>
        Task<(bool HasConflict, List<ItemLink> ItemLinksInFolder)> VerifyLinkAlreadyExists(ItemURI targetFolderItemURI,
                                                                         ItemURI sourceFolderItemURI,
                                                                         string sourceFolderName);



        /// <summary>
        /// Верифицирай хиерархията за копиране.
        /// </summary>
        bool VerifyHierarchyForCopy(ItemURI sourceItemURI, ItemURI targetItemURI);



        /// <summary>
        /// Верифицирай хиерархията за местене.
        /// </summary>
        bool VerifyHierarchyForMove(ItemURI sourceItemURI, ItemURI targetItemURI);



        /// <summary>
        /// Verify site for moving
        /// </summary>
        bool VerifySiteForMove(ItemURI sourceItemURI, ItemURI targetElementItemURI);



        /// <summary>
        /// Верифицирай дали целта е наследник (дете) на източника
        /// </summary>
        bool VerifyTargetIsNotChildFolder(ItemURI sourceElementItemURI, ItemURI targetElementItemURI);



        /// <summary>
        /// Верифицирай дали източника е деца на целта
        /// </summary>
        bool VerifySourceIsNoDirectChildFolder(ItemURI sourceElementItemURI, ItemURI targetElementItemURI);



        /// <summary>
        /// Верифицирай дали имаме достатъчно нива
        /// </summary>
        Task<bool> VerifyLevelCount(ItemURI sourceElementItemURI, ItemURI targetElementItemURI);



        /// <summary>
        /// Верифицирай типа на деца
        /// </summary>
        bool VerifyChildTypeIsAllowed(ElementType parentType, ElementType childType);



        /// <summary>
        /// Верифицирай правата за рязане
        /// </summary>
        bool VerifySecurityForCut(ItemURI itemUri, string itemUriName);



        /// <summary>
        /// Верифицирай правата за копиране
        /// </summary>
        bool VerifySecurityForCopy(ItemURI itemUri, string itemUriName);



        /// <summary>
        /// Verify security for paste
        /// </summary>
        bool VerifySecurityForPaste(ItemURI itemUri, string itemUriName, bool forDocument);



        /// <summary>
        /// Check if name is unique for document
        /// </summary>
        Task<(bool HasError, NameUnique NameUnique)> CheckUniqueDocumentName(string sourceDocumentName,
                                                                     ItemURI targetElementItemURI);



        /// <summary>
        /// Check if name is unique for element
        /// </summary>
        Task<(bool HasError, NameUnique NameUnique)> CheckUniqueElementName(string sourceElementName,
                                                                    int sourceElementFormatId,
                                                                    ItemURI targetElementItemURI);



        /// <summary>
        /// Fetch document by id - returns the document object or null if fails
        /// </summary>
        Task<HierarchyDocument> FetchHierarchyDocument(ItemURI itemUri, string itemUriName);



        /// <summary>
        /// Fetch element by id - returns the element object or null if fails
        /// </summary>
        Task<HierarchyElement> FetchHierarchyElement(ItemURI itemUri, string itemUriName);



        /// <summary>
        /// Fetch element format object by id - returns the element format object or null if fails
        /// </summary>
        Task<ElementFormat> FetchElementFormatById(int formatId, string formatIdName);



        /// <summary>
        /// Map document to target element format using common names
        /// </summary>
        /// <param name="notMappedSrcFields"> List of source document fields, that exist in the source element format, but do not exist for the target element format</param>
        HierarchyDocument MapByCommonName(HierarchyDocument sourceDocument,
                                          ElementFormat sourceElementFormat,
                                          ElementFormat targetElementFormat,
                                          IList<DocumentFieldViewSettings> notMappedSrcFields = null);



        /// <summary>
        /// Apply move of document using element management service
        /// </summary>
        Task<string> MoveDocument(HierarchyDocument sourceDocument, string targetItemUri);



        /// <summary>
        /// Apply copy of document using element management service
        /// </summary>
        Task<string> CopyDocument(HierarchyDocument sourceDocument, string targetItemUri);



        /// <summary>
        /// Apply move of folder using element management service
        /// </summary>
        Task<string> MoveElement(HierarchyElement sourceElement, HierarchyElement targetElement);
    }
}
