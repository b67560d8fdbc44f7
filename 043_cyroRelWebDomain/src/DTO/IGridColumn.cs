/*
 * Describes one grid column: its type, key, caption, width and whether it sorts.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IGridColumn
{
    string Type { get; set; }

    string Name { get; set; }

    string Caption { get; set; }

    int Width { get; set; }

    bool CanSort { get; set; }
}
