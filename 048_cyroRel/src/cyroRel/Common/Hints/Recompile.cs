/*
 * Represents a SQL Server query hint with no settings. Any two instances are equal, they all hash
 * to 0, and Clone returns a new instance.
 */
using System;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Hints
{
    public class Recompile : MSSQLQueryHint, IEquatable<Recompile>
    {
        public override bool CheckCompatibility(HintsCollection hints)
        {
            return true;
        }

        public override bool Equals(object? obj) => Equals(obj as Recompile);

        /// <summary>
        /// Every non-null Recompile equals every other, matching the constant hash below.
        /// </summary>
        public bool Equals(Recompile? other)
        {
            return other != null;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override HintBase Clone()
        {
            return new Recompile();
        }
    }
}
