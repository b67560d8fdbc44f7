/*
 * Shares keyed by item URI: add, update, fetch, delete and download a share, plus a share context
 * and unique names for sets of items.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IShareService
    {
        Task<bool> AddShare(
            ShareDTO shareRequest,
            CancellationToken cancellationToken = default);
        Task<bool> DeleteShare(string itemUri, CancellationToken cancellationToken = default);
        Task<ShareDTO?> GetShare(string itemUri, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes parallel arrays of item URIs and WebDAV names and returns an array of strings.
        /// </summary>
        Task<string[]> GetShareUniqueName(
            string[] itemUris,
            string[] webDavNames,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// The context is nullable, so a lookup may yield none.
        /// </summary>
        Task<ShareContextDTO?> GetShareContext(
            string[] itemUris,
            int[] formatIds,
            CancellationToken cancellationToken = default);
        Task<bool> UpdateShare(
            ShareDTO shareRequest,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// The stream is nullable, so a download may yield none.
        /// </summary>
        Task<Stream?> DownloadShare(
            ShareDTO shareRequest,
            CancellationToken cancellationToken = default);
    }
}
