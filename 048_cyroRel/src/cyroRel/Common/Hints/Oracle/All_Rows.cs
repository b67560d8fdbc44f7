/*
 * Represents an argument-free Oracle statement hint tied to one query block, with its text coming
 * from the inherited Hint(). Equality and hashing use only the QueryBlockName.
 */
using cyroRel.Utils;
using System;

namespace cyroRel.Common.Hints.Oracle
{
    public class All_Rows : OracleStatementHint, IEquatable<All_Rows>
    {
        public All_Rows(QueryBlockName queryBlockName) : base(queryBlockName) { }

        /// <summary>
        /// Used by Clone; copies QueryBlockName without the NotSet check done by the public
        /// constructor.
        /// </summary>
        protected All_Rows(All_Rows other) : base(other) { }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        #region IEquatable
        public override bool Equals(object? obj) => Equals(obj as All_Rows);

        public bool Equals(All_Rows? other)
        {
            if (other == null) return false;
            return this.QueryBlockName == other.QueryBlockName;
        }

        public override int GetHashCode()
        {
            return this.QueryBlockName.SafeGetHashCode().ROL(0);
        }

        #endregion

        public override HintBase Clone()
        {
            return new All_Rows(this);
        }
    }
}
