/*
 * Holds the name, level and type fields of ElementMetadata and the lazy loading of its
 * HierarchyElement. Name and NameOnDisk let a node keep two names, and HasVirtualName reports when
 * they differ. Element is resolved only for NonRoot nodes with an ItemUri: first the cache, then
 * the stored serialized bytes, then the provider when online, the last two under a shared lock.
 * Several getters read through Element. Only the bytes take part in binary serialization, and
 * _nameOnDisk is optional, so data written without that field still deserializes.
 */
using System;
using System.Runtime.Serialization;
using Nornenia.Unify.Common;
using cyroRel.API;

namespace cyroRel.Shell.Metadata
{
    public partial class ElementMetadata
    {
        private string _name;
        [OptionalField(VersionAdded = 2)]
        private string _nameOnDisk;
        private ElementType _elemType;
        private byte[] _serializedElement;

        /// <summary>
        /// Not serialized; it is rebuilt from _serializedElement or fetched again.
        /// </summary>
        [NonSerialized]
        private Nornenia.Unify.Common.HierarchyElement _element;

        private T GetOrDefault<T>(Func<Nornenia.Unify.Common.HierarchyElement, T> getValue, T defaultValue)
        {
            if (this.Element == null)
                return defaultValue;
            return getValue(this.Element);
        }

        #region Implementation of ElementMetadata

        public string Name
        {
            // The WebDavName fallback is trimmed as well, so both paths return trimmed text.
            get { return !string.IsNullOrEmpty(_name) ? _name : GetOrDefault(d => d.WebDavName, string.Empty).Trim(); }
            // Trim on a null value throws NullReferenceException.
            set { _name = value.Trim(); }
        }

        public string NameOnDisk
        {
            // Falls back to _name, not Name, so the element's WebDavName is not consulted here.
            get { return !string.IsNullOrEmpty(_nameOnDisk) ?_nameOnDisk : _name; }
            set {
                string txNewName = value?.Trim();
                // Setting the same name as _name clears the override, e.g. with Name "Docs",
                // assigning " Docs " leaves _nameOnDisk null.
                if(string.Equals(txNewName, _name))
                {
                    _nameOnDisk = null;
                    return;
                }
                _nameOnDisk = txNewName;
            }
        }

        public bool HasVirtualName()
        {
            // Compares against _name at call time, so later setting Name to the disk name also
            // makes this false.
            return !string.IsNullOrEmpty(_nameOnDisk) && _nameOnDisk != _name;
        }

        public int Level { get; set; }
        public DateTime? Modified
        {
            get { return GetOrDefault(e => (DateTime?)e.ModifiedDate, null); }
            set {  }
        }

        public int FormatId
        {
            get { return GetOrDefault(e => e.FormatId, 0); }
            set {  }
        }

        public ElementRootType ElemRootType
        {
            get { return _elemRootType; }
            set { _elemRootType = value; }
        }     

        #endregion

        public Nornenia.Unify.Common.ElementType ElemType
        {
            get
            {
                // NotSet means unknown: the type is copied once from Element and kept, and without
                // an element NotSet is returned.
                if (_elemType == Nornenia.Unify.Common.ElementType.NotSet && this.Element != null)
                    _elemType = this.Element.ElementType;
                return _elemType;
            }
            set { _elemType = value; }
        }

        public byte[] SerializedElement
        {
            get
            {
                // Built from the loaded element on first read and then kept.
                if (_serializedElement == null && this.Element != null)
                    _serializedElement = SerializeByte(this._element);
                return _serializedElement;
            }
            set
            {
                _serializedElement = value;
                // Reading Element loads the element if none is loaded, from the cache or else from
                // these bytes.
                var elem = this.Element;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Nornenia.Unify.Common.HierarchyElement Element
        {
            get
            {
                // Root nodes never load an element, so their Element stays null unless assigned.
                if (_element == null && !string.IsNullOrEmpty(this.ItemUri) && ElemRootType == ElementRootType.NonRoot)
                {
                    Nornenia.Unify.Common.HierarchyElement elem = cache[ItemUri] as Nornenia.Unify.Common.HierarchyElement;
                    if (elem != null)
                        _element = elem;
                    else
                        lock (locker)
                        {
                            if (_serializedElement != null)
                            {
                                _element = DeserializeByte<HierarchyElement>(_serializedElement);
                                addCache(_element);
                            }
                            else if (!Worker.Instance.IsOffline && Worker.Instance.HierarchyProvider != null)
                            {
                                log.Debug(()=>string.Format("ElementMetadata.Element_GetAsync({0})", ItemUri));
                                try
                                {
                                    var txElementResult = AsyncHelpers.RunSync<HierarchyProviderResult<HierarchyElement>>(() => Worker.Instance.HierarchyProvider.Element_GetAsync(this.ItemUri));
                                    if (txElementResult.OperationResult == HierarchyProviderOperationResult.Success)
                                    {
                                        _element = txElementResult.Result;
                                        addCache(_element);
                                    }                                    
                                }
                                catch (Exception ex)
                                {
                                    // The error is logged and _element stays null, so the next
                                    // read tries again.
                                    log.Exception(ex, "Could not get Element_GetAsync for " + this.ItemUri);
                                }
                            }
                        }
                }
                return _element;
            }
            set
            {
                this._element = value;
                if (value != null)
                {
                    // Unlike the Document setter, this also replaces the stored bytes so that they
                    // match the new element.
                    _serializedElement = SerializeByte(this._element);
                    addCache(_element);
                }
            }
        }        
    }
}
