/*
 * Describes identity-column generation as an increment and a seed, optionally with Oracle
 * key-generation info. All values are set only in the constructors.
 */
using System;
using System.Data.SqlTypes;

namespace Nornenia.DB
{
    [Serializable]
    public class IdentitySpecification
    {
        public IdentitySpecification(int increment, int seed)
        {
            Increment = increment;
            Seed = seed;
        }

        /// <summary>
        /// Chains to the two-argument constructor, which takes increment before seed. When the
        /// shorter constructor is used, OraclePrimaryKeyGenerationInfo stays null.
        /// </summary>
        public IdentitySpecification(int increment, int seed, OraclePrimaryKeyGenerationInfo oraclePrimaryKeyGenerationInfo) : this(increment, seed)
        {
            OraclePrimaryKeyGenerationInfo = oraclePrimaryKeyGenerationInfo;
        }

        public int Increment { get; }
        public int Seed { get; }
        public OraclePrimaryKeyGenerationInfo OraclePrimaryKeyGenerationInfo { get; }
    }
}
