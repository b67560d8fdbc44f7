using log4net;
using System;
using System.Configuration;
using System.Linq;

namespace Nornenia.Audit.Config
{
    /// <summary>
    /// Configuration to store a RuleBook
    /// </summary>
    public class RuleBookConfiguration : ConfigurationSection
    {
        /// <summary>
        /// The logger is borrowed from RuleThreadPool, so these messages go under that logger's
        /// name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Nornenia.Audit.RuleThreadPool));

        /// <summary>
        /// Constructor
        /// </summary>
        public RuleBookConfiguration()
            : base()
        {
        }

        /// <summary>
        /// Name of the rulebook configuration properties
        /// </summary>
        [ConfigurationProperty("name", IsRequired = false)]
        public string Name
        {
            get
            {
                return this["name"] as string;
            }
            private set
            {
                this.SetPropertyValue(new ConfigurationProperty("name", typeof(string)), value, true);
            }
        }

        /// <summary>
        /// Specifies whether the rulebooks configuration properties should be loaded
        /// </summary>
        [ConfigurationProperty("enabled", IsRequired = false, DefaultValue=true)]
        public bool Enabled
        {
            get 
            {
                // Defaults to true, so a rule book without an enabled attribute still loads its
                // external file.
                return Convert.ToBoolean(this["enabled"]);            
            }
        }

        /// <summary>
        /// Specifies the file path to an external configuration file
        /// </summary>
        /// <example> ~/config/externalconfig.xml </example>
        /// <remarks>The '~' symbol is used to identify the same path as the calling application</remarks>
        [ConfigurationProperty("externalConfig", IsRequired = false)]
        public string ExternalConfig
        {
            get
            {
                return this["externalConfig"] as string;
            }
            private set
            {
                this["externalConfig"] = value;
            }
        }

        /// <summary>
        /// The collection of child rules
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public RuleConfigurationCollection Rules
        {
            get
            {
                return this[""] as RuleConfigurationCollection;
            }
        }

