/*
 * Holds metadata for one hierarchy element or one root node of the tree, and loads the underlying
 * HierarchyElement only when something first needs it. The Element getter tries three sources in
 * order: the shared cache, the stored serialized bytes, and then the server. Only the bytes and
 * plain fields are serialized. After deserialization, the element is rebuilt from those bytes.
 * Nodes whose ElemRootType is not NonRoot never load an Element, so their Name, Level and
 * ElemRootType come only from the constructors. The name, type, dates, icon path and numeric id
 * are all derived from these fields or from the loaded element.
 */
using cyroRel.API;
using cyroRel.Resources;
using cyroRel.Shell.Common.Sync;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.IO;
using System.Runtime.Caching;

namespace cyroRel.Shell.Common.Metadata
{
    [Serializable]
    public class ElementMetadata : BaseMetadata
    {
        #region Private Fields
        private string _name;
        /// <summary>
        /// NonRoot is the only value that lets Element load. Any other value marks a fixed root
        /// node.
        /// </summary>
        private ElementRootType _elemRootType = ElementRootType.NonRoot;
        /// <summary>
        /// This is filled from Element by the ElemType getter for as long as it equals
        /// ElementType.Undefined.
        /// </summary>
        private ElementType _elemType;
        /// <summary>
        /// These bytes let Element be rebuilt without a server call, even when offline.
        /// </summary>
        private byte[] _serializedElement;
        /// <summary>
        /// Not serialized, so it is null after deserialization until the Element getter rebuilds it
        /// from _serializedElement.
        /// </summary>
        [NonSerialized]
        private HierarchyElement _element;

        /// <summary>
        /// Data that lacks this field deserializes with it null, and NameOnDisk then falls back to
        /// _name.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        private string _nameOnDisk;
        #endregion

        #region Private Properties
        private Worker CommonWorker => Worker.Instance;
        private bool IsOffline => Worker.Instance.IsOffline;
        /// <summary>
        /// This can be null, so the Element getter checks it before calling the server.
        /// </summary>
        private IHierarchyProvider HierarchyProvider => CommonWorker.HierarchyProvider;
        #endregion

        #region Private Members
        private static readonly ILogger log = Log.ForContext<ElementMetadata>();
        /// <summary>
        /// The lock is static, so byte and server loads are serialized across all instances, not
        /// just this one.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Returns a value taken from Element or the default value if there is no Element
        /// </summary>
        private T GetOrDefault<T>(Func<HierarchyElement, T> getValue, T defaultValue)
        {
            // Reading Element may trigger a cache lookup or a server call. If that load fails,
            // _element stays null and every later call tries again.
            if (Element == null)
                return defaultValue;
            return getValue(Element);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ElementMetadata()
        {
            // If no provider or configuration exists, EnvironmentName keeps whatever value the
            // base class gives it.
            if (HierarchyProvider != null && HierarchyProvider.Configuration != null)
            {
                EnvironmentName = HierarchyProvider.Configuration.EnvironmentName;
            }
        }

        /// <summary>
        /// Initialize instance of ElementMetadata
        /// </summary>
        /// <param name="elemRootType">Element root type(Global site, Mysite, Share, RecycleBin, All Files)</param>
        /// <param name="level">Current level</param>
        /// <param name="itemUri">ItemUri</param>
        public ElementMetadata(ElementRootType elemRootType, int level = 1, string itemUri = null) : this()
        {
            this.Level = level;
            this.ItemUri = itemUri;
            this.ElemRootType = elemRootType;
            // The name is the enum's own name, so RecycleBin gives "RecycleBin". ItemUri may stay
            // null, and for roots Element never loads anyway.
            this.Name = elemRootType.ToString();
        }

        /// <summary>
        /// Initialize instance of ElementMetadata
        /// </summary>
        /// <param name="siteItem">SiteItem</param>
        public ElementMetadata(SiteItem siteItem) : this()
        {
            this.Level = 1;
            this.ItemUri = siteItem.ItemUri;
            // Site items are always treated as level 1. Their root type comes from the site type.
            this.ElemRootType = siteItem.SiteType.ToElementRootType();
            this.Name = siteItem.WebDavName;
        }

        /// <summary>
        /// Initialize instance of ElementMetadata
        /// </summary>
        /// <param name="elem">HeirarchyElement</param>
        /// <param name="level">Current level of item</param>
        public ElementMetadata(HierarchyElement elem, int level = 1) : this()
        {
            this.ItemUri = elem.ItemUri;
            this.Level = level;
            this.Name = elem.WebDavName;
            // ItemUri is set first, and the Element setter also serializes and caches elem.
            this.Element = elem;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="treeItem">TreeItem</param>
        /// <param name="level">Current level of items</param>
        public ElementMetadata(TreeItem treeItem, int level) : this()
        {
            // No element is passed here. For NonRoot nodes it is loaded lazily on first access.
            this.ItemUri = treeItem.ItemURI;
            this.Level = level;
            this.Name = treeItem.WebDavName;
        }
        #endregion

        #region Getter Setter
        /// <summary>
        /// Name of element
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    // If no name was set, this uses the element's WebDavName, or an empty string
                    // when there is no element.
                    return GetOrDefault(e => e.WebDavName, string.Empty).Trim();
                }
                return _name;
            }
            set
            {
                // Stored trimmed, so "  Report " is kept as "Report".
                _name = value.Trim();
            }
        }

