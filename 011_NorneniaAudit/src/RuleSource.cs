namespace Nornenia.Audit
{
    /// <summary>Where an audit entry comes from (AuditLogEntry.Source).</summary>
    public static class RuleSource
    {
        /// <summary>Entries sent through the audit WCF service (and the manager's start-up entry).</summary>
        public const int WCF = 1;
    }
}
