using System.Threading.Tasks;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
    /// <summary>
    /// Interface describing the functions to create, delete and query item links between elements
    /// or other item links. Every call returns a HierarchyProviderResult rather than a bare value.
    /// Where a parameter takes a URI or a link, either an element URI or a strong item link can be
    /// passed, so callers need not resolve a link to its element first. A link can be deleted
    /// either by passing the ItemLink object or by naming its source URI, target URI and link type;
    /// both overloads return false rather than failing when no matching link exists. The folder
    /// lookup comes as an ItemURI overload and a string overload. On the link queries, passing no
    /// link type leaves the result unfiltered by type.
    /// </summary>
    public interface IItemLinkProvider
    {
        /// <summary>
        /// Creates a new item link relation
        /// </summary>
        /// <param name="description">The description of the link</param>
        /// <param name="sourceItemUriOrLink">The element uri (if the link refers to an element) or strong item link (if the
        /// link refers to another item link, and no element)</param>
        /// <param name="targetItemUriOrLink">The element uri (if the link refers to an element) or strong item link (if the
        /// link refers to another item link, and no element)</param>
        /// <param name="linkType">The type of the link to create</param>
        /// <returns>The database ID of the link</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<int>> ItemLink_CreateAsync(string description, string sourceItemUriOrLink, string targetItemUriOrLink, ItemLinkType linkType);
        /// <summary>
        ///  Deletes an existing item link relation in the database, if it exists.
        /// </summary>
        /// <param name="link">The source item link object to remove.</param>
        /// <returns>True if the link has been successfully deleted. Otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<bool>> ItemLink_DeleteAsync(ItemLink link);
        /// <summary>
        ///  Deletes an existing item link relation in the database, if it exists.
        /// </summary>
        /// <param name="sourceItemUri">The uri of the source</param>
        /// <param name="targetItemUri">The uri of the target</param>
        /// <param name="linkType">The type of the link</param>
        /// <returns>True if the link has been successfully deleted. Otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<bool>> ItemLink_DeleteAsync(string sourceItemUri, string targetItemUri, ItemLinkType linkType);
        /// <summary>
        /// Gets relations in the database where the given item URI is the target.
        /// </summary>
        /// <param name="itemUri">The target object URI.</param>
        /// <param name="itemType">The type of the link, e.g. Classification, Workflow</param>
        /// <returns>A list of item link objects, where the given Item URI is the target.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<List<ItemLink>>> ItemLink_GetLinksFromSourceAsync(string itemUri, ItemLinkType? itemType = null);
        /// <summary>
        /// Gets relations in the database where the given item URI is the source.
        /// </summary>
        /// <param name="itemUri">The source object URI.</param>
        /// <param name="itemType">The type of the link, e.g. Classification, Workflow</param>
        /// <returns>A list of item link objects, where the given Item URI is the source.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<List<ItemLink>>> ItemLink_GetLinksToTargetAsync(string itemUri, ItemLinkType? itemType = null);
        /// <summary>
        /// Returns all links where the given item-URI or item-link is the target
        /// </summary>
        /// <param name="targetFolderItemUriOrLink">The target item-URI or strong-link to the target</param>
        /// <returns>A list of links which are found</returns>
        Task<HierarchyProviderResult<List<ItemLink>>> ItemLinks_GetLinksInFolder(ItemURI targetFolderItemUriOrLink);

        /// <summary>
        /// Returns all links where the given item-URI or item-link is the target
        /// </summary>
        /// <param name="targetFolderItemURIorLink">The target item-URI or strong-link to the target</param>
        /// <returns>A list of links which are found</returns>
        Task<HierarchyProviderResult<List<ItemLink>>> ItemLinks_GetLinksInFolder(string targetFolderItemURIorLink);

    }
}
