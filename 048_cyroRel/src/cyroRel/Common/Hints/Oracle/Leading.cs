/*
 * Represents a multi-table Oracle hint whose text, table list and order-sensitive equality come
 * from OracleMultiTablesHint.
 */
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common.Hints.Oracle
{
    public class Leading : OracleMultiTablesHint
    {
        public Leading(List<QueryTableType> tableTypes) : base(tableTypes)
        {
        }

        protected Leading(Leading other) : base(other)
        {
        }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        #region IEquatable
        public override bool Equals(object obj) => Equals(obj as Leading);

        public override int GetHashCode()
        {
            // XOR with 0 leaves the array hash of the table types unchanged.
            return 0 ^ this.TableTypes.ToArray().ArrayGetHashCode().ROL(0);
        }
        #endregion

        public override HintBase Clone()
        {
            return new Leading(this);
        }
    }
}
