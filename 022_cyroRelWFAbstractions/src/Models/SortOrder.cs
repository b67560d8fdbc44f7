/*
 * Ascending or descending sort order; Asc is the default value.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public enum SortOrder
    {
        Asc,
        Desc
    }
}
