/*
 * Fills the WebDAV name for folders when the caller asks for folder-related context. It writes the
 * same WebDavName key as DocumentContextProvider, but the two ShouldProvide checks split on IsDoc,
 * so at most one of them fills that key for a given item.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using Serilog;
using static cyroRel.Web.Domain.LogExtensions;

namespace cyroRel.Web.EnterpriseServices.Providers;

public class FolderContextProvider : AbstractContextProvider
{
    private static readonly ILogger logger = Log.ForContext<FolderContextProvider>();

    private readonly IProvider provider;
    private readonly IUserResolverService userResolverService;

    public FolderContextProvider(IProvider provider,
        IUserResolverService userResolverService)
    {
        this.provider = provider;
        this.userResolverService = userResolverService;
    }


    protected ClaimsPrincipal User
    {
        get { return userResolverService.User; }
    }

    public override ICollection<ItemContextKey> Provides =>
        new List<ItemContextKey> { ItemContextKey.WebDavName };

    public override ICollection<ItemContextKey> Requires =>
        new List<ItemContextKey> { ItemContextKey.ItemUri, ItemContextKey.IsDoc };

    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        ArgumentNullException.ThrowIfNull(contexts, nameof(contexts));
        ArgumentNullException.ThrowIfNull(response, nameof(response));

        // HasFlag needs every bit of FolderRelated to be present in contexts, and a document item
        // is skipped whatever flags are set.
        return !response.GetValueAs<bool>(ItemContextKey.IsDoc) &&
               contexts.HasFlag(ItemContexts.FolderRelated);
    }

    public override async Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response,
        ItemContextRequestDTO request, CancellationToken cancellationToken = default)
    {
        // The base class runs first, and the response it returns is the one filled and returned
        // here.
        response = await base.Provide(response, request, cancellationToken);
        logger.LogTrace("{ns}.{method} ItemContexts.WebDavName",
            nameof(FolderContextProvider),
            nameof(Provide));


        // Only the WebDAV name is looked up, so size and extension stay unset for folders.
        response[ItemContextKey.WebDavName] =
            await provider.U.GetWebdavName(response.GetValueAs<string>(ItemContextKey.ItemUri));
        return response;
    }
}
