using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using Serilog;
using static cyroRel.Web.EnterpriseServices.Extensions.HierarchyProviderExtensions;
using static cyroRel.Web.Domain.LogExtensions;

namespace cyroRel.Web.EnterpriseServices.Providers;

/// <summary>
/// Fills the basic document and folder flags every other context provider depends on: document or folder, flat AU or
/// mailbox, special view, the folder, read-only.
/// </summary>
public class DefaultContextProvider : AbstractContextProvider
{
    private static readonly ILogger logger = Log.ForContext<DefaultContextProvider>();
    private readonly IProvider provider;

    public DefaultContextProvider(IProvider provider)
    {
        this.provider = provider;
    }

    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        // Runs for every request, since later providers need IsDoc.
        return true;
    }

    public override ICollection<ItemContextKey> Provides =>
        new List<ItemContextKey>
            { ItemContextKey.IsDoc, ItemContextKey.IsFlatAU, ItemContextKey.IsFlatAuOrMailbox, ItemContextKey.IS_SPECIAL_URL, ItemContextKey.FolderItemUri, ItemContextKey.IsReadOnly };

    public override ICollection<ItemContextKey> Requires => new List<ItemContextKey> { ItemContextKey.ItemUri };

    public override async Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response,
        ItemContextRequestDTO request, CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);

        logger.LogTrace("{ns}.{method} Provide default context", nameof(DefaultContextProvider),
            nameof(Provide));

        var itemUri = response.GetValueAs<string>(ItemContextKey.ItemUri);

        // Computed once because it feeds both IsFlatAU and IsFlatAuOrMailbox.
        var isFlatAu = provider.U.IsFlatAU(itemUri);

        response[ItemContextKey.IsDoc] = await provider.U.IsDoc(itemUri);
        response[ItemContextKey.IsFlatAU] = isFlatAu;
        // The mailbox check only runs when the item is not a flat AU.
        response[ItemContextKey.IsFlatAuOrMailbox] =
            isFlatAu ||
            provider.U.IsMailbox(itemUri);

        // Special views have no rights to ask for; other items are read-only when the user may not change them.
        var isSpecialUrl = itemUri.IsSpecialUrl();
        response[ItemContextKey.IS_SPECIAL_URL] = isSpecialUrl;
        response[ItemContextKey.FolderItemUri] = itemUri.GetFolderItemUri();
        response[ItemContextKey.IsReadOnly] = isSpecialUrl || !(response.GetValueAs(ItemContextKey.IsDoc, false)
            ? await provider.U.Security_IsAllowedAsync(itemUri, Nornenia.Security.DocumentRights.ModifyAllowed)
            : await provider.U.Security_IsAllowedAsync(itemUri, Nornenia.Security.FolderRights.Modify)).Result;

        return response;
    }
}
