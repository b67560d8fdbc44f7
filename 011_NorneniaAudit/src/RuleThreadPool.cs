namespace Nornenia.Audit
{
    /// <summary>The rule engine's worker side; its type names the log4net logger of the rule books.</summary>
    internal static class RuleThreadPool
    {
    }
}
