// NoPIA (type-equivalent, [TypeIdentifier]) declarations of the Outlook object model types that the embedded
// interop types name (no Outlook interop assembly is served). They are dispatch interfaces (InterfaceIsIDispatch):
// calls go through IDispatch by DispId, so no vtable gaps are needed. Guids/DispIds are those of the Outlook type
// library (msoutl.olb) as far as known; members whose DispId could not be checked carry no DispId, so the runtime
// binds them by name through IDispatch.GetIDsOfNames.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier]
    [ComImport]
    [Guid("00063034-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface MailItem
    {
        [DispId(61441)] object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(61451)] NameSpace Session { get; }
        [DispId(55)] string Subject { get; set; }
        [DispId(37120)] string Body { get; set; }
        [DispId(62468)] string HTMLBody { get; set; }
        [DispId(3588)] string To { get; set; }
        [DispId(3587)] string CC { get; set; }
        [DispId(3586)] string BCC { get; set; }
        [DispId(3098)] string SenderName { get; }
        [DispId(3103)] string SenderEmailAddress { get; }
        [DispId(3102)] string SenderEmailType { get; }
        AddressEntry Sender { get; set; }
        [DispId(3590)] DateTime ReceivedTime { get; }
        [DispId(113)] string ConversationIndex { get; }
        [DispId(63508)] Recipients Recipients { get; }
        [DispId(63509)] Attachments Attachments { get; }
        [DispId(63510)] UserProperties UserProperties { get; }
        [DispId(61502)] Inspector GetInspector { get; }
        [DispId(61470)] string EntryID { get; }
        // 003 ArchiveProcessor / AssignmentWindow (no DispId checked: bound by name)
        void Delete();
        void Display([In][Optional] object Modal);
    }

    [TypeIdentifier]
    [ComImport]
    [Guid("00063005-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Inspector
    {
        [DispId(61451)] NameSpace Session { get; }
    }

    [TypeIdentifier]
    [ComImport]
    [Guid("00063002-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface NameSpace
    {
        [DispId(8449)] Recipient CurrentUser { get; }
        [DispId(8459)] MAPIFolder GetDefaultFolder([In] OlDefaultFolders FolderType);
    }

    public enum OlDefaultFolders
    {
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

    [TypeIdentifier]
    [ComImport]
    [Guid("0006303B-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Recipients : IEnumerable
    {
        [DispId(80)] int Count { get; }
        [DispId(81)] Recipient Item([In] object Index);
        [DispId(111)] Recipient Add([In] string Name);
        [DispId(-4)] new IEnumerator GetEnumerator();
    }

    [TypeIdentifier]
    [ComImport]
    [Guid("00063007-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Attachment
    {
        [DispId(12289)] string DisplayName { get; set; }
        [DispId(14084)] string FileName { get; }
        [DispId(104)] void SaveAsFile([In] string Path);
    }

    /// <summary>Guid unverified; members without DispId bind by name (IDispatch.GetIDsOfNames).</summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("0006302D-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface PropertyAccessor
    {
        object GetProperty([In] string SchemaName);
    }

    /// <summary>Guid unverified; members without DispId bind by name (IDispatch.GetIDsOfNames).</summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("000630D8-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ExchangeUser
    {
        [DispId(12289)] string Name { get; }
        string PrimarySmtpAddress { get; }
    }

    /// <summary>Guid unverified; members without DispId bind by name (IDispatch.GetIDsOfNames).</summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("000630D9-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ExchangeDistributionList
    {
        [DispId(12289)] string Name { get; }
        string PrimarySmtpAddress { get; }
        AddressEntries Members { get; }
    }

    [TypeIdentifier]
    [ComImport]
    [Guid("0006304A-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface AddressEntries : IEnumerable
    {
        [DispId(80)] int Count { get; }
        [DispId(-4)] new IEnumerator GetEnumerator();
    }
}
