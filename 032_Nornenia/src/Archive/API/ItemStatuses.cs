using System;

namespace Nornenia.Archive.API
{
    /// <summary>
    /// Bit flags. Each status is its own power of two, so several can be combined on one item.
    /// </summary>
    [Flags]
    public enum ItemStatuses
    {
        Nothing = 0x0,
        Reminder = 0x1,
        Share = 0x2,
        Relation = 0x4,
        PDF = 0x8,
        WFReport = 0x10,
        Note = 0x20,
        Link = 0x40,
        MailHasAttachment = 0x80,
        MailReplied = 0x100,
        MailForwarded = 0x200,
        Locked = 0x400,
        Template = 0x800,
        Subscribed = 0x1000, // for links and folders
        CloudSync = 0x2000,  // for documents
        // the following statuses are calculated incrementally and do not reflect the database state but the client state:
        AnyParentDeleted = 0x4000, // client calculates it by its links (or outer folders)!
        /// <summary>
        /// The complement of the client-calculated bits plus Locked and Link. ANDing a status with
        /// this mask strips them before commit.
        /// </summary>
        CalculatedMask = ~(AnyParentDeleted | Locked | Link) // used internally to filter out statuses for PIA commit
    }
}
