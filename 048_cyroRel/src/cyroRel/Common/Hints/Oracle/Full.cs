/*
 * Represents an Oracle table hint whose text is the inherited hint followed by the table alias in
 * parentheses. Equality and hashing use only TableType, so two instances with different aliases
 * compare equal.
 */
using cyroRel.Utils;
using System;

namespace cyroRel.Common.Hints.Oracle
{
    public class Full : OracleTableHint, IEquatable<Full>
    {
        public Full(QueryTableType tableType) : base(tableType)
        {
        }

        protected Full(Full other) : base(other)
        {
        }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        /// <summary>
        /// The alias must have been given through SetTableAlias first; otherwise this throws
        /// ArgumentNullException.
        /// </summary>
        public override string Hint()
        {
            return base.Hint() + "(" + (TableAlias ?? throw new ArgumentNullException(nameof(TableAlias))) + ")";
        }

        #region IEquatable
        public override bool Equals(object obj) => Equals(obj as Full);

        public override int GetHashCode()
        {
            return this.TableType.SafeGetHashCode().ROL(0);
        }

        public bool Equals(Full? other)
        {
            if (other == null) return false;
            return TableType == other.TableType;
        }
        #endregion

        public override HintBase Clone()
        {
            return new Full(this);
        }
    }
}
