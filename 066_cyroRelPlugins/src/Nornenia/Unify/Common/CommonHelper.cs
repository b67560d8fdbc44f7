using System;
using System.Linq;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Internal, so it does not clash with the CommonHelper of other assemblies; cyroRel.Utils.CommonHelper lacks this
    /// member.
    /// </summary>
    internal static class CommonHelper
    {
        /// <summary>
        /// Value of the setting <paramref name="name"/>: a command-line argument "/name=value" or "-name=value"
        /// (name without case), else the environment variable <paramref name="name"/>, else <paramref name="defaultValue"/>.
        /// </summary>
        public static string GetCommandLineArgumentOrEnvironment(string name, string defaultValue = null, Serilog.ILogger logger = null)
        {
            foreach (string arg in Environment.GetCommandLineArgs().Skip(1))
            {
                string a = arg.TrimStart('/', '-');
                if (a.Length > name.Length && a[name.Length] == '=' && a.StartsWith(name, StringComparison.OrdinalIgnoreCase) && a.Length < arg.Length)
                {
                    string value = a.Substring(name.Length + 1);
                    logger?.Debug("Setting {Name} = {Value} (command line)", name, value);
                    return value;
                }
            }

            string env = Environment.GetEnvironmentVariable(name);
            if (env != null)
            {
                logger?.Debug("Setting {Name} = {Value} (environment)", name, env);
                return env;
            }
            return defaultValue;
        }
    }
}
