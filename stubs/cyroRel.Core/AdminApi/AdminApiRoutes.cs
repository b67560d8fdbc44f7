// Stand-in for the cyroRel.Core server: the Admin API (/admin/v1), its routes per area in AdminApi/*.cs.
namespace cyroRel.Core.AdminApi;

public static class AdminApiRoutes
{
    /// <summary>The API resource the identity server names as audience of Admin API tokens.</summary>
    public const string Audience = "cyroRel.Core.AdminAPI";

    /// <summary>The Admin API answers callers with a bearer token of the identity server for it.</summary>
    public static void MapAdminApi(this IEndpointRouteBuilder app)
    {
        var api = app.MapGroup("/admin/v1").RequireAuthorization();
        api.MapUsers();
        api.MapGroups();
        api.MapTextTemplates();
        api.MapSettings();
    }
}
