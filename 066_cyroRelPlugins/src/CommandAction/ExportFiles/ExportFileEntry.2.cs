/*
 * Describes one file in an export batch: its local names and path, source URI, subject, WebDAV
 * name, size, download status and validity. It is serialized as part of ExportFilesBatch.
 */
using cyroRel.API.HelpersAndExtensions;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.Services;
using Nornenia.ExportToImage.Helpers;
using Nornenia.JsonSerialization;
using Nornenia.Unify.Common;
using System;
using System.Xml.Serialization;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
    public class ExportFileEntry
    {
        public string LocalShortName { get; set; }
        public string LocalLongName { get; set; }
        public string LocalPath { get; set; }
        public string URI { get; set; }
        public string Subject { get; set; }
        public string Webdavname { get; set; }


        public Int64? Filesize { get; set; }

        public ExportEntryStatus DownloadStatus { get; set; }

        public bool IsValid { get; set; }


        /// <summary>
        /// Derived from the other properties, so it is excluded from XML. A subject of "Report"
        /// with WebDAV name "r.docx" gives "Report (r.docx)"; a null or empty subject gives the
        /// WebDAV name alone.
        /// </summary>
        [XmlIgnore]
        public string WebDavOrSubjectName
        {
            get
            {
                if (!string.IsNullOrEmpty(Subject))
                {
                    return $"{Subject} ({Webdavname})";
                }
                else
                {
                    return Webdavname;
                }
            }
        }

    }
}
