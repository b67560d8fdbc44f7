/*
 * Serializable record of one file in an export batch: its local names and path, server URI, size,
 * download status and validity.
 */
using System;
using System.Xml.Serialization;



namespace cyroRel.Plugins.CommandAction.ExportFiles
{
	/// <summary>
	/// holds export information
	/// </summary>
	public class ExportFileEntry
	{
		public string LocalShortName { get; set; }
        public string LocalLongName { get; set; }
		public string LocalPath { get; set; }
		public string URI { get; set; }

        public string Subject { get; set; }
        public string Webdavname { get; set; }

		public long? Filesize { get; set; }
		public ExportEntryStatus DownloadStatus { get; set; }

		public bool IsValid { get; set; }

        /// <summary>
        /// Computed and read-only, so it is excluded from the XML. Subject "Plan" with Webdavname
        /// "plan.docx" gives "Plan (plan.docx)"; a null or empty Subject gives the Webdavname
        /// alone.
        /// </summary>
        [XmlIgnore]
        public string WebDavOrSubjectName
        {
            get
            {
                if (!String.IsNullOrEmpty(Subject))
                    return Subject + " (" + Webdavname + ")";

                return Webdavname;
            }
        }

	}

}
