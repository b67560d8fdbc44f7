using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    /// <summary>
    /// Interface describing the necessary functions used to work with default layout configuration.
    /// </summary>
    public interface ILayoutProvider
    {
        /// <summary>
        /// Saves the given layout parameter as server default layout for all users of the system without any regard on user or permissions.
        /// </summary>
        /// <param name="layout">The layout to save as default for current user and all its users.</param>
        /// <returns>The result of the create operation.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult> Layout_SaveAsDefaultAsync(Layout layout);

        /// <summary>
        /// Saves the given layout parameter as default layout for the current user.
        /// </summary>
        /// <param name="layout">The layout to save as default for current user.</param>
        /// <returns>The result of the save operation.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult> Layout_SaveAsDefaultUserAsync(Layout layout);

        /// <summary>
        /// Saves the given layout parameter as local default layout for the current user.
        /// </summary>
        /// <param name="layout">The layout to save as default for current user.</param>
        /// <returns>The result of the create or update operation.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult> Layout_CreateOrUpdateUserAsync(Layout layout);

        /// <summary>
        /// Gets a layout for a specified item uri
        /// </summary>
        /// <param name="itemUri">The uri of the item to query the layout.</param>
        /// <returns>The found layout object if the item has a valid layout. 
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<Layout>> Layout_GetForItemUriAsync(string itemUri);

        /// <summary>
        /// Deletes all layouts in the system that have the specified format ID in their format Uri.
        /// </summary>
        /// <param name="formatId">The Id of the format whose appearances are searched in layouts to delete.</param>
        /// <returns>The result of the operation.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult> Layout_DeleteAllFormatIdAsync(int formatId);

        /// <summary>
        /// Deletes all Layouts of the current user, wich are available via the system service.
        /// </summary>
        /// <returns>The result of hese operations.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult> Layout_DeleteAllUserAsync();
    }
}
