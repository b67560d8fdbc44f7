/*
 * Appends each audit entry passed to Handle as one tab-separated line to a file named by the
 * action's FilePath and FileName parameters, opening the writer on the first call and keeping it
 * in _filestream until Dispose closes it.
 */
using System;
using Nornenia.Audit.Config;
using log4net;
using System.IO;

namespace Nornenia.Audit.Rules
{
    public sealed class FileLogAction : RuleActionBase, IDisposable
    {
        /// <summary>
        /// Opened lazily by Handle; once set, later calls do not read the path parameters again.
        /// </summary>
        StreamWriter _filestream=null;
        public FileLogAction()
        {
            return;
        }
        private static readonly ILog _log = LogManager.GetLogger("ENGINE");
        public override bool Handle(AuditLogEntry logEntry, RuleActionConfiguration actionConfig)
        {
            if (actionConfig == null)
                throw new ArgumentNullException("actionConfig");
            if ((((actionConfig.Parameters != null) && (actionConfig.Parameters.Contains("FileName", "FilePath"))) != true))
            {
                LogHelper.MyError(_log, delegate() { return "Missing or required actionConfig when saving Audit Information"; });
                throw new ArgumentException("Missing or required actionConfig when saving Audit Information", "actionConfig");
            }

            if(_filestream==null){
                string path = (actionConfig.Parameters["FilePath"].Value as string);
                // Ensures a separator between folder and name: FilePath C:\logs and FileName
                // audit.txt give C:\logs\audit.txt.
                if (!path.EndsWith(@"\"))
                {
                    path += @"\";
                }
                // The true argument opens the file in append mode, so lines already in it are
                // kept.
                _filestream = new StreamWriter(path + actionConfig.Parameters["FileName"].Value, true);
            }
            _filestream.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                logEntry.AuditId, logEntry.LogDate.ToLongDateString(), 
                                logEntry.LogDate.ToLongTimeString(), logEntry.Source, 
                                logEntry.Action, logEntry.Description);
            // Flushing after each entry puts the line in the file before Handle returns.
            _filestream.Flush();
            return true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_filestream != null)
            {
                _filestream.Close();
                // Clearing the field lets a later Handle call open a new writer.
                _filestream = null;
            }
        }

        #endregion

    }
}
