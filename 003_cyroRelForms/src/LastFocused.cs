/*
 * Records what last had focus: an element, one document, several documents, or nothing.
 */
namespace cyroRel.Forms
{
    public enum LastFocused
    {
        Element,
        OneDocument,
        MultipleDocuments,
        None,
    }
}
