/*
 * Locates the running application's configuration file and a directory derived from its base path,
 * both through static framework calls.
 */
using System;
using System.Configuration;
using System.IO;

namespace cyroRel.Common
{
    public static class CurrentDomainHelper
    {
        public static string GetConfigurationFile()
        {
            // ConfigurationUserLevel.None gives the application-wide configuration, not a per-user
            // file.
            return System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
        }

        public static string GetExecutableDirectory()
        {
            return Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
        }
    }
}
