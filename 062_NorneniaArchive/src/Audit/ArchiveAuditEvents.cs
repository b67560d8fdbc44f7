using System;

namespace Nornenia.Archive.Audit
{
    /// <summary>
    /// The audit event kinds the engine writes (AuditLogEntry.Action = event name) and the config section names in
    /// &lt;auditing event="..."&gt;. DocumentEvent and ContentEvent are category bits: the engine tests (e &amp;
    /// DocumentEvent) == DocumentEvent to pick the log source, so every document event carries DocumentEvent and every
    /// content event carries ContentEvent.
    /// </summary>
    [Flags]
    public enum ArchiveAuditEvents
    {
        None = 0,
        DocumentEvent = 0x10000,
        ContentEvent = 0x20000,

        DocumentRead = DocumentEvent | 1,
        DocumentAdd = DocumentEvent | 2,
        DocumentDelete = DocumentEvent | 3,
        DocumentCheckin = DocumentEvent | 4,
        DocumentCheckout = DocumentEvent | 5,
        DocumentChange = DocumentEvent | 6,
        DocumentSendByEmail = DocumentEvent | 7,
        DocumentSaveLocal = DocumentEvent | 8,
        DocumentPrint = DocumentEvent | 9,
        DocumentInsertToItem = DocumentEvent | 10,
        DocumentRemoveFromItem = DocumentEvent | 11,
        DocumentRemoveFromTask = DocumentEvent | 12,
        DocumentPurge = DocumentEvent | 13,
        DocumentDeleteLogical = DocumentEvent | 14,
        DocumentRestoreLogical = DocumentEvent | 15,

        ContentAdd = ContentEvent | 1,
        ContentChange = ContentEvent | 2,
        ContentDelete = ContentEvent | 3,
    }
}