        public string NameOnDisk
        {
            get
            {
                // This returns the raw _name field, not Name, so it does not fall back to the
                // element's WebDavName.
                if (string.IsNullOrEmpty(_nameOnDisk))
                    return _name;
                return _nameOnDisk;
            }
            set
            {
                // A disk name equal to the trimmed display name is stored as null. For example,
                // with _name "Report", " Report " clears the field, while "Report (1)" is kept.
                var cleared = value?.Trim();
                if (string.Equals(cleared, _name))
                    _nameOnDisk = null;
                else
                    _nameOnDisk = cleared;
            }
        }

        /// <summary>
        /// This compares the raw fields. When no disk name was ever set, it is null and returns
        /// false.
        /// </summary>
        public bool HasVirtualName()
        {
            // For example, _name "A" with _nameOnDisk "B" gives true. A null, empty or equal disk
            // name gives false.
            return !string.IsNullOrEmpty(_nameOnDisk) && _nameOnDisk != _name;
        }

        /// <summary>
        /// Level of element
        /// </summary>
        public int Level { get; set; }
        
        /// <summary>
        /// Modified date of element
        /// </summary>
        public DateTime? Modified
        {
            get
            {
                // Null when no element can be loaded.
                return GetOrDefault(e => (DateTime?)e.ModifiedDate, null);
            }

            // Property have to be implemented but there is no need to use the value.
            set
            {

            }
        }

        /// <summary>
        /// Format id of root elements
        /// </summary>
        public int FormatId
        {
            get
            {
                // 0 when no element can be loaded, for example for root nodes.
                return GetOrDefault(e => e.FormatId, 0);
            }
            // Property have to be implemented but there is no need to use the value.
            set
            {

            }
        }

        /// <summary>
        /// ElementRootType
        /// </summary>
        public ElementRootType ElemRootType
        {
            get
            {
                return _elemRootType;
            }
            set
            {
                _elemRootType = value;
            }
        }

        /// <summary>
        /// ElementType
        /// </summary>
        public ElementType ElemType
        {
            get
            {
                // Once a defined type has been copied from Element, it is kept until the setter
                // replaces it.
                if (_elemType == ElementType.Undefined && Element != null)
                {
                    _elemType = Element.ElementType;
                }
                return _elemType;
            }
            set
            {
                _elemType = value;
            }
        }

        /// <summary>
        /// Serialized element in byte
        /// </summary>
        public byte[] SerializedElement
        {
            get
            {
                if (_serializedElement == null && Element != null)
                {
                    // The Element check above loads _element first, so reading the field here is
                    // enough.
                    _serializedElement = BaseMetadata.SerializeByte(_element);
                }
                return _serializedElement;
            }
            set
            {
                _serializedElement = value;
                // The discarded read forces Element to load. If _element is already set, the new
                // bytes do not replace it.
                _ = Element;
            }
        }

