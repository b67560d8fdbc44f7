/*
 * Holds an export run as a list of file entries plus its start time, last change time, base folder
 * URI and target folder, and persists the whole object as XML. Save writes it as UTF-16 text. Load
 * reads such a file into a temporary instance and copies each field onto this one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
	public class ExportFilesBatch
	{
#pragma warning disable CA2211 // Non-constant fields should not be visible
		public DateTime StartedOn = DateTime.Now;

		public DateTime lastChange = DateTime.Now;

		public string BaseFolderUri;

		private List<ExportFileEntry> _exportEntries = new List<ExportFileEntry>();
		
		public string TargetFolder;

        /// <summary>
        /// Get-only, so XmlSerializer skips it; the count always reflects the current list.
        /// </summary>
        public int NumberOfItems => ExportEntries?.Count ?? 0;

        /// <summary>
        /// The getter replaces a null list with an empty one, so readers never see null.
        /// </summary>
        public List<ExportFileEntry> ExportEntries
		{
			get
			{
                if (_exportEntries == null)
                {
                    _exportEntries = [];
                }
				return _exportEntries;
			}
			set
			{
				_exportEntries = value;
			}
		}


#pragma warning restore CA2211 // Non-constant fields should not be visible

		public void Load(string path)
		{
			ExportFilesBatch export = new ExportFilesBatch();
			var serializer = new XmlSerializer(typeof(ExportFilesBatch));
			using (XmlReader reader = XmlReader.Create(path))
			{
#pragma warning disable CA1806 // Do not ignore method results
				export = (ExportFilesBatch)serializer.Deserialize(reader);
#pragma warning restore CA1806 // Do not ignore method results
			}
			StartedOn = export.StartedOn;
			lastChange = export.lastChange;
			BaseFolderUri = export.BaseFolderUri;
			TargetFolder = export.TargetFolder;
			// Read through the getter of the deserialized instance, so a file without entries
			// leaves an empty list rather than null.
			ExportEntries = export.ExportEntries;
		}

		public void Save(string path)
		{
			var serializer = new XmlSerializer(typeof(ExportFilesBatch));
			// FileMode.Create truncates any existing file at path before writing.
			using (FileStream fs = new FileStream(path, FileMode.Create))
			{
				using (XmlTextWriter writer = new XmlTextWriter(fs, Encoding.Unicode))
				{
					serializer.Serialize(writer, this);
					writer.Close();
				}
			}
		}

		public void AddEntry(ExportFileEntry entry)
        {
			if (ExportEntries == null)
			{
				ExportEntries = new List<ExportFileEntry>();
			}
			ExportEntries.Add(entry);
        }
    }
}
