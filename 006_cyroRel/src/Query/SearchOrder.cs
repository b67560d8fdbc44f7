/*
 * Holds one serializable sort key. ToString gives "column ASC" or "column DESC" for ORDER BY
 * lists, and a null column is rejected when the object is built.
 */
using System.Runtime.Serialization;

namespace cyroRel.DORMELIA.CMIS.Query;

[DataContract]
public class SearchOrder
{
    public SearchOrder(string column, bool ascending)
    {
        Column = column ?? throw new ArgumentNullException(nameof(column));
        Ascending = ascending;
    }

    [DataMember]
    public string Column { get; set; }

    [DataMember]
    public bool Ascending { get; set; }

    public override string ToString()
    {
        return $"{Column} {(Ascending ? "ASC" : "DESC")}";
    }
}
