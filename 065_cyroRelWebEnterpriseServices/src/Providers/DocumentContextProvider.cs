/*
 * Fills a document's WebDAV name, file size and extension into its item context, but only when the
 * caller asks for an operation context. ShouldProvide reads IsDoc, which DefaultContextProvider
 * writes, so that provider must fill the response first. Provide lets the base class act, then
 * awaits three lookups on the item URI in turn, the size lookup made for the current user.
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

public class DocumentContextProvider : AbstractContextProvider
{
    private static readonly ILogger logger = Log.ForContext<DocumentContextProvider>();

    private readonly IProvider provider;
    private readonly IUserResolverService userResolverService;

    public DocumentContextProvider(IProvider provider,
        IUserResolverService userResolverService)
    {
        this.provider = provider;
        this.userResolverService = userResolverService;
    }

    /// <summary>
    /// Read on each access, so the file size lookup uses whichever principal the resolver returns
    /// at the time of the call.
    /// </summary>
    protected ClaimsPrincipal User
    {
        get { return userResolverService.User; }
    }

    public override ICollection<ItemContextKey> Provides =>
        new List<ItemContextKey> { ItemContextKey.WebDavName, ItemContextKey.Filesize, ItemContextKey.Extension };

    /// <summary>
    /// Both keys are read from the response below, so they must be present before this provider
    /// runs.
    /// </summary>
    public override ICollection<ItemContextKey> Requires =>
        new List<ItemContextKey> { ItemContextKey.ItemUri, ItemContextKey.IsDoc };

    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        ArgumentNullException.ThrowIfNull(contexts, nameof(contexts));
        ArgumentNullException.ThrowIfNull(response, nameof(response));

        // The mask test passes when any bit of OperationRelated is set in contexts, so a partial
        // match is enough, unlike the HasFlag test in FolderContextProvider.
        return response.GetValueAs<bool>(ItemContextKey.IsDoc) && (contexts & ItemContexts.OperationRelated) != 0;
    }

    public override async Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response,
        ItemContextRequestDTO request, CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);
        logger.LogTrace("{ns}.{method} ItemContexts.WebDavName, ItemContexts.Extension, ItemContexts.Filesize",
            nameof(DocumentContextProvider),
            nameof(Provide));

        response[ItemContextKey.WebDavName] =
            await provider.U.GetWebdavName(response.GetValueAs<string>(ItemContextKey.ItemUri));
        response[ItemContextKey.Extension] = await provider.U.GetExtension(response.GetValueAs<string>(ItemContextKey.ItemUri));
        response[ItemContextKey.Filesize] = await provider.GetFilesize(User, response.GetValueAs<string>(ItemContextKey.ItemUri));

        return response;
    }
}
