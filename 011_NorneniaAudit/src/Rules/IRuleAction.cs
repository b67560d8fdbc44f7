/*
 * Rule action contract: handles one audit entry or an array of entries, using its action
 * configuration.
 */
using Nornenia.Audit.Rules;
using Nornenia.Audit.Config;

namespace Nornenia.Audit.Rules
{
    public interface IRuleAction
    {
        bool Handle(AuditLogEntry logEntry, RuleActionConfiguration actionConfig);
        bool HandleBatch(AuditLogEntry[] logEntries, RuleActionConfiguration actionConfig);
    }
}
