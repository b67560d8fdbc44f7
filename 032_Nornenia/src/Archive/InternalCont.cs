/*
 * Holds the metadata of one stored content item: ID, file reference, creator and modification
 * data, a dictionary of named user properties and a list of extensions, serialized as a data
 * contract in a fixed member order. Several properties (OCR reference, e-form type, action,
 * attachment index, order) have no field of their own and are read from and written to the
 * user-property dictionary through GetUserValue and SetUserValue. GetValue maps well-known field
 * names to the typed properties and falls back to the user properties for all other names. Changed
 * combines its own flag with the state of the ID, file, user properties and extensions, so a
 * change made in any of them shows up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Nornenia.Utils;
using System.Runtime.Serialization;
using System.Collections;

namespace Nornenia.Archive
{
	[Serializable]
  [DataContract(Namespace = "http://lormezo.com/Nornenia.Archive")]
  internal partial class InternalCont : IContent
	{
    /// <summary>
    /// A null or empty ID makes HasNewExt and Changed report true, and ToString shows the NA text
    /// in its place.
    /// </summary>
    [DataMember(Order = 1)] private string _conId;
    [DataMember(Order = 2)] private INorneniaFileInfo _file;
    [DataMember(Order = 3)] private string _creator;
    [DataMember(Order = 4)] private DateTime _creationDate;
    [DataMember(Order = 5)] private int _version;
    [DataMember(Order = 6)] private DateTime _lastModifiedDate;
    [DataMember(Order = 7)] private string _lastModifiedUser;
    [DataMember(Order = 8)] private string _lastModifiedMachine;
    [DataMember(Order = 9)] private int _coldformFile;

    /// <summary>
    /// Fallback for Order when the user order property is missing or has no value; -1 means none,
    /// and the Order setter resets it to -1.
    /// </summary>
    [DataMember(Order = 10)] public int implicitOrder = -1;

    /// <summary>
    /// Set only through the Changed, ColdformFile and ContentType setters; it is just one of the
    /// inputs the Changed getter reads.
    /// </summary>
    [DataMember(Order = 11)] private bool _changed = false;

    [DataMember(Order = 12)] private IDictionary<string, IDescValue> _userProps;
    [DataMember(Order = 13)] private ListWithDelete<IExtension> _extensions;
    [DataMember(Order = 14)] private ContentType _typeOfContent;

    [DataMember(Order = 15)] internal bool increasedShelvedVersion = false;

		/// <summary>
		/// OptionalField lets serialized data that lacks this member still be read.
		/// </summary>
		[DataMember(Order = 16), OptionalField] internal int LastValidDocverBeforeDel = 0;
    
    public InternalCont()
		{ }

		public override string ToString()
		{
			string conId;
			if (string.IsNullOrEmpty(_conId))
				conId = LangString.NA.Get();
			else
				conId = _conId;

			string fileName = _file != null ? _file.Name : LangString.NA.Get();
			string fileId = _file != null ? _file.Id.ToString() : LangString.NA.Get();
			string changed = Changed ? @"(Changed)" : string.Empty;

			return string.Format(@"Con:'{0}', Version:{1}, FileId:{2} ({3}) {4}", conId, _version, fileId, fileName, changed);
		}

		/// <summary>
		/// The template keeps the name and type of each user property but none of their values, and
		/// gets a new empty extension list and a new file info; ID, dates and version stay at their
		/// defaults.
		/// </summary>
		public IContent CreateTemplate()
		{
			InternalCont template = new InternalCont();
			NameCollection<IDescValue> uprops = new NameCollection<IDescValue>(_userProps.Count);
			foreach (IDescValue value in _userProps.Values)
				uprops.Add(value.Name, new DescValue(value.Name, value.Type));

			template.ExtensionsEx = new ListWithDelete<IExtension>();

			template.File = new NorneniaFileInfo();
			template._userProps = uprops;
			return template;
		}

    /// <summary>
    /// IDs are compared case-insensitively and the first match wins; with no match a key-not-found
    /// exception is thrown naming the ID and this item's ToString text.
    /// </summary>
    public IExtension GetExtByID(string extID)
    {
      foreach (IExtension ext in _extensions)
				if (String.Compare(extID, ext.ExtId, true) == 0)
          return ext;

			throw new NorneniaKeyNotFoundException(LangString.CreateOwnRes(LangId.ExtByIdNotFound, extID, this.ToString()));
    }

		/// <summary>
		/// Returns the first extension of the given type, or null when none matches or the list is
		/// null.
		/// </summary>
		public IExtension FindExtByType(ExtensionType extType)
		{
			if (_extensions != null)
				foreach (IExtension ext in _extensions)
					if (ext.ExType == extType)
						return ext;

      return null;
		}

		public bool HasSpecialExtension(ExtensionType type)
		{
			return FindExtByType(type) != null;
		}

    /// <summary>
    /// Scans from the end, so of several extensions sharing an ID only the last one is removed.
    /// </summary>
    public void DeleteExtByID(string extID)
    {
			for(int i = _extensions.Count - 1; i >= 0; --i)
				if (String.Compare(extID, _extensions[i].ExtId, true) == 0)
				{
					_extensions.RemoveAt(i);
					return;
				}

			throw new NorneniaKeyNotFoundException(LangString.CreateOwnRes(LangId.ExtByIdNotFound, extID, this.ToString()));
    }

		/// <summary>
		/// True when the item has no ID yet or any user property reports a change; extensions are
		/// not examined here.
		/// </summary>
		public bool HasNewExt()
		{
			if (String.IsNullOrEmpty(_conId))
				return true;

			foreach (KeyValuePair<string, IDescValue> kvPair in _userProps)
				if (kvPair.Value.Changed)
					return true;

			return false;
		}

		/// <summary>
		/// The list's own Changed flag is checked first; after that an extension without an ID
		/// counts as new, and one with its Changed flag set counts as changed.
		/// </summary>
		public bool NewOrChangedExt()
		{
			if (_extensions == null)
				return false;

			if (_extensions.Changed)
				return true;

			foreach (IExtension ext in _extensions)
      {
        if (String.IsNullOrEmpty(ext.ExtId))
          return true;

        if (ext.Changed)
          return true;
      }

		    return false;
		}

		/// <summary>
		/// Reads the OCR reference through GetValue, which falls through to the user properties. An
		/// empty reference gives false and either of the two known markers gives true. A reference
		/// equal to this item's own ID gives false. Any other reference gives true, including every
		/// reference when the ID is empty.
		/// </summary>
		public bool IsOcrContent()
		{
			string extName = this.GetValue<string>(Constants._OCRCONTENT, string.Empty);
			if (string.IsNullOrEmpty(extName))
				return false;

			if (extName == Constants._OCR_IDX)
				return true;

			if (extName == Constants._OCRCONTENT_DEFAULT)
				return true;

			if (!string.IsNullOrEmpty(_conId))
				if (extName == this._conId)
					return false;

			return true;
		}

		/// <summary>
		/// A user order property with a value wins and is converted with Convert.ToInt32; otherwise
		/// implicitOrder is returned. The setter rejects negatives. It writes the property only
		/// when the value differs from the stored one, reading a missing value as -1, and then
		/// clears implicitOrder so the property is used from then on.
		/// </summary>
		public int Order 
		{
      get
      {
        IDescValue userOrder;
        if (_userProps.TryGetValue(Constants._USER_PROP_INTERNAL_ORDER, out userOrder))
          if (userOrder.HasValue)
            return Convert.ToInt32(userOrder.Value);

        return implicitOrder;
      }
      set
      {
        if (value < 0)
          throw new ArgumentOutOfRangeException("Order");

        IDescValue userOrder = _userProps[Constants._USER_PROP_INTERNAL_ORDER];

        if (userOrder.GetValue<int>(-1) != value)
          userOrder.Value = value;

        implicitOrder = -1;
      }
		}

		public string ConId 
		{
			get { return _conId; }
      set { _conId = value; }
		}

		public INorneniaFileInfo File 
		{
			get { return _file; }
      set { _file = value; }
		}

		public string Creator 
		{
			get { return _creator; }
      set { _creator = value; }
		}

		public Nullable<int> CreatorId {get; set;}

		public DateTime CreationDate 
		{
			get { return _creationDate; }
      set { _creationDate = value; }
		}

		public int Version 
		{
			get { return _version; }
      set { _version = value; }
		}

		public DateTime LastModifiedDate 
		{
			get { return _lastModifiedDate; }
      set { _lastModifiedDate = value; }
		}

		public string LastModifiedUser 
		{
			get { return _lastModifiedUser; }
      set { _lastModifiedUser = value; }
		}

		public Nullable<int> LastModifiedId { get; set; }

    public string LastModifiedMachine 
		{
			get { return _lastModifiedMachine; }
			set { _lastModifiedMachine = value; }
		}

    public int ExtensionCount 
		{
			get { return Extensions != null ? Extensions.Count : 0; }
		}

		public int ColdformFile 
		{ 
			get { return _coldformFile; }
			// Marks the item changed even when the new value equals the old one.
			set { _coldformFile = value; _changed = true; }
		}

		public ContentType ContentType 
		{
			get { return _typeOfContent; }
			// Same as ColdformFile: any assignment sets the changed flag.
			set { _typeOfContent = value; _changed = true; }
		}

		public string OcrReference 
		{
			get { return GetUserValue<string>(Constants._OCRCONTENT, string.Empty); }
			set { SetUserValue(Constants._OCRCONTENT, value); }
		}

    public EFormType EformType
    {
			// Stored in the user properties as an int with 0 as the default, so writing 0 creates
			// no property where none exists.
			get { return (EFormType)GetUserValue<int>(Constants._USER_PROP_EFORMTYPE, 0); }
			set { SetUserValue(Constants._USER_PROP_EFORMTYPE, (int)value, 0); }
		}

		public string ConThumbExt
		{
			get { return GetUserValue<string>(Constants._USER_PROP_CON_THUMB_EXT, null); }
			set { SetUserValue(Constants._USER_PROP_CON_THUMB_EXT, value); }
		}

    public ConRetrieveActions Action
    {
      get { return (ConRetrieveActions)GetUserValue<int>(Constants._USER_PROP_CON_ACTION, 0); }
      set { SetUserValue(Constants._USER_PROP_CON_ACTION, (int)value, 0); }
    }

    public string ActionParam
    {
      get { return GetUserValue<string>(Constants._USER_PROP_CON_ACTION_PARAM, null); }
      set { SetUserValue(Constants._USER_PROP_CON_ACTION_PARAM, value); }
    }

    /// <summary>
    /// Null when the property is missing or has no value; the setter does nothing when the property
    /// is missing.
    /// </summary>
    public Nullable<int> AttachmentIndex
    {
      get
      {
        IDescValue descIndex = null;
        if (_userProps.TryGetValue(Constants._USER_PROP_ATTACHMENT_INDEX, out descIndex))
          if (descIndex.HasValue)
            return Convert.ToInt32(descIndex.Value);

        return null;

      }
      set
      {
        IDescValue descIndex = null;
        if (_userProps.TryGetValue(Constants._USER_PROP_ATTACHMENT_INDEX, out descIndex))
          if (value.HasValue)
            descIndex.Value = value.Value;
          else
            descIndex.Value = null;
      }
    }

		public IDictionary<string, IDescValue> UserProps 
		{ 
			get 
			{ 
				return _userProps; 
			} 
			set 
			{ 
				_userProps = value; 
			} 
		}

		/// <summary>
		/// Extensions and ExtensionsEx return the same list; only ExtensionsEx can replace it.
		/// </summary>
		public IList<IExtension> Extensions 
		{ 
			get 
			{ 
				return _extensions; 
			} 
		}

    public ListWithDelete<IExtension> ExtensionsEx
		{
			get { return _extensions; }
			set { _extensions = value; }
		}

		/// <summary>
		/// An existing property is always overwritten, even with null or empty. For a missing key
		/// an empty value is skipped, and any other value goes through the dictionary indexer.
		/// </summary>
		public void SetUserValue(string key, string value)
		{
			IDescValue userProp = null;

			if (_userProps.TryGetValue(key, out userProp))
				userProp.Value = value;
			else 
				if (!string.IsNullOrEmpty(value))
					_userProps[key].Value = value;
		}

    /// <summary>
    /// Same rule as the string overload, with defValue in place of the empty string.
    /// </summary>
    public void SetUserValue(string key, int value, int defValue)
    {
      IDescValue userProp = null;
      if (_userProps.TryGetValue(key, out userProp))
        userProp.Value = value;
      else
        if (value != defValue)
          _userProps[key].Value = value;
    }

		public void SetUserValue(string key, int value)
		{
			this.SetUserValue(key, value, 0);
		}

    /// <summary>
    /// Missing properties and properties without a value both yield defValue; otherwise
    /// Convert.ChangeType converts the value, so a stored 5 read as string gives "5".
    /// </summary>
    public T GetUserValue<T>(string name, T defValue)
    {
      IDescValue userProp = null;
      if (!_userProps.TryGetValue(name, out userProp))
        return defValue;

      if (userProp.HasValue)
        return (T)Convert.ChangeType(userProp.Value, typeof(T));

      return defValue;
    }

		/// <summary>
		/// Names matching one of the constants read the typed properties through Helper.Convert and
		/// ignore defValue. Every other name is looked up in the user properties.
		/// </summary>
		public T GetValue<T>(string name, T defValue)
		{
			switch(name)
			{
				case Constants._METAFIELD_FOLIO:
					return Nornenia.Utils.Helper.Convert<T>(this.ConId);
				case Constants._DOC_SIZE:
					return Nornenia.Utils.Helper.Convert<T>(this.File.Size);
				case Constants._DOC_NAME:
					return Nornenia.Utils.Helper.Convert<T>(this.File.Name);
				case Constants._CON_CRDATE:
					return Nornenia.Utils.Helper.Convert<T>(this.CreationDate);
				case Constants._CON_CREATORID:
					return Nornenia.Utils.Helper.Convert<T>(this.CreatorId);
				case Constants._CON_CREATORNAME:
					return Nornenia.Utils.Helper.Convert<T>(this.Creator);
				case Constants._CON_VERSION:
					return Nornenia.Utils.Helper.Convert<T>(this.Version);
				case Constants._CON_LMDATE:
					return Nornenia.Utils.Helper.Convert<T>(this.LastModifiedDate);
				case Constants._CON_LMUSERID:
					return Nornenia.Utils.Helper.Convert<T>(this.LastModifiedId);
				case Constants._CON_LMUSERNAME:
					return Nornenia.Utils.Helper.Convert<T>(this.LastModifiedUser);
				case Constants._CON_LMMACHINE:
					return Nornenia.Utils.Helper.Convert<T>(this.LastModifiedMachine);
				case Constants._CON_COLDFORM:
					return Nornenia.Utils.Helper.Convert<T>(this.ColdformFile);
				case Constants._CON_EXTCOUNT:
					return Nornenia.Utils.Helper.Convert<T>(this.ExtensionCount);
				case Constants._USER_PROP_HSMID:
					return Nornenia.Utils.Helper.Convert<T>(this.File.Id.HsmID);
				case Constants._FILEID:
					return Nornenia.Utils.Helper.Convert<T>(HybridStoreFile.GetHsFileId(this.File.Id));
				default:
					return GetUserValue<T>(name, defValue);
			}

		}

		/// <summary>
		/// False only when the flag is unset, an ID exists, the file is unchanged and HasNewExt and
		/// NewOrChangedExt are both false. The setter touches only the item's own flag.
		/// </summary>
		public bool Changed
		{
			get 
			{
				if (!_changed)
					if (!string.IsNullOrEmpty(_conId))
            if (!File.Changed)
              if (!HasNewExt())
                if (!NewOrChangedExt())
                  return false;

				return true;
			}
			set { _changed = value; }
		}

  } // eo class InternalCont

}
