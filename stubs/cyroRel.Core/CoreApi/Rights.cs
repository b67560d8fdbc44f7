// Stand-in for the cyroRel.Core server's Core REST API: the rights route as 010's RightsApi sends it (set the rights of an item).
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Core.CoreApi;

public static class Rights
{
    public static void MapRights(this RouteGroupBuilder api)
    {
        // The groups' rights on the folder or document of itemUri, in place of those it had; answered with the rights set.
        api.MapPatch("/v1/rights/item", (Store store, string? itemUri, bool? removeChildrenRights, [FromBody] List<Store.ItemRight> rights) =>
        {
            lock (store.Sync)
            {
                var item = ItemApi.Find(store, itemUri, out var error);
                if (item == null)
                    return error!;
                if (item.Folder == null)
                    return Results.BadRequest($"'{itemUri}' is no folder or document.");
                store.SetRights(item.Folder, item.Document, rights, removeChildrenRights == true);
                return Results.Ok(rights);
            }
        });
    }
}
