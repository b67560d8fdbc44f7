/*
 * Adds, removes and lists favorites, which are returned as strings. Removal accepts an item URI or
 * a link id, and both are nullable.
 */
using cyroRel.Web.Domain.DTO;
using System.Threading;

namespace cyroRel.Web.Domain.Services;

public interface IFavoriteService
{
    Task<bool> AddFavorite(AddFavoriteRequestDTO dto, CancellationToken cancellationToken = default);

    Task<bool> DelFavorite(string? itemUri, int? linkId, CancellationToken cancellationToken = default);

    Task<List<string>> GetFavorites(CancellationToken cancellationToken = default);
}
