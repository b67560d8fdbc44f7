/*
 * Defines the XML-serializable data shapes the archive web service exchanges: name/value
 * description items, files carried as inline bytes or as a reference to externally stored data,
 * content entries with extensions, and documents with check-out and audit fields. A document nests
 * contents, each content nests a file and extensions, and each extension nests a file. WsFile
 * keeps one object field plus a discriminator, so the XML serializer writes it under one of two
 * element names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Nornenia.Archive;
using Nornenia.DB;

namespace Nornenia.Archive.Web
{
	#region WebService Structure definition		
	//--------------------------------------------------------------------
	#region NameValue Structure		
	//--------------------------------------------------------------------
	public class NameValue
	{
		/// <summary>
		/// Value starts as DBNull.Value rather than null, so an item built by the parameterless
		/// constructor, as the XML serializer builds it, holds a database null until set.
		/// </summary>
		[XmlElement("Name")] public string Name = "";
		[XmlElement("Value")] public object Value = DBNull.Value;

		public NameValue()
		{
		}

		public NameValue(string name, object val)
		{
			this.Name = name;
			this.Value = val;
		}

		public override string ToString()
		{
			// A null or empty Name prints as empty, and a null Value prints "null" for both type
			// and value instead of throwing.
			return string.Format("Name = {0}, type = {1}, val = {2}", string.IsNullOrEmpty(Name) ? "" : Name,
				this.Value == null ? "null" : this.Value.GetType().Name, this.Value == null ? "null" : this.Value.ToString());
		}

		public class Collection : ArrayList
		{
			public Collection()
			{
			}

			/// <summary>
			/// names and values are parallel arrays paired by index. The loop runs over names, so
			/// extra values are ignored and a shorter values array throws IndexOutOfRangeException.
			/// </summary>
			public Collection(string[] names, object[] values)
			{
				for (var i = 0; i < names.Length; i++)
				{
					Add(new NameValue(names[i], values[i]));
				}
			}

			/// <summary>
			/// Hides the ArrayList indexer to return NameValue; the cast throws
			/// InvalidCastException if another type was added through the untyped Add.
			/// </summary>
			public new NameValue this[int index]
			{
				get => (NameValue) base[index];

				set => base[index] = value;
			}

			public override string ToString()
			{
				// Builds "Name:Value;" per item: items (a, 1) and (b, null) give "a:1;b:;", and an
				// empty collection gives an empty string.
				var r = "";
				foreach (NameValue item in this)
				{
					r += item.Name + ":" + item.Value?.ToString() + ";";
				}

				return r;
			}
		}
	}

	#endregion //NameValue Structure

	//--------------------------------------------------------------------
	#region WsFile structure
	//--------------------------------------------------------------------
	public class WsFile
	{
		public enum ActionFlag
		{
			none,
			upload,
			download,
			delete
		}

		public string FileName; // filename without path and extension
		public string FileExtension;
		public Md5Value CheckSum;
		public ActionFlag Action;

		[XmlIgnore]
		public FileType FileDataType;

		/// <summary>
		/// Holds only a byte array or a WsFileInfo. Set it through InlineBytes or ExternalId, which
		/// also set FileDataType.
		/// </summary>
		[XmlChoiceIdentifier("FileDataType")]
		[XmlElement("InlineBytes", typeof(byte[]), IsNullable = false)]
		[XmlElement("ExternalFile", typeof(WsFileInfo), IsNullable = false)]
		public object FileData;

		public enum FileType
		{
			InlineBytes,
			ExternalFile
		}

		public class WsFileInfo
		{
			public long Size;
			public ChunkingCookie ExternalId;

			public WsFileInfo()
			{
				this.Size = 0;
			}

			public WsFileInfo(long size, ChunkingCookie externalId)
			{
				this.ExternalId = externalId;
				this.Size = size;
			}
		}

		public WsFile()
		{
		}

		/// <summary>
		/// Both constructors split fullName with Path, so "scan.pdf" gives FileName "scan" and
		/// FileExtension ".pdf", and both mark the file for download. This one stores the bytes
		/// inline.
		/// </summary>
		public WsFile(string fullName, Md5Value checkSum, byte[] fileData)
		{
			this.FileName = Path.GetFileNameWithoutExtension(fullName);
			this.FileExtension = Path.GetExtension(fullName);
			this.CheckSum = checkSum;
			this.InlineBytes = fileData;
			this.Action = ActionFlag.download;
		}

		/// <summary>
		/// Stores a size and chunking cookie instead of bytes; the int size widens to WsFileInfo's
		/// long.
		/// </summary>
		public WsFile(string fullName, Md5Value checkSum, ChunkingCookie fileID, int size)
		{
			this.FileName = Path.GetFileNameWithoutExtension(fullName);
			this.FileExtension = Path.GetExtension(fullName);
			this.CheckSum = checkSum;
			this.ExternalId = new WsFileInfo(size, fileID);
			this.Action = ActionFlag.download;
		}

		[XmlIgnore]
		public byte[] InlineBytes
		{
			// Each getter returns null when FileData holds the other kind.
			get => FileData as byte[];
			set
			{
				FileData = value;
				FileDataType = FileType.InlineBytes;
			}
		}

		[XmlIgnore]
		public WsFileInfo ExternalId
		{
			get => FileData as WsFileInfo;
			set
			{
				FileData = value;
				FileDataType = FileType.ExternalFile;
			}
		}

		public override string ToString()
		{
			return string.Format("Filename = {0}, Extention = {1}, Storage mode = {2}",
				string.IsNullOrEmpty(this.FileName) ? "" : this.FileName,
				string.IsNullOrEmpty(this.FileExtension) ? "" : this.FileExtension,
				this.FileDataType.ToString());
		}

		[XmlIgnore]
		public string FullFileName
		{
			// Only the last extension is split off: "data.tar.gz" gives FileName "data.tar" and
			// FileExtension ".gz", and the getter joins them back to "data.tar.gz". A name with no
			// dot gets an empty extension.
			set
			{
				this.FileName = Path.GetFileNameWithoutExtension(value);
				this.FileExtension = Path.GetExtension(value);
			}
			get => this.FileName + this.FileExtension;
		}
	}
	#endregion //WsFile structure	

	//--------------------------------------------------------------------
	#region WsExtension structure		
	//--------------------------------------------------------------------
	public class WsExtension
	{
		[XmlElement("ExtId")] public string ExtId;
		[XmlElement("ExtFile")] public WsFile File; // attached file	
		[XmlElement("ExtType")] public ExtensionType ExType;
	}
	#endregion //WsExtension structure		

	//--------------------------------------------------------------------
	#region WsContent structure	
	//--------------------------------------------------------------------
	public class WsContent
	{
		[XmlElement("ContentFile")] public WsFile File; // content file
		[XmlElement("ConId")] public string Conid;
		[XmlElement("DescriptionItems")] public List<NameValue> Desc;
		[XmlElement("Extensions")] public List<WsExtension> Exts;
		[XmlElement("LastModifiedUser")] public string LastModifiedUser;
		[XmlElement("LastModifiedId")] public int LastModifiedId;
		[XmlElement("LastModifiedDate")] public DateTime LastModifiedDate;
		[XmlElement("Creator")] public string Creator;
		[XmlElement("CreatorId")] public int CreatorId;
		[XmlElement("CreationDate")] public DateTime CreationDate;
		[XmlElement("ContentType")] public ContentType ContentType;

		public override string ToString()
		{
			// A null File prints "null"; ContentType prints by its enum name.
			return string.Format("ConID = {0}, content type = {1}, file = {2}",
				string.IsNullOrEmpty(Conid) ? "" : Conid, this.ContentType.ToString(),
				this.File == null ? "null" : this.File.ToString());
		}
	}
	#endregion //WsContent structure			

	//--------------------------------------------------------------------
	#region WsDocument structure		
	//--------------------------------------------------------------------
	public class WsDocument
	{
		[XmlElement("EID")] public EID Eid;
		[XmlElement("Version")] public int Version;
		[XmlElement("DescriptionItems")] public List<NameValue> Desc;
		[XmlElement("ContentFiles")] public List<WsContent> Contents;
		[XmlElement("CheckOutStatus")] public CheckOutStatus CheckOutStatus;
		[XmlElement("CheckOutUser")] public string CheckOutUser;
		[XmlElement("CheckOutMachine")] public string CheckOutMachine;
		[XmlElement("LastModifiedUser")] public string LastModifiedUser;
		[XmlElement("LastModifiedId")] public int LastModifiedId;
		[XmlElement("LastModifiedDate")] public DateTime LastModifiedDate;
		[XmlElement("Creator")] public string Creator;
		[XmlElement("CreatorId")] public int CreatorId;
		[XmlElement("CreationDate")] public DateTime CreationDate;
		[XmlElement("IsShelvedVersion")] public bool IsShelvedVersion;

		public override string ToString()
		{
			return string.Format("ID = {0}, version = {1}", this.Eid == null ? "null" : this.Eid.ToString(), this.Version);
		}
	}
	#endregion //WsDocument structure    
	//--------------------------------------------------------------------
	#endregion //WebService Structure definition
	//--------------------------------------------------------------------
}
