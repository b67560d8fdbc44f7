/*
 * Serializable client-side copies of archive configuration: an archive with its database and
 * hybrid-store settings, its nested unit type, scheme descriptors and file import filters. Create
 * copies a config-section element into a client object, and CreateByThis copies it back.
 * FileFilters and FileFilter convert filter lists in both directions through Load, Set and the
 * FilterCS property. OptionalField markers let data serialized before a field existed still
 * deserialize, leaving that field at its default. When FileFilter is null, CreateByThis on Archive
 * and Unit first assigns an empty FileFilters to the object itself, so copying back changes the
 * source object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Nornenia.DB;
using Nornenia.Config;
using static Nornenia.Archive.NorneniaConfigSection;
using Nornenia.Archive;
using Nornenia.Archive.Audit;

namespace Nornenia.Archive.Config.Client
{
    /// <summary>
    /// Abbildung der Datenbankstruktur Archiv. Für Management Clients.
    /// </summary>
    [Serializable()]
    public class Archive
    {
        public string Name;
        public short Id;

        /// <summary>
        /// Marked optional from version 2, so a stream written without it still deserializes and
        /// Status keeps its default value.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        public ComponentStatus Status;

        [OptionalField(VersionAdded = 2)]
        public int TenantId;

        /// <summary>
        /// Read by ConnectionString as a format string, with DBPassWord inserted at the {0}
        /// placeholder.
        /// </summary>
        public string DBConnectionString;
        public DatabaseType DBType;
        public string DBSchema;
        public string DBPassWord;
        public List<AuditElement> ArchiveAuditSettings;

        public FileFilters FileFilter;

        public string HybridStoreUrl;
        public Guid HybridStoreTenant;

        [OptionalField(VersionAdded = 3)]
        public TimeSpan HybridStoreTimeout;


        /// <summary>
        /// Builds the usable connection string with string.Format: "Pwd={0}" with DBPassWord "x"
        /// yields "Pwd=x". A null DBConnectionString throws ArgumentNullException, and stray braces
        /// that are not valid placeholders throw FormatException.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return string.Format(DBConnectionString, DBPassWord);
            }
        }

        public bool UseHybridStore
        {
            get
            {
                // Both parts are required: a non-empty URL together with Guid.Empty, or a real
                // tenant with a null or empty URL, gives false.
                return !string.IsNullOrEmpty(HybridStoreUrl) && Guid.Empty != HybridStoreTenant;
            }
        }

        public object GetHybridStore()
        {
            return new object();
        }

        /// <summary>
        /// Erzeugt eine Kopie des Archive ConfigSection Elements
        /// </summary>
        internal static Archive Create(NorneniaConfigSection.Archive conf)
        {
            // conf must not be null because every field is read from it. FileFilter stays null
            // when conf.FileImportFilter is null, since FileFilters.Create returns null for a null
            // section.
            return new Archive()
            {
                DBConnectionString = conf.dbConnectionString,
                DBPassWord = conf.dbPassWord,
                DBSchema = conf.dbScheme,
                DBType = conf.dbType,
                Id = conf.id,
                Name = conf.name,
                Status = conf.Status,
                TenantId = conf.TenantId,
                ArchiveAuditSettings = AuditElement.ToAuditElementList(conf.Auditing),
                FileFilter = FileFilters.Create(conf.FileImportFilter),
                HybridStoreUrl = conf.HybridStoreUrl,
                HybridStoreTenant = conf.HybridStoreTenant,
                HybridStoreTimeout = conf.HybridStoreTimeout
            };
        }

        /// <summary>
        /// Liefert eine Kopie dieser Archive als ConfigSection Element
        /// </summary>
        internal NorneniaConfigSection.Archive CreateByThis()
        {
            var result = new NorneniaConfigSection.Archive();
            result.dbConnectionString = this.DBConnectionString;
            result.dbPassWord = this.DBPassWord;
            result.dbScheme = this.DBSchema;
            result.dbType = this.DBType;
            result.id = this.Id;
            result.name = this.Name;
            result.Status = this.Status;
            result.TenantId = this.TenantId;
            // Archive audit settings pass true as the second argument, while Unit.CreateByThis
            // passes false for the same conversion.
            result.Auditing = AuditElement.ToConfigSectionList(this.ArchiveAuditSettings, true);
            result.FileImportFilter = new NorneniaConfigSection.FileFiltersCS();
            // Set needs an instance, so a missing filter is replaced by an empty one on this
            // object. The section then receives an empty filter collection and a null
            // AllowIfNotFound.
            if (FileFilter == null)
            {
                FileFilter = new FileFilters();
            }

            FileFilter.Set(result.FileImportFilter);
            result.HybridStoreUrl = HybridStoreUrl;
            result.HybridStoreTenant = HybridStoreTenant;
            result.HybridStoreTimeout = HybridStoreTimeout;
            return result;
        }

        /// <summary>
        /// Unit Informationen des Config 
        /// Analog zu anderen Nornenia Units muss eigentlich Config auch für die Applikation Unit werden.
        /// </summary>
        [Serializable()]
        public class Unit
        {
            public short Id;
            public string Name;
            public int HsmSchemeContent;
            public int HsmSchemeExtension;
            public int HsmSchemeTemporary;
            public RetentionDefinition RetentionTimes;
            public List<AuditElement> UnitAuditSettings;

            public FileFilters FileFilter;

            public NorneniaConfigSection.Archive.StorageType FileStorageType;

            [OptionalField(VersionAdded = 2)]
            public ComponentStatus Status;

            public Unit()
            {
            }

            /// <summary>
            /// Erzeugt eine Kopie des Archive Unit ConfigSection Elements
            /// </summary>
            internal static Archive.Unit Create(NorneniaConfigSection.Archive.Unit conf)
            {
                // Unlike Archive.Create, this always yields a non-null FileFilter, because Load
                // turns a null section into an empty list with AllowIfNotFound null.
                var archiveUnit = new Archive.Unit()
                {
                    HsmSchemeContent = conf.hsmSchemeForCont,
                    HsmSchemeExtension = conf.hsmSchemeForExt,
                    HsmSchemeTemporary = conf.hsmSchemeForTemp,
                    FileStorageType = conf.FileStorageType,
                    Id = conf.id,
                    Name = conf.name,
                    Status = conf.Status

                };
                // Retention times are converted by RetentionDefinition.Create and copied back by
                // RetentionDefinition.CreateByThis in the reverse method.
                archiveUnit.RetentionTimes = RetentionDefinition.Create(conf.RetentionTimes);
                archiveUnit.UnitAuditSettings = AuditElement.ToAuditElementList(conf.Auditing);
                archiveUnit.FileFilter = new FileFilters();
                archiveUnit.FileFilter.Load(conf.FileImportFilter);
                return archiveUnit;
            }

            /// <summary>
            /// Liefert eine Kopie dieses Archive Unit als ConfigSection Element
            /// </summary>
            internal NorneniaConfigSection.Archive.Unit CreateByThis()
            {
                NorneniaConfigSection.Archive.Unit archiveUnit = new NorneniaConfigSection.Archive.Unit();
                archiveUnit.hsmSchemeForCont = HsmSchemeContent;
                archiveUnit.hsmSchemeForExt = HsmSchemeExtension;
                archiveUnit.hsmSchemeForTemp = HsmSchemeTemporary;
                archiveUnit.FileStorageType = FileStorageType;
                archiveUnit.id = Id;
                archiveUnit.name = Name;
                archiveUnit.Status = Status;
                archiveUnit.RetentionTimes = RetentionDefinition.CreateByThis(RetentionTimes);
                archiveUnit.Auditing = AuditElement.ToConfigSectionList(UnitAuditSettings, false);
                archiveUnit.FileImportFilter = new NorneniaConfigSection.FileFiltersCS();
                // Same substitution as in Archive.CreateByThis: a null FileFilter becomes an empty
                // FileFilters stored on this unit before Set runs.
                if (FileFilter == null)
                {
                    FileFilter = new FileFilters();
                }

                FileFilter.Set(archiveUnit.FileImportFilter);
                return archiveUnit;
            }
        }
    }


    /// <summary>
    /// Abbildung der Datenbankstruktur Scheme. Für Management Clients.
    /// </summary>
    [Serializable()]
    public class SchemeInfo
    {
        /// <summary>
        /// Auch wenn ein Scheme invalid ist, muss die SchemeId noch zuzordbar sein.
        /// </summary>
        public int Id;
        public string Name;
        public string StoreName;
        /// <summary>
        /// Interne Flag um zu signalisieren, dass es einen Fehler beim Scheme gibt.
        /// </summary>
        public bool HasError;

        public SchemeInfo()
        {
        }
        /// <summary>
        /// A scheme built with this constructor always starts without an error flag.
        /// </summary>
        public SchemeInfo(int id, string name, string storeName)
        {
            Id = id;
            Name = name;
            StoreName = storeName;
            HasError = false;
        }
        public SchemeInfo(int id, string name, string storeName, bool hasError)
        {
            Id = id;
            Name = name;
            StoreName = storeName;
            HasError = hasError;
        }

        /// <summary>
        /// Stands in for an id that has no known scheme. The format string has no placeholder, so
        /// the id does not appear in the name: CreateDummy(7) gives Id 7, Name "Unknown", an empty
        /// StoreName and HasError true.
        /// </summary>
        public static SchemeInfo CreateDummy(int id)
        {
            return new SchemeInfo(id, string.Format("Unknown", id), string.Empty, true);
        }

        /// <summary>
        /// Returns null when Name was never set, for example after the parameterless constructor.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Wird mit HSM angelegt, true nur wenn ID groesser als 0
        /// </summary>
        private bool IsHsm
        {
            // Id 1 and above count as HSM schemes, so Id 0 or any negative id gives false.
            get { return Id > 0; }
        }

        private bool IsValid
        {
            get
            {
                return !HasError;
            }
        }
    }

    [Serializable()]
    public class FileFilters
    {
        /// <summary>
        /// Null means the value is unset; Load assigns null when it is given a null section.
        /// </summary>
        public bool? AllowIfNotFound;
        public List<FileFilter> FileFiltersList;

        public FileFilters()
        {

        }

        /// <summary>
        /// ffcs must not be null. Each call replaces ffcs.FileFilters with a new collection, so
        /// entries already in it are dropped. A null FileFiltersList leaves the collection empty.
        /// </summary>
        public void Set(NorneniaConfigSection.FileFiltersCS ffcs)
        {
            ffcs.AllowIfNotFound = this.AllowIfNotFound;
            ffcs.FileFilters = new ConfigurationElementCollection<NorneniaConfigSection.FileFilterCS>();
            if (this.FileFiltersList != null)
            {
                foreach (var i in this.FileFiltersList)
                {
                    // The FilterCS getter builds a new section element for each filter, so the
                    // section and this list share no filter objects.
                    ffcs.FileFilters.Add(i.FilterCS);
                }
            }
        }

        /// <summary>
        /// Returns null for a null section, whereas Load on an existing instance produces an empty
        /// list instead.
        /// </summary>
        public static FileFilters Create(NorneniaConfigSection.FileFiltersCS ffcs)
        {
            if (ffcs == null)
            {
                return null;
            }

            var result = new FileFilters();
            result.Load(ffcs);
            return result;
        }

        /// <summary>
        /// Builds a fresh section element and fills it through Set, so the result holds new copies
        /// of every filter.
        /// </summary>
        public NorneniaConfigSection.FileFiltersCS Create()
        {
            var result = new NorneniaConfigSection.FileFiltersCS();
            this.Set(result);
            return result;
        }

        /// <summary>
        /// Replaces FileFiltersList on each call rather than appending, and copies AllowIfNotFound
        /// as is, including null.
        /// </summary>
        internal void Load(NorneniaConfigSection.FileFiltersCS ffcs)
        {
            if (ffcs != null)
            {
                AllowIfNotFound = ffcs.AllowIfNotFound;
                FileFiltersList = new List<FileFilter>();
                foreach (var i in ffcs.FileFilters)
                {
                    // The FilterCS setter copies the five values out of the section element, so
                    // later changes to the element do not reach this list.
                    FileFiltersList.Add(new FileFilter { FilterCS = i });
                }
            }
            else
            {
                AllowIfNotFound = null;
                FileFiltersList = new List<FileFilter>();
            }
        }
    }

    [Serializable()]
    public class FileFilter
    {
        public bool Allow;
        public string RegEx;
        public string FileTypes;
        public string MaxSize;
        public string MinSize;

        public FileFilter()
        {

        }

        /// <summary>
        /// The getter returns a new section element on every read. The setter copies all five
        /// values from the given element, so a null value throws NullReferenceException.
        /// </summary>
        internal NorneniaConfigSection.FileFilterCS FilterCS
        {
            get
            {
                return new NorneniaConfigSection.FileFilterCS
                {
                    Allow = this.Allow,
                    RegEx = this.RegEx,
                    FileTypes = this.FileTypes,
                    MaxSize = this.MaxSize,
                    MinSize = this.MinSize
                };
            }
            set
            {
                this.Allow = value.Allow;
                this.RegEx = value.RegEx;
                this.FileTypes = value.FileTypes;
                this.MaxSize = value.MaxSize;
                this.MinSize = value.MinSize;
            }

        }
    }
}
