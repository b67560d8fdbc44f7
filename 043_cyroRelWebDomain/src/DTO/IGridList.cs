/*
 * A grid's columns, its rows keyed by int, and its page size.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IGridList
{
    IList<IGridColumn> Cols { get; set; }

    Dictionary<int, IGridRow> Rows { get; set; }

    int PageSize { get; set; }
}
