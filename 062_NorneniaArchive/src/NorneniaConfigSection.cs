/*
 * Defines the configuration section for the archive settings, built on System.Configuration
 * elements. At the top level it holds scalar settings and a collection of archives. Each archive
 * holds its database connection data, hybrid-store settings, audit entries, an import filter and a
 * collection of units. Each unit adds HSM schemes, retention rules, metadata and a storage type.
 * Sections are read through NorneniaConfigLoader via OpenFile. Clean nulls out empty sub-elements,
 * and MergeConfig overlays one section onto another, matching archives and units by id. The nested
 * validator attributes check path and short values, and the collection classes add typed lookup by
 * id or name.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Configuration;
using Nornenia.Config;
using Nornenia.DB;
using System.ComponentModel;
using System.Collections;
using Nornenia.Utils;
using Nornenia.Archive.Audit;
using System.Text.RegularExpressions;
namespace Nornenia.Archive
{
    [Serializable]
    [NorneniaConfigSectionName("NorneniaArchiveConfig")]
    public class NorneniaConfigSection : NorneniaConfigSectionBase
    {
        /// <summary>
        /// Defaults are set explicitly instead of being left to the property bag.
        /// SectionInformation.Type is set to the assembly-qualified name so that a configuration
        /// file written from this section names a type that resolves back to this class.
        /// </summary>
        public NorneniaConfigSection()
            : base()
        {
            this.EnableFullText = false;
            this.Nornenia3Compatible = false;
            // The three directories start as empty strings rather than null. Their PathValidator
            // has Nullable set, so it returns early on an empty string and the defaults pass
            // validation.
            this.rootDirectory = "";
            this.shelfDirectory = "";
            this.localStorageDirectory = "";
            this.LocationID = 0;
            // Clears the base's external-file reference, so the first branch of Clean does not
            // fire for a freshly built section.
            this.ExternalFile = null;
            this.SectionInformation.Type = typeof(NorneniaConfigSection).AssemblyQualifiedName;
        }
        /// <summary>
        /// Replaces sub-elements that carry no content with null. When the base reports an
        /// ExternalFile, the inline top-level values are cleared first, and because archives then
        /// becomes null the per-archive loop is skipped entirely.
        /// </summary>
        public override void Clean()
        {
            if (!string.IsNullOrEmpty(base.ExternalFile))
            {
                this.EnableFullText = false;
                this.Nornenia3Compatible = false;
                this.rootDirectory = null;
                this.shelfDirectory = null;
                this.archives = null;
                this.localStorageDirectory = null;
            }
            if (this.archives != null)
            {
                foreach (NorneniaConfigSection.Archive a in this.archives)
                {
                    // FileFiltersCS.IsNullOrEmpty treats a filter as empty when it is null, or
                    // when allowIfNotFound is not explicitly false and it has no filter entries.
                    if (FileFiltersCS.IsNullOrEmpty(a.FileImportFilter))
                    {
                        a.FileImportFilter = null;
                    }
                    // HybridStoreEnabled needs both the URL and the tenant string to be non-empty.
                    // For example, a URL with no tenant counts as disabled, so the URL, the tenant
                    // and the timeout are all dropped together.
                    if (a.HybridStoreEnabled == false)
                    {
                        a.HybridStoreUrl = null;
                        a.HybridStoreTenantStr = null;
                        a.HybridStoreTimeoutMinutes = null;
                    }
                    if (a.units != null)
                    {
                        foreach (NorneniaConfigSection.Archive.Unit u in a.units)
                        {
                            // A retention definition counts as empty only when Column, Command and
                            // Parameters are all empty, MustBeFound is false and Default is 0. A
                            // Default of 30 on its own is enough to keep it.
                            if (RetentionDefinition.IsNullOrEmpty(u.RetentionTimes))
                            {
                                u.RetentionTimes = null;
                            }



                            if (u.metadata != null)
                            {
                                // A metadata collection with no entries is replaced by null; a
                                // collection with entries is left as it is.
                                if (u.metadata.Count == 0)
                                    u.metadata = null;
                            }

                            if (FileFiltersCS.IsNullOrEmpty(u.FileImportFilter))
                            {
                                u.FileImportFilter = null;
                            }
                            else
                            {
                                // A unit filter that is kept is also tidied by
                                // FileFiltersCS.Clean, which nulls empty RegEx and FileTypes
                                // values and drops an empty entry list. The archive-level filter
                                // above is only tested for emptiness.
                                u.FileImportFilter.Clean();
                            }

                        }
                    }
                }
            }
        }
        static public string SectionName => "NorneniaArchiveConfig";

        /// <summary>
        /// Creates a new loader for each call and returns whatever section its Load produces for
        /// the given file.
        /// </summary>
        public static NorneniaConfigSection OpenFile(string configFile)
        {
            NorneniaConfigLoader loader = new NorneniaConfigLoader();
            return loader.Load(configFile);
        }

        /// <summary>
        /// Works like the single-argument overload, and also hands back the loader's Configuration.
        /// That object is read after Load, so it belongs to this same load.
        /// </summary>
        public static NorneniaConfigSection OpenFile(string configFile, out Configuration config)
        {
            NorneniaConfigLoader loader = new NorneniaConfigLoader();
            NorneniaConfigSection ret = loader.Load(configFile);
            config = loader.Config;
            return ret;
        }

        [ConfigurationProperty("JobManagerUrl", IsRequired = false)]

        public string JobManagerUrl
        {
            get
            {
                return (string)this["JobManagerUrl"];
            }
            set
            {
                this["JobManagerUrl"] = value;
            }
        }

        [ConfigurationProperty("HsmServerName", IsRequired = false)]
        public string HsmServerName
        {
            get
            {
                return (string)this["HsmServerName"];
            }
            set
            {
                this["HsmServerName"] = (string)value;
            }
        }

        /// <summary>
        /// Has an explicit default of false, so an attribute left out of the file reads as false.
        /// </summary>
        [ConfigurationProperty("HsmAsciiNames", DefaultValue = false, IsRequired = false)]
        public bool HsmAsciiNames
        {
            get
            {
                return (bool)this["HsmAsciiNames"];
            }
            set
            {
                this["HsmAsciiNames"] = value;
            }
        }

        [ConfigurationProperty("EnableFullText", DefaultValue = false, IsRequired = false)]


        public bool EnableFullText
        {
            get
            {
                return (bool)this["EnableFullText"];
            }
            set
            {
                this["EnableFullText"] = (bool)value;
            }
        }

        /// <summary>
        /// There is no DefaultValue in the attribute; the constructor sets the value to false.
        /// </summary>
        [ConfigurationProperty("Nornenia3Compatible", IsRequired = false)]

        public bool Nornenia3Compatible
        {
            get
            {
                return (bool)this["Nornenia3Compatible"];
            }
            set
            {
                this["Nornenia3Compatible"] = (bool)value;
            }
        }


        [ConfigurationProperty("LocationID", IsRequired = false)]
        public int LocationID
        {
            get
            {
                return (int)this["LocationID"];
            }
            set
            {
                this["LocationID"] = (int)value;
            }
        }




        /// <summary>
        /// The getter casts the stored value to short, so anything assigned to the bag under
        /// DefaultArchive must already be a short. MergeConfig copies this value across.
        /// </summary>
        [ConfigurationProperty("DefaultArchive", IsRequired = false)]

        public short defaultArchive
        {
            get
            {
                return (short)this["DefaultArchive"];
            }
            set
            {
                this["DefaultArchive"] = (short)value;
            }
        }


        /// <summary>
        /// The validator is configured as a directory that must exist, with an empty string
        /// allowed. A non-empty value naming a folder that is missing fails validation for this
        /// property.
        /// </summary>
        [ConfigurationProperty("RootDirectory", IsRequired = false)]
        [PathValidator(IsFile = false, MustExist = true, Nullable = true)]
        public String rootDirectory
        {
            get
            {
                return (String)this["RootDirectory"];
            }
            set
            {
                this["RootDirectory"] = (String)value;
            }
        }

        [ConfigurationProperty("LocalStorageDirectory", IsRequired = false)]
        [PathValidator(IsFile = false, MustExist = true, Nullable = true)]
        public String localStorageDirectory
        {
            get
            {
                return (String)this["LocalStorageDirectory"];
            }
            set
            {
                this["LocalStorageDirectory"] = (String)value;
            }
        }




        /// <summary>
        /// This section-level Auditing is a plain bool. Archive and Unit reuse the attribute name
        /// Auditing for a collection of audit entries, which is a different property on a different
        /// element.
        /// </summary>
        [ConfigurationProperty("Auditing", DefaultValue = false, IsRequired = false)]



        public Boolean auditing
        {
            get
            {
                return (Boolean)this["Auditing"];
            }
            set
            {
                this["Auditing"] = (Boolean)value;
            }
        }



        [ConfigurationProperty("ShelfDirectory", IsRequired = false)]
        [PathValidator(IsFile = false, MustExist = true, Nullable = true)]
        public String shelfDirectory
        {
            get
            {
                return (String)this["ShelfDirectory"];
            }
            set
            {
                this["ShelfDirectory"] = value;
            }
        }


        /// <summary>
        /// The typed collection of archive elements, keyed by archive id. Clean can set it to null,
        /// and MergeConfig iterates it without a null check.
        /// </summary>
        [ConfigurationProperty("Archives", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(ArchiveCollection))]
        public ArchiveCollection archives
        {
            get
            {
                return (ArchiveCollection)this["Archives"];
            }
            set
            {
                this["Archives"] = (ArchiveCollection)value;
            }
        }

        /// <summary>
        /// Opens the HKLM key read-only and returns its NorneniaPath value with every trailing
        /// backslash removed. It returns null when the key is missing or the value is missing or is
        /// not a string. The using block disposes the key, and also accepts a null key.
        /// </summary>
        private static string GetNorneniaRootDirectory()
        {
            string programW6432 = Environment.Is64BitProcess ? "ProgramW6432" : "ProgramW6432";

            string keyPath = $@"SOFTWARE\{programW6432}\Asseco\Nornenia";

            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath, false))
            {
                string dir = key?.GetValue("NorneniaPath") as string;
                return dir?.TrimEnd('\\');
            }
        }

        /// <summary>
        /// The value is computed on every read and nothing is cached. While RootDirectory is empty,
        /// each read queries the registry again.
        /// </summary>
        public string ResolvedRootDirectory
        {
            get
            {
                // The order is the explicit RootDirectory, then the registry installation folder,
                // then the folder of the source file. An empty string counts as not set at each step.
                string ret = this.rootDirectory;
                if (string.IsNullOrEmpty(ret))
                {
                    string pamroot = NorneniaConfigSection.GetNorneniaRootDirectory();
                    // NorneniaPath has already lost its trailing backslash, so GetDirectoryName yields
                    // the parent of the installation folder. For example "C:\Apps\Nornenia\Bin\" is
                    // trimmed to "C:\Apps\Nornenia\Bin", the parent is "C:\Apps\Nornenia", and the result is
                    // "C:\Apps\Nornenia\..\Archive\", which points at "C:\Apps\Archive\".
                    ret = string.IsNullOrEmpty(pamroot) ? null : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(pamroot), @"..\Archive\");
                }
                if (string.IsNullOrEmpty(ret))
                {
                    // Last fallback is the folder of the file this section was read from, or null
                    // when the section was not loaded from a file.
                    string src = this.ElementInformation?.Source;
                    ret = string.IsNullOrEmpty(src) ? src : System.IO.Path.GetDirectoryName(src);
                }
                return ret;
            }
        }

        
        /// <summary>
        /// Overlays sFrom onto sInto in place. The top-level values listed here are overwritten.
        /// JobManagerUrl, HsmAsciiNames, auditing and the shelf and local storage directories keep
        /// sInto's values. Nothing is ever removed from sInto. The method iterates sFrom.archives,
        /// sInto.archives and the unit collections without null checks, so it needs sections whose
        /// collections have not been nulled by Clean.
        /// </summary>
        public static void MergeConfig(NorneniaConfigSection sFrom, NorneniaConfigSection sInto)
        {
            sInto.EnableFullText = sFrom.EnableFullText;
            sInto.HsmServerName = sFrom.HsmServerName;
            sInto.LocationID = sFrom.LocationID;
            sInto.Nornenia3Compatible = sFrom.Nornenia3Compatible;
            sInto.defaultArchive = sFrom.defaultArchive;
            sInto.rootDirectory = sFrom.rootDirectory;

            // Archives are matched by id. Example: sFrom holds archive 5 with units 1 and 2, and
            // sInto holds archive 5 with unit 1 plus archive 7. Afterwards archive 5 has unit 1
            // updated and unit 2 added, and archive 7 is untouched.
            foreach (NorneniaConfigSection.Archive sa in sFrom.archives)
            {
                NorneniaConfigSection.Archive ca = sInto.archives.FindById(sa.id);
                if (ca != null)
                {
                    // Only the name and database settings of a matched archive are copied. Its
                    // status, tenant, hybrid-store, filter and auditing values stay as they were
                    // in sInto.
                    ca.name = sa.name;
                    ca.dbConnectionString = sa.dbConnectionString;
                    ca.dbEncryptedPassWord = sa.dbEncryptedPassWord;
                    ca.dbScheme = sa.dbScheme;
                    ca.dbType = sa.dbType;

                    foreach (NorneniaConfigSection.Archive.Unit su in sa.units)
                    {
                        NorneniaConfigSection.Archive.Unit cu = ca.units.FindById(su.id);
                        if (cu != null)
                        {
                            cu.name = su.name;
                            // A matched unit gets its name, schemes, storage type and retention
                            // rules. Its status, metadata, auditing and filter keep sInto's
                            // values.
                            cu.hsmSchemeForCont = su.hsmSchemeForCont;
                            cu.hsmSchemeForExt = su.hsmSchemeForExt;
                            cu.hsmSchemeForTemp = su.hsmSchemeForTemp;
                            cu.FileStorageType = su.FileStorageType;
                            // The retention rules are rebuilt field by field into a new
                            // RetentionDefinition, rather than assigning su's element to cu. A
                            // null source clears the target.
                            if (su.RetentionTimes != null)
                            {
                                cu.RetentionTimes = new RetentionDefinition();
                                cu.RetentionTimes.Column = su.RetentionTimes.Column;
                                cu.RetentionTimes.Command = su.RetentionTimes.Command;
                                cu.RetentionTimes.Default = su.RetentionTimes.Default;
                                cu.RetentionTimes.MustBeFound = su.RetentionTimes.MustBeFound;
                                cu.RetentionTimes.Parameters = su.RetentionTimes.Parameters;
                            }
                            else
                            {
                                cu.RetentionTimes = null;
                            }
                        }
                        else
                        {
                            ca.units.Add(su);
                        }
                    }
                }
                else
                {
                    // An archive id that sInto lacks is added whole, including all its units.
                    sInto.archives.Add(sa);
                }
            }
        }
        /// <summary>
        /// Validates string configuration values as file or directory paths. The three flags are
        /// fixed by the constructor, which PathValidatorAttribute calls with its own settings.
        /// </summary>
        public class PathValidator : ConfigurationValidatorBase
        {
            bool isFile;
            bool mustExist;
            bool nullable;

            public PathValidator(bool isFile, bool mustExist, bool nullable)
            {
                this.isFile = isFile;
                this.mustExist = mustExist;
                this.nullable = nullable;
            }
            public override bool CanValidate(Type type)
            {
                // Only string properties are accepted; the path properties in this section are all
                // strings.
                return type == typeof(string);
            }
            public override void Validate(Object value)
            {
                // With nullable set, an empty string is accepted without touching the file system.
                if (nullable)
                    if (value.ToString() == String.Empty)
                        return;

                if (isFile)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(value.ToString());
                    // With mustExist false, only the path object is built and nothing on disk is
                    // checked. With it true, a missing file ends Validate with an exception.
                    if (mustExist)
                        if (!(fi.Exists))
                        {
                            System.IO.FileStream fs = fi.OpenRead();
                            throw new System.IO.FileNotFoundException(value.ToString());
                        }
                }
                else
                {
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(value.ToString());
                    // The directory branch mirrors the file branch: a missing directory ends
                    // Validate with an exception when mustExist is set.
                    if (mustExist)
                        if (!(di.Exists))
                        {
                            System.IO.FileInfo[] dirFiles = di.GetFiles();
                            throw new System.IO.DirectoryNotFoundException(value.ToString());
                        }
                }
            }
        }
        /// <summary>
        /// The parameterless constructor leaves isFile and nullable true and mustExist false. The
        /// properties in this section override these with named arguments, for example IsFile =
        /// false and MustExist = true. ValidatorInstance builds a fresh PathValidator from the
        /// current settings on every read.
        /// </summary>
        public sealed class PathValidatorAttribute : ConfigurationValidatorAttribute
        {
            public PathValidatorAttribute()
            {
            }

            public PathValidatorAttribute(bool isFile, bool mustExist, bool nullable)
            {
                this.isFile = isFile;
                this.mustExist = mustExist;
                this.nullable = nullable;
            }

            public bool IsFile { get => isFile; set => isFile = value; }
            public bool MustExist { get => mustExist; set => mustExist = value; }
            public bool Nullable { get => nullable; set => nullable = value; }
            bool mustExist;
            bool isFile = true;
            bool nullable = true;

            public override ConfigurationValidatorBase ValidatorInstance
            {
                get
                {
                    return new PathValidator(isFile, mustExist, nullable);
                }
            }
        }
        /// <summary>
        /// Checks a short value against the range from rangeMin to rangeMax. Convert.ToInt16 throws
        /// OverflowException for a number outside the short range before any range test runs.
        /// </summary>
        public class ShortValidator : ConfigurationValidatorBase
        {
            short rangeMin;
            short rangeMax;
            bool excludeRange;

            public ShortValidator(short min, short max, bool excludeRange)
            {
                rangeMin = min;
                rangeMax = max;
                this.excludeRange = excludeRange;
            }
            public override bool CanValidate(Type type)
            {
                return type == typeof(Int16);
            }
            public override void Validate(Object value)
            {
                Int16 spec = Convert.ToInt16(value);

                // With excludeRange set, values strictly inside the range are rejected and the
                // bounds themselves pass. Example: with a range of 0 to 10, the value 5 fails
                // while 0, 10 and 11 pass.
                if (excludeRange)
                {
                    if (spec > rangeMin && spec < rangeMax)
                        throw new ConfigurationErrorsException(
                            string.Format("Value must be greater than {0} and less than {1}.",
                            rangeMin, rangeMax));
                }
                else
                {
                    // Otherwise the range is inclusive. For Archive.id (0 to 4095), 4095 passes
                    // and 4096 fails.
                    if (spec < rangeMin || spec > rangeMax)
                        throw new ConfigurationErrorsException(
                            string.Format("Value must be between {0} and {1}.",
                            rangeMin, rangeMax));
                }
            }
        }

        /// <summary>
        /// Supplies a ShortValidator for a property. The two-argument constructor is used with an
        /// inclusive range, as on Archive.id. The parameterless one starts with the full short
        /// range, so it accepts any short until MinValue and MaxValue are set, as on Unit.id.
        /// </summary>
        public sealed class ShortValidatorAttribute : ConfigurationValidatorAttribute
        {
            public ShortValidatorAttribute(short min, short max, bool excludeRange)
            {
                this.min = min;
                this.max = max;
                this.excludeRange = excludeRange;
            }

            public ShortValidatorAttribute(short min, short max)
            {
                this.min = min;
                this.max = max;
                this.excludeRange = false;
            }

            public ShortValidatorAttribute()
            {
                this.min = System.Int16.MinValue;
                this.max = System.Int16.MaxValue;
                this.excludeRange = false;
            }

            public short MinValue { get => min; set => min = value; }
            public short MaxValue { get => max; set => max = value; }
            public bool ExcludeRange { get => excludeRange; set => excludeRange = value; }

            short min;
            short max;
            bool excludeRange;

            public override ConfigurationValidatorBase ValidatorInstance
            {

                get { return new ShortValidator(min, max, excludeRange); }
            }
        }

        [Serializable]

        [ConfigurationCollection(typeof(Archive.Unit))]
        public class UnitsCollection : ConfigurationElementCollection
        {
            public UnitsCollection()
            {
            }

            protected override ConfigurationElement CreateNewElement()
            {
                return new Archive.Unit();
            }

            protected override Object GetElementKey(ConfigurationElement element)
            {
                // The key is the short id, so two units with the same id map to the same key
                // within one archive.
                return ((Archive.Unit)element).id;
            }

            public int IndexOf(Archive.Unit item)
            {
                return BaseIndexOf(item);
            }

            public new Archive.Unit this[int index]
            {
                get { return (Archive.Unit)BaseGet(index); }
                // The element at the index is replaced; at the end the new one is appended.
                set { if (index >= 0 && index < Count) BaseRemoveAt(index); BaseAdd(index, value); }
            }

            public void Add(Archive.Unit item)
            {
                BaseAdd(item);
            }

            /// <summary>
            /// Removes only the first unit whose id matches, and reports whether one was found.
            /// </summary>
            public bool RemoveById(short id)
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    if (this[i].id == id)
                    {
                        this.BaseRemoveAt(i);
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Copies the units into a list first, so a foreach over this collection walks a
            /// snapshot. Elements added or removed during the loop are not seen. Because this
            /// method is declared on the derived class, foreach on a UnitsCollection variable picks
            /// it and yields typed Unit elements.
            /// </summary>
            public IEnumerator<Archive.Unit> GetEnumerator()
            {
                List<Archive.Unit> ret = new List<Archive.Unit>();
                for (int i = 0; i < this.Count; ++i)
                {
                    ret.Add(this[i]);
                }
                return ret.GetEnumerator();
            }

            /// <summary>
            /// Takes an int and compares it against the short id, which widens. Any value outside
            /// the short range never matches and returns null.
            /// </summary>
            public Archive.Unit FindById(int ArchiveUnitID)
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    if (this[i].id == ArchiveUnitID)
                        return this[i];
                }
                return null;
            }

            public Archive.Unit FindByName(string archiveUnitName)
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    // The name comparison ignores case (string.Compare with ignoreCase true) and
                    // the first match wins.
                    if (string.Compare(this[i].name, archiveUnitName, true) == 0)
                    {
                        return this[i];
                    }
                }
                return null;

            }

        }

        [ConfigurationCollection(typeof(Archive))]
        public class ArchiveCollection : ConfigurationElementCollection
        {
            public ArchiveCollection()
            {
            }

            protected override ConfigurationElement CreateNewElement()
            {
                return new Archive();
            }

            protected override Object GetElementKey(ConfigurationElement element)
            {
                return ((Archive)element).id;
            }

            public int IndexOf(Archive item)
            {
                return BaseIndexOf(item);
            }

            public new Archive this[int index]
            {
                get { return (Archive)BaseGet(index); }
                set { if (index >= 0 && index < Count) BaseRemoveAt(index); BaseAdd(index, value); }
            }

            public bool RemoveById(short id)
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    if (this[i].id == id)
                    {
                        this.BaseRemoveAt(i);
                        return true;
                    }
                }
                return false;
            }


            public void Add(Archive item)
            {
                BaseAdd(item);
            }

            public IEnumerator<Archive> GetEnumerator()
            {
                List<Archive> ret = new List<Archive>();
                for (int i = 0; i < this.Count; ++i)
                {
                    ret.Add(this[i]);
                }
                return ret.GetEnumerator();
            }

            /// <summary>
            /// Returns the first archive whose id equals ArchiveID, or null. MergeConfig relies on
            /// the null result to decide between updating and adding.
            /// </summary>
            public Archive FindById(int ArchiveID)
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    if (this[i].id == ArchiveID)
                    {
                        return this[i];
                    }
                }
                return null;
            }

            public Archive FindByName(string archiveName)
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    // Matches names case-insensitively, returning the first hit.
                    if (string.Compare(this[i].name, archiveName, true) == 0)
                    {
                        return this[i];
                    }
                }
                return null;

            }
        }

        
        /// <summary>
        /// One archive entry. It carries database access data, optional hybrid-store settings,
        /// audit overrides, an archive-level import filter and its units.
        /// </summary>
        public class Archive : ConfigurationElement
        {
            public Archive()
                : base()
            {
            }

            [ConfigurationProperty("Name", IsRequired = true)]
            public string name
            {
                get
                {
                    return (string)this["Name"];
                }
                set
                {
                    this["Name"] = value;
                }
            }
            /// <summary>
            /// The attribute allows ids 0 to 4095 inclusive.
            /// </summary>
            [ShortValidator(0, 4095)]
            [ConfigurationProperty("Id", IsRequired = true)]
            public short id
            {
                get
                {
                    return (short)this["Id"];
                }
                set
                {
                    this["Id"] = value;
                }
            }

            /// <summary>
            /// The status defaults to Online and is read from text through
            /// ComponentStatusTypeConverter.
            /// </summary>
            [ConfigurationProperty("status", DefaultValue = ComponentStatus.Online, IsRequired = false)]
            [TypeConverter(typeof(ComponentStatusTypeConverter))]
            public ComponentStatus Status
            {
                get
                {
                    return (ComponentStatus)this["status"];
                }
                set
                {
                    this["status"] = value;
                }
            }

            /// <summary>
            /// tenantId defaults to 1 and is converted from text by TenantTypeConverter.
            /// </summary>
            [ConfigurationProperty("tenantId", DefaultValue = 1, IsRequired = false)]
            [TypeConverter(typeof(TenantTypeConverter))]
            public int TenantId
            {
                get
                {
                    return (int)this["tenantId"];
                }
                set
                {
                    this["tenantId"] = value;
                }
            }

            [ConfigurationProperty("DbType", IsRequired = true)]
            public DatabaseType dbType
            {
                get
                {
                    return (DatabaseType)this["DbType"];
                }
                set
                {
                    this["DbType"] = value;
                }
            }
            [ConfigurationProperty("DbScheme", IsRequired = true)]
            public string dbScheme
            {
                get
                {
                    return (string)this["DbScheme"];
                }
                set
                {
                    this["DbScheme"] = (string)value;
                }
            }
            [ConfigurationProperty("DbConnectionString", IsRequired = true)]
            public string dbConnectionString
            {
                get
                {
                    return (string)this["DbConnectionString"];
                }
                set
                {
                    this["DbConnectionString"] = (string)value;
                }
            }
            /// <summary>
            /// Holds the password only in encrypted form; dbPassWord is the plaintext view over it.
            /// </summary>
            [ConfigurationProperty("DbEncryptedPassWord", IsRequired = false)]
            public string dbEncryptedPassWord
            {
                get
                {
                    return (string)this["DbEncryptedPassWord"];
                }
                set
                {
                    this["DbEncryptedPassWord"] = value;
                }
            }

            /// <summary>
            /// Has no storage of its own. Reading decrypts dbEncryptedPassWord through
            /// CryptographyCrypter, and an empty stored value yields an empty string without
            /// calling decrypt. Writing an empty value stores an empty string rather than null.
            /// </summary>
            public string dbPassWord

            {
                get { return string.IsNullOrEmpty(this.dbEncryptedPassWord) ? string.Empty : DecryptString(this.dbEncryptedPassWord); }
                set
                {
                    if (string.IsNullOrEmpty(value)) { this.dbEncryptedPassWord = string.Empty; }
                    else { this.dbEncryptedPassWord = EncryptString(value); }
                }
            }

            private string DecryptString(string s)
            {
                return CryptographyCrypter.decrypt(s);
            }
            private string EncryptString(string s)
            {
                return CryptographyCrypter.encrypt(s);
            }

            /// <summary>
            /// The connection string is used as a composite format string, with the decrypted
            /// password as argument {0}. Example: "User Id=u;Password={0}" with password "p" gives
            /// "User Id=u;Password=p". Any other literal braces must be doubled, or string.Format
            /// throws FormatException.
            /// </summary>
            public string MakeConnectionString()
            {
                return string.Format(this.dbConnectionString,this.dbPassWord);

            }


            [ConfigurationProperty("HybridStoreUrl", IsRequired = false)]
            public string HybridStoreUrl
            {
                get
                {
                    return (string)this["HybridStoreUrl"];
                }
                set
                {
                    this["HybridStoreUrl"] = value;
                }
            }
            [ConfigurationProperty("HybridStoreTenant", IsRequired = false)]
            public string HybridStoreTenantStr
            {
                get
                {
                    return (string)this["HybridStoreTenant"];
                }
                set
                {
                    this["HybridStoreTenant"] = value;
                }
            }
            [ConfigurationProperty("HybridStoreTimeoutMinutes", IsRequired = false)]
            public int? HybridStoreTimeoutMinutes
            {
                get
                {
                    return (int?)this["HybridStoreTimeoutMinutes"];
                }
                set
                {
                    this["HybridStoreTimeoutMinutes"] = value;
                }
            }
            /// <summary>
            /// The getter parses the fully assembled connection string, password included, and
            /// takes Item3 as the mode.
            /// </summary>
            public DbMode DatabaseMode
            {
                get
                {
                    DbMode ret = DBAccess.NorneniaDBConnection.getConnectionStringInfo(this.MakeConnectionString()).Item3;
                    if (ret == DbMode.Default)
                    {
                        // An explicit mode inside the connection string wins. Only Default falls
                        // back to the global database restriction.
                        ret = DBAccess.NorneniaDBConnection.GetGlobalDatabaseRestriction();
                    }
                    return ret;
                }
                set
                {
                    // Default and ReadWrite remove any DatabaseMode entry and otherwise leave the
                    // connection string untouched.
                    if ((value == DbMode.Default) || (value == DbMode.ReadWrite))
                    {
                        // stay with connection string which does not contain mode
                        System.Data.Common.DbConnectionStringBuilder dcsb = new System.Data.Common.DbConnectionStringBuilder();
                        dcsb.ConnectionString = this.dbConnectionString;
                        if (dcsb.Remove("DatabaseMode"))
                            this.dbConnectionString = dcsb.ConnectionString;
                    }
                    else
                    {
                        // Any other mode is written as its enum name under the DatabaseMode key,
                        // replacing an earlier entry. The builder then rebuilds the whole
                        // connection string.
                        System.Data.Common.DbConnectionStringBuilder dcsb = new System.Data.Common.DbConnectionStringBuilder();
                        dcsb.ConnectionString = this.dbConnectionString;
                        dcsb["DatabaseMode"] = value.ToString();
                        this.dbConnectionString = dcsb.ConnectionString;
                    }
                }
            }

            /// <summary>
            /// Both the URL and the tenant must be non-empty. Clean uses this flag to drop all
            /// three hybrid-store values together.
            /// </summary>
            public bool HybridStoreEnabled
            {
                get
                {
                    return !string.IsNullOrEmpty(this.HybridStoreUrl) && !string.IsNullOrEmpty(this.HybridStoreTenantStr);
                }
            }

            /// <summary>
            /// An unset value reads as 60 minutes.
            /// </summary>
            public TimeSpan HybridStoreTimeout
            {
                get
                {
                    int? ret = this.HybridStoreTimeoutMinutes;
                    if (ret != null)
                        return TimeSpan.FromMinutes((double)ret);
                    else
                        return TimeSpan.FromMinutes(60);
                }
                set
                {
                    // Zero and 60 minutes are stored as null, so the default is not written. Other
                    // values keep whole minutes only: 90.5 minutes is stored as 90, and 30 seconds
                    // is stored as 0, which then reads back as TimeSpan.Zero.
                    if ((value == TimeSpan.Zero) || (value == TimeSpan.FromMinutes(60)))
                        this.HybridStoreTimeoutMinutes = null;
                    else
                        this.HybridStoreTimeoutMinutes = (int)value.TotalMinutes;
                }
            }

            /// <summary>
            /// Typed view over HybridStoreTenantStr. A non-empty string that is not a valid GUID
            /// makes the getter throw FormatException from the Guid constructor.
            /// </summary>
            public Guid HybridStoreTenant
            {

                get
                {
                    if (string.IsNullOrEmpty(this.HybridStoreTenantStr))
                        return Guid.Empty;
                    else
                        return new Guid(this.HybridStoreTenantStr);
                }
                set
                {
                    // Guid.Empty clears the string, which also turns HybridStoreEnabled off. Other
                    // values are stored in the hyphenated "D" format.
                    if (value == Guid.Empty)
                        this.HybridStoreTenantStr = null;
                    else
                        this.HybridStoreTenantStr = value.ToString("D");
                }
            }

            /// <summary>
            /// Chooses where a unit's files are stored; Unit.FileStorageType defaults to Hsm.
            /// </summary>
            public enum StorageType
            {
                Hsm,
                HybridStore
            }

            /// <summary>
            /// These are the archive-level audit entries. AuditElementCS.IsEnabled accepts a parent
            /// list, so an entry at a lower level can take its default from a matching entry at
            /// this level.
            /// </summary>
            [ConfigurationProperty("Auditing", IsDefaultCollection = false, IsRequired = false)]
            [ConfigurationCollection(typeof(ConfigurationElementCollection<AuditElementCS>))]
            public ConfigurationElementCollection<AuditElementCS> Auditing
            {
                get
                {
                    return (ConfigurationElementCollection<AuditElementCS>)this["Auditing"];
                }
                set
                {
                    this["Auditing"] = value;
                }
            }


            /// <summary>
            /// The archive-level filter. FileFiltersCS.CreateFilter combines it with a unit's
            /// filter.
            /// </summary>
            [ConfigurationProperty("fileImportFilter", IsRequired = false)]
            public FileFiltersCS FileImportFilter
            {
                get
                {
                    return (FileFiltersCS)this["fileImportFilter"];
                }
                set
                {
                    this["fileImportFilter"] = (FileFiltersCS)value;
                }
            }


            [ConfigurationProperty("Units", IsDefaultCollection = false)]
            [ConfigurationCollection(typeof(UnitsCollection))]
            public UnitsCollection units
            {
                get
                {
                    return (UnitsCollection)this["Units"];
                }
                set
                {
                    this["Units"] = (UnitsCollection)value;
                }
            }
            /// <summary>
            /// One storage unit within an archive, identified by an id that must be unique within
            /// its UnitsCollection.
            /// </summary>
            public class Unit : ConfigurationElement
            {

                public Unit()
                    : base()
                {
                }

                [ConfigurationProperty("Name", IsRequired = true)]
                public string name
                {
                    get
                    {
                        return (string)this["Name"];
                    }
                    set
                    {
                        this["Name"] = value;
                    }
                }

                /// <summary>
                /// The named arguments limit the unit id to 0 to 999 inclusive, overriding the full
                /// short range of the parameterless constructor.
                /// </summary>
                [ConfigurationProperty("Id", IsRequired = true)]
                [ShortValidator(MinValue = 0, MaxValue = 999)]
                public short id
                {
                    get
                    {
                        return (short)this["Id"];
                    }
                    set
                    {
                        this["Id"] = value;
                    }
                }
                [TypeConverter(typeof(ComponentStatusTypeConverter))]
                [ConfigurationProperty("status", DefaultValue = ComponentStatus.Online, IsRequired = false)]
                public ComponentStatus Status
                {
                    get
                    {
                        return (ComponentStatus)this["status"];
                    }
                    set
                    {
                        this["status"] = value;
                    }
                }

                /// <summary>
                /// Both HsmSchemeForCont and HsmSchemeForExt are required; HsmSchemeForTemp below
                /// is optional.
                /// </summary>
                [ConfigurationProperty("HsmSchemeForCont", IsRequired = true)]
                public int hsmSchemeForCont
                {
                    get
                    {
                        return (int)this["HsmSchemeForCont"];
                    }
                    set
                    {
                        this["HsmSchemeForCont"] = (int)value;
                    }
                }

                [ConfigurationProperty("HsmSchemeForExt", IsRequired = true)]
                public int hsmSchemeForExt
                {
                    get
                    {
                        return (int)this["HsmSchemeForExt"];
                    }
                    set
                    {
                        this["HsmSchemeForExt"] = (int)value;
                    }
                }

                [ConfigurationProperty("HsmSchemeForTemp", IsRequired = false)]
                public int hsmSchemeForTemp
                {
                    get
                    {
                        return (int)this["HsmSchemeForTemp"];
                    }
                    set
                    {
                        this["HsmSchemeForTemp"] = (int)value;
                    }
                }



                /// <summary>
                /// Optional. Clean nulls it when it carries no content, and MergeConfig copies it
                /// field by field.
                /// </summary>
                [ConfigurationProperty("RetentionTimes", IsRequired = false)]
                public RetentionDefinition RetentionTimes
                {
                    get
                    {
                        return (RetentionDefinition)this["RetentionTimes"];
                    }
                    set
                    {
                        this["RetentionTimes"] = (RetentionDefinition)value;
                    }
                }

                /// <summary>
                /// Clean replaces an empty collection with null, so code reading it must allow for
                /// null.
                /// </summary>
                [ConfigurationProperty("MetaData",  IsDefaultCollection = false)]
                [ConfigurationCollection(typeof(MetadataCollection))]
                public MetadataCollection metadata
                {
                    get
                    {
                        return (MetadataCollection)this["MetaData"];
                    }
                    set
                    {
                        this["MetaData"] = value;
                    }
                }
                /// <summary>
                /// Defaults to Hsm when the attribute is missing.
                /// </summary>
                [ConfigurationProperty("StorageType", DefaultValue = StorageType.Hsm, IsRequired = false)]
                public StorageType FileStorageType
                {
                    get
                    {
                        return ((StorageType)this["StorageType"]);
                    }
                    set
                    {
                        this["StorageType"] = (StorageType)value;
                    }
                }


                [ConfigurationProperty("Auditing", IsDefaultCollection = false, IsRequired = false)]
                [ConfigurationCollection(typeof(ConfigurationElementCollection<AuditElementCS>))]
                public ConfigurationElementCollection<AuditElementCS> Auditing
                {
                    get
                    {
                        return (ConfigurationElementCollection<AuditElementCS>)this["Auditing"];
                    }
                    set
                    {
                        this["Auditing"] = value;
                    }
                }


                [ConfigurationProperty("fileImportFilter", IsRequired = false)]
                public FileFiltersCS FileImportFilter
                {
                    get
                    {
                        return (FileFiltersCS)this["fileImportFilter"];
                    }
                    set
                    {
                        this["fileImportFilter"] = (FileFiltersCS)value;
                    }
                }




            }

        }

        /// <summary>
        /// Describes how a retention time is obtained: a command with parameters, an optional
        /// column, a default value and a MustBeFound flag.
        /// </summary>
        public class RetentionDefinition : ConfigurationElement
        {
            public RetentionDefinition()
                : base()
            {
            }
            [ConfigurationProperty("Column", IsRequired = false)]
            public string Column
            {
                get
                {
                    return (string)this["Column"];
                }
                set
                {
                    this["Column"] = value;
                }
            }

            [ConfigurationProperty("Command", IsRequired = true)]
            public string Command
            {
                get
                {
                    return (string)this["Command"];
                }
                set
                {
                    this["Command"] = value;
                }
            }

            [ConfigurationProperty("Default", IsRequired = true)]
            public int Default
            {
                get
                {
                    return (int)this["Default"];
                }
                set
                {
                    this["Default"] = value;
                }
            }

            [ConfigurationProperty("Parameters", IsRequired = true)]
            public string Parameters
            {
                get
                {
                    return (string)this["Parameters"];
                }
                set
                {
                    this["Parameters"] = value;
                }
            }

            [ConfigurationProperty("MustBeFound", IsRequired = true)]
            public bool MustBeFound
            {
                get
                {
                    return (bool)this["MustBeFound"];
                }
                set
                {
                    this["MustBeFound"] = value;
                }
            }


            /// <summary>
            /// Empty means null, or all three strings empty with MustBeFound false and Default 0.
            /// Setting any one field makes the definition non-empty.
            /// </summary>
            public static bool IsNullOrEmpty(RetentionDefinition def)
            {
                return (def == null) || (string.IsNullOrEmpty(def.Column) && string.IsNullOrEmpty(def.Command) && string.IsNullOrEmpty(def.Parameters) && !def.MustBeFound && (def.Default == 0));
            }
        };


        [ConfigurationCollection(typeof(MetaData))]

        public class MetadataCollection : ConfigurationElementCollection
        {
            public MetadataCollection()
                : base()
            {
            }

            protected override ConfigurationElement CreateNewElement()
            {
                return new MetaData();
            }

            protected override Object GetElementKey(ConfigurationElement element)
            {
                return ((MetaData)element).Name;
            }

            public int IndexOf(MetaData item)
            {
                return BaseIndexOf(item);
            }

            public MetaData this[int index]
            {
                get { return (MetaData)BaseGet(index); }
                set { if (index >= 0 && index < Count) BaseRemoveAt(index); BaseAdd(index, value); }
            }

            public void Add(MetaData item)
            {
                BaseAdd(item);
            }

            /// <summary>
            /// Compares names with ==, which is case-sensitive, while FindByName ignores case. Only
            /// the first match is removed.
            /// </summary>
            public bool RemoveByName(string name)
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    if (this[i].Name == name)
                    {
                        this.BaseRemoveAt(i);
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Returns an enumerator over a list snapshot, as the other collections do.
            /// </summary>
            public IEnumerator<MetaData> GetEnumerator()
            {
                List<MetaData> ret = new List<MetaData>();
                for (int i = 0; i < this.Count; ++i)
                {
                    ret.Add(this[i]);
                }
                return ret.GetEnumerator();
            }

            public MetaData FindByName(string name)
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    if (string.Compare(this[i].Name, name, true) == 0)
                        return this[i];
                }
                return null;
            }

        }

        /// <summary>
        /// A single name/value pair attached to a unit; both parts are required.
        /// </summary>
        public class MetaData : ConfigurationElement
        {
            public MetaData()
                : base()
            {
            }

            [ConfigurationProperty("Name", IsRequired = true)]
            public string Name
            {
                get
                {
                    return (string)this["Name"];
                }
                set
                {
                    this["Name"] = value;
                }
            }

            [ConfigurationProperty("Value", IsRequired = true)]
            public string Value
            {
                get
                {
                    return (string)this["Value"];
                }
                set
                {
                    this["Value"] = value;
                }
            }

        }



        /// <summary>
        /// An import filter: an optional allowIfNotFound flag plus a list of filter entries.
        /// </summary>
        public class FileFiltersCS : ConfigurationElement
        {
            public FileFiltersCS()
            {
            }


            /// <summary>
            /// Returns false whenever allowIfNotFound is explicitly false, even with no entries.
            /// Otherwise it is empty when the entry list is null or has no items. Example:
            /// allowIfNotFound false with no entries counts as not empty, while true with no
            /// entries counts as empty.
            /// </summary>
            public static bool IsNullOrEmpty(FileFiltersCS ffcs)
            {
                if (ffcs == null)
                    return true;

                if (ffcs.AllowIfNotFound != null && (ffcs.AllowIfNotFound == false))
                    return false;
                if (ffcs.FileFilters != null)
                    return ffcs.FileFilters.Count == 0;
                else
                    return true;
            }
            /// <summary>
            /// Nullable, so it has three states; only an explicit false counts as content in
            /// IsNullOrEmpty.
            /// </summary>
            [ConfigurationProperty("allowIfNotFound", DefaultValue = null, IsRequired = false)]
            public bool? AllowIfNotFound
            {
                get
                {
                    return (bool?)this["allowIfNotFound"];
                }
                set
                {
                    this["allowIfNotFound"] = value;
                }
            }
            [ConfigurationProperty("fileFilters", IsDefaultCollection = false, IsRequired = false)]
            [ConfigurationCollection(typeof(ConfigurationElementCollection<FileFilterCS>))]
            public ConfigurationElementCollection<FileFilterCS> FileFilters
            {
                get
                {
                    return (ConfigurationElementCollection<FileFilterCS>)this["fileFilters"];
                }
                set
                {
                    this["fileFilters"] = value;
                }
            }



            static public Nornenia.Archive.ImportFilter.FileFilters CreateFilter(FileFiltersCS archiveFilter, FileFiltersCS unitFilter )
            {
                // When both levels are empty, a default FileFilters is built. Otherwise both are
                // passed on, even if one of them is null or empty.
                if (IsNullOrEmpty(archiveFilter) && IsNullOrEmpty(unitFilter))
                    return new Nornenia.Archive.ImportFilter.FileFilters();
                return new Nornenia.Archive.ImportFilter.FileFilters(archiveFilter, unitFilter);
            }

            /// <summary>
            /// Called from the section's Clean for a unit filter that is not empty. Empty RegEx and
            /// FileTypes values in the entries become null, and an entry list left with no items is
            /// itself set to null.
            /// </summary>
            internal void Clean()
            {
                if (FileFilters != null)
                {
                    foreach (FileFilterCS ffcs in FileFilters)
                    {
                        if (string.IsNullOrEmpty(ffcs.RegEx))
                            ffcs.RegEx = null;
                        if (string.IsNullOrEmpty(ffcs.FileTypes))
                            ffcs.FileTypes = null;
                    }
                    if (FileFilters.Count == 0)
                        FileFilters = null;
                }
            }
        }

        /// <summary>
        /// One filter rule: whether matching files are allowed, a pattern given as a regex or as
        /// file types, and optional size bounds.
        /// </summary>
        public class FileFilterCS : ConfigurationElementForCollection
        {
            public FileFilterCS()
            {
            }
            [ConfigurationProperty("allow", IsRequired = true)]
            public bool Allow
            {
                get
                {
                    return (bool)this["allow"];
                }
                set
                {
                    this["allow"] = value;
                }
            }

            [ConfigurationProperty("regEx", IsRequired = false)]
            public String RegEx
            {
                get
                {
                    return (String)this["regEx"];
                }
                set
                {
                    this["regEx"] = value;
                }
            }

            [ConfigurationProperty("fileTypes", IsRequired = false)]
            public String FileTypes
            {
                get
                {
                    return (String)this["fileTypes"];
                }
                set
                {
                    this["fileTypes"] = value;
                }
            }

            [ConfigurationProperty("maxSize", IsRequired = false)]
            public String MaxSize
            {
                get
                {
                    return (String)this["maxSize"];
                }
                set
                {
                    this["maxSize"] = value;
                }
            }

            /// <summary>
            /// MinSize defaults to "0", so ReadSize receives "0" rather than an empty value unless
            /// a minimum is set.
            /// </summary>
            [ConfigurationProperty("minSize", IsRequired = false, DefaultValue = "0")]
            public String MinSize
            {
                get
                {
                    return (String)this["minSize"];
                }
                set
                {
                    this["minSize"] = value;
                }
            }



            /// <summary>
            /// The regex is the key when present, otherwise the file-type list. Two entries without
            /// a regex and with the same file types therefore share a key.
            /// </summary>
            public override object GetElementKey()
            {
                if (!String.IsNullOrEmpty(this.RegEx))
                    return this.RegEx;
                else
                    return this.FileTypes;
            }

            public static Regex CreateRegEx(string regEx)
            {
                // Null or empty input gives null instead of a Regex. An invalid pattern makes the
                // Regex constructor throw ArgumentException. Matching ignores case.
                if (String.IsNullOrEmpty(regEx))
                {
                    return null;
                }
                else
                {
                    Regex newRegex = new Regex(regEx, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                    return newRegex;
                }
            }

            /// <summary>
            /// Both size views go through FileTypeFilter.ReadSize; the maximum passes long.MaxValue
            /// as its second argument and the minimum passes long.MinValue.
            /// </summary>
            public long MaxSizeAsNumber => Nornenia.Archive.ImportFilter.FileTypeFilter.ReadSize(this.MaxSize, long.MaxValue);
            public long MinSizeAsNumber => Nornenia.Archive.ImportFilter.FileTypeFilter.ReadSize(this.MinSize, long.MinValue);

            public String AnyFilterAsRegEx
            {
                get
                {
                    // An explicit RegEx wins. Without one, the file-type list is turned into a
                    // pattern by FileTypeFilter.FileTypesToRegEx, and an empty array is passed
                    // when no file types are set.
                    String ret = this.RegEx;
                    if (String.IsNullOrEmpty(ret))
                        ret = Nornenia.Archive.ImportFilter.FileTypeFilter.FileTypesToRegEx(this.CreateFileTypes());
                    return ret;
                }
            }
            private bool IsFileTypesAssigned => !String.IsNullOrEmpty(FileTypes);
            public Regex CreateRegExForAnyFilter() => CreateRegEx(AnyFilterAsRegEx);


            public Regex CreateRegEx() => CreateRegEx(this.RegEx);

            /// <summary>
            /// Splits on semicolons and drops empty pieces without trimming spaces. For example,
            /// "doc;;pdf;" gives "doc" and "pdf", and "doc; pdf" gives "doc" and " pdf".
            /// </summary>
            public String[] CreateFileTypes()
            {
                if (this.IsFileTypesAssigned)
                    return this.FileTypes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                else
                    return new String[0];
            }
        }

        
        /// <summary>
        /// Enables or disables one audit event. Enable is a nullable flag, so an unset value can
        /// inherit from a parent level.
        /// </summary>
        public class AuditElementCS : ConfigurationElementForCollection
        {
            public AuditElementCS()
            { }

            [ConfigurationProperty("event", IsRequired =true)]
            public ArchiveAuditEvents Event
            {
                get
                {
                    return (ArchiveAuditEvents)this["event"]; 
                }
                set
                {
                    this["event"] = value;  
                }
            }


            /// <summary>
            /// Enable is nullable: an entry may name the event but leave Enable unset, and
            /// IsEnabled then falls back to the parent or to false.
            /// </summary>
            [ConfigurationProperty("enable", DefaultValue = null, IsRequired = true)]
            public bool? Enable
            {
                get
                {
                    return (bool?)this["enable"];
                }
                set
                {
                    this["enable"] = value;
                }
            }



            /// <summary>
            /// Builds a configuration entry from an AuditElement by copying Event and Enable; the
            /// overload below converts in the other direction.
            /// </summary>
            public static AuditElementCS ConvertFrom(AuditElement auditElement)
            {
                return new AuditElementCS()
                {
                    Event = auditElement.Event,
                    Enable = auditElement.Enable
                };
            }


            public static AuditElement ConvertFrom(AuditElementCS auditElement)
            {
                return new AuditElement()
                {
                    Event = auditElement.Event,
                    Enable = auditElement.Enable
                };
            }


            /// <summary>
            /// Resolution order: the entry's own Enable, then defaultValue, then false. Example:
            /// Enable unset and defaultValue true gives true; both unset gives false.
            /// </summary>
            public bool IsEnabled(bool? defaultValue)
            {
                if (this.Enable != null)
                    return (bool)this.Enable;
                else if (defaultValue != null)
                    return (bool)defaultValue;
                else
                    return false;
            }

            /// <summary>
            ///  Are audit records of the specified type enabled
            /// </summary>
            /// <param name="parentSettings">list of audit settings at the higher level</param>
            public bool IsEnabled( IEnumerable<AuditElementCS> parentSettings)
            {
                // Takes the Enable of the first parent entry with the same Event as the default.
                // If no parent matches, or the matching entry is unset, the result is the entry's
                // own value or false. Example: own Enable unset and parent entry set to true gives
                // true.
                bool? def = null;
                if (parentSettings != null)
                {
                    foreach (AuditElementCS ac in parentSettings)
                    {
                        if (ac.Event == this.Event)
                        {
                            def = ac.Enable;
                            break;
                        }
                    }
                }
                return this.IsEnabled(def);

            }

            public override object GetElementKey()
            {
                // The key is the event name, so each event can appear at most once per collection.
                return this.Event.ToString();
            }
        }
    }
}
