/*
 * Common contract for PDF shapes, identified by a read-only shape type.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IPdfShape
{
    PdfShapeType Type { get; }
}
