// Stand-in for the cyroRel.Core server: Admin API group routes as 025's GroupsApi sends them.
namespace cyroRel.Core.AdminApi;

public static class Groups
{
    public static void MapGroups(this RouteGroupBuilder api)
    {
        api.MapGet("/groups/{groupId:int}/members/{userId:int}", (int groupId, int userId, Store store) =>
            store.IsMember(groupId, userId) is { } member ? Results.Ok(member) : Results.NotFound());
    }
}
