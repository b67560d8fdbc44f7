// Added for the build (issue 12): members the audit engine uses and declares nowhere in the repo:
// the configuration section name, RuleSource (values of AuditLogEntry.Source), the logger anchor
// RuleThreadPool and the Reflection.MyClassTypeName helper.
using System.Diagnostics;

namespace Nornenia.Audit.Config
{
    public partial class NorneniaAuditConfiguration
    {
        /// <summary>Name of the configuration section Manager.Config reads.</summary>
        public const string NorneniaAuditConfigurationSectionName = "nornenia.audit";
    }
}

namespace Nornenia.Audit
{
    /// <summary>Where an audit entry comes from (AuditLogEntry.Source).</summary>
    public static class RuleSource
    {
        /// <summary>Entries sent through the audit WCF service (and the manager's start-up entry).</summary>
        public const int WCF = 1;
    }

    /// <summary>The rule engine's worker side; its type names the log4net logger of the rule books.</summary>
    internal static class RuleThreadPool
    {
    }

    internal static class Reflection
    {
        /// <summary>Full name of the class whose code calls this method (for logger names).</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MyClassTypeName()
        {
            var method = new StackFrame(1, false).GetMethod();
            return method?.DeclaringType?.FullName ?? "Nornenia.Audit";
        }
    }
}