        /// <summary>
        /// HierarchyElement
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public HierarchyElement Element
        {
            get
            {
                // Root nodes and nodes without an ItemUri skip loading, and this returns whatever
                // _element already holds.
                if (_element == null && !string.IsNullOrEmpty(ItemUri) && ElemRootType == ElementRootType.NonRoot)
                {
                    // A cache hit returns without taking the lock.
                    HierarchyElement element = cache[ItemUri] as HierarchyElement;
                    if (element != null)
                    {
                        _element = element;
                    }
                    else
                    {
                        lock (locker)
                        {
                            // Stored bytes are preferred over the server, so a deserialized
                            // instance works offline.
                            if (_serializedElement != null)
                            {
                                _element = DeserializeByte<HierarchyElement>(_serializedElement);
                                addCache(_element);
                            }
                            else
                            {
                                if (!IsOffline && HierarchyProvider != null)
                                {
                                    log.Debug("ElementMetadata.Element_GetAsync({ItemUri})", ItemUri);
                                    try
                                    {
                                        // RunSync blocks the calling thread while the static lock
                                        // is held. Errors are logged and leave _element null, so
                                        // the load is retried on the next access.
                                        var result = AsyncHelpers.RunSync(() => HierarchyProvider.Element_GetAsync(ItemUri));
                                        if (result.IsSuccess)
                                        {
                                            _element = result.Result;
                                            addCache(_element);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(ex, "Could not get Element_GetAsync for {ItemUri}", ItemUri);
                                    }
                                }
                            }
                        }
                    }
                }

                return _element;
            }
            set
            {
                _element = value;
                if (value != null)
                {
                    // Bytes are rebuilt at once on every non-null assignment, so SerializedElement
                    // matches the new element.
                    _serializedElement = BaseMetadata.SerializeByte(_element);
                    addCache(_element);
                }
            }
        }
        #endregion

        public string GetElementIcon()
        {
            // Non-root nodes pick an icon by site and element type. Root nodes pick one by root
            // type.
            if (this.ElemRootType == ElementRootType.NonRoot)
            {
                // A project site is checked before the element type, so it overrides the level
                // icons below.
                if (this.Element != null && this.Element.SiteType == HierarchySiteType.Project)
                {
                    return Path.Combine(Worker.ICONS, "SingleFolder_32.ico");
                }

                // Element types not handled here fall through to the default icon at the end.
                switch (this.ElemType)
                {
                    case ElementType.Organization:
                        {
                            return Path.Combine(Worker.ICONS, "LEVEL01.ico");
                        }
                    case ElementType.Department:
                        {
                            return Path.Combine(Worker.ICONS, "LEVEL02.ico");
                        }
                    case ElementType.Shelf:
                        {
                            return Path.Combine(Worker.ICONS, "LEVEL03.ico");
                        }
                    case ElementType.Folder:
                        {
                            return Path.Combine(Worker.ICONS, "LEVEL04.ico");
                        }
                    case ElementType.Register:
                        {
                            return Path.Combine(Worker.ICONS, "LEVEL05.ico");
                        }
                }

            }
            else
            {
                switch (this.ElemRootType)
                {
                    case ElementRootType.GlobalSite:
                        {
                            return Path.Combine(Worker.ICONS, "root_globalsites_32.ico");
                        }
                    case ElementRootType.MySite:
                        {
                            return Path.Combine(Worker.ICONS, "root_mysites_32.ico");
                        }
                    case ElementRootType.SharedSite:
                        {
                            return Path.Combine(Worker.ICONS, "root_shares_32.ico");
                        }
                    case ElementRootType.RecycleBin:
                        {
                            return Path.Combine(Worker.ICONS, "root_recyclebin_32.ico");
                        }
                    case ElementRootType.MailBox:
                        {
                            return Path.Combine(Worker.ICONS, "mailbox_32.ico");
                        }
                    case ElementRootType.SearchFavorites:
                        {
                            // Only the top favorites node, at level 1 or below, gets the favorites
                            // icon. Deeper saved searches get the plain search icon.
                            if (this.Level <= 1)
                                return Path.Combine(Worker.ICONS, "search_favorite_32.ico");
                            else
                                return Path.Combine(Worker.ICONS, "search.ico");
                        }
                    case ElementRootType.Favorites:
                        {
                            return Path.Combine(Worker.ICONS, "favorite_32.ico");
                        }
                }
            }

            // This is the default for unmatched root types and unmatched element types.
            return Path.Combine(Worker.ICONS, "root_globalsites_32.ico"); //Global site icon is default
        }

        public int GetElementIdFromItemUri()
        {
            int elementId = 0;
            if (string.IsNullOrEmpty(this.ItemUri))
                return elementId;
            // The id is the last '$'-separated segment. For example, "a$b$42" gives 42, and a URI
            // without '$' gives 0. A non-numeric last segment makes int.Parse throw a
            // FormatException.
            var segments = this.ItemUri.Split('$');
            if (segments.Length < 2)
                return 0;
            else
                return int.Parse(segments[segments.Length - 1]);
        }
    }
}
