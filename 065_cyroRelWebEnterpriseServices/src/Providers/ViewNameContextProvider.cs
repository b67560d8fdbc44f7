/*
 * Picks the view name for a folder item. A configured default for the URI and item count wins if
 * its text parses as a ViewName, ignoring case. Otherwise special URLs map to Root, the folder's
 * site type chooses Group or Primary, and Root is the last resort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.Server.Services;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Providers;

public class ViewNameContextProvider(IProvider provider, IConfigService configService) : AbstractContextProvider
{
    private static readonly ILogger logger = Log.ForContext<ViewNameContextProvider>();

    public override ICollection<ItemContextKey> Provides => [ItemContextKey.ViewName];

    public override ICollection<ItemContextKey> Requires => [
        ItemContextKey.FolderItemUri, ItemContextKey.Count
    ];

    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        ArgumentNullException.ThrowIfNull(contexts, nameof(contexts));
        ArgumentNullException.ThrowIfNull(response, nameof(response));
        return contexts.HasFlag(ItemContexts.ViewName);
    }

    public override async Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response, ItemContextRequestDTO request, System.Threading.CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);
        logger.LogTrace("{ns}.{method} ItemContexts.ViewName", nameof(ViewNameContextProvider), nameof(Provide));

        response[ItemContextKey.ViewName] = GetViewName(response);
        return response;
    }

    private ViewName GetViewName(ItemContextResponseDTO response)
    {
        var folderItemUri = response.GetValueAs<string>(ItemContextKey.FolderItemUri).GetFolderItemUri();
        // A missing count is treated as 0 when choosing the configured default.
        var count = response.GetValueAs(ItemContextKey.Count, 0);

        // A missing default or a null ViewName fails the parse and drops through to the site-based
        // rules below.
        if (Enum.TryParse(GeneralConfigDefaults.GetDefaultForItemUri(configService.GeneralConfig, folderItemUri, count)?.ViewName, true, out ViewName viewName))
        {
            return viewName;
        }

        // Fallback to the old behaviour
        if (folderItemUri.IsSpecialUrl())
        {
            return ViewName.Root;
        }

        // Loads all site items synchronously and matches the one whose hierarchy id equals the
        // folder URI's original hierarchy id. No match leaves siteItem null, which ends at Root.
        var siteItem = provider.U.GetSiteItemsSync().FirstOrDefault(site => (site.HierarchyId == new ItemURI(folderItemUri).GetHierarchyIdOriginal()));
        // RepoUCP sites map to Group and CoreFolder sites to Primary; any other site type falls
        // through to Root.
        if (siteItem?.SiteType == HierarchySiteType.RepoUCP)
        {
            return ViewName.Group;
        }
        else if (siteItem?.SiteType == HierarchySiteType.CoreFolder)
        {
            return ViewName.Primary;
        }

        return ViewName.Root;
    }
}
