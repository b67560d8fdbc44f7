/*
 * Rule action that prints an audit entry as one console line and reports success; a null entry
 * throws.
 */
using System;
using Nornenia.Audit.Config;

namespace Nornenia.Audit.Rules
{
    public class ConsoleLogAction : RuleActionBase
    {
        public ConsoleLogAction()
            : base()
        {
        }

        public override bool Handle(AuditLogEntry logEntry, RuleActionConfiguration actionConfig)
        {
            if (logEntry == null)
            {
                throw new ArgumentNullException("logEntry");
            }

            // Prints the id, long date, long time, source, action and description; user, object id
            // and content are left out.
            Console.WriteLine(string.Format("{0} {1} {2} {3} {4} {5}",
                logEntry.AuditId, logEntry.LogDate.ToLongDateString(), logEntry.LogDate.ToLongTimeString(),
                logEntry.Source, logEntry.Action, logEntry.Description));

            return true;
        }
    }
}
