/*
 * Kinds of PDF shape; Rectangle is the only member besides the zero value Unknown.
 */
namespace cyroRel.Web.Domain.DTO;

public enum PdfShapeType
{
    Unknown,
    Rectangle
}
