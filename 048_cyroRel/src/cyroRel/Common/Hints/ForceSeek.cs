/*
 * Table hint that holds only its query table type. It is compatible with any hint set and equal to
 * another ForceSeek with the same table type.
 */
using System;

namespace cyroRel.Common.Hints
{
    public class ForceSeek : MSSQLTableHint, IEquatable<ForceSeek>
    {
        /// <param name="tableType">Table type to perform seek</param>
        /// <exception cref="ArgumentException">Type argument are not set.</exception>
        public ForceSeek(QueryTableType tableType)
            : base(tableType) { }

        #region Copy constructors

        protected ForceSeek(ForceSeek other)
            : base(other) { }

        #endregion

        #region Methods

        public override bool CheckCompatibility(HintsCollection hints) => true;

        /// <summary>
        /// A non-ForceSeek object casts to null here, so it is unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ForceSeek);

        public bool Equals(ForceSeek other) => other != null
                                               && TableType == other.TableType
        ;

        public override int GetHashCode() => TableType.GetHashCode();

        /// <summary>
        /// Clone copies through the protected copy constructor, which skips the NotSet check on
        /// TableType.
        /// </summary>
        public override HintBase Clone() => new ForceSeek(this);

        #endregion
    }
}
