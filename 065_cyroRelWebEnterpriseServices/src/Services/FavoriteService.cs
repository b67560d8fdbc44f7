/*
 * Manages the current user's favorite items by passing reads, adds and removals to the injected
 * provider and turning any Failure operation result into an ApiException that carries the
 * provider's exception. After a change, an Update event for the favorite item type goes out
 * through the notification service, tagged with the current user's id. Adding and removing by uri
 * send that event only when the provider returns true. Removing by link id sends it whenever the
 * call did not fail.
 */
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Nornenia.Unify.Common;
using Serilog;
using System.Collections.Generic;

namespace cyroRel.Web.EnterpriseServices.Services;

public class FavoriteService : IFavoriteService
{
    private readonly IProvider _provider;
    private readonly INotificationService _notificationService;
    public FavoriteService(IProvider provider, INotificationService notificationService)
    {
        _provider = provider;
        _notificationService = notificationService;
    }

    static readonly ILogger _logger = Log.ForContext<FavoriteService>();

    public async Task<List<string>> GetFavorites(CancellationToken cancellationToken = default)
    {
        _logger.LogMethodTrace();

        // Only a Failure result throws; any other result returns the provider's list as it is.
        var result = await _provider.U.ElementLink_GetFavoriteItemUrisAsync();

        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            throw new ApiException(LoggingEvents.OperationFailed, result.Exception, "Could not GetFavorites");

        return result.Result;
    }

    public async Task<bool> AddFavorite(AddFavoriteRequestDTO dto, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(dto);

        _logger.LogMethodTrace("{method} {@dto}", nameof(AddFavorite), dto);

        // ! IMPORTANT: Only the unique Uri of the favorite needs to be added here.
        // Support url-scheme: nornenia-item://
        if (!string.IsNullOrEmpty(dto.ItemUri) && dto.ItemUri.StartsWith("nornenia-item://", StringComparison.OrdinalIgnoreCase))
        {
            // Reached only when the uri is non-empty and starts with the item scheme prefix,
            // compared case-insensitively; any other input falls through to return false without
            // calling the provider.
            var favTask = await _provider.U.ElementLink_AddFavoriteAsync(dto.ItemUri, dto.Name);

            if (favTask.OperationResult == HierarchyProviderOperationResult.Failure)
                throw new ApiException(LoggingEvents.OperationFailed, favTask.Exception, "Could not AddFavorite " + dto.ToStringEx());

            // A false result means nothing was added, so no event is sent.
            if (favTask.Result == true)
                await _notificationService.SendAsync(
                    new ServerEventMessageDTO
                    {
                        Item = ServerEventItemType.favorite,
                        Action = ServerEventActionType.Update,
                        Data = new ServerEventItemUriDataDTO(_provider.U.GetCurrentUserIdSync().Value, dto.ItemUri)
                    }
                    );

            return favTask.Result;
        }


        return false;
    }

    /// <summary>
    /// Удаляет ссылку на Uri из избранного.
    /// </summary>
    public async Task<bool> DelFavorite(string itemUri, int? linkId, CancellationToken cancellationToken = default)
    {
        //Если запрашивают удаление по индексу элемента Избранное в таблице ElementLinks
        if (linkId.HasValue)
        {
            // A link id takes precedence: when it has a value, itemUri is ignored even if it is
            // also set.
            _logger.LogMethodTrace("{method} {linkId}", nameof(DelFavorite), linkId);

            var favTask = await _provider.U.ElementLink_RemoveSearchTermFromFavoritesAsync(linkId.Value);
            if (favTask.OperationResult == HierarchyProviderOperationResult.Failure)
                throw new ApiException(LoggingEvents.OperationFailed, favTask.Exception, $"Could not RemoveSearchTermFromFavorites {linkId}");

            // Sent whenever the removal did not fail, without looking at its result value; the
            // event carries only the user id because no uri is used on this path.
            await _notificationService.SendAsync(
                    new ServerEventMessageDTO
                    {
                        Item = ServerEventItemType.favorite,
                        Action = ServerEventActionType.Update,
                        Data = new ServerEventDefaultDataDTO(_provider.U.GetCurrentUserIdSync().Value)
                    }
                    );

            // True only for Success, so any other non-Failure result returns false even though the
            // event has already been sent.
            return favTask.OperationResult == HierarchyProviderOperationResult.Success;
        }
        //Иначе, если значение uri не пусто, удаляем по нему
        else if (!string.IsNullOrWhiteSpace(itemUri))
        {
            // Unlike AddFavorite, whitespace-only uris are rejected here, and no scheme prefix is
            // required for removal.
            _logger.LogMethodTrace("{method} {itemUri}", nameof(DelFavorite), itemUri);

            var favTask = await _provider.U.ElementLink_RemoveFavoriteAsync(itemUri);
            if (favTask.OperationResult == HierarchyProviderOperationResult.Failure)
                throw new ApiException(LoggingEvents.OperationFailed, favTask.Exception, "Could not RemoveFavorite " + itemUri);

            if (favTask.Result == true)
                await _notificationService.SendAsync(
                    new ServerEventMessageDTO
                    {
                        Item = ServerEventItemType.favorite,
                        Action = ServerEventActionType.Update,
                        Data = new ServerEventItemUriDataDTO(_provider.U.GetCurrentUserIdSync().Value, itemUri)
                    }
                    );

            return favTask.Result;
        }

        // Neither a link id nor a non-blank uri was given, so nothing is removed and no event is
        // sent.
        return false;
    }
}
