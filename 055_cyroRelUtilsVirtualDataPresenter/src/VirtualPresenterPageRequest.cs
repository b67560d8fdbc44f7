using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using cyroRel.Utils;

namespace cyroRel.Utils.VirtualDataPresenter
{
    /// <summary>
    /// The implementation of the transfer object to query the data presenter service
    /// </summary>
    [DataContract]
    public class VirtualPresenterPageRequest: IEquatable<VirtualPresenterPageRequest>
    {
        public VirtualPresenterPageRequest()
        {
        }

        /// <summary>
        ///  imeplement copy constructor due to a limitation in readonly attributes by some serializers
        /// </summary>
        public VirtualPresenterPageRequest(VirtualPresenterPageRequest template)
        {
            // A null template leaves Uri and the lists null and both ints at 0. Note that this is
            // not the PageSize -1 that the documentation calls the default.
            if (template != null)
            {
                Uri = template.Uri;
                RequestedIndex = template.RequestedIndex;
                PageSize = template.PageSize;
                // The three lists are shared with the template, not cloned, so changing an entry
                // through one request is visible through the other.
                DesiredProperties = template.DesiredProperties;
                Sort = template.Sort;
                Filter = template.Filter;
            }
        }

        /// <summary>
        /// The uri identifying the requested data.
        /// </summary>
        [DataMember]
        public string Uri { get; set; }

        /// <summary>
        /// Option to start at a specific row or record index in data.
        /// 
        /// This parameter can be used together with PageSize based on read requirements.
        /// </summary>
        [DataMember]
        public int RequestedIndex { get; set; }

        /// <summary>
        /// This parameter serves the following options:
        /// If PageSize is -1 then all records starting at RequestIndex are returned.  This is default.
        /// If PageSize is 0 then no records are returned.
        /// If PageSize is greater than 0 then at most the specified number of records of data is returned.
        /// </summary>
        [DataMember]
        public int PageSize { get; set; }

        /// <summary>
        /// Use this to flag this query for paging. Setting it to false requests all records (PageSize -1, RequestedIndex 0);
        /// setting it to true on a request that is not paged sets PageSize to 1.
        /// </summary>
        public bool Paging
        {
            get
            {
                // A request counts as paged unless it is exactly the "all records" shape. For
                // example, PageSize -1 with RequestedIndex 3 still reports true.
                return (PageSize != -1 || RequestedIndex != 0);
            }
            set
            {
                if (value)
                {
                    // Turning paging on keeps an existing PageSize and RequestedIndex. A PageSize
                    // of 1 is set only when leaving the all-records shape, so the getter then
                    // returns true.
                    if (!Paging)
                    {
                        PageSize = 1;
                    }
                }
                else
                {
                    // Both fields are reset, because the getter reports false only when PageSize
                    // is -1 and RequestedIndex is 0 together.
                    PageSize = -1;
                    RequestedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The collection of properties to return or null. <remarks>Don't use hashset to preserve the order.</remarks>
        /// </summary>
        [DataMember]
        public List<string> DesiredProperties { get; set; }

        /// <summary>
        /// The collection of ordered <see cref="VirtualPresenterSort"/> entities to order results with. <remarks>Don't use hashset to preserve the order of sorting.</remarks>
        /// </summary>
        [DataMember]
        public List<VirtualPresenterSort> Sort { get; set; }

        /// <summary>
        /// The collection of <see cref="VirtualPresenterFilter"/>  filters to filter upon. There is no implied order of filtering. They all are respected by a data presenter.
        /// </summary>
        [DataMember]
        public List<VirtualPresenterFilter> Filter { get; set; }


        public override string ToString()
        {
            return FormatExtensions.FormatToString(this, new { Uri, RequestedIndex, PageSize, DesiredProperties, Sort, Filter });
        }

        public bool Equals(VirtualPresenterPageRequest other)
        {
            if (other == null) {return false;}
            // Uri comparison is ordinal and case-sensitive. The lists compare element by element
            // in order, so the same sorts given in a different order make a different request.
            return string.Equals(Uri, other.Uri) && RequestedIndex == other.RequestedIndex && PageSize == other.PageSize && CommonHelper.OrderedEquals(DesiredProperties, other.DesiredProperties) && CommonHelper.OrderedEquals(Sort, other.Sort) && CommonHelper.OrderedEquals(Filter, other.Filter);
        }

        public override bool Equals(object other)
        {
            if (other == null){return false;}
            VirtualPresenterPageRequest otherConverted = other as VirtualPresenterPageRequest;
            return Equals(otherConverted);
        }

        public override int GetHashCode()
        {
            // The lists are hashed as objects, through CommonHelper.SafeHashCodeIfNotNull, and the
            // result is combined with XOR.
            return
                CommonHelper.SafeHashCodeIfNotNull((object)Uri) ^
                RequestedIndex.GetHashCode()^
                PageSize.GetHashCode()^
                CommonHelper.SafeHashCodeIfNotNull((object)DesiredProperties) ^
                CommonHelper.SafeHashCodeIfNotNull((object)Sort) ^
                CommonHelper.SafeHashCodeIfNotNull((object)Filter);
        }

        public static bool operator ==(VirtualPresenterPageRequest emp1, VirtualPresenterPageRequest emp2) 
        {
            //check if emp1 is null (object doesn't exist). if so then return default checking functions.
            if (ReferenceEquals(emp1, emp2)) {return true;}
            if (emp1 is null) {return false;}
            if (emp2 is null) {return false;}
            return emp1.Equals(emp2);
        }

        public static bool operator !=(VirtualPresenterPageRequest emp1, VirtualPresenterPageRequest emp2) 
        {
            //check if emp1 is null (object doesn't exist). if so then return default checking functions.
            if (ReferenceEquals(emp1, emp2)){ return false;}
            if (emp1 is null){ return true; }
            if (emp2 is null){ return true; }
            return !emp1.Equals(emp2);
        }
    }
}
