/*
 * Tells whether a window shows an element or a document.
 */
namespace cyroRel.Forms.ViewModel;

public enum WindowType
{
    Element,
    Document
}
