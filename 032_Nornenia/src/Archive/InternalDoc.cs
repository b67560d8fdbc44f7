/*
 * Holds one archived document: its location and id fields, check-out and modification data, user
 * properties, a list of contents that tracks deletions, and hidden contents. Fields marked
 * DataMember form its data contract. Changed combines an explicit flag with checks on contents,
 * user properties, the shelved flag and a missing DocID, so the object can report whether it needs
 * saving. GetValue answers fixed descriptor names from fields and sends every other name to the
 * user-property lookup. CreateTemplate produces an empty document that has the same archive and
 * user-property schema.
 */
namespace Nornenia.Archive
{
	using System;
	using System.Runtime.Serialization;
	using System.Collections.Generic;

	using Nornenia.Utils;

	/// <summary>
	/// Internal implementation of a document object interface.
	/// </summary>
	[DataContract(Namespace="http://vendor.example/Nornenia.Archive")]
	[Serializable]
	internal class InternalDoc : IDocument, IDocumentDescription
	{
		public InternalDoc() {}

		public EID Eid
		{
			get
			{
				// A new EID is assembled on every read from the four location fields, so later
				// changes to those fields are reflected in it.
				return new EID(_locationID, 
					_archive, 
					_archiveUnit,
					_docID);
			}
		}

		/// <summary>
		/// Order values set the position of each member in the serialized contract. LastModifiedId,
		/// CheckOutUserId and CheckOutDate use 24 to 26 regardless of where they appear in the
		/// source.
		/// </summary>
		[DataMember(Order = 1)]
		private int _locationID;

		public int LocationID
		{
			get { return _locationID; }
			set { _locationID = value; }
		}

		[DataMember(Order = 2)]
		private short _archive;

		public short Archive
		{
			get { return _archive; }
			set { _archive = value; }
		}

		[DataMember(Order = 3)]
		private short _archiveUnit;

		public short ArchiveUnit
		{
			get { return _archiveUnit; }
			set { _archiveUnit = value; }
		}

		[DataMember(Order = 4)]
		private string _docID;

		public string DocID
		{
			get { return _docID; }
			set { _docID = value; }
		}

		[DataMember(Order = 5)]
		private string _creator;

		public string Creator
		{
			get { return _creator; }
			set { _creator = value; }
		}

		[DataMember(Order = 6)]
		private DateTime _creationDate;

		public DateTime CreationDate
		{
			get { return _creationDate; }
			set { _creationDate = value; }
		}

		[DataMember(Order = 7)]
		private CheckOutStatus _checkOutStatus;

		public CheckOutStatus CheckOutStatus
		{
			get { return _checkOutStatus; }
			set { _checkOutStatus = value; }
		}

		[DataMember(Order = 8)]
		private string _checkOutUser;

		public string CheckOutUser
		{
			get { return _checkOutUser; }
			set { _checkOutUser = value; }
		}

		[DataMember(Order = 9)]
		private string _checkOutMachine;

		public string CheckOutMachine
		{
			get { return _checkOutMachine;}
			set { _checkOutMachine = value; }
		}

		[DataMember(Order = 10)]
		private int _version;

		public int Version
		{
			get { return _version; }
			set { _version = value; }
		}

		[DataMember(Order = 11)]
		private DateTime _lastModifiedDate;

		public DateTime LastModifiedDate
		{
			get { return _lastModifiedDate; }
			set { _lastModifiedDate = value; }
		}

		[DataMember(Order = 12)]
		private string _lastModifiedUser;

		public string LastModifiedUser
		{
			get { return _lastModifiedUser; }
			set { _lastModifiedUser = value; }
		}
		
		[DataMember(Order = 24)]
		public Nullable<int> LastModifiedId { get; set; }

		[DataMember(Order = 13)]
		private string _lastModifiedMachine;

		public string LastModifiedMachine
		{
			get { return _lastModifiedMachine;}
			set { _lastModifiedMachine = value; }
		}

		[DataMember(Order = 14)]
		private bool _ExtensionExists;

		public bool ExtensionExists
		{
			get { return _ExtensionExists;}
			set { _ExtensionExists = value; }
		}

		[DataMember(Order = 15)]
		private int _contentCount;

		public int ContentCount
		{
			get { return _contentCount; }
			set { _contentCount = value; }
		}

		[DataMember(Order = 21)]
		private IDictionary<string, IDescValue> _userProps;  // user props

		public IDictionary<string, IDescValue> UserProps
		{
			get { return _userProps; }
			set { _userProps = value; }
		}

		[DataMember(Order = 22)]
		private ListWithDelete<IContent> _contents;

		/// <summary>
		/// The read-only IList view and ContentsEx return the same list instance, so changes made
		/// through either one are seen by both.
		/// </summary>
		public IList<IContent> Contents
		{
			get { return _contents; }
		}

