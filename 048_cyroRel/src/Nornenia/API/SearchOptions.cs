/*
 * Paging and sorting settings for a search: a page number, a page size and an ordered list of sort
 * columns. Page, PageSize and SortedColumns travel in both the data contract and protobuf.
 * OffsetRowNum is excluded from those and from XML serialization. CreateSimpleSearchOptions builds
 * the common one-column case, and IsSortDefined and IsPaging derive flags from the fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using ProtoBuf;

namespace Nornenia.API
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [ProtoContract]
    public class SearchOptions
    {
        [DataMember]
        [ProtoMember(1)]
        public int Page;

        /// <summary>
        /// Not carried in any of the serialized forms, so it keeps its value only within the
        /// process that set it.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public int? OffsetRowNum;
        [DataMember]
        [ProtoMember(2)]
        public int PageSize;

        [DataMember]
        [ProtoMember(3)]
        public List<SortOptions> SortedColumns;


        public SearchOptions()
        {
            SortedColumns = new List<SortOptions>();
        }

        public static SearchOptions CreateSimpleSearchOptions(int page, string orderBy, string sortDirection)
        {
            // Without an orderBy, SortedColumns stays the empty list from the constructor and
            // PageSize stays 0.
            if (string.IsNullOrEmpty(orderBy))
            {
                return new SearchOptions()
                {
                    Page = page,
                };
            }
            else
                return new SearchOptions()
                {
                    Page = page,
                    SortedColumns = new List<SortOptions>()
                               { 
                                   new SortOptions()
                                   {
                                       ColumnName = orderBy, 
                                       SortDirection = sortDirection != null && sortDirection.ToLower() =="desc" ? ListSortDirection.Descending : ListSortDirection.Ascending
                                   }
                               }
                };
        }

        public bool IsSortDefined
        {
            get
            {
                // Looks only at the first entry: a list whose first column name is null or empty
                // counts as unsorted, even if later entries have names.
                return (this.SortedColumns != null && this.SortedColumns.Count > 0 && !string.IsNullOrEmpty(this.SortedColumns[0]?.ColumnName));
            }
        }

        [IgnoreDataMember]
        public bool IsPaging
        {
            // A Page of 0 or below means no paging; PageSize is not consulted.
            get { return Page > 0; }
        }

        public override string ToString()
        {
            var opts = new StringBuilder();
            opts.Append("Page:").Append(this.Page);
            opts.Append(", PageSize:").Append(this.PageSize);
            // Example output: Page:2, PageSize:20, SortedColumns:[Sort ColumnName:Name,
            // SQLSortDirection: DESC ]; null entries print as <null>.
            opts.Append(", SortedColumns:[").Append(this.SortedColumns != null ? String.Join(",", SortedColumns.Select(s => (s != null ? s.ToString() : "<null>"))) : "<null>").Append(']');
           return opts.ToString();
        }
    }

}
