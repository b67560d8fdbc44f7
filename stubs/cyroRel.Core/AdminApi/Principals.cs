// Stand-in for the cyroRel.Core server: the principal search of the Admin API (users/principals) by search text and scope.
namespace cyroRel.Core.AdminApi;

public static class Principals
{
    /// <summary>
    /// Whether a principal matches the search text ('*' as wildcard; none: every principal): the text is part of its
    /// e-mail address, FQDN or display name when the scope names those, else of any of its names.
    /// </summary>
    public static bool Matches(Users.PrincipalSearchOptions options, string name, string displayName, string mail, string fqdn)
    {
        var text = options.SearchCriteria?.Replace("*", "").Trim();
        if (string.IsNullOrEmpty(text))
            return true;
        var scope = options.SearchScope?.Where(s => s != "NotSet").ToList();
        var values = scope is { Count: > 0 }
            ? scope.Select(s => s switch { "Mail" => mail, "Fqdn" => fqdn, "DisplayName" => displayName, _ => name })
            : new[] { name, displayName, mail, fqdn };
        return values.Any(v => v?.Contains(text, StringComparison.OrdinalIgnoreCase) == true);
    }

    /// <summary>The groups of the ids asked for (none: all), of the tenant if given, matching the search.</summary>
    public static List<Group> FindGroups(Store store, Users.PrincipalSearchOptions options, int? tenantId) =>
        store.AllGroups().Where(g => (options.IDs == null || options.IDs.Count == 0 || options.IDs.Contains(g.Id))
                && (tenantId == null || g.TenantId == tenantId)
                && Matches(options, g.Name, g.Name, g.EmailAddress, g.Fqdn))
            .ToList();
}
