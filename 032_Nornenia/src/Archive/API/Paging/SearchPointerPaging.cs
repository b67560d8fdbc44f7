/*
 * Paging request for searches that continue from a pointer. It carries the page size, a continue
 * id, a sort order and search parameters, and each of the four properties is a DataContract member
 * so the request can be serialized. INorneniaArchive.VersionListSearch takes this type and returns
 * an IPointerPagedResult, which carries a ContinueId of its own.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nornenia.Archive.API.Paging
{
    [DataContract]
    public class SearchPointerPaging
    {
        private int _size;

        private string _continueId;

        private List<SearchOrder> _order;

        private List<SearchParam> _searchParams;

        [DataMember]
        public int Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        [DataMember]
        public string ContinueId
        {
            get
            {
                return _continueId;
            }
            set
            {
                _continueId = value;
            }
        }

        [DataMember]
        public List<SearchOrder> Order
        {
            get
            {
                return _order;
            }
            set
            {
                _order = value;
            }
        }

        [DataMember]
        public List<SearchParam> SearchParams
        {
            get
            {
                return _searchParams;
            }
            set
            {
                _searchParams = value;
            }
        }

        /// <summary>
        /// Only Size, ContinueId and Order are set here; SearchParams stays null until a caller
        /// assigns it, so code that reads it must handle null.
        /// </summary>
        public SearchPointerPaging(int size, string continueId, List<SearchOrder> order)
        {
            Size = size;
            ContinueId = continueId;
            Order = order;
        }
    }
}
