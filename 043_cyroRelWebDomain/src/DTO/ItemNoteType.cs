namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Default plain note or PDF highlight note.
/// </summary>
public enum ItemNoteType
{
    Default,

    PdfHighlight,

    // The note types of the back end that 065 (ItemNoteExtensions) reads from UserNote.type
    // (the back end's names): a plain note and a PDF comment.
    IMPLICIT,

    PDFCOMMENT
}
