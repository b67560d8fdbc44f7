/*
 * Rule filter contract: decides whether an audit entry matches, given a configuration value.
 */
using Nornenia.Audit.Config;

namespace Nornenia.Audit.Rules
{
    public interface IRuleFilter
    {
        bool IsMatch(AuditLogEntry entry, NameValueConfiguration filterConfig);
    }
}
