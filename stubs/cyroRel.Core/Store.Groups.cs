// Stand-in for the cyroRel.Core server: groups and their members.
namespace cyroRel.Core;

public class Group
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int TenantId { get; set; }
    /// <summary>Ids of the member users.</summary>
    public List<int> Members { get; set; } = new();
    /// <summary>The group's principal name ("name@domain"), by which calls may act for it.</summary>
    public string Fqdn { get; set; }
    public string EmailAddress { get; set; }
}

public partial class Store
{
    private readonly Dictionary<int, Group> groups = new();

    private void SeedGroups(System.Text.Json.JsonElement seed)
    {
        foreach (var group in ReadList<Group>(seed, "groups")) groups[group.Id] = group;
    }

    /// <summary>Whether the user is a member of the group; null when the group is unknown.</summary>
    public bool? IsMember(int groupId, int userId)
    {
        lock (sync) return groups.TryGetValue(groupId, out var group) ? group.Members.Contains(userId) : null;
    }
}
