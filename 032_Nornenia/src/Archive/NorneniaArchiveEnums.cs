/*
 * Archive-level enumerations: annotation kinds, check-out state, actions run when content is
 * retrieved, content and document kinds, e-form kind and extension file kind.
 */
namespace Nornenia.Archive
{
    /// <summary>
    /// Values are explicit and not contiguous, so a new member needs its own number set by hand.
    /// </summary>
    public enum AnnoTypes
    {
        FLineItem = 101,
        LineItem = 102,
        HiliteItem = 103,
        NoteItem = 201,
        StickyNoteItem = 202,
        TextNoteItem = 203,
        TypedTextItem = 205,
        NoteInternItem = 207
    }

    public enum CheckOutStatus
    {
        NotSet,
        CheckedOut,
        CheckedIn,
        CheckedOutDiffMachine,
        CheckedOutByOther,
        /// <summary>
        /// Each alias has the same numeric value as its target, so a switch cannot have case labels
        /// for both, and ToString may return either name.
        /// </summary>
        CheckOut = CheckedOut, CheckedOutExplicitly = CheckedOut, CheckedOutByOtherUser = CheckedOutByOther, ColCheckedOutLocalWorkingCopy = CheckedOutDiffMachine // names 053 (BriveVan) uses
    }

    public enum ConRetrieveActions
    {
        ConRetrieve_NOOP,
        ConRetrieve_XSL,
        ConRetrieve_VerifySign,
        ConRetrieve_VBS
    }

    /// <summary>
    /// Every kind except Normal is negative, so a test of value &lt; 0 separates them from Normal,
    /// which is 0.
    /// </summary>
    public enum ContentType
    {
        Normal = 0,
        UserNote = -1,
        Metadata = -2,
        Hidden = -3,
        Content = Normal, Usr = UserNote // names 053 (BriveVan) uses
    }

    /// <summary>
    /// WorkflowReportHidden is -1, the negative of WorkflowReport at 1.
    /// </summary>
    public enum DocumentType
    {
        Normal = 0,
        WorkflowReport = 1,
        WorkflowReportHidden = -1,
        ClassificationImageHidden = -2,
        AlwaysHidden = -1000
    }

    public enum EFormType
    {
        None,
        Infopath,
        NorneniaEForm
    }

    /// <summary>
    /// Numbering starts at 1, so default(ExtensionType), which is 0, is not a named member.
    /// </summary>
    public enum ExtensionType
    {
        AnnotationFile = 1,
        Ocr,
        Pdf,
        Tiff,
        Thumbnail,
        Jpeg
    }
}
