/*
 * Represents an Oracle statement hint for a query block that carries a row count, serialized as
 * "RN", and appends that count to the inherited hint text. Two instances are equal when both the
 * block name and the row count match.
 */
using cyroRel.Utils;
using System;

namespace cyroRel.Common.Hints.Oracle
{
    public class First_Rows : OracleStatementHint, IEquatable<First_Rows>
    {
        public First_Rows(QueryBlockName queryBlockName, int rowsNumber) : base(queryBlockName)
        {
            this.RowsNumber = rowsNumber;
        }

        protected First_Rows(First_Rows other) : base(other)
        {
            this.RowsNumber = other.RowsNumber;
        }

        [Newtonsoft.Json.JsonProperty(propertyName: "RN")]
        public int RowsNumber { get; set; }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        /// <summary>
        /// For RowsNumber 10, yields the base text followed by "(10)".
        /// </summary>
        public override string Hint()
        {
            return $"{base.Hint()}({this.RowsNumber})";
        }

        #region IEquatable
        public override bool Equals(object obj) => Equals(obj as First_Rows);

        public bool Equals(First_Rows? other)
        {
            if (other == null) return false;

            return this.RowsNumber == other.RowsNumber && this.QueryBlockName == other.QueryBlockName;
        }

        /// <summary>
        /// XORs the block name's hash (ROL 0) with the row count's hash (ROL 1), so both fields
        /// feed the result.
        /// </summary>
        public override int GetHashCode()
        {
            return this.QueryBlockName.SafeGetHashCode().ROL(0) ^ this.RowsNumber.SafeGetHashCode().ROL(1);
        }

        #endregion

        public override HintBase Clone()
        {
            return new First_Rows(this);
        }
    }
}
