namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Default plain note or PDF highlight note.
/// </summary>
public enum ItemNoteType
{
    Default,

    PdfHighlight
}
