/*
 * Loads item context as an ItemContextResponseDTO, either from a full request DTO or straight from
 * item URIs for token, download or share use, with every variant returning the same response type.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IItemContextService
    {
        Task<ItemContextResponseDTO> GetContextInfo(
            ItemContextRequestDTO request,
            CancellationToken cancellationToken = default);

        Task<ItemContextResponseDTO> GetContextForToken(
            string itemUri,
            CancellationToken cancellationToken = default);

        Task<ItemContextResponseDTO> GetContextForDownload(
            string itemUri,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes parallel arrays of item URIs and format ids; the signature does not tie their
        /// lengths together.
        /// </summary>
        Task<ItemContextResponseDTO> GetContextForShare(
            string[] itemUris,
            int[] formatIds,
            CancellationToken cancellationToken = default);
    }
}
