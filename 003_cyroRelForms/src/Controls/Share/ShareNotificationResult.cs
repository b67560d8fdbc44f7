/*
 * The user's choice for share notifications: send to all, send only to changed or added
 * principals, or send none.
 */
namespace cyroRel.Forms.Controls.Share;

public enum ShareNotificationResult
{
    NotSet,
    SendToAll,
    SendToChangedOrAdded,
    DoNotSend
}
