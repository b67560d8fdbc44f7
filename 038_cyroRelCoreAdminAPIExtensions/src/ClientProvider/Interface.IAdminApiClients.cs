using cyroRel.Core.AdminAPI.Api;

namespace cyroRel.Core.AdminAPI.Extensions.ClientProvider
{
    /// <summary>
    /// Exposes one client per area, all as concrete types rather than the interfaces above.
    /// </summary>
    public interface IAdminApiClients
    {
        /// <summary>
        /// Gets the Groups API.
        /// </summary>
        /// <value>The Groups API.</value>
        /// <remarks>The group's API</remarks>
        cyroRel.Core.AdminAPI.Api.GroupsApi Groups { get; }

        /// <summary>
        /// Gets the Users API.
        /// </summary>
        /// <value>The Users API.</value>
        /// <remarks>The user's API</remarks>
        UsersApi Users { get; }

        /// <summary>
        /// Gets the Docs API.
        /// </summary>
        /// <value>The Docs API.</value>
        /// <remarks>The docs API</remarks>
        DocsApi Docs { get; }

        /// <summary>
        /// Gets the Notifications API.
        /// </summary>
        /// <value>The Notification API.</value>
        /// <remarks>The notifications API</remarks>
        NotificationsApi Notifications { get;  }


        /// <summary>
        /// Gets the Reminders API.
        /// </summary>
        /// <value>The Reminder API.</value>
        /// <remarks>The Reminders API</remarks>
        RemindersApi Reminders { get; }

        /// <summary>
        /// Gets the ReminderCustomActions API.
        /// </summary>
        /// <value>The ReminderCustomActions API.</value>
        /// <remarks>The ReminderCustomActions API</remarks>
        ReminderCustomActionsApi ReminderCustomActions { get; }


        /// <summary>
        /// Gets the Settings API.
        /// </summary>
        /// <value>The Settings API.</value>
        /// <remarks>The Settings API</remarks>
        SettingsApi Settings { get; }


        /// <summary>
        /// Gets the TextTemplates API.
        /// </summary>
        /// <value>The TextTemplates API.</value>
        /// <remarks>The TextTemplates API</remarks>
        TextTemplatesApi TextTemplates { get; }
    }
}
