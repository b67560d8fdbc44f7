/*
 * Computes whether an item can be shared and runs for every context request. The value comes from
 * the folder item URI, which must already be in the response after the base provider runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.Server.Services;
using Microsoft.FeatureManagement;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Providers;

public class ShareContextProvider(IFeatureManager featureManager) : AbstractContextProvider
{
    private static readonly ILogger logger = Log.ForContext<ShareContextProvider>();

    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        // Returns true unconditionally, so this provider runs whatever contexts were requested.
        return true;
    }

    public override ICollection<ItemContextKey> Provides => new List<ItemContextKey> { ItemContextKey.CanBeShared };
    public override ICollection<ItemContextKey> Requires => new List<ItemContextKey> { ItemContextKey.FolderItemUri };

    public override async Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response, ItemContextRequestDTO request, System.Threading.CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);
        logger.LogTrace("{ns}.{method} Provide canBeShared", nameof(ShareContextProvider), nameof(Provide));

        string itemUriStr = response.GetValueAs<string>(ItemContextKey.FolderItemUri);
        // True only for a URI that is not special and not already a share, with the
        // InflightSharing feature enabled. Short-circuiting means the feature flag is queried only
        // for ordinary, non-share URIs.
        response[ItemContextKey.CanBeShared] = !itemUriStr.IsSpecialUrl() &&
                                                !new ItemURI(itemUriStr).IsShare &&
                                                await featureManager.IsEnabledAsync(FeatureToggle.InflightSharing.ToString());

        return response;
    }
}
