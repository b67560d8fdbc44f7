/*
 * Carries serializable paging settings and an optional sort list. A negative page is rejected, but
 * a negative size is rejected only when the page is above zero, so page 0 with size -1 passes.
 */
using System.Runtime.Serialization;

namespace cyroRel.DORMELIA.CMIS.Query;

[DataContract]
public class SearchPaging
{
    public SearchPaging(int size, int page, List<SearchOrder> order)
    {
        if (page < 0)
            throw new ArgumentException($"The {nameof(page)} must be >= 0 (found: {page}).");
        if (page > 0 && size < 0)
            throw new ArgumentException($"The {nameof(size)} must be >= 0 (found: {size}).");

        Size = size;
        Page = page;
        Order = order;
    }

    [DataMember]
    public int Size { get; set; }

    [DataMember]
    public int Page { get; set; }

    [DataMember]
    public List<SearchOrder> Order { get; set; }

    public string GetOrderByClause()
    {
        // A null list gives an empty string. Otherwise the leading space lets the clause be
        // appended straight onto a query.
        if (Order == null)
            return string.Empty;

        return " ORDER BY "+ string.Join(",", Order.Select(o=>o.ToString()));
    }
}
