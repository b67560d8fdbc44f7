/*
 * Represents a multi-index Oracle table hint that reuses OracleMultiIndexHint for its text,
 * validation and equality. It supplies its own hash and Clone.
 */
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common.Hints.Oracle
{
    public class Index_Ffs : OracleMultiIndexHint
    {
        public Index_Ffs(QueryTableType tableType, List<string> indexNames) : base(tableType, indexNames)
        {
        }

        protected Index_Ffs(Index_Ffs other) : base(other)
        {
        }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        #region IEquatable
        public override bool Equals(object obj) => Equals(obj as Index_Ffs);

        public override int GetHashCode()
        {
            // XORs TableType's hash with the index-name array hash rotated by 1; a null list
            // contributes 0.
            return this.TableType.SafeGetHashCode().ROL(0) ^ (this.IndexNames?.ToArray().ArrayGetHashCode() ?? 0).ROL(1);
        }
        #endregion

        public override HintBase Clone()
        {
            return new Index_Ffs(this);
        }
    }
}
