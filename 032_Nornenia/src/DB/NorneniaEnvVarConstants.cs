// Added for the build (issue 12): members of the script-logging connection (DBConnectionLogger),
// its script loggers and helpers that the first commit calls and declares nowhere. Hashed names
// point at their readable twins where one stands in another partial file (named in the comment);
// the rest are declared with the behaviour their callers need. Note: DBConnectionLogger's static
// list NotAllowedCallingAssembliesForUpgradeMode (DBAccess.Logger.cs) is filled from the hidden
// string table, so the type cannot be initialised here (see the README).
namespace Nornenia.DB
{
    /// <summary>Names of environment variables the DB layer reads (machine level).</summary>
    internal static class NorneniaEnvVarConstants
    {
        public const string STATEMENTS_COUNT_FOR_SELECT_CLAUSE_IN_IN = "NORNENIA_STATEMENTS_COUNT_FOR_SELECT_CLAUSE_IN_IN";
        public const string WRITE_SYSTEM_STACKTRACE_IN_LOGGER = "NORNENIA_WRITE_SYSTEM_STACKTRACE_IN_LOGGER";
    }
}
