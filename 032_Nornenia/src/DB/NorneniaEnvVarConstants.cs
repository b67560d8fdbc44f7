namespace Nornenia.DB
{
    /// <summary>Names of environment variables the DB layer reads (machine level).</summary>
    internal static class NorneniaEnvVarConstants
    {
        public const string STATEMENTS_COUNT_FOR_SELECT_CLAUSE_IN_IN = "NORNENIA_STATEMENTS_COUNT_FOR_SELECT_CLAUSE_IN_IN";
        public const string WRITE_SYSTEM_STACKTRACE_IN_LOGGER = "NORNENIA_WRITE_SYSTEM_STACKTRACE_IN_LOGGER";
    }
}
