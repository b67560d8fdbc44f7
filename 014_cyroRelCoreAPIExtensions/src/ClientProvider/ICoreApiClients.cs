/*
 * Exposes one read-only property per core API resource client, so callers can depend on this
 * interface and not on how the clients are built or cached.
 */
using cyroRel.Core.API.Api;


namespace cyroRel.Core.API.Extensions.ClientProvider
{
    public interface ICoreApiClients
    {
        CalendarsApi Calendar { get; }
        
        CustomApi Custom { get; }

        GroupsApi Groups { get; }

        UsersApi Users { get; }

        DocsApi Docs { get; }

        FoldersApi Folders { get; }

        FormatsApi Formats { get; }

        SettingsApi Settings { get; }

        JobsApi Jobs { get; }

        LinksApi Links { get; }

        NotesApi Notes { get; }

        RemindersApi Reminders { get; }

        RightsApi Rights { get; }

        SearchApi Search { get; }

        TemplatesApi Templates { get; }

        SharesApi Shares { get; }
    }
}
