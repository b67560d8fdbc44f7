// Stand-in for the cyroRel.Core server's Core REST API: the folder, document and rights routes (CoreApi/Folders.cs,
// Docs.cs, Rights.cs) as 010's FoldersApi, DocsApi and RightsApi (and 014's upload extensions) send them.
using System.Text.Json;
using cyroRel.Core.Soap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Core.CoreApi;

public static class ItemApi
{
    private const string ActingUserKey = "ActingUserId";

    /// <summary>
    /// The routes take tokens of the Core API (users, or services with client credentials); a call acts for the
    /// principal of X-Impersonation when given (one the store does not know is refused), else for the token's user.
    /// </summary>
    public static void MapCoreItemApi(this WebApplication app)
    {
        var api = app.MapGroup("/api").RequireAuthorization(new AuthorizeAttribute { AuthenticationSchemes = DocumentServices.Scheme });
        api.AddEndpointFilter(async (context, next) =>
        {
            var http = context.HttpContext;
            var impersonation = http.Request.Headers["X-Impersonation"].ToString();
            var callerId = int.TryParse(http.User.FindFirst("sub")?.Value, out var id) ? id : 0;
            var acting = http.RequestServices.GetRequiredService<Store>().ActingUserId(impersonation, callerId);
            object? result;
            if (acting == null)
                result = Results.Problem(statusCode: StatusCodes.Status403Forbidden, detail: $"The principal '{impersonation}' to act for is unknown.");
            else
            {
                http.Items[ActingUserKey] = acting.Value;
                result = await next(context);
            }
            // HEAD answers are the status alone (HTTP/2 refuses a body).
            return HttpMethods.IsHead(http.Request.Method) && result is IValueHttpResult and IStatusCodeHttpResult { StatusCode: { } status }
                ? Results.StatusCode(status) : result;
        });
        api.MapFolders();
        api.MapDocs();
        api.MapRights();
    }

    public static int ActingUser(this HttpContext http) => (int)http.Items[ActingUserKey]!;

    /// <summary>The area, folder or document of an item URI; an unreadable URI answers 400, an unknown item 404.</summary>
    public static Items.Item? Find(Store store, string? itemUri, out IResult? error)
    {
        error = null;
        if (string.IsNullOrEmpty(itemUri))
        {
            error = Results.BadRequest("itemUri is missing.");
            return null;
        }
        try
        {
            var item = Items.Find(store, itemUri);
            if (item == null)
                error = Results.NotFound($"The item '{itemUri}' does not exist.");
            return item;
        }
        catch (SoapFault fault)
        {
            error = Results.BadRequest(fault.Message);
            return null;
        }
    }

    /// <summary>Field values of a request as the store keeps them: text, numbers and dates invariant.</summary>
    public static Dictionary<string, string?> Values(Dictionary<string, JsonElement>? values) =>
        (values ?? new()).ToDictionary(v => v.Key, v => v.Value.ValueKind switch
        {
            JsonValueKind.Null or JsonValueKind.Undefined => null,
            JsonValueKind.String => v.Value.GetString(),
            _ => v.Value.GetRawText(),
        });

    /// <summary>The answer's properties named by $select (comma separated; none: all).</summary>
    public static Dictionary<string, object?> Select(Dictionary<string, object?> properties, string? select)
    {
        if (string.IsNullOrWhiteSpace(select))
            return properties;
        var names = select.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        return properties.Where(p => names.Contains(p.Key, StringComparer.OrdinalIgnoreCase)).ToDictionary(p => p.Key, p => p.Value);
    }

    public static string Breadcrumb(Store store, Store.Area area, Store.Folder? folder) =>
        string.Join("/", new[] { area.Name }.Concat(folder == null ? Array.Empty<string>() : store.FolderPath(folder).Select(f => f.Name)));
}
