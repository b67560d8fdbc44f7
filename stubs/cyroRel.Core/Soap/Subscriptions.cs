// Stand-in for the cyroRel.Core server's document services: what users keep on items — subscriptions, reminders
// (with the mail that reminds the recipient) and notes with their answers, on the store.
using cyroRel.Common;
using Nornenia.API;
using Nornenia.Archive.API;
using Nornenia.Unify.Common;
using StoredNote = cyroRel.Core.Store.Note;
using StoredReminder = cyroRel.Core.Store.Reminder;
using Subscription = cyroRel.Core.Store.Subscription;

namespace cyroRel.Core.Soap;

public partial class NorneniaWcfOperations
{
    /// <summary>
    /// Subscribes a user (the caller, or the target user, or every member of the target group) to the item's
    /// changes; an item already subscribed keeps its subscription under the new name.
    /// </summary>
    public bool UserAddSubscription(string itemUri, string name, int targetUserId, int targetGroupId)
    {
        lock (Store.Sync)
        {
            var uri = UserItemUris.Of(Store, itemUri);
            var users = targetGroupId > 0
                ? Store.AllGroups().FirstOrDefault(g => g.Id == targetGroupId)?.Members ?? throw new SoapFault(cyroRelStatus.NotFound, $"Group {targetGroupId} does not exist.")
                : new List<int> { targetUserId > 0 ? targetUserId : UserId };
            foreach (var user in users)
            {
                if (Store.FindUser(user) == null)
                    throw new SoapFault(cyroRelStatus.NotFoundUser, $"User {user} does not exist.");
                var subscription = Store.Subscriptions.FirstOrDefault(s => s.UserId == user && string.Equals(s.ItemUri, uri, StringComparison.OrdinalIgnoreCase));
                if (subscription == null)
                    Store.Subscriptions.Add(subscription = new Subscription { Id = Store.NextId(), UserId = user, ItemUri = uri, Created = DateTime.UtcNow });
                subscription.Name = name;
            }
            return true;
        }
    }

    /// <summary>The caller's subscriptions as element links (Url: the item URI).</summary>
    public List<ElementLink> UserGetSubscriptions()
    {
        lock (Store.Sync)
            return Store.Subscriptions.Where(s => s.UserId == UserId).OrderBy(s => s.Created).Select(s => new ElementLink
            {
                ID = s.Id, Name = s.Name, Url = s.ItemUri, LinkType = LinkType.Subscription, CreatedOn = s.Created, Start = s.Created,
                LinkItemType = s.ItemUri.Contains("@eid=", StringComparison.OrdinalIgnoreCase) ? LinkItemType.Document : LinkItemType.Item,
                CreatorID = s.UserId, DeskUserID = s.UserId,
            }).ToList();
    }

    /// <summary>Ends one of the caller's subscriptions.</summary>
    public bool UserRemoveSubscription(int linkId)
    {
        lock (Store.Sync)
            return Store.Subscriptions.RemoveAll(s => s.Id == linkId && s.UserId == UserId) > 0
                ? true : throw new SoapFault(cyroRelStatus.NotFound, $"The caller has no subscription {linkId}.");
    }
}

public partial class UnifyWcfOperations
{
    // ----- reminders -----

    /// <summary>
    /// The reminders on the items (or, with the subtree, below them), due from the date on, of the given creator,
    /// recipient user or recipient group (any of them: the reminders a user set or gets); no custom actions are kept.
    /// </summary>
    public List<Reminder> GetRemindersMultiItemUri(List<string> itemURIs, int? creatorId, int? recipientUserId, int? recipientGroupId,
        DateTime? reminderDateFrom, bool itemIncludeSubtree, Reminder.FillOptions fillOptions, Reminder.CustomFilter filter)
    {
        lock (Store.Sync)
        {
            var uris = (itemURIs ?? new()).Select(u => UserItemUris.Of(Store, u)).ToList();
            bool onItem(string uri) => uris.Count == 0 || uris.Any(u => string.Equals(uri, u, StringComparison.OrdinalIgnoreCase)
                || (itemIncludeSubtree && (uri.StartsWith(u + "\\,", StringComparison.OrdinalIgnoreCase) || uri.StartsWith(u + "@", StringComparison.OrdinalIgnoreCase))));
            bool ofPrincipal(StoredReminder r) => (creatorId == null && recipientUserId == null && recipientGroupId == null)
                || r.UserId == creatorId || (recipientUserId != null && r.Recipients.Contains(recipientUserId.Value))
                || (recipientGroupId != null && r.RecipientGroupId == recipientGroupId);
            if (filter == Reminder.CustomFilter.OnlyWithCustomAction)
                return new();
            return Store.Reminders.Where(r => onItem(r.ItemUri) && ofPrincipal(r) && (reminderDateFrom == null || r.Due >= reminderDateFrom))
                .OrderBy(r => r.Due).Select(r => ToReminder(r, fillOptions)).ToList();
        }
    }

