using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using log4net;

namespace BriveVan.ContentServer
{
    #region Trace

    /// <summary>
    /// Trace configuration, holding which trace and audit information should be recorded.
    /// </summary>
	public class Trace
	{
        #region Attributes

        /// <summary>
        /// Represents the current configuration, wheterh trace infomation should be recorded or not.
        /// </summary>
        public bool Enabled;

        /// <summary>
        /// Represents, whether success (OK) message should be recorded, e.g. the configuration could be read correctly.
        /// </summary>
        public bool Success;

        /// <summary>
        /// Represents, whether error message should be recorded, e.g. the configuration was not readable.
        /// </summary>
        public bool Error;

        /// <summary>
        /// Represents, whether Append method audit message should be recorded.
        /// </summary>
        public bool Append;

        /// <summary>
        /// Represents, whether AttrSearch method audit message should be recorded.
        /// </summary>
        public bool AttrSearch;

        /// <summary>
        /// Represents, whether Create method audit message should be recorded.
        /// </summary>
        public bool Create;

        /// <summary>
        /// Represents, whether Delete method audit message should be recorded.
        /// </summary>
        public bool Delete;

        /// <summary>
        /// Represents, whether DocGet method audit message should be recorded.
        /// </summary>
        public bool DocGet;

        /// <summary>
        /// Represents, whether Get method audit message should be recorded.
        /// </summary>
        public bool Get;

        /// <summary>
        /// Represents, whether Info method audit message should be recorded.
        /// </summary>
        public bool Info;

        /// <summary>
        /// Represents, whether MCreate method audit message should be recorded.
        /// </summary>
        public bool MCreate;

        /// <summary>
        /// Represents, whether PutCert method audit message should be recorded.
        /// </summary>
        public bool PutCert;

        /// <summary>
        /// Represents, whether Search method audit message should be recorded.
        /// </summary>
        public bool Search;

        /// <summary>
        /// Represents, whether ServerInfo method audit message should be recorded.
        /// </summary>
        public bool ServerInfo;

        /// <summary>
        /// Represents, whether Update method audit message should be recorded.
        /// </summary>
        public bool Update;

        /// <summary>
        /// Represents, whether ILM method audit message should be recorded.
        /// </summary>
        public bool ILM;

        /// <summary>
        /// Represents, whether AdminContRep method audit message should be recorded.
        /// </summary>
        public bool AdminContRep;

        public bool ViewDoc;

        #endregion

        #region Constructors

        /// <summary>
        /// Defautl constructor.
        /// </summary>
        public Trace()
        {
            // Default values
		    this.Enabled = false;
			this.Success = false;
			// Only Error, Create, Info and ServerInfo are on by default. Enabled is off.
			this.Error = true;
			this.Append = false;
			this.AttrSearch = false;
			this.Create = true;
			this.Delete = false;
			this.DocGet = false;
			this.Get = false;
			this.Info = true;
            this.MCreate = false;
			this.PutCert = false;
			this.Search = false;
			this.ServerInfo = true;
			this.Update = false;
			this.ILM = false;
			this.AdminContRep = false;
            this.ViewDoc = false;
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Loads trace configuration from specified file.
        /// </summary>
        /// <param name="config">Full file path, file must be valid Trace Configuraion file (XML serialized)</param>
        /// <returns>Returns TraceMetaData (XML serialized file)</returns>
        public static Trace LoadTraceConfig (string config)
		{
            try
            {
                // The path is stored before the file is opened, so a missing file still gives
                // SaveTraceConfig a target. It is static, so the last path loaded applies to every
                // instance.
                Trace._config = config;
                // Only FileNotFoundException is caught. A missing directory or malformed XML is
                // passed on to the caller.
                using (System.IO.FileStream fs = System.IO.File.Open(config, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
                    XmlSerializer serializer = new XmlSerializer(typeof(Trace));
                    // XmlSerializer first runs the parameterless constructor, so any element
                    // missing from the file keeps its default value.
                    return (Trace)serializer.Deserialize(fs);
				}
            }
            catch (System.IO.FileNotFoundException e)
            {
                string logMessage = String.Format("Could not find config file '{0}'. It will be created, if you save the trace configuration.", Trace._config);
                log.Error(logMessage, e);
                // Defaults are returned here, and nothing is written until SaveTraceConfig is
                // called.
                return new Trace();
           }
		}

        /// <summary>
        /// Save the current Trace configuration to configuration file.
        /// </summary>
        public void SaveTraceConfig ()
        {
            try
            {
                // FileMode.Create replaces any existing file. If LoadTraceConfig was never called,
                // the path is null, and the exception is logged instead of thrown.
                using (FileStream fs = System.IO.File.Open(Trace._config, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Trace));
                    // Public fields are written as elements named after the fields. Renaming a
                    // field means existing files no longer set it, and it falls back to its
                    // default.
                    serializer.Serialize(fs, this);
                }
            }
            catch (Exception e)
            {
                string logMessage = String.Format("Could not find config file '{0}'. {1}", Trace._config, e.Message);
                log.Error(logMessage, e);
            }
        }

        #endregion

        #region Atributes

        private static string _config;

        /// <summary>
        /// The logger is named after the declaring type, Trace.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }

    #endregion
}
