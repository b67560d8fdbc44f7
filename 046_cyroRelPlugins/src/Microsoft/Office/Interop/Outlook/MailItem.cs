using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of Outlook's MailItem: a dispatch interface, so calls go through
    /// IDispatch by DispId; members without a DispId bind by name.
    /// </summary>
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
}
