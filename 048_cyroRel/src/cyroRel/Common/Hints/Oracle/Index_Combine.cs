/*
 * Represents a multi-index Oracle table hint whose text and equality come from
 * OracleMultiIndexHint. It adds its own hash and copy.
 */
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common.Hints.Oracle
{
    public class Index_Combine : OracleMultiIndexHint
    {
        public Index_Combine(QueryTableType tableType, List<string> indexNames) : base(tableType, indexNames)
        {
        }

        protected Index_Combine(Index_Combine other) : base(other)
        {
        }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        #region IEquatable
        public override bool Equals(object obj) => Equals(obj as Index_Combine);

        public override int GetHashCode()
        {
            // XORs TableType's hash with the index-name array hash rotated by 1; a null list
            // contributes 0.
            return this.TableType.SafeGetHashCode().ROL(0) ^ (this.IndexNames?.ToArray().ArrayGetHashCode() ?? 0).ROL(1);
        }

        #endregion

        public override HintBase Clone()
        {
            return new Index_Combine(this);
        }
    }
}
