/*
 * Serializable data holder for one extension of an archive object: its ID, file info, type, dates,
 * last modifier and version. Most members are DataMember fields in a fixed order. LastModifiedId
 * is an auto-property without DataMember, so DataContract serialization does not carry it. Changed
 * combines the file's change state with a missing extension ID, and CreateTemplate builds a fresh
 * annotation extension.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Nornenia.Utils;
using Serilog;

namespace Nornenia.Archive
{
	/// <summary>Implements IExtension</summary>
	[DataContract(Namespace = "http://hs-soft.com/Nornenia.Archive")]
	[Serializable]
	class InternalExtension : IExtension {

		/// <summary>Default constructor</summary>
		public InternalExtension() {
		}
 
		[DataMember(Order = 1)]
		private string? _extId;
		public string? ExtId {
			get {
				return this._extId;
			}
			set {
				this._extId = value;
			}
		}

		[DataMember(Order = 2)]
		private INorneniaFileInfo? _file;
		public INorneniaFileInfo? File {
			get {
				return this._file;
			}
			set {
				this._file = value;
			}
		}

		[DataMember(Order = 3)]
		private ExtensionType _type;
		public ExtensionType ExType {
			get {
				return this._type;
			}
			set {
				this._type = value;
			} 
		}

		[DataMember(Order = 4)]
		private DateTime _creationDate;
		public DateTime CreationDate {
			get {
				return this._creationDate;
			}
			set {
				this._creationDate = value;
			}
		}

		[DataMember(Order = 5)]
		private DateTime _lastModifiedDate;
		public DateTime LastModifiedDate {
			get {
				return this._lastModifiedDate;
			} 
			set {
				this._lastModifiedDate = value;
			}
		}
		public int? LastModifiedId { get; set; }

		[DataMember(Order = 6)]
		string _lastModifiedUser;
		public string LastModifiedUser {
			get { 
				return _lastModifiedUser;
			}
			set {
				this._lastModifiedUser = value;
			}
		}

		[DataMember(Order = 7)]
		string _lastModifiedMachine;
		public string LastModifiedMachine {
			get {
				return _lastModifiedMachine;
			}
			set {
				_lastModifiedMachine = value;
			}
		}

		[DataMember(Order = 8)]
		private int _extVer;
		public int ExtVer {
			get {
				return this._extVer;
			}
			set {
				this._extVer = value;
			}
		}

		/// <summary>
		/// An extension with no ID yet counts as changed even if its file is unchanged. _file must
		/// be set, or this getter throws a NullReferenceException.
		/// </summary>
		public bool Changed {
			get {
				return _file.Changed || _file.Id.Changed || String.IsNullOrEmpty(this._extId);
			}
		}
		[DataMember(Order = 9)]
		private bool _isNew;
		public bool IsNew {
			get {
				return this._isNew;
			}
			set {
				this._isNew = value;
			}
		}
		public override string ToString() {
			return (String.IsNullOrEmpty(this._extId) ? "(new)" : this._extId) + ", version " + _extVer;
		}

		/// <summary>
		/// The template's file info has no name, so ChangeClientFile on it throws until a name is
		/// set. Its ExtId is empty, so ToString shows "(new)".
		/// </summary>
		public IExtension CreateTemplate() {
			return new InternalExtension() { ExType = ExtensionType.AnnotationFile, File = new NorneniaFileInfo() { }, IsNew = true };
		}
	}
}