		public ListWithDelete<IContent> ContentsEx
		{
			get { return _contents; }
			set { _contents = value; }
		}

		[DataMember(Order = 23)]
		private List<InternalCont> _hiddenContents;


		/// <summary>
		/// Returns list with hidden contents.
		/// </summary>
		public List<InternalCont> HiddenContents
		{
			get { return _hiddenContents; }
			set { _hiddenContents = value; }
		}

		[DataMember(Order = 16)]
		private short _deleted; 
		
		/// <summary>
		/// Returns internal document state (deleted or active).
		/// </summary>
		public short DeletedState
		{
			get { return _deleted; }
			set { _deleted = value; }
		}

		/// <summary>
		/// Checks if the document is inactive - deleted.
		/// </summary>
		public bool IsDeleted
		{
			// Any positive value counts as deleted; 0 or a negative value means active.
			get { return _deleted > 0;}
		}

		[DataMember(Order = 25)]
		public Nullable<int> CheckOutUserId { get; set; }

        [DataMember(Order = 26)]
		public Nullable<DateTime> CheckOutDate { get; set; }

		public bool hasChangedContents()
		{
			// A deleted content counts as a change only if it has a ConId. A content that was
			// added and then removed before it ever received an id does not count.
			if (_contents.Changed)
			{
				foreach (InternalCont item in _contents.Deleted)
				{
					if (!String.IsNullOrEmpty(item.ConId))
						return true;
				}
			}

			foreach (IContent item in _contents)
			{
				if (item.Changed)
					return true;
			}

			return false;
		}

		public bool hasChangedUserProps()
		{
			foreach (var item in _userProps)
			{
				if (item.Value.Changed)
					return true;
			}

			return false;
		}

		[DataMember(Order = 17)]
		bool _changed;

		public bool Changed
		{
			get
			{
				// The document counts as changed when any of these holds: the explicit flag is
				// set, it is a shelved version, contents or user properties changed, or it has no
				// DocID yet. A document that has never been stored therefore always reports true.
				return _changed || 
					IsShelvedVersion || 
					hasChangedContents() || 
					hasChangedUserProps() || 
					String.IsNullOrEmpty(_docID);
			}
			set
			{
				_changed = value;
			}
		}

		/// <summary>
		/// Finds content by id, ignoring case, and throws NorneniaKeyNotFoundException naming the id
		/// and this document's EID when none matches. GetContentByIDNull returns null instead.
		/// </summary>
		public IContent GetContentByID(string conID)
		{
			// The comparison ignores case and returns the first match, so "abc" finds a content
			// with id "ABC".
			foreach (IContent con in _contents)
			{
				if (String.Compare(conID, con.ConId, true) == 0)
					return con;
			}

			throw new NorneniaKeyNotFoundException(LangString.CreateOwnRes(Nornenia.Strings.rstrNorneniaArchiveContentNotFound, conID, Eid));
		}

		public InternalCont GetContentByIDNull(string conID)
		{
			foreach (IContent con in _contents)
			{
				if (String.Compare(conID, con.ConId, true) == 0)
					return con as InternalCont;
			}

			return null;
		}

		public bool HasContent(ContentType type)
		{
			for (int idx = 0; idx < _contents.Count; ++idx)
			{
				if (_contents[idx].ContentType == type)
					return true;
			}

			return false;
		}

		public void DeleteContentByID(string conID)
		{
			// The scan runs from the end, so when several contents share an id ignoring case, only
			// the last one in list order is removed.
			for (int idx = _contents.Count - 1; idx >= 0; --idx)
			{
				if (String.Compare(conID, _contents[idx].ConId, true) == 0)
				{
					_contents.RemoveAt(idx);
					return;
				}
			}

			throw new NorneniaKeyNotFoundException(LangString.CreateOwnRes(Nornenia.Strings.rstrNorneniaArchiveContentNotFound, conID, Eid));
		}

		/// <summary>
		/// This property, DocCreatorId and IsShelvedVersion have no DataMember attribute, so they
		/// are not part of the data contract.
		/// </summary>
		public int ExplicitStorageSchemeId { get; set; }

		public Nullable<int> ExplicitRetentionTimeMonths 
		{
			get { return _RetentionTimeMonths; }
			set 
			{ 
				// Months and date are mutually exclusive: setting either one clears the other. For
				// example, setting 12 months and then a date leaves the months value null.
				_RetentionTimeMonths = value;
				_RetentionDateTime = null;
			}
		}

		public Nullable<DateTime> ExplicitRetentionDate
		{
			get { return _RetentionDateTime; }
			set 
			{ 
				_RetentionDateTime = value;
				_RetentionTimeMonths = null;
			}
		}

