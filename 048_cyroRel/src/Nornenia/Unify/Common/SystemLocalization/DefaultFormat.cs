/*
 * Integer identifiers for general list fields, obsolete feed templates and mail fields. All values
 * are negative and sit in disjoint ranges, so an int value belongs to at most one member across
 * the three enums.
 */
namespace Nornenia.Unify.Common.SystemLocalization
{
    // die Felder der Listen etc.
    // hier nur die "allgemeinen" Felder
    // benutzerdefinierte/fachliche Felder sind in den entsprechenden Enums
    // (MasterFieldNumber, MasterFieldText, MasterFieldDate, MasterFileDetails)
    public enum DefaultElementformat
    {
        NotSet = -100,      // Title ist not set, leer

        /// <summary>
        /// Built-in element properties run downward in steps of one from -101 to -115, leaving -100
        /// for NotSet.
        /// </summary>
        WebDavName = -101,
        ImportName = -102,
        CreatorName = -103,
        CreationDate = -104,
        ModifiedName = -105,
        ModifiedDate = -106,
        Description = -107,
        FileSize = -108,
        Extension = -109,
        Image = -110,
        Revision = -111,
        RevisionStatus = -112,
        Version = -113,
        CheckoutName = -114,
        CheckoutMaschine = -115,

        /// <summary>
        /// Custom text slots: the value is -1000 minus the slot number, so Text7 is -1007; there
        /// are fifteen slots.
        /// </summary>
        Text1 = -1001,
        Text2 = -1002,
        Text3 = -1003,
        Text4 = -1004,
        Text5 = -1005,
        Text6 = -1006,
        Text7 = -1007,
        Text8 = -1008,
        Text9 = -1009,
        Text10 = -1010,
        Text11 = -1011,
        Text12 = -1012,
        Text13 = -1013,
        Text14 = -1014,
        Text15 = -1015,

        /// <summary>
        /// Number slots follow the same pattern from -2000, so Number12 is -2012.
        /// </summary>
        Number1 = -2001,
        Number2 = -2002,
        Number3 = -2003,
        Number4 = -2004,
        Number5 = -2005,
        Number6 = -2006,
        Number7 = -2007,
        Number8 = -2008,
        Number9 = -2009,
        Number10 = -2010,
        Number11 = -2011,
        Number12 = -2012,
        Number13 = -2013,
        Number14 = -2014,
        Number15 = -2015,

        /// <summary>
        /// Date slots start at -3000 and stop at ten, so Date10 is -3010.
        /// </summary>
        Date1 = -3001,
        Date2 = -3002,
        Date3 = -3003,
        Date4 = -3004,
        Date5 = -3005,
        Date6 = -3006,
        Date7 = -3007,
        Date8 = -3008,
        Date9 = -3009,
        Date10 = -3010,
    };

    /// <summary>
    /// Each object and event group has a base ten apart, with the title at the base and the content
    /// one below. Modified or expired variants start five below the base, e.g.
    /// DocumentModifiedTitle is -5015. Share groups have two content values, for shares with and
    /// without expiration.
    /// </summary>
    [System.Obsolete("Replaced by cyroRel.Templates 'hs.cyrorel.rssfeed.*")]
    public enum DefaultFeedTemplates
    {
        FeedTitle = -5000,
        FeedDescription = -5001,

        DocumentNewTitle = -5010,
        DocumentNewContent = -5011,
        DocumentModifiedTitle = -5015,
        DocumentModifiedContent = -5016,

        FolderNewTitle = -5020,
        FolderNewContent = -5021,
        FolderModifiedTitle = -5025,
        FolderModifiedContent = -5026,

        ReminderDocumentNewTitle = -5030,
        ReminderDocumentNewContent = -5031,
        ReminderDocumentExpiredTitle = -5035,
        ReminderDocumentExpiredContent = -5036,

        ReminderFolderNewTitle = -5040,
        ReminderFolderNewContent = -5041,
        ReminderFolderExpiredTitle = -5045,
        ReminderFolderExpiredContent = -5046,

        ShareDocumentNewTitle = -5050,
        ShareDocumentNewWithExpirationContent = -5051,
        ShareDocumentNewWithoutExpirationContent = -5052,
        ShareDocumentExpiredTitle = -5055,
        ShareDocumentExpiredContent = -5056,

        ShareFolderNewTitle = -5060,
        ShareFolderNewWithExpirationContent = -5061,
        ShareFolderNewWithoutExpirationContent = -5062,
        ShareFolderExpiredTitle = -5065,
        ShareFolderExpiredContent = -5066,
    };

    /// <summary>
    /// Mail fields count down from -4000. ModifiedDate, Version and FileSize share names with
    /// DefaultElementformat but not values, e.g. ModifiedDate is -106 there and -4003 here.
    /// </summary>
    public enum MailFields
    {
        From = -4000,
        Subject = -4001,
        ReceivedDate = -4002,
        ModifiedDate = -4003,
        To = -4004,
        CC = -4005,
        BCC = -4006,
        AttachmentCount = -4007,
        Version = -4008,
        FileSize = -4009,
    };
}
