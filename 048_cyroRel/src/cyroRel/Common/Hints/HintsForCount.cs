/*
 * Hint container for count queries, with only the Enabled flag and the Hints collection inherited
 * from HintsBase. It has value equality over both and a Clone that uses the copy constructor.
 */
using System.Linq;
using cyroRel.Utils;

namespace cyroRel.Common.Hints
{
    public class HintsForCount : HintsBase
    {
        public HintsForCount()
            : base() { }

        #region Copy constructors

        protected HintsForCount(HintsForCount other)
            : base(other) { }

        #endregion

        #region Equality members

        public override bool Equals(object obj) => Equals(obj as HintsForCount);

        public override int GetHashCode()
        {
            int hash = 0;
            unchecked
            {
                hash = hash
                       ^ Enabled.SafeGetHashCode().ROL(0)
                       ^ Hints.ToArray().ArrayGetHashCode().ROL(1)
                ;
            }
            return hash;
        }

        /// <summary>
        /// Hints are compared in order with SequenceEqual, so the same hints added in a different
        /// order make the containers unequal.
        /// </summary>
        public bool Equals(HintsForCount other) => other != null 
                                                   && Enabled == other.Enabled
                                                   && Hints.SequenceEqual(other.Hints)
        ;

        #endregion

        #region Methods

        public override HintsBase Clone() => new HintsForCount(this);

        #endregion
    }
}
