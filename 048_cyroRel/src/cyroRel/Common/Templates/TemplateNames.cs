namespace cyroRel.Common.Templates;

/// <summary>
/// Help class to access all predefined template names.
/// </summary>
public static class TemplateNames
{
    /// <summary>
    /// Marker for restricted User Templates. All names starting with this prefix are restricted.
    /// </summary>
    public const string UserTemplateRestrictedPrefix = @"hs.";

    #region Mail Header/Footer

    /// <summary>
    /// For use with wrappers. Global template for any email header.
    /// This template marks the header start.
    /// </summary>
    public const string GlobalMailHeader = @"hs.cyrorel.mail.header";
    /// <summary>
    /// For use with wrappers. Global template for any email footer.
    /// This template marks the footer start.
    /// </summary>
    public const string GlobalMailFooter = @"hs.cyrorel.mail.footer";
    /// <summary>
    /// For use with wrappers: This is automatically appended to the email header.
    /// </summary>
    public const string GlobalMailHeaderPostfix = @"</mj-wrapper></mj-body></mjml>";
    /// <summary>
    /// For use with wrappers: This is automatically (or implicitly) prefixed to the email footer.
    /// </summary>
    public const string GlobalMailFooterPrefix = @"<mjml><mj-body><mj-wrapper>";
    /// <summary>
    /// For use with wrappers: Marker to detect email templates, where a header or footer is to be inserted.
    /// </summary>
    public const string MjmlMarker = @"<mjml>";

    #endregion

    #region Calendar + Reminder Email

    /// <summary>
    /// For use with wrappers: Subject of the email for reminders. This mail prints out the subject/value (or body).
    /// </summary>
    public const string CalendarReminder = @"hs.cyrorel.calendar.reminder";
    /// <summary>
    /// For use with wrappers: Email template for the WP calendar CalendarForm.html.
    /// </summary>
    public const string CalendarSearchform = @"hs.cyrorel.calendar.searchform";

    /// <summary>
    /// Email template for group reminder notifications.
    /// Cultured name: hs.cyrorel.reminder.group.document.email.[lang]
    /// </summary>
    public const string ReminderGroupDocumentEmail = @"hs.cyrorel.reminder.group.document.email";
    /// <summary>
    /// Email template for group reminder notifications.
    /// Cultured name: hs.cyrorel.reminder.group.folder.email.[lang]
    /// </summary>
    public const string ReminderGroupFolderEmail = @"hs.cyrorel.reminder.group.folder.email";
    /// <summary>
    /// Email template for document reminder notifications (single receipient).
    /// 
    /// Note: This template is used to create the entries in the Reminder RSS Feed, see constants
    ///       ReminderSingleDocumentTask and ReminderSingleDocumentCalendar.
    ///       
    /// Cultured name: hs.cyrorel.reminder.single.document.email.[lang]
    /// </summary>
    public const string ReminderSingleDocumentEmail = @"hs.cyrorel.reminder.single.document.email";
    /// <summary>
    /// Email template for folder reminder notifications (single receipient). 
    /// 
    /// Note: This template is used to create the entries in the Reminder RSS Feed, see constants
    ///       ReminderSingleFolderTask and ReminderSingleFolderCalendar.
    ///       
    /// Cultured name: hs.cyrorel.reminder.single.folder.email.[lang]
    /// </summary>
    public const string ReminderSingleFolderEmail = @"hs.cyrorel.reminder.single.folder.email";

    /// <summary>
    /// Email template for document reminder notifications as task (single receipient).
    /// Cultured name: hs.cyrorel.reminder.single.document.task.[lang]
    /// </summary>
    public const string ReminderSingleDocumentTask = @"hs.cyrorel.reminder.single.document.task";
    /// <summary>
    /// Email template for folder reminder notifications as task (single receipient). 
    /// Cultured name: hs.cyrorel.reminder.single.folder.task.[lang]
    /// </summary>
    public const string ReminderSingleFolderTask = @"hs.cyrorel.reminder.single.folder.task";
    /// <summary>
    /// Email template for document reminder notifications (single receipient, with calendar info).
    /// Cultured name: hs.cyrorel.reminder.single.document.calendar.[lang]
    /// </summary>
    public const string ReminderSingleDocumentCalendar = @"hs.cyrorel.reminder.single.document.calendar";
    /// <summary>
    /// Email template for folder reminder notifications (single receipient, with calendar info).
    /// Cultured name: hs.cyrorel.reminder.single.folder.calendar.[lang]
    /// </summary>
    public const string ReminderSingleFolderCalendar = @"hs.cyrorel.reminder.single.folder.calendar";

    #endregion

    #region RSS Feeds

    /// <summary>
    /// Note: Use the constants below for direct usage!
    /// </summary>
    public const string NewsfeedBase = @"hs.cyrorel.rssfeed.base";

