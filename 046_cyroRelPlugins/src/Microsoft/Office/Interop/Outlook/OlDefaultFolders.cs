/*
 * Names the folder numbers that NameSpace.GetDefaultFolder accepts, so callers can ask Outlook for
 * a standard folder by name.
 */
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>Outlook's default folders (GetDefaultFolder), with the type library's values.</summary>
    public enum OlDefaultFolders
    {
        /// <summary>
        /// The numbers must equal Outlook's own, because the call passes them on as plain integers;
        /// gaps between them are left unnamed.
        /// </summary>
        olFolderDeletedItems = 3,
        olFolderOutbox = 4,
        olFolderSentMail = 5,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderJournal = 11,
        olFolderNotes = 12,
        olFolderTasks = 13,
        olFolderDrafts = 16,
        olPublicFoldersAllPublicFolders = 18,
        olFolderConflicts = 19,
        olFolderSyncIssues = 20,
        olFolderLocalFailures = 21,
        olFolderServerFailures = 22,
        olFolderJunk = 23,
        // Outlook's own values; named by 066 FileParserBridgeWpf
        olFolderManagedEmail = 29,
        olFolderSuggestedContacts = 30,
    }
}
