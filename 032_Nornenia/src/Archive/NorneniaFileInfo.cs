/*
 * Describes one archived file for DataContract serialization: size, server FileID, name and client
 * MD5, plus an optional client Stream that is never serialized. SetServerFile ties the entry to a
 * server ID and drops the client stream. SetClientFile and ChangeClientFile do the reverse: they
 * attach a stream and clear the ID, marking a pending upload. Changed reports pending work when a
 * stream is attached, the clientChanges flag is set, or the ID reports a change. Every name
 * assignment goes through setName, which caps names at 255 characters.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Serilog;
namespace Nornenia.Archive
{
	/// <summary>Implements INorneniaFileInfo</summary>
	[DataContract(Namespace = "http://hs-soft.com/Nornenia.Archive")]
	[Serializable]
	class NorneniaFileInfo: INorneniaFileInfo {

		public NorneniaFileInfo () {
			size = 0;
			clientChanges = false;
		}
		/// <summary>
		/// Takes the name, size and MD5 from ext but the ID from idTemplate. The client stream is
		/// not copied, so the copy starts out unchanged.
		/// </summary>
		public NorneniaFileInfo(INorneniaFileInfo ext, FileID idTemplate) {
			clientFile = null;
			clientMd5 = ext.ClientMd5;
			setName(ext.Name);
			size = ext.Size;
			id = idTemplate;
			clientChanges = false;
		}

		[DataMember(Order = 1)]
        internal bool clientChanges;
		[DataMember(Order = 2)]
		public long size;
		[DataMember(Order = 3)]
		public FileID id;
		[DataMember(Order = 4)]
		public string name;
		[DataMember(Order = 5)]
		public Md5Value clientMd5;
		/// <summary>
		/// Because this field is not serialized, clientFile is null after deserialization, and
		/// Changed then depends only on clientChanges and id.
		/// </summary>
		[NonSerialized] 
		public Stream? clientFile;

		public long Size {
			get {
				return this.size;
			}
			set {
				this.size = value;
			}
		}

		public FileID Id {
			get {
				return this.id;
			}
			set { 
				this.id = value;
			}
		}

		public string Name {
			get {
				return this.name;
			}
			set { 
				setName (value);
			}
		}

		public Md5Value ClientMd5 {
			get {
				return this.clientMd5;
			}
			set { 
				this.clientMd5 = value; 
			}
		}

		public Stream? ClientFile {
			get { 
				return this.clientFile; 
			}
			set {
				this.clientFile = value;
			}
		}

		public bool Changed {
			get { 
				return (this.clientFile != null || this.clientChanges || this.id.Changed); 
			}
		}

		public override string ToString() {
			return String.Format("FileInfo {0} '{1}' {2}bytes {3}", this.ClientFile == null ? this.Id : "internal stream", this.Name, this.Size, this.clientChanges ? "changed" : "persisted");
		}

		public void ChangeClientFile(Stream? file, long size, Md5Value md5) {
			// ChangeClientFile keeps the existing name, so a name must already be set;
			// SetClientFile supplies one itself instead.
			if (String.IsNullOrEmpty(this.name)) {
				throw new System.NotSupportedException("set name first");
			}
			this.clientFile = file;
			this.clientMd5 = md5;
			this.size = size;
			// The server ID is cleared because the attached stream replaces the content it
			// referred to.
			this.id.Clear();
			this.clientChanges = true;
		}

		public void setName(string newName) {
			// Only the base name is cut, so the extension survives. For example, a 300-character
			// name ending in .pdf keeps 251 base characters plus .pdf, 255 in total. A null name
			// throws at this Length check.
			if (newName.Length > 255) {
				string noext = System.IO.Path.GetFileNameWithoutExtension(newName);
				string ext = System.IO.Path.GetExtension(newName);
				noext = noext.Substring(0, Math.Min(noext.Length, 255 - ext.Length));
				newName = noext + ext;			
			}
			this.name = newName;
		}

		public void ChangeClientFileName(string? name) {
			setName(name);
			this.clientChanges = true;
		}

		public void SetClientFile(Stream? file, string name, long size, Md5Value md5) {
			this.clientFile = file;
			this.clientMd5 = md5;
			setName(name);
			this.size = size;
			this.id.Clear();
			this.clientChanges = true;
		}

		/// <summary>
		/// Both overloads set one part of the ID, drop any client stream and reset clientChanges.
		/// </summary>
		public void SetServerFile(long id) {
			this.id.HsmID = id;
			this.clientFile = null;
			this.clientChanges = false;
		}
		public void SetServerFile(object other) {
			this.id.OtherID = other;
			this.clientFile = null;
			this.clientChanges = false;
		}

        /// <summary>
        /// Sets the flag directly without touching the stream or the ID, so Changed stays true
        /// while a client stream is attached.
        /// </summary>
        public void ResetClientChanged(bool value)
        {
            this.clientChanges = value;
        }
    }
}
