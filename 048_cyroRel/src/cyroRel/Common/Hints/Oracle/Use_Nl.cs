/*
 * Represents a multi-table Oracle hint that takes its text and ordered-table equality from
 * OracleMultiTablesHint.
 */
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common.Hints.Oracle
{
    public class Use_Nl : OracleMultiTablesHint
    {
        public Use_Nl(List<QueryTableType> tableTypes) : base(tableTypes) { }

        protected Use_Nl(Use_Nl other) : base(other) { }

        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        #region IEquatable
        public override bool Equals(object obj) => Equals(obj as Use_Nl);

        public override int GetHashCode()
        {
            // XOR with 0 leaves the array hash of the table types unchanged.
            return 0 ^ this.TableTypes.ToArray().ArrayGetHashCode().ROL(0);
        }
        #endregion

        public override HintBase Clone()
        {
            return new Use_Nl(this);
        }
    }
}
