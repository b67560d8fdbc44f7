/*
 * Base for rule actions: subclasses implement Handle for one entry, and HandleBatch by default
 * runs it on every entry, returning false if any call fails.
 */
using Nornenia.Audit.Config;
using Nornenia.Audit.Rules;

namespace Nornenia.Audit.Rules
{
    public abstract class RuleActionBase : IRuleAction
    {
        public abstract bool Handle(AuditLogEntry logEntry, RuleActionConfiguration actionConfig);

        public virtual bool HandleBatch(AuditLogEntry[] logEntries, RuleActionConfiguration actionConfig)
        {
            bool result = true;
            foreach (AuditLogEntry logEntry in logEntries)
            {
                // The &= operator does not short-circuit, so later entries are still handled after
                // a failure; an empty array returns true.
                result &= Handle(logEntry, actionConfig);
            }
            return result;
        }
    }
}
