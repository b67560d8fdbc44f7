/*
 * One sort column and its direction, with a parser from text to ListSortDirection and an
 * SQL-keyword view of the direction that ToString also uses.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.API
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [ProtoContract]
    public class SortOptions
    {
        [DataMember]
        [ProtoMember(1)]
        public string ColumnName;
        [DataMember]
        [ProtoMember(2)]
        public ListSortDirection SortDirection;

        public SortOptions() { }

        public SortOptions(string columnName, ListSortDirection sortDirection)
        {
            ColumnName = columnName;
            SortDirection = sortDirection;
        }

        public static ListSortDirection ConvertToListSortDirection(string sortDirection)
        {
            // Case-insensitive: null, empty or "asc" give Ascending, "desc" gives Descending, and
            // anything else throws ArgumentException naming the bad value.
            if (string.IsNullOrEmpty(sortDirection) || sortDirection.ToUpper() == "ASC")
                return ListSortDirection.Ascending;
            else if (sortDirection.ToUpper() == "DESC")
                return ListSortDirection.Descending;
            else
                throw new ArgumentException("SortOptions: Not a valid SortDirection:" + sortDirection);
        }

        public string SQLSortDirection
        {
            // Padded with a space on both sides so it can be appended straight after a column
            // name; any value other than Descending maps to ASC.
            get { return SortDirection == ListSortDirection.Descending ? " DESC " : " ASC "; }
        }

        public override string ToString()
        {
            var opts = new StringBuilder();
            opts.Append("Sort ColumnName:").Append(this.ColumnName).Append(", SQLSortDirection:").Append(this.SQLSortDirection);
            return opts.ToString();
        }
    }
}
