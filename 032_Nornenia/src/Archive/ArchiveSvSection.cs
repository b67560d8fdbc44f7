/*
 * Defines the configuration section named "Nornenia.Archive.Server", which holds optional TCP and
 * IPC channel settings and a jobs flag, and loads that section from a given config file. Each
 * property reads and writes through the ConfigurationElement indexer by key, so the key in the
 * indexer and the name in the ConfigurationProperty attribute must match. The allowed user and
 * server lists are stored as one semicolon-separated string; MakeList turns that string into an
 * array and MakeStr turns an array back into it.
 */
using System;
using System.Configuration;

using Nornenia.Config;

namespace Nornenia.Archive
{
    [NorneniaConfigSectionName("Nornenia.Archive.Server")]
    public class ArchiveSvSection : NorneniaConfigSectionBase
    {
        public ArchiveSvSection()
        {
        }

        /// <summary>
        /// Hides the base OpenFile with a version typed to this section and returns the loader's
        /// Load result as is.
        /// </summary>
        public static new ArchiveSvSection OpenFile(string configFile)
        {
            NorneniaConfigLoader<ArchiveSvSection> loader = new NorneniaConfigLoader<ArchiveSvSection>();
            return loader.Load(configFile);
        }

        /// <summary>
        /// Config is read from the loader only after Load has run, so the out value belongs to the
        /// file just loaded.
        /// </summary>
        public static new ArchiveSvSection OpenFile(string configFile, out Configuration config)
        {
            NorneniaConfigLoader<ArchiveSvSection> loader = new NorneniaConfigLoader<ArchiveSvSection>();
            ArchiveSvSection section = loader.Load(configFile);
            config = loader.Config;
            return section;
        }

        public override void Clean()
        {
        }

        [ConfigurationProperty("TcpChannel", IsRequired = false)]
        public TcpChannelElement TcpChannel
        {
            get { return (TcpChannelElement)this["TcpChannel"]; }
            set { this["TcpChannel"] = value; }
        }

        [ConfigurationProperty("IpcChannel", IsRequired = false)]
        public IpcChannelElement IpcChannel
        {
            get { return (IpcChannelElement)this["IpcChannel"]; }
            set { this["IpcChannel"] = value; }
        }

        /// <summary>
        /// When the attribute is absent, EnableJobs reads as true.
        /// </summary>
        [ConfigurationProperty("EnableJobs", DefaultValue = true, IsRequired = false)]
        public bool EnableJobs
        {
            get { return (bool)this["EnableJobs"]; }
            set { this["EnableJobs"] = value; }
        }

        public class TcpChannelElement : ConfigurationElement
        {
            public TcpChannelElement()
            {
            }

            /// <summary>
            /// Port is the only required attribute of the TCP element; Secure, ServerName,
            /// Impersonation and Protection fall back to the defaults declared on them.
            /// </summary>
            [ConfigurationProperty("Port", IsRequired = true)]
            public int Port
            {
                get { return (int)this["Port"]; }
                set { this["Port"] = value; }
            }

            [ConfigurationProperty("Secure", DefaultValue = true, IsRequired = false)]
            public bool Secure
            {
                get { return (bool)this["Secure"]; }
                set { this["Secure"] = value; }
            }

            [ConfigurationProperty("ServerName", IsRequired = false, DefaultValue = "localhost")]
            public string ServerName
            {
                get { return (string)this["ServerName"]; }
                set { this["ServerName"] = value; }
            }

            [ConfigurationProperty("Impersonation", DefaultValue = System.Security.Principal.TokenImpersonationLevel.Identification, IsRequired = false)]
            public System.Security.Principal.TokenImpersonationLevel Impersonation
            {
                get { return (System.Security.Principal.TokenImpersonationLevel)this["Impersonation"]; }
                set { this["Impersonation"] = value; }
            }

            [ConfigurationProperty("Protection", DefaultValue = System.Net.Security.ProtectionLevel.EncryptAndSign, IsRequired = false)]
            public System.Net.Security.ProtectionLevel Protection
            {
                get { return (System.Net.Security.ProtectionLevel)this["Protection"]; }
                set { this["Protection"] = value; }
            }

            /// <summary>
            /// Raw semicolon-separated text behind AllowedUser, private so callers use the array
            /// form; when unset it holds "Administrator", which AllowedUser returns as a one-entry
            /// array.
            /// </summary>
            [ConfigurationProperty("AllowedUser", IsRequired = false, DefaultValue="Administrator")]
            private string pAllowedUser
            {
                get { return (string)this["AllowedUser"]; }
                set { this["AllowedUser"] = value; }
            }

            [ConfigurationProperty("AllowedServer", IsRequired = false, DefaultValue = "localhost")]
            private string pAllowedServer
            {
                get { return (string)this["AllowedServer"]; }
                set { this["AllowedServer"] = value; }
            }

            /// <summary>
            /// Reading splits the stored text, so "a;b" gives ["a", "b"], and writing joins the
            /// array back with ';'; an entry that itself contains ';' comes back as two entries.
            /// </summary>
            public string[] AllowedUser
            {
                get { return MakeList(pAllowedUser); }
                set { pAllowedUser = MakeStr(value); }
            }

            public string[] AllowedServer
            {
                get { return MakeList(pAllowedServer); }
                set { pAllowedServer = MakeStr(value); }
            }
        }

        public class IpcChannelElement : ConfigurationElement
        {
            public IpcChannelElement()
            {
            }

            /// <summary>
            /// PortName must be given whenever the IpcChannel element is present.
            /// </summary>
            [ConfigurationProperty("PortName", IsRequired = true)]
            public string PortName
            {
                get { return (string)this["PortName"]; }
                set { this["PortName"] = value; }
            }

            [ConfigurationProperty("AllowedUser", IsRequired = false, DefaultValue = "Administrator")]
            private string pAllowedUser
            {
                get { return (string)this["AllowedUser"]; }
                set { this["AllowedUser"] = value; }
            }

            public string[] AllowedUser
            {
                get { return MakeList(pAllowedUser); }
                set { pAllowedUser = MakeStr(value); }
            }
        }

        /// <summary>
        /// Takes the raw indexer value as object and treats a non-string, null or empty value as an
        /// empty list. Split keeps empty entries, so "a;;b" yields three items, the middle one
        /// empty.
        /// </summary>
        private static string[] MakeList(object objList)
        {
            string list = objList as string;
            if (string.IsNullOrEmpty(list))
            {
                return new string[0];
            }

            return list.Split(new char[] { ';' });
        }

        /// <summary>
        /// A null or empty array becomes null rather than an empty string; otherwise ["x", "y"]
        /// becomes "x;y".
        /// </summary>
        private static string MakeStr(string[] val)
        {
            if (val == null || val.Length == 0)
            {
                return null;
            }
            return string.Join(";", val);
        }
    }
}