		[DataMember(Order = 18)]
		private Nullable<int> _RetentionTimeMonths;
		[DataMember(Order = 19)]
		private Nullable<DateTime> _RetentionDateTime;

		public Nullable<int> DocCreatorId { get; set; }

		public DocumentType DocumentType
		{
			get
			{ 
				return (DocumentType)GetUserValue<int>("Content/DocumentType", 0);
			}
			set
			{
				// An existing property entry is updated in place. If the entry is absent and the
				// value is 0, nothing is written, so 0 and a missing entry both read back as 0.
				IDescValue propValue = null;
				if (UserProps.TryGetValue("Content/DocumentType", out propValue))
					propValue.Value = (int)value;
				else if ((int)value != 0)
				{
					UserProps["Content/DocumentType"].Value = (int)value;
				}
			}
		}

		/// <summary>
		/// The shelved flag feeds Changed, so a shelved version always counts as changed.
		/// </summary>
		private bool _shelvedVersion;

		public bool IsShelvedVersion 
		{
			get { return _shelvedVersion; }
			set { _shelvedVersion = value; }
		}

		public bool HasSpecialExtension(ExtensionType type)
		{
			if (_contents != null)
			{
				foreach (IContent con in _contents)
				{
					if (con.HasSpecialExtension(type))
						return true;
				}
			}
	
			return false;
		}

		public override string ToString()
		{
			// For example, DocID "A17" at version 3 gives "A17/V3", and a document without an id
			// gives "<new>/V0".
			return (String.IsNullOrEmpty(_docID) ? "<new>" : _docID) + "/V" + _version.ToString();
		}

		public IDocument CreateTemplate()
		{
			InternalDoc doc = new InternalDoc();
			// Each user property is rebuilt from only its name and type, so the template keeps the
			// schema without the values. Location, DocID and check-out data stay at their
			// defaults, which makes the template report Changed through its empty DocID.
			var dict = new NameCollection<IDescValue>(_userProps.Count);
			foreach (var prop in _userProps.Values)
			{
				dict.Add(prop.Name, new DescValue(prop.Name, prop.Type));
			}

			doc.Archive = _archive;
			doc.ArchiveUnit = _archiveUnit;
			doc.ContentsEx = new ListWithDelete<IContent>();

			doc._userProps = dict;
	
			return doc;
		}

		public T GetUserValue<T>(string name, T defValue)
		{
			IDescValue value = null;
			// The default is returned both when the name is unknown and when the entry exists
			// without a value. Otherwise Helper.Convert changes the stored value to T.
			if (!_userProps.TryGetValue(name, out value))
				return defValue;

			if (value.HasValue)
				return Helper.Convert<T>(value.Value);
			else
				return defValue;
		}

		public T GetValue<T>(string name, T defValue)
		{
			// For the fixed descriptor names, defValue is ignored and the field is converted
			// directly. Any other name is looked up among the user properties.
			switch (name)
			{
				// Pseudocontents
				case IDocumentDescription.IDocDescNames.DocID: return Helper.Convert<T>(DocID);
				case IDocumentDescription.IDocDescNames.DocCreatorId: return Helper.Convert<T>(DocCreatorId);
				case IDocumentDescription.IDocDescNames.Creator: return Helper.Convert<T>(Creator);
				case IDocumentDescription.IDocDescNames.CreationDate: return Helper.Convert<T>(CreationDate);
				case IDocumentDescription.IDocDescNames.CheckOutStatus: return Helper.Convert<T>(CheckOutStatus);
				case IDocumentDescription.IDocDescNames.CheckOutUser: return Helper.Convert<T>(CheckOutUser);
				case IDocumentDescription.IDocDescNames.CheckOutMachine: return Helper.Convert<T>(CheckOutMachine);
				case IDocumentDescription.IDocDescNames.Version: return Helper.Convert<T>(Version);
				case IDocumentDescription.IDocDescNames.LastModifiedDate: return Helper.Convert<T>(LastModifiedDate);
				case IDocumentDescription.IDocDescNames.LastModifiedId: return Helper.Convert<T>(LastModifiedId);
				case IDocumentDescription.IDocDescNames.LastModifiedUser: return Helper.Convert<T>(LastModifiedUser);
				case IDocumentDescription.IDocDescNames.LastModifiedMachine: return Helper.Convert<T>(LastModifiedMachine);
				case IDocumentDescription.IDocDescNames.ContentsCount: return Helper.Convert<T>(ContentCount);
				case IDocumentDescription.IDocDescNames.Deleted: return Helper.Convert<T>(DeletedState);
				case IDocumentDescription.IDocDescNames.ExtensionExists: return Helper.Convert<T>(ExtensionExists);
				default:
					return GetUserValue(name, defValue);
			}
		}
	}
}
