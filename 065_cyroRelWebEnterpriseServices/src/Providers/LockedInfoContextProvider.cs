/*
 * Decides whether the requested document is locked against the signed-in user, as one provider in
 * a chain that fills an ItemContextResponseDTO keyed by ItemContextKey. It declares ItemUri and
 * IsDoc as inputs that must already be in the response, and it runs only when IsDoc is true.
 * Provide fetches the document's lock information, lets root and tenant admins through, and
 * otherwise marks the item locked when the lock's owner is not the current user.
 */
using System.Security.Claims;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.Domain.Services;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Providers;

public class LockedInfoContextProvider : AbstractContextProvider
{
    private readonly IProvider provider;
    private readonly IUserResolverService userResolverService;
    private readonly IPrincipalService principalService;
    private readonly IDocumentService documentService;

    public LockedInfoContextProvider(
        IProvider provider,
        IUserResolverService userResolverService,
        IPrincipalService principalService,
        IDocumentService documentService)
    {
        this.provider = provider;
        this.userResolverService = userResolverService;
        this.principalService = principalService;
        this.documentService = documentService;
    }

    protected ClaimsPrincipal User => userResolverService.User;

    public override ICollection<ItemContextKey> Provides => new List<ItemContextKey>
    {
        ItemContextKey.IsLockedForUser
    };

    public override ICollection<ItemContextKey> Requires => new List<ItemContextKey>
    {
        ItemContextKey.ItemUri,
        ItemContextKey.IsDoc
    };

    /// <summary>
    /// Gates the provider on the IsDoc value placed in the response by an earlier provider; a
    /// missing IsDoc reads as false, so folders and unknown items are skipped.
    /// </summary>
    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        ArgumentNullException.ThrowIfNull(contexts, nameof(contexts));
        ArgumentNullException.ThrowIfNull(response, nameof(response));
        return response.GetValueAs(ItemContextKey.IsDoc, false);
    }

    public override async Task<ItemContextResponseDTO> Provide(
        ItemContextResponseDTO response,
        ItemContextRequestDTO request,
        CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);
        logger.LogTrace("{ns}.{method} ItemContexts.IsLockedForUser", nameof(DocumentContextProvider), nameof(Provide));

        var lockResultDto = await documentService.GetLockInfo(response.GetValueAs<string>(ItemContextKey.ItemUri), cancellationToken);
        var isLockedForUser = false;
        // No lock record means nobody holds the document, so the flag is written as false rather
        // than left unset.
        if (lockResultDto is null)
        {
            response[ItemContextKey.IsLockedForUser] = isLockedForUser;
            return response;
        }

        // A root admin check that fails falls through to the tenant admin check; either one keeps
        // isLockedForUser false.
        var isRootAdmin = await principalService.IsRootAdmin(User, cancellationToken);
        if (!isRootAdmin)
        {
            isRootAdmin = await principalService.IsTenantAdmin(User, cancellationToken);
        }

        if (!isRootAdmin)
        {
            var currentUserId = await provider.U.GetCurrentUserId();
            // Only the lock's holder is let through: locked by user 7 and requested by user 9
            // gives true, while requested by user 7 gives false.
            isLockedForUser = currentUserId != lockResultDto.LockedById;
        }

        response[ItemContextKey.IsLockedForUser] = isLockedForUser;
        return response;
    }

    private static readonly ILogger logger = Log.ForContext<LockedInfoContextProvider>();
}
