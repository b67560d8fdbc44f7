// Stand-in for the cyroRel.Core server: what users keep on items of the document store — settings, favourites
// and other element links, the users' pictures, the server's and tenants' administrators, subscriptions, reminders, notes, shares, item links and locks — seeded from the seed file.
using System.Text.Json;
using Nornenia.Unify.Common;

namespace cyroRel.Core;

public partial class Store
{
    /// <summary>
    /// Settings at every level (Admin … User, Folder), in the wire type: a read takes the most specific
    /// enabled setting of the name that applies to the caller and item.
    /// </summary>
    public List<Setting> Settings { get; } = new();

    /// <summary>A link of a user to an item: a favourite, a recent item … (the user's element links).</summary>
    public sealed class ElementLink
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string ItemUri { get; set; } = "";
        public string Name { get; set; } = "";
        /// <summary>"Favorite", "Recent" … (the kind of list the link is in).</summary>
        public string Kind { get; set; } = "Favorite";
        public DateTime Created { get; set; }
    }

    public sealed class Subscription
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string ItemUri { get; set; } = "";
        public string? Name { get; set; }
        public DateTime Created { get; set; }
    }

    public sealed class Reminder
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string ItemUri { get; set; } = "";
        public DateTime Due { get; set; }
        public string? Text { get; set; }
        public List<int> Recipients { get; set; } = new();
        /// <summary>A group the reminder is for (instead of users).</summary>
        public int? RecipientGroupId { get; set; }
        public ReminderPriority Priority { get; set; } = ReminderPriority.Normal;
        /// <summary>How the recipient is reminded: "Mail", "Calendar", "Task".</summary>
        public List<string> Channels { get; set; } = new();
        /// <summary>The mail that reminds the recipient when the reminder is due (see Store.Mails.cs).</summary>
        public string? NotificationMessageId { get; set; }
        public DateTime Created { get; set; }
        public int ModifierId { get; set; }
        public DateTime Modified { get; set; }
    }

    public sealed class Note
    {
        public int Id { get; set; }
        public string ItemUri { get; set; } = "";
        public int UserId { get; set; }
        public string Text { get; set; } = "";
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        /// <summary>The note this one answers (0: none).</summary>
        public long ParentId { get; set; }
        /// <summary>The kind of note (ItemNoteType name) and its extra values, as the client gives them.</summary>
        public string? Type { get; set; }
        public Dictionary<string, object>? Extras { get; set; }
    }

    public sealed class Share
    {
        public int Id { get; set; }
        public string ItemUri { get; set; } = "";
        public int OwnerId { get; set; }
        /// <summary>Users the item is shared with (empty: an anonymous link).</summary>
        public List<int> Principals { get; set; } = new();
        /// <summary>What the receivers may do, as the share's access-control name ("View", "Edit" …).</summary>
        public string Access { get; set; } = "View";
        public string? Name { get; set; }
        public DateTime Created { get; set; }
        public DateTime? Expires { get; set; }
        /// <summary>Groups the item is shared with.</summary>
        public List<int> Groups { get; set; } = new();
        /// <summary>The access of single receivers ("user:2", "group:10") where it is not <see cref="Access"/>.</summary>
        public Dictionary<string, string> AccessOf { get; set; } = new();
    }

    /// <summary>A link between two items (document to document or folder).</summary>
    public sealed class ItemLink
    {
        public int Id { get; set; }
        public string FromUri { get; set; } = "";
        public string ToUri { get; set; } = "";
        public string? Name { get; set; }
        public string Type { get; set; } = "Link";
        public int CreatorId { get; set; }
        public DateTime Created { get; set; }
    }

    public sealed class ItemLock
    {
        public string ItemUri { get; set; } = "";
        public int UserId { get; set; }
        public DateTime Since { get; set; }
        /// <summary>The machine the user locked the document on.</summary>
        public string? Machine { get; set; }
    }

    /// <summary>Users who administer the whole server (root) and their tenant.</summary>
    public List<int> RootAdministrators { get; } = new();
    public List<int> TenantAdministrators { get; } = new();

    /// <summary>The users' pictures (PNG) by user id; 0: the picture of users without one.</summary>
    public Dictionary<int, byte[]> Avatars { get; } = new();

    public byte[]? FindAvatar(int userId)
    {
        lock (sync) return Avatars.GetValueOrDefault(userId);
    }

    public List<ElementLink> ElementLinks { get; } = new();
    public List<Subscription> Subscriptions { get; } = new();
    public List<Reminder> Reminders { get; } = new();
    public List<Note> Notes { get; } = new();
    public List<Share> Shares { get; } = new();
    public List<ItemLink> ItemLinks { get; } = new();
    public List<ItemLock> Locks { get; } = new();

    /// <summary>A setting as the seed writes it (level by name, scope ids, value).</summary>
    private sealed class SettingSeed
    {
        public string Name { get; set; } = "";
        public SettingsLevel Level { get; set; }
        public string? Value { get; set; }
        public int TenantId { get; set; }
        public int HierarchyId { get; set; }
        public int SiteId { get; set; }
        public int FormatId { get; set; }
        public int UserId { get; set; }
        public string? ItemUri { get; set; }
    }

    private sealed class AvatarSeed
    {
        public int UserId { get; set; }
        /// <summary>The picture, base64.</summary>
        public string Png { get; set; } = "";
    }

    private void SeedUserItems(JsonElement seed)
    {
        foreach (var s in ReadDocumentList<SettingSeed>(seed, "settings"))
            Settings.Add(new Setting(NextId())
            {
                Name = s.Name, Level = s.Level, Value = s.Value, TenantId = s.TenantId, HierarchyId = s.HierarchyId, SiteId = s.SiteId,
                FormatId = s.FormatId, UserId = s.UserId, ItemUri = s.ItemUri, Enabled = true, Modified = DateTime.UtcNow
            });
        RootAdministrators.AddRange(ReadDocumentList<int>(seed, "rootAdministrators"));
        TenantAdministrators.AddRange(ReadDocumentList<int>(seed, "tenantAdministrators"));
        foreach (var avatar in ReadDocumentList<AvatarSeed>(seed, "avatars"))
            Avatars[avatar.UserId] = Convert.FromBase64String(avatar.Png);
        ElementLinks.AddRange(ReadDocumentList<ElementLink>(seed, "elementLinks"));
        Subscriptions.AddRange(ReadDocumentList<Subscription>(seed, "subscriptions"));
        Reminders.AddRange(ReadDocumentList<Reminder>(seed, "reminders"));
        Notes.AddRange(ReadDocumentList<Note>(seed, "notes"));
        Shares.AddRange(ReadDocumentList<Share>(seed, "shares"));
        ItemLinks.AddRange(ReadDocumentList<ItemLink>(seed, "itemLinks"));
        Locks.AddRange(ReadDocumentList<ItemLock>(seed, "locks"));
        lastId = Math.Max(lastId, ElementLinks.Select(l => l.Id).Concat(Subscriptions.Select(s => s.Id)).Concat(Reminders.Select(r => r.Id))
            .Concat(Notes.Select(n => n.Id)).Concat(Shares.Select(s => s.Id)).Concat(ItemLinks.Select(l => l.Id)).DefaultIfEmpty(0).Max());
    }

    /// <summary>Every group (the principals of the document services).</summary>
    public List<Group> AllGroups()
    {
        lock (sync) return groups.Values.OrderBy(g => g.Id).ToList();
    }

    /// <summary>
    /// The enabled settings of the name that apply to the user on the hierarchy, format and item (a folder
    /// setting also applies below the folder unless the match must be exact), up to the level given; the
    /// most specific level first.
    /// </summary>
    public List<Setting> ApplicableSettings(string name, int userId, int hierarchyId, int formatId, string? itemUri,
        bool exactFolderMatch = false, SettingsLevel maxLevel = SettingsLevel.User)
    {
        bool onItem(string? settingUri) => string.IsNullOrEmpty(settingUri) || string.Equals(settingUri, itemUri, StringComparison.OrdinalIgnoreCase)
            || (!exactFolderMatch && itemUri != null && (itemUri.StartsWith(settingUri + "\\,", StringComparison.OrdinalIgnoreCase)
                || itemUri.StartsWith(settingUri + "@", StringComparison.OrdinalIgnoreCase)));
        return Settings.Where(s => s.Enabled && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase) && s.Level <= maxLevel
                && (s.UserId == 0 || s.UserId == userId)
                && (s.HierarchyId == 0 || s.HierarchyId == hierarchyId)
                && (s.FormatId == 0 || s.FormatId == formatId)
                && onItem(s.ItemUri))
            .OrderByDescending(s => (int)s.Level).ThenByDescending(s => s.ItemUri?.Length ?? 0)
            .ToList();
    }

    /// <summary>The setting of the name that applies (see <see cref="ApplicableSettings"/>), null when none does.</summary>
    public Setting? FindSetting(string name, int userId, int hierarchyId, int formatId, string? itemUri) =>
        ApplicableSettings(name, userId, hierarchyId, formatId, itemUri).FirstOrDefault();
}
