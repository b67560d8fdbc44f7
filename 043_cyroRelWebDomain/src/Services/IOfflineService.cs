/*
 * Keeps a set of offline items keyed by item URI (list, add, remove, test membership) and lists
 * public items to precache.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IOfflineService
    {
        Task<IEnumerable<OfflineItemDTO>> GetOfflineItems(CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns a nullable Guid, so an add can yield no id.
        /// </summary>
        Task<Guid?> AddOfflineItem(string itemUri, CancellationToken cancellationToken = default);
        Task<bool> DeleteOfflineItem(string itemUri, CancellationToken cancellationToken = default);
        Task<bool> IsOfflineItem(string itemUri, CancellationToken cancellationToken = default);
        Task<IEnumerable<string>> GetPublicItemsToPrecache(CancellationToken cancellationToken = default);
    }
}
