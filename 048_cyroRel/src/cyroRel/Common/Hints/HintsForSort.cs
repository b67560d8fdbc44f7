/*
 * Hint container for sort queries, keyed by a sorted column name and a sort direction. The
 * settings factory uses that key to choose which container applies to a query. The key is
 * serialised under short JSON names, and equality covers the key, Enabled and the ordered hints.
 */
using System.ComponentModel;
using System.Linq;
using cyroRel.Utils;
using Newtonsoft.Json;

namespace cyroRel.Common.Hints
{
    public class HintsForSort : HintsBase
    {
        public HintsForSort()
            : base()
        {
            SortedColumn = null;
            SortDirection = ListSortDirection.Ascending;
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor rather than this one;
        /// both leave the direction Ascending.
        /// </summary>
        public HintsForSort(string sortedColumn = null)
            : base()
        {
            SortedColumn = sortedColumn;
            SortDirection = ListSortDirection.Ascending;
        }

        public HintsForSort(ListSortDirection sortDirection, string sortedColumn = null)
            : base()
        {
            SortedColumn = sortedColumn;
            SortDirection = sortDirection;
        }

        #region Copy constructor

        protected HintsForSort(HintsForSort other)
            : base(other)
        {
            SortedColumn = other.SortedColumn;
            SortDirection = other.SortDirection;
        }

        #endregion Copy constructor

        [JsonProperty("SC")]
        public string SortedColumn { get; set; }

        /// <summary>
        /// Under the factory's DefaultValueHandling.Ignore, Ascending is left out of the JSON, and
        /// the constructors supply it again when reading.
        /// </summary>
        [JsonProperty("SD")]
        [DefaultValue(ListSortDirection.Ascending)]
        public ListSortDirection SortDirection { get; set; }

        public override bool Equals(object obj) => Equals(obj as HintsForSort);

        public override int GetHashCode()
        {
            int hash = 0;
            unchecked
            {
                hash = hash
                       ^ SortedColumn.SafeGetHashCode().ROL(0)
                       ^ SortDirection.SafeGetHashCode().ROL(0)
                       ^ Enabled.SafeGetHashCode().ROL(1)
                       ^ Hints.ToArray().ArrayGetHashCode().ROL(2)
                ;
            }
            return hash;
        }

        /// <summary>
        /// SortedColumn is compared case-sensitively here, while the factory's lookups match it
        /// ignoring case, so two containers it treats as one slot can still be unequal.
        /// </summary>
        public bool Equals(HintsForSort other) => other != null 
                                                  && Enabled == other.Enabled
                                                  && SortedColumn == other.SortedColumn
                                                  && SortDirection == other.SortDirection
                                                   && Hints.SequenceEqual(other.Hints)
        ;

        public override HintsBase Clone() => new HintsForSort(this);
    }
}