    /// <summary>
    /// Every name in this class begins with UserTemplateRestrictedPrefix "hs.", so all of them
    /// count as restricted. These are const fields, so their values are compiled into calling
    /// assemblies, and changing one means rebuilding every consumer. GlobalMailFooterPrefix opens
    /// "&lt;mjml&gt;&lt;mj-body&gt;&lt;mj-wrapper&gt;". GlobalMailHeaderPostfix closes the same
    /// three tags in reverse order. A header plus the postfix, or the prefix plus a footer,
    /// therefore forms one balanced MJML document. MjmlMarker equals the start of
    /// GlobalMailFooterPrefix, so a footer that already has its prefix also matches the marker.
    /// Cultured names add a dot and a language code. For example, ShareSingleFolder becomes
    /// "hs.cyrorel.share.single.folder.en". The feed names below extend the root of NewsfeedBase,
    /// "hs.cyrorel.rssfeed", with "document" or "folder" and then the event.
    /// </summary>
    public const string NewsfeedDocumentModified = @"hs.cyrorel.rssfeed.document.modified";
    public const string NewsfeedDocumentNew = @"hs.cyrorel.rssfeed.document.new";
    /// <summary>
    /// The reminder pair, expired and new, appears for both documents and folders.
    /// </summary>
    public const string NewsfeedDocumentReminderExpired = @"hs.cyrorel.rssfeed.document.reminder.expired";
    public const string NewsfeedDocumentReminderNew = @"hs.cyrorel.rssfeed.document.reminder.new";
    public const string NewsfeedDocumentShareExpired = @"hs.cyrorel.rssfeed.document.share.expired";
    /// <summary>
    /// Shares come in three events: expired, new with an expiration, and new forever. A share
    /// without an end date takes the "forever" name.
    /// </summary>
    public const string NewsfeedDocumentShareNewExpiration = @"hs.cyrorel.rssfeed.document.share.new.expiration";
    public const string NewsfeedDocumentShareNewForever = @"hs.cyrorel.rssfeed.document.share.new.forever";
    /// <summary>
    /// The folder names mirror the document names one for one. Keep both groups in step when adding
    /// an event.
    /// </summary>
    public const string NewsfeedFolderModified = @"hs.cyrorel.rssfeed.folder.modified";
    public const string NewsfeedFolderNew = @"hs.cyrorel.rssfeed.folder.new";
    public const string NewsfeedFolderReminderExpired = @"hs.cyrorel.rssfeed.folder.reminder.expired";
    public const string NewsfeedFolderReminderNew = @"hs.cyrorel.rssfeed.folder.reminder.new";
    public const string NewsfeedFolderShareExpired = @"hs.cyrorel.rssfeed.folder.share.expired";
    public const string NewsfeedFolderShareNewExpiration = @"hs.cyrorel.rssfeed.folder.share.new.expiration";
    public const string NewsfeedFolderShareNewForever = @"hs.cyrorel.rssfeed.folder.share.new.forever";

    #endregion

    #region Share Email

    /// <summary>
    /// Email template for shared documents (group notification)
    /// Cultured name: hs.cyrorel.share.group.document.[lang]
    /// </summary>
    public const string ShareGroupDocument = @"hs.cyrorel.share.group.document";
    /// <summary>
    /// Email template for shared folder (group notification)
    /// Cultured name: hs.cyrorel.share.group.folder.[lang]
    /// </summary>
    public const string ShareGroupFolder = @"hs.cyrorel.share.group.folder";
    /// <summary>
    /// Email template for shared document (single notification)
    /// Cultured name: hs.cyrorel.share.single.document.[lang]
    /// </summary>
    public const string ShareSingleDocument = @"hs.cyrorel.share.single.document";
    /// <summary>
    /// Email template for shared folder (single notification)
    /// Cultured name: hs.cyrorel.share.single.folder.[lang]
    /// </summary>
    public const string ShareSingleFolder = @"hs.cyrorel.share.single.folder";

    #endregion

    #region CommandAction Email templates

    /// <summary>
    /// Email template for all CommandActions, attach documents as attachments.
    /// </summary>
    public const string CommandActionSendAsEmail = @"hs.cyrorel.commandaction.sendasemail";
    /// <summary>
    /// Email template for all CommandActions, attach documents as links.
    /// </summary>
    public const string CommandActionSendAsEmailLinks = @"hs.cyrorel.commandaction.sendasemaillinks";

    #endregion

    #region Plugins Email templates

    /// <summary>
    /// Email template for StepActionSendEmail for Document Revisioning Plugin.
    /// </summary>
    public const string DocRevisioningEmailStep = @"hs.cyrorel.plugins.docrevisioning.emailstepaction";
    /// <summary>
    /// Email template for StepActionCreateReminder for Document Revisioning Plugin.
    /// </summary>
    public const string DocRevisioningReminderStep = @"hs.cyrorel.plugins.docrevisioning.reminderstepaction";

    #endregion

    #region Identity

    /// <summary>
    /// Identity/Password lost email. Will be localized.
    /// </summary>
    public const string IdentityForgotPassword = @"hs.cyrorel.identity.forgotpassword";
    /// <summary>
    /// Identity/Signup email. Will be localized.
    /// </summary>
    public const string IdentityRegistration = @"hs.cyrorel.identity.registration";

    #endregion
}
