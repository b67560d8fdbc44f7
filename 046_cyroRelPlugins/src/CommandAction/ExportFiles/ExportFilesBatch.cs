/*
 * Records one export run, meaning its start and last-change times, source URI, target folder and
 * list of file entries, and round-trips it through XmlSerializer. Load reads into a fresh instance
 * and copies each field onto this one, while Save writes the object as UTF-16 XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
	public class ExportFilesBatch
	{
		public DateTime StartedOn = DateTime.Now;
		public DateTime lastChange = DateTime.Now;
		public string BaseFolderUri;
		public string TargetFolder;

		public int NumberOfItems
		{
			get
			{
				if (this.ExportEntries != null)
				{
					return this.ExportEntries.Count;
				}
				else
				{
					return 0;
				}
			}
		}

		public long CumulativeSize
		{
			get
			{
				if (ExportEntries != null)
				{
					return this.ExportEntries.Sum(x => x.Filesize);
				}
				else
				{
					return 0;
				}
			}
		}

		private List<ExportFileEntry> _exportEntries = new List<ExportFileEntry>();
		public List<ExportFileEntry> ExportEntries
		{
			get
			{
				// A null assigned through the setter is replaced on the next read, so callers of
				// the getter always receive a list.
				if (_exportEntries == null)
				{
					this._exportEntries = new List<ExportFileEntry>();
				}
				return this._exportEntries;
			}
			set
			{
				this._exportEntries = value;
			}

		}

		public void Load(string path)
		{
			ExportFilesBatch newObj = new ExportFilesBatch();
			XmlSerializer xmls = new XmlSerializer(typeof(ExportFilesBatch));
			using (XmlReader reader = XmlReader.Create(path))
			{
				newObj = (ExportFilesBatch)xmls.Deserialize(reader);
			}
			this.StartedOn = newObj.StartedOn;
			this.lastChange = newObj.lastChange;
			this.BaseFolderUri = newObj.BaseFolderUri;
			this.TargetFolder = newObj.TargetFolder;
			// Takes over the deserialized list itself rather than copying its items.
			this.ExportEntries = newObj.ExportEntries;
		}

		public void Save(string path)
		{
			XmlSerializer xm = new XmlSerializer(typeof(ExportFilesBatch));
			// FileMode.Create overwrites any existing file at path.
			using (FileStream stream = new FileStream(path, FileMode.Create))
			{
				using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.Unicode))
				{
					xm.Serialize(writer, this);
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
