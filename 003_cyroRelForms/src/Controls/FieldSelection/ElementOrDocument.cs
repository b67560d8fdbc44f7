/*
 * Chooses whether field selection works on element fields or on document fields.
 */
namespace cyroRel.Forms.Controls.FieldSelection;

public enum ElementOrDocument
{
    Element,
    Document
}