    private Reminder ToReminder(StoredReminder reminder, Reminder.FillOptions fill)
    {
        var recipient = reminder.Recipients.Cast<int?>().FirstOrDefault();
        var group = reminder.RecipientGroupId == null ? null : Store.AllGroups().FirstOrDefault(g => g.Id == reminder.RecipientGroupId);
        var item = Items.Find(Store, reminder.ItemUri);
        return new Reminder
        {
            ReminderID = reminder.Id, ItemUri = reminder.ItemUri, ReminderDate = reminder.Due, Priority = reminder.Priority, Reason = reminder.Text,
            IsCheckedMail = reminder.Channels.Contains("Mail"), IsCheckedCalendar = reminder.Channels.Contains("Calendar"), IsCheckedTask = reminder.Channels.Contains("Task"),
            NotificationMessageID = reminder.NotificationMessageId, CreationDate = reminder.Created, LastModifiedDate = reminder.Modified,
            CreatorID = reminder.UserId, LastModifiedUserId = reminder.ModifierId, RecipientUserId = recipient, RecipientGroupId = reminder.RecipientGroupId,
            CreatorUserDisplayName = fill.HasFlag(Reminder.FillOptions.FillUser) ? Items.UserName(Store, reminder.UserId) : null,
            LastModifiedUserDisplayName = fill.HasFlag(Reminder.FillOptions.FillUser) ? Items.UserName(Store, reminder.ModifierId) : null,
            RecipientDisplayName = !fill.HasFlag(Reminder.FillOptions.FillUser) ? null : group?.Name ?? (recipient == null ? null : Items.UserName(Store, recipient.Value)),
            ItemName = fill.HasFlag(Reminder.FillOptions.FillItemName) ? item?.Document?.Name ?? item?.Folder?.Name ?? item?.Area.Name : null,
            Breadcrumb = fill.HasFlag(Reminder.FillOptions.FillBreadcrumb) && item != null ? GetBreadcrumb(reminder.ItemUri) : null,
            ActiveForCurrentUser = recipient == UserId || (group?.Members.Contains(UserId) ?? false),
        };
    }

    /// <summary>Stores a new reminder (no id) or changes the one of the id; answers its id.</summary>
    public int CreateUpdateReminder(Reminder toCreateUpdate)
    {
        lock (Store.Sync)
        {
            var uri = UserItemUris.Of(Store, toCreateUpdate.ItemUri);
            var now = DateTime.UtcNow;
            var reminder = toCreateUpdate.ReminderID is int id
                ? Store.Reminders.FirstOrDefault(r => r.Id == id) ?? throw new SoapFault(cyroRelStatus.NotFound, $"Reminder {id} does not exist.")
                : new StoredReminder { Id = Store.NextId(), UserId = toCreateUpdate.CreatorID > 0 ? toCreateUpdate.CreatorID : UserId, Created = now };
            if (toCreateUpdate.RecipientUserId is int user && Store.FindUser(user) == null)
                throw new SoapFault(cyroRelStatus.NotFoundUser, $"User {user} does not exist.");
            reminder.ItemUri = uri;
            reminder.Due = toCreateUpdate.ReminderDate;
            reminder.Text = toCreateUpdate.Reason;
            reminder.Priority = toCreateUpdate.Priority;
            reminder.Recipients = toCreateUpdate.RecipientUserId is int recipient ? new List<int> { recipient } : new();
            reminder.RecipientGroupId = toCreateUpdate.RecipientGroupId;
            reminder.Channels = new[] { ("Mail", toCreateUpdate.IsCheckedMail), ("Calendar", toCreateUpdate.IsCheckedCalendar), ("Task", toCreateUpdate.IsCheckedTask) }
                .Where(c => c.Item2).Select(c => c.Item1).ToList();
            reminder.NotificationMessageId = toCreateUpdate.NotificationMessageID;
            reminder.ModifierId = UserId;
            reminder.Modified = now;
            if (!Store.Reminders.Contains(reminder))
                Store.Reminders.Add(reminder);
            return reminder.Id;
        }
    }

    /// <summary>Deletes the reminder, with its reminding mail when the dependent objects go too.</summary>
    public void DeleteReminder(int reminderID, bool deleteDependentObjects)
    {
        lock (Store.Sync)
        {
            var reminder = Store.Reminders.FirstOrDefault(r => r.Id == reminderID) ?? throw new SoapFault(cyroRelStatus.NotFound, $"Reminder {reminderID} does not exist.");
            Store.Reminders.Remove(reminder);
            if (deleteDependentObjects && Guid.TryParse(reminder.NotificationMessageId, out var message))
                Store.RemoveMail(message);
        }
    }

