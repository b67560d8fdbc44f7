// Stand-in for the cyroRel.Core server: Admin API user routes (users, client settings, principal search, local login data) as 025's UsersApi sends them.
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Core.AdminApi;

public static class Users
{
    /// <summary>A JSON Patch operation (025 Operation).</summary>
    public record PatchOperation(string Op, string Path, JsonElement Value, string From);

    /// <summary>The part of 025's PrincipalSearchOptions the search reads.</summary>
    public record PrincipalSearchOptions(bool IncludeUsers, List<string> DeletedStates, List<int> IDs,
        string SearchCriteria = null, bool IncludeGroups = false, List<string> SearchScope = null);

    public static void MapUsers(this RouteGroupBuilder api)
    {
        api.MapGet("/users/{id:int}/user", (int id, Store store) =>
            store.FindUser(id) is { } user ? Results.Ok(user) : Results.NotFound());

        api.MapGet("/users/find", (string? fqdn, Guid? guid, string? email, Store store) =>
            store.FindUser(fqdn, guid, email) is { } user ? Results.Ok(user) : Results.NotFound());

        // The client settings the user's clients stored, as the document services' session start gives them.
        api.MapGet("/users/{id:int}/clientsettings", (int id, Store store) =>
            store.FindUser(id) is { } user ? Results.Ok(store.ClientSettingsOf(user)) : Results.NotFound());

        api.MapPost("/users/principals", ([FromBody] PrincipalSearchOptions options, int? tenantId, Store store) =>
            Results.Ok(new
            {
                users = options.IncludeUsers
                    ? store.FindUsers(options.IDs, tenantId, options.DeletedStates).Where(u => Principals.Matches(options, u.Name, u.FullName, u.EmailAddress, u.Fqdn)).ToList()
                    : new List<User>(),
                groups = options.IncludeGroups ? Principals.FindGroups(store, options, tenantId) : new List<Group>(),
                userReferences = Array.Empty<object>(),
                groupReferences = Array.Empty<object>()
            }));

        api.MapGet("/users/logininfo/{id:int}", (int id, Store store) =>
            store.GetLoginInfo(id) is { } info ? Results.Ok(info) : Results.NotFound());

        api.MapPost("/users/logininfo", ([FromBody] LoginInfo info, Store store) =>
            store.CreateLoginInfo(info) is { } created ? Results.Ok(created) : Results.Conflict());

        api.MapPatch("/users/logininfo/{id:int}", (int id, [FromBody] List<PatchOperation> operations, Store store) =>
        {
            try
            {
                var info = store.UpdateLoginInfo(id, i => operations.ForEach(o => replace(i, o)));
                return info != null ? Results.Ok(info) : Results.NotFound();
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException)
            {
                return Results.BadRequest(e.Message);
            }
        });
    }

    /// <summary>A "replace" of one login-data field, named as 033's AdminRepository names them.</summary>
    private static void replace(LoginInfo info, PatchOperation operation)
    {
        if (operation.Op != "replace") throw new ArgumentException("only replace operations are supported: " + operation.Op);
        var value = operation.Value;
        bool isNull = value.ValueKind is JsonValueKind.Null or JsonValueKind.Undefined;
        switch (operation.Path?.TrimStart('/'))
        {
            case "twoFactorEnabled": info.TwoFactorEnabled = value.GetBoolean(); break;
            case "twoFactorKey": info.TwoFactorKey = isNull ? null : value.GetString(); break;
            case "loginToken": info.LoginToken = isNull ? null : value.GetString(); break;
            case "emailConfirmed": info.EmailConfirmed = value.GetBoolean(); break;
            case "passwordHash": info.PasswordHash = isNull ? null : value.GetString(); break;
            case "lockoutEnabled": info.LockoutEnabled = value.GetBoolean(); break;
            case "lockoutEnd": info.LockoutEnd = isNull ? null : value.GetDateTime(); break;
            case "accessFailedCount": info.AccessFailedCount = value.GetInt32(); break;
            case "securityStamp": info.SecurityStamp = isNull ? null : value.GetString(); break;
            default: throw new ArgumentException("unknown login info field: " + operation.Path);
        }
    }
}