        /// <summary>
        /// Overidden to validate the instance after deserialisation
        /// </summary>
        protected override void PostDeserialize()
        {
            // The path is read before base.PostDeserialize runs, and this value is the one used
            // for the external load.
            var externalconfigpath = ExternalConfig;

            base.PostDeserialize();
            // A disabled rule book skips the external load but still gets a name below.
            if (this.Enabled)
            {

                if (!String.IsNullOrEmpty(externalconfigpath))
                {
                    try
                    {
                        //Open the configuration file as an application exe configuration mapped at the directory of the external config file
                        var runtimemap = new ExeConfigurationFileMap();

                        //  See if the configuration value looks like a full path
                        //  if so we are setting absolute. Otherwise we will try
                        //  use the configuration provided by the framework and
                        //  the application name plus 'audit' appended with the
                        //  configured file extension
                        if (!System.IO.Path.IsPathRooted(externalconfigpath))
                        {
                            // A relative path is resolved against the host config folder first,
                            // then the application config folder; if neither file exists the
                            // original value is returned unchanged.
                            externalconfigpath = GuessExternalConfigPath(externalconfigpath);
                        }
                        else if(System.IO.File.Exists(externalconfigpath))
                        {
                            LogHelper.MyDebug(log, () => "Key 'externalConfig' set to absolute path in contig file. Config file to load: '" + externalconfigpath + "'");
                        }
                        else
                        {
                            // Only logged here. The mapped open further down then fails or finds
                            // no section, and the catch below rethrows that error.
                            LogHelper.MyError(log, () => "ERROR! External configuration file <key name='externalConfig'> read from the config file does not exist! Aborting external load: '" + externalconfigpath + "'");
                        }

                        runtimemap.ExeConfigFilename = externalconfigpath;
                        runtimemap.LocalUserConfigFilename = externalconfigpath;

                        LogHelper.MyDebug(log, () => "Mapped the relative path of the configuration '" + runtimemap.ExeConfigFilename + "'");

                        // The external file must hold a section named "rulebook", declared so that
                        // it maps to RuleBookConfiguration; otherwise the cast or the null check
                        // below throws.
                        var externalconfig = (RuleBookConfiguration)ConfigurationManager.OpenMappedExeConfiguration(runtimemap, ConfigurationUserLevel.None)
                            .GetSection("rulebook");

                        if (externalconfig == null)
                            throw new ArgumentNullException("Mapped file exists but no rulebook section found in external config file located at: " + runtimemap.ExeConfigFilename);

                        // The external rules replace this rule book's default collection as a
                        // whole; they are not merged with it.
                        this[""] = externalconfig.Rules; //propogate any rules from the external config to the host rulebook
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and then rethrown, so a broken external file stops
                        // the whole configuration from loading.
                        LogHelper.MyError(log, () => "Error reading external file for rulebook config. FilePath: " + ex.Message, ex);
                        throw;
                    }
                }
            }

            // Naming is done even when the book is disabled, so every book has a key in the
            // BasicMap collection.
            if (string.IsNullOrEmpty(this.Name))
            {
                this.Name = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Where can we find the config file to load if the file cannot be found directly?
        /// </summary>        
        /// <returns>A string containing the name of the Appdomain starup configuration file</returns>
        private string getFrameworkSuppliedConfigurationFile()
        {
            // try the configuration filename we were supplied
#if NETFRAMEWORK
            return AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
#else
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
#endif
        }

        /// <summary>
        /// Instead of giving up on the configuration file, the user may have mistakenly specified a relitive path or not
        /// including the file extension in the configuration section for the file externalConfig. In this case we still
        /// have the opportunity to save a configuration import. Try our best to work out what configuration file is
        /// _probably_ the one the user was trying to load. 
        /// </summary>        
        /// <returns>A string containing a full path to the right configuration file, or the original value if no guess exists</returns>       
        private string GuessExternalConfigPath(string externalconfigpath)
        {
            //1) Try to resolve the configured file as a path relative to the file that we got the configuration from
            //   - The file we receive back from the ConfigurationManager.OpenMappedConfiguration will either ALSO be rooted inside this folder, 
            //     from where we currently are, or fall back to a configuration file located in the application folder (the closes thing we 
            //     can get to an exe folder when we are loaded as a library). Most of the time the application will have a configuration in
            //     the calling assembly folder. The library itself only has a configuration in the case where a library is loaded into its own
            //     appdomain.
            //
            //     If the output folder of the library is different to the folder that the configuration file was loaded from, the we will try to 
            //     resolve the file location from the current host instead.

            var hostconfigfile = this.CurrentConfiguration == null ? null : this.CurrentConfiguration.FilePath; //what folder we were loaded from           
            string hostconfigfilefolder;
            string combinedconfigpath;
            // Item1 is the folder and Item2 is the combined path; both are null when there is no
            // host config file.
            var tuble =  tryCombineRelativePathWithRooted(externalconfigpath, hostconfigfile);
            hostconfigfilefolder = tuble.Item1;
            combinedconfigpath = tuble.Item2;
            

            //2) Fall back to the configuration beign loaded with the framework. For an ASP.Net application this will be the
            //        root of the aplication and for Windows Forms, WCF etc. that will be the folder for the executable file
            //        that is the parent of the application domain 'default'.
            var frameworkconfigfile = this.getFrameworkSuppliedConfigurationFile();
            string frameworkconfigfilefolder;
            string combinedconfigpathframework;
            // Same folder and path pair, this time taken from the AppDomain's startup config file.
            tuble = tryCombineRelativePathWithRooted(externalconfigpath, frameworkconfigfile);
            frameworkconfigfilefolder = tuble.Item1;
            combinedconfigpathframework = tuble.Item2;

            //Try to make one of our guesses work
            if (System.IO.File.Exists(combinedconfigpath))
            {
                LogHelper.MyDebug(log, () => "Key 'externalConfig' has a relative path '" + externalconfigpath + "'. Combined with rooted path of configfile: '" + combinedconfigpath + "'");
                return combinedconfigpath;
            }

            // The host config folder is tried before the framework config folder, so the host copy
            // wins when both exist.
            if (System.IO.File.Exists(combinedconfigpathframework))
            {
                LogHelper.MyDebug(log, () => "Key 'externalConfig' has a relative path '" + externalconfigpath + "'. Combined with rooted path of configfile: '" + combinedconfigpathframework + "'");
                return combinedconfigpathframework;
            }
            //Give up on working a better external config file out from here and report the error
            //Strip the duplicate folder out if we happend to hav equal folders
            var triedfiles = hostconfigfilefolder == frameworkconfigfilefolder ? new[] { hostconfigfilefolder } : new[] { hostconfigfilefolder, frameworkconfigfilefolder };

            //remove null folders
            triedfiles = triedfiles.Where(x => x != null).Select(x => String.Format("\r\n{0}", x)).ToArray();
            // The tried folders are listed one per line, each prefixed with a line break; null
            // folders are left out.
            LogHelper.MyError(log, () => "Config file value was set for the external file, but the file could not be loaded! Load aborted. Tried: " + String.Join(",", triedfiles));


            //return the original config
            return externalconfigpath;
        }

        private System.ValueTuple<string, string> tryCombineRelativePathWithRooted(string target, string basepath)
        {
            // With no base file there is nothing to resolve against, so both values are null and
            // File.Exists on a null path is false.
            if (String.IsNullOrEmpty(basepath)) return new System.ValueTuple<string, string>(null, null);
            //get the folder we were loaded from
            var foldername = System.IO.Path.GetDirectoryName(basepath);

            //combine with the config specified file name
            if (String.IsNullOrEmpty(target))
                return new System.ValueTuple<string, string>(foldername, null); //oh you didn't actually configure a config file... OK
            // Path.Combine returns the target unchanged if it is rooted, so "sub\a.config" under
            // "C:\app\web.config" becomes "C:\app\sub\a.config".
            var combinedpath = System.IO.Path.Combine(foldername, target);

            return new System.ValueTuple<string, string>(foldername, combinedpath);
        }
    }
}
