/*
 * Adds the ItemStatus entry for an item by asking the provider for the status of the item URI on
 * behalf of the current user, taken from the user resolver service. It runs only when the caller
 * asked for the ItemStatus context and the item is neither a special URL nor the root. Both of
 * those facts come from values that earlier providers placed in the response.
 */
using System.Security.Claims;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Providers;

public class ItemStatusContextProvider : AbstractContextProvider
{
    private readonly IProvider provider;
    private readonly IUserResolverService userResolverService;

    public ItemStatusContextProvider(IProvider provider, IUserResolverService userResolverService)
    {
        this.provider = provider;
        this.userResolverService = userResolverService;
    }

    /// <summary>
    /// Expression-bodied, so the principal is whatever the resolver holds at the moment Provide
    /// runs, not at construction.
    /// </summary>
    protected ClaimsPrincipal User => userResolverService.User;

    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        ArgumentNullException.ThrowIfNull(contexts, nameof(contexts));
        ArgumentNullException.ThrowIfNull(response, nameof(response));
        // Root and special URLs are left out here, so ItemStatus may be absent and readers
        // must supply their own default.
        return contexts.HasFlag(ItemContexts.ItemStatus)
               && !response.GetValueAs(ItemContextKey.IS_SPECIAL_URL, false)
               && !response.GetValueAs<string>(ItemContextKey.ItemUri).IsRootUri();
    }

    public override ICollection<ItemContextKey> Provides => new List<ItemContextKey>
    {
        ItemContextKey.ItemStatus
    };

    public override ICollection<ItemContextKey> Requires => new List<ItemContextKey>
    {
        ItemContextKey.ItemUri,
        ItemContextKey.IS_SPECIAL_URL
    };

    public override async Task<ItemContextResponseDTO> Provide(
        ItemContextResponseDTO response,
        ItemContextRequestDTO request,
        CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);

        var uri = response.GetValueAs<string>(ItemContextKey.ItemUri);
        // Special status is worked out again from the URI itself rather than read from
        // IS_SPECIAL_URL; a special URL gets ItemStatusesDTO.None and GetStatus is not called.
        var isSpecialUrl = uri.IsSpecialUrl();
        response[ItemContextKey.ItemStatus] =
            isSpecialUrl ? ItemStatusesDTO.None : await provider.GetStatus(User, uri);
        return response;
    }
}
