// Stand-in for the cyroRel.Core server: Admin API settings routes as 025's SettingsApi sends them (the default database).
namespace cyroRel.Core.AdminApi;

public static class Settings
{
    public static void MapSettings(this RouteGroupBuilder api)
    {
        api.MapGet("/settings/db/default", (Store store) =>
            store.DefaultDatabase() is { } database ? Results.Ok(database) : Results.NotFound());
    }
}
