/*
 * Classifies feed entries by the kind of item and by what happened to it.
 */
namespace cyroRel.Forms.Controls.Admin.AdminTemplatesTab;

public enum FeedCategory
{
    Documents,
    Folders,
    Shares,
    Reminders
}

public enum FeedEvent
{
    New,
    Modified,
    Expired
}
