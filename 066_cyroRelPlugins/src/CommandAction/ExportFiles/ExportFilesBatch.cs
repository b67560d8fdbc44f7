/*
 * Holds export batch state that round-trips through XmlSerializer. Load deserializes a file into a
 * temporary instance and copies its fields onto this one. Save writes this instance as UTF-16 XML,
 * replacing any existing file, and AddEntry appends entries one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;



namespace cyroRel.Plugins.CommandAction.ExportFiles
{
	/// <summary>
	/// holds batch information
	/// </summary>
	public class ExportFilesBatch
	{
		public DateTime StartedOn;
		public DateTime lastChange;
		public string BaseFolderUri;
		public string TargetFolder;
		private List<ExportFileEntry> _exportEntries;

		public ExportFilesBatch()
		{
			StartedOn = DateTime.Now;
			lastChange = DateTime.Now;
			_exportEntries = new List<ExportFileEntry>();
		}

		/// <summary>
		/// This property is read-only, so XmlSerializer does not write it; it just counts the
		/// entries.
		/// </summary>
		public int NumberOfItems
		{
			get
			{
				if (ExportEntries != null)
					return ExportEntries.Count;

				return 0;
			}
		}

		/// <summary>
		/// The getter replaces a null list with a new empty one, so a null assigned through the
		/// setter is never seen by readers.
		/// </summary>
		public List<ExportFileEntry> ExportEntries
		{
			get
			{
				if (_exportEntries == null)
					_exportEntries = new List<ExportFileEntry>();
				return _exportEntries;
			}

			set
			{
				_exportEntries = value;
			}
		}

		public void Load(string path)
		{
			var batch = new ExportFilesBatch();
			var serializer = new XmlSerializer(typeof(ExportFilesBatch));
			using (var reader = XmlReader.Create(path))
			{
				batch = (ExportFilesBatch)serializer.Deserialize(reader);
			}

			StartedOn = batch.StartedOn;
			lastChange = batch.lastChange;
			BaseFolderUri = batch.BaseFolderUri;
			TargetFolder = batch.TargetFolder;
			ExportEntries = batch.ExportEntries;
		}

		/// <summary>
		/// FileMode.Create truncates any existing file at path; Encoding.Unicode means the XML is
		/// written as UTF-16.
		/// </summary>
		public void Save(string path)
		{
			var serializer = new XmlSerializer(typeof(ExportFilesBatch));
			using (var fileStream = new FileStream(path, FileMode.Create))
			{
				using (var writer = new XmlTextWriter(fileStream, Encoding.Unicode))
				{
					serializer.Serialize(writer, this);
					writer.Close();
				}
			}
		}

		public void AddEntry(ExportFileEntry entry)
		{
			if (ExportEntries == null)
				ExportEntries = new List<ExportFileEntry>();

			ExportEntries.Add(entry);
		}
	}
}
