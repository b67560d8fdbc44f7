/*
 * Table hint that carries only a query table type and no other parameter. It accepts any hint set,
 * and two instances are equal when their table types match.
 */
using System;

namespace cyroRel.Common.Hints
{
    public class ForceScan : MSSQLTableHint, IEquatable<ForceScan>
    {
        /// <param name="tableType">Table type to perform scan</param>
        /// <exception cref="ArgumentException">Type argument are not set.</exception>
        public ForceScan(QueryTableType tableType)
            : base(tableType) { }

        #region Copy constructors

        protected ForceScan(ForceScan other)
            : base(other) { }

        #endregion

        #region Methods

        public override bool CheckCompatibility(HintsCollection hints) => true;

        /// <summary>
        /// Any object that is not a ForceScan becomes null through the as cast and compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ForceScan);

        public bool Equals(ForceScan other) => other != null
                                              && TableType == other.TableType
        ;

        public override int GetHashCode() => TableType.GetHashCode();

        /// <summary>
        /// Clone uses the protected copy constructor, which copies TableType without the NotSet
        /// check.
        /// </summary>
        public override HintBase Clone() => new ForceScan(this);

        #endregion
    }
}