    /// <summary>The mail that reminds the recipient (the user, or the members of the group) of the item when the reminder is due.</summary>
    public Guid CreateReminderNotificationMessage(Reminder followupEntry)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, followupEntry.ItemUri);
            var group = followupEntry.RecipientGroupId is int groupId
                ? Store.AllGroups().FirstOrDefault(g => g.Id == groupId) ?? throw new SoapFault(cyroRelStatus.NotFound, $"Group {groupId} does not exist.")
                : null;
            var recipientId = followupEntry.RecipientUserId ?? (group == null ? UserId : group.Members.FirstOrDefault());
            var recipient = Store.FindUser(recipientId) ?? throw new SoapFault(cyroRelStatus.NotFoundUser, $"User {recipientId} does not exist.");
            var addresses = group == null ? null : string.Join(";", group.Members.Select(Store.FindUser).Where(u => u != null).Select(u => u.EmailAddress));
            return Store.SendMail("Reminder", recipient, new Dictionary<string, object?>
            {
                ["due"] = followupEntry.ReminderDate, ["item"] = item.Document?.Name ?? item.Folder?.Name ?? item.Area.Name,
                ["itemUri"] = UserItemUris.Of(Store, item), ["reason"] = followupEntry.Reason, ["from"] = Items.UserName(Store, UserId),
            }, addresses);
        }
    }

    public void DeleteNotificationMessage(Guid notificationMessageGuid)
    {
        if (!Store.RemoveMail(notificationMessageGuid))
            throw new SoapFault(cyroRelStatus.NotFound, $"There is no message {notificationMessageGuid}.");
    }

    // ----- notes -----

    /// <summary>The item's notes (newest last) with their answers, a page of them, or the one note of the id.</summary>
    public List<UserNote> ItemNotes_Read(string itemUri, long? comment_id, int? pageSize, int? pageNum)
    {
        lock (Store.Sync)
        {
            var notes = NotesOf(UserItemUris.Of(Store, itemUri));
            var read = comment_id != null ? notes.Where(n => n.Id == comment_id) : notes.Where(n => n.ParentId == 0);
            if (pageSize > 0)
                read = read.Skip(Math.Max(pageNum ?? 0, 0) * pageSize.Value).Take(pageSize.Value);
            return read.Select(n => ToUserNote(n, notes)).ToList();
        }
    }

    /// <summary>Adds a note of the caller to the item (an answer when it names the note it answers).</summary>
    public UserNote ItemNotes_Create(string itemUri, UserNote newUserNote)
    {
        lock (Store.Sync)
        {
            var uri = UserItemUris.Of(Store, itemUri);
            var notes = NotesOf(uri);
            if (newUserNote.parent_id != 0 && !notes.Any(n => n.Id == newUserNote.parent_id))
                throw new SoapFault(cyroRelStatus.NotFound, $"The item has no note {newUserNote.parent_id}.");
            var now = DateTime.UtcNow;
            var note = new StoredNote
            {
                Id = Store.NextId(), ItemUri = uri, UserId = UserId, Text = newUserNote.text ?? "", Created = now, Modified = now,
                ParentId = newUserNote.parent_id, Type = newUserNote.type, Extras = newUserNote.extras,
            };
            Store.Notes.Add(note);
            return ToUserNote(note, notes);
        }
    }

    /// <summary>Changes the text (and kind) of one of the caller's notes.</summary>
    public UserNote ItemNotes_Modify(string itemUri, UserNote toModifyUserNote)
    {
        lock (Store.Sync)
        {
            var notes = NotesOf(UserItemUris.Of(Store, itemUri));
            var note = OwnNote(notes, toModifyUserNote.comment_id);
            note.Text = toModifyUserNote.text ?? "";
            note.Type = toModifyUserNote.type;
            note.Extras = toModifyUserNote.extras;
            note.Modified = DateTime.UtcNow;
            return ToUserNote(note, notes);
        }
    }

    /// <summary>Deletes one of the caller's notes with its answers.</summary>
    public bool ItemNotes_Delete(string itemUri, long comment_id)
    {
        lock (Store.Sync)
        {
            var notes = NotesOf(UserItemUris.Of(Store, itemUri));
            var note = OwnNote(notes, comment_id);
            Store.Notes.RemoveAll(n => n == note || n.ParentId == note.Id);
            return true;
        }
    }

    private List<StoredNote> NotesOf(string uri) =>
        Store.Notes.Where(n => string.Equals(n.ItemUri, uri, StringComparison.OrdinalIgnoreCase)).OrderBy(n => n.Created).ToList();

    private StoredNote OwnNote(List<StoredNote> notes, long id)
    {
        var note = notes.FirstOrDefault(n => n.Id == id) ?? throw new SoapFault(cyroRelStatus.NotFound, $"The item has no note {id}.");
        return note.UserId == UserId ? note : throw new SoapFault(cyroRelStatus.NotAllowed, $"Note {id} is {Items.UserName(Store, note.UserId)}'s.");
    }

    private UserNote ToUserNote(StoredNote note, List<StoredNote> notes) => new()
    {
        comment_id = note.Id, parent_id = note.ParentId, posted_date = note.Created, modified_date = note.Modified, created_by = note.UserId,
        fullname = Items.UserName(Store, note.UserId), text = note.Text, type = note.Type, extras = note.Extras,
        childrens = notes.Where(n => n.ParentId == note.Id).Select(n => ToUserNote(n, notes)).ToList(),
    };
}
