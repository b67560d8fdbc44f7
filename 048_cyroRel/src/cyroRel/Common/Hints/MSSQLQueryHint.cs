/*
 * Base for SQL Server query hints; its BuildHint wraps text as ' OPTION (...)' and returns an
 * empty string for blank input.
 */
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.Hints
{
    public abstract class MSSQLQueryHint : HintBase
    {
        public new static string BuildHint(string hints)
        {
            if (string.IsNullOrWhiteSpace(hints))
                return string.Empty;

            return $" OPTION ({hints})";
        }
    }
}
