/*
 * Maps the "BriveVan.ContentServer" configuration section onto typed properties. These cover
 * section-wide settings, a named list of Repository elements and a Trace element of per-operation
 * flags. Every property reads and writes through the ConfigurationElement indexer using its XML
 * attribute name, so the string in each ConfigurationProperty attribute must match the string used
 * in its accessors. Many setters go through SetNoDefault helpers, which store null in place of an
 * empty string, a NotSet enum value or a default integer; the GetDefault helpers turn that null
 * back into NotSet or the default. Secret values are stored as Crypter output and exposed as
 * plaintext through paired wrapper properties.
 */
using Cryptography;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.InteropServices;
using BriveVan.ContentServer.WorkAround;
using Nornenia.Config;


namespace BriveVan.ContentServer
{
    /// <summary>
    /// Root configuration section. NorneniaConfigSectionBase supplies the section-name lookup used
    /// by SectionName and requires the Clean override below. The nested classes
    /// RepositoryCollection, Repository and Trace describe its child elements.
    /// </summary>
    [ComVisible(false)]
    [NorneniaConfigSectionName("BriveVan.ContentServer")]
    public class ArchiveLinkSection : NorneniaConfigSectionBase
    {

        /// <summary>
        /// Child element "repositories" holding Repository entries. IsDefaultCollection = false
        /// means the entries sit inside that named element rather than directly under the section
        /// element.
        /// </summary>
        [ComVisible(false)]
        [ConfigurationCollection(typeof(RepositoryCollection))]
        [ConfigurationProperty("repositories", IsDefaultCollection = false)]
        public RepositoryCollection Repositories
        {
            // The cast assumes the framework hands back the collection type named in the
            // ConfigurationCollection attribute above.
            get { return (RepositoryCollection)this["repositories"]; }
            set { this["repositories"] = value; }
        }

        /// <summary>
        /// Single nested "trace" element whose boolean attributes are read through the Trace class
        /// at the end of this section.
        /// </summary>
        [ConfigurationCollection(typeof(Trace))]
        [ConfigurationProperty("trace", IsRequired = false)]
        public Trace TraceConfig
        {
            get { return (Trace)this["trace"]; }
            set { this["trace"] = value; }
        }

        /// <summary>
        /// Unlike the SetNoDefault-based setters, this one writes the value exactly as given, so an
        /// empty string stays stored as empty rather than null.
        /// </summary>
        [ConfigurationProperty("certificatePath", IsRequired = false)]
        public string CertificatePath
        {
            get { return (string)this["certificatePath"]; }
            set { this["certificatePath"] = value; }
        }

        /// <summary>
        /// Plain boolean attribute. Its setter writes straight to the indexer with no null mapping,
        /// as do the other boolean properties in this class.
        /// </summary>
        [ConfigurationProperty("checkSignature", IsRequired = false)]
        public bool CheckSignature
        {
            get { return (bool)this["checkSignature"]; }
            set { this["checkSignature"] = value; }
        }

        /// <summary>
        /// Boolean companion to checkSignature. This class only stores it; it neither reads it nor
        /// combines it with checkSignature.
        /// </summary>
        [ConfigurationProperty("checkSignatureEncode", IsRequired = false)]
        public bool CheckSignatureEncode
        {
            get { return (bool)this["checkSignatureEncode"]; }
            set { this["checkSignatureEncode"] = value; }
        }

        /// <summary>
        /// Stored independently of preferEid and preferEidColumn; nothing here links the three
        /// values.
        /// </summary>
        [ConfigurationProperty("extendedEidCheck", IsRequired = false)]
        public bool ExtendedEidCheck
        {
            get { return (bool)this["extendedEidCheck"]; }
            set { this["extendedEidCheck"] = value; }
        }

        /// <summary>
        /// Setter goes through SetNoDefault. Assigning "" stores null, so a later read returns null
        /// rather than an empty string.
        /// </summary>
        [ConfigurationProperty("preferEid", IsRequired = false)]
        public string PreferEid
        {
            get { return (string)this["preferEid"]; }
            set { SetNoDefault("preferEid", value); }
        }

        /// <summary>
        /// Same null-for-empty storage as preferEid. Repository declares its own preferEidColumn
        /// with the same attribute name.
        /// </summary>
        [ConfigurationProperty("preferEidColumn", IsRequired = false)]
        public string PreferEidColumn
        {
            get { return (string)this["preferEidColumn"]; }
            set { SetNoDefault("preferEidColumn", value); }
        }

        /// <summary>
        /// Written as given, with no SetNoDefault mapping.
        /// </summary>
        [ConfigurationProperty("tempDirectory", IsRequired = false)]
        public string TempDirectory
        {
            get { return (string)this["tempDirectory"]; }
            set { this["tempDirectory"] = value; }
        }

        /// <summary>
        /// Defaults to "rcud" when the attribute is absent. The validator's pattern \A[rcud]*\Z
        /// admits any run of those four letters in any order and with repeats, such as "r" or
        /// "dcr", and also the empty string. Any other character fails validation.
        /// </summary>
        [ConfigurationProperty("defaultDocProtection", IsRequired = false, DefaultValue = "rcud")]
        [RegexStringValidator(@"\A[rcud]*\Z")]
        public string DefaultDocProtection
        {
            get { return (string)this["defaultDocProtection"]; }
            set { this["defaultDocProtection"] = value; }
        }

        /// <summary>
        /// Integer with DefaultValue 0. The getter casts the indexer value directly, with none of
        /// the null fallback that GetDefault provides.
        /// </summary>
        [ConfigurationProperty("maxCacheSize", IsRequired = false, DefaultValue = 0)]
        public int MaxCacheSize
        {
            get { return (int)this["maxCacheSize"]; }
            set { this["maxCacheSize"] = value; }
        }

        /// <summary>
        /// Same storage as maxCacheSize: an int with DefaultValue 0, read with a direct cast.
        /// </summary>
        [ConfigurationProperty("maxCacheMinutes", IsRequired = false, DefaultValue = 0)]
        public int MaxCacheMinutes
        {
            get { return (int)this["maxCacheMinutes"]; }
            set { this["maxCacheMinutes"] = value; }
        }

        /// <summary>
        /// From here through sapTrace, the section-level connection attributes all use
        /// SetNoDefault, so null or "" clears the stored value. Repository declares the same
        /// attribute names for values carried on each repository element; this class stores both
        /// sets and merges nothing.
        /// </summary>
        [ConfigurationProperty("sapServer", IsRequired = false)]
        public string SapServer
        {
            get { return (string)this["sapServer"]; }
            set { SetNoDefault("sapServer", value); }
        }

        /// <summary>
        /// String rather than a number, so a value such as "00" keeps its leading zero exactly as
        /// written.
        /// </summary>
        [ConfigurationProperty("sapSysNr", IsRequired = false)]
        public string SapSysNr
        {
            get { return (string)this["sapSysNr"]; }
            set { SetNoDefault("sapSysNr", value); }
        }

        [ConfigurationProperty("sapMsHost", IsRequired = false)]
        public string SapMsHost
        {
            get { return (string)this["sapMsHost"]; }
            set { SetNoDefault("sapMsHost", value); }
        }

        [ConfigurationProperty("sapMsServ", IsRequired = false)]
        public string SapMsServ
        {
            get { return (string)this["sapMsServ"]; }
            set { SetNoDefault("sapMsServ", value); }
        }

        [ConfigurationProperty("sapSysId", IsRequired = false)]
        public string SapSysId
        {
            get { return (string)this["sapSysId"]; }
            set { SetNoDefault("sapSysId", value); }
        }

        [ConfigurationProperty("sapGroup", IsRequired = false)]
        public string SapGroup
        {
            get { return (string)this["sapGroup"]; }
            set { SetNoDefault("sapGroup", value); }
        }


        /// <summary>
        /// Stored as a string for the same reason as sapSysNr; no numeric conversion happens here.
        /// </summary>
        [ConfigurationProperty("sapClient", IsRequired = false)]
        public string SapClient
        {
            get { return (string)this["sapClient"]; }
            set { SetNoDefault("sapClient", value); }
        }

        [ConfigurationProperty("sapUser", IsRequired = false)]
        public string SapUser
        {
            get { return (string)this["sapUser"]; }
            set { SetNoDefault("sapUser", value); }
        }

        /// <summary>
        /// Holds the text exactly as it appears in the "sapPass" attribute, which is Crypter
        /// output. Being private, outside code reaches it only through SapPass. Its setter writes
        /// directly, without SetNoDefault.
        /// </summary>
        [ConfigurationProperty("sapPass", IsRequired = false)]
        private string SapPassCrypted
        {
            get { return (string)this["sapPass"]; }
            set { this["sapPass"] = value; }
        }
        /// <summary>
        /// Plaintext view over SapPassCrypted. Reads decrypt the stored text and writes encrypt the
        /// new value, so the configuration file never holds the clear value.
        /// </summary>
        public string SapPass
        {
            // Null and empty skip Crypter entirely. A stored null reads back as null, a stored ""
            // reads back as "", and any other stored text goes through Crypter.decrypt.
            get { return (string.IsNullOrEmpty(this.SapPassCrypted)) ? this.SapPassCrypted : Crypter.decrypt(this.SapPassCrypted); }
            // Null or "" stores null instead of encrypting an empty string. Example: setting
            // SapPass to "" and reading it again gives null, not "".
            set { this.SapPassCrypted = (string.IsNullOrEmpty(value)) ? null : Crypter.encrypt(value); }
        }

        [ConfigurationProperty("sapLang", IsRequired = false)]
        public string SapLang
        {
            get { return (string)this["sapLang"]; }
            set { SetNoDefault("sapLang", value); }
        }

        [ConfigurationProperty("sapRouter", IsRequired = false)]
        public string SapRouter
        {
            get { return (string)this["sapRouter"]; }
            set { SetNoDefault("sapRouter", value); }
        }

        [ConfigurationProperty("sapTrace", IsRequired = false)]
        public string SapTrace
        {
            get { return (string)this["sapTrace"]; }
            set { SetNoDefault("sapTrace", value); }
        }

        /// <summary>
        /// This and the two barcode settings that follow use null-for-empty storage. Repository
        /// declares the same three names, next to its boolean barcode flag.
        /// </summary>
        [ConfigurationProperty("barcodeDocType", IsRequired = false)]
        public string BarcodeDocType
        {
            get { return (string)this["barcodeDocType"]; }
            set { SetNoDefault("barcodeDocType", value); }
        }

        [ConfigurationProperty("barcodeQuery", IsRequired = false)]
        public string BarcodeQuery
        {
            get { return (string)this["barcodeQuery"]; }
            set { SetNoDefault("barcodeQuery", value); }
        }

        /// <summary>
        /// Kept as a string. A block size given here is not parsed or range-checked by this class.
        /// </summary>
        [ConfigurationProperty("barcodeBlocksize", IsRequired = false)]
        public string BarcodeBlocksize
        {
            get { return (string)this["barcodeBlocksize"]; }
            set { SetNoDefault("barcodeBlocksize", value); }
        }

        /// <summary>
        /// Read through GetDefault(name), which maps a null stored value to TrimSpaces.NotSet.
        /// Writing NotSet stores null, so "absent" and NotSet are one and the same state.
        /// </summary>
        [ConfigurationProperty("trimHeaderValues", IsRequired = false)]
        public TrimSpaces TrimHeaderValues
        {
            get { return this.GetDefault("trimHeaderValues"); }
            set { this.SetNoDefault("trimHeaderValues", value); }
        }

        /// <summary>
        /// Same NotSet-to-null scheme as trimHeaderValues, but through GetDefaultName and
        /// SetNoDefaultName. C# cannot overload a second GetDefault(string) that differs only by
        /// return type.
        /// </summary>
        [ConfigurationProperty("documentNameHandling", IsRequired = false)]
        public DocumentNameHandling DocumentNameHandling
        {
            get { return this.GetDefaultName("documentNameHandling"); }
            set { this.SetNoDefaultName("documentNameHandling", value); }
        }


        /// <summary>
        /// Written as given, with no SetNoDefault mapping.
        /// </summary>
        [ConfigurationProperty("tracePath", IsRequired = false)]
        public string TracePath
        {
            get { return (string)this["tracePath"]; }
            set { this["tracePath"] = value; }
        }

        /// <summary>
        /// Defaults to 3 when the attribute is absent. No range validator is declared, so 0 or
        /// negative values pass through unchanged.
        /// </summary>
        [ConfigurationProperty("keepTraceDays", IsRequired = false, DefaultValue = 3)]
        public int KeepTraceDays
        {
            get { return (int)this["keepTraceDays"]; }
            set { this["keepTraceDays"] = value; }
        }

        /// <summary>
        /// This and the other webView* string settings mostly use SetNoDefault; webViewPreferIPUser
        /// further down is written directly.
        /// </summary>
        [ConfigurationProperty("webViewUrl", IsRequired = false)]
        public string WebViewUrl
        {
            get { return (string)this["webViewUrl"]; }
            set { SetNoDefault("webViewUrl", value); }
        }
        /// <summary>
        /// Public, unlike the private SapPassCrypted, so callers can read or write the stored
        /// ciphertext as well as the plaintext through UrlEncryptionKey. Its setter writes as
        /// given.
        /// </summary>
        [ConfigurationProperty("urlEncryptionKey", IsRequired = false)]
        public string UrlEncryptionKeyCrypted
        {
            get { return (string)this["urlEncryptionKey"]; }
            set { this["urlEncryptionKey"] = value; }
        }
        /// <summary>
        /// Same decrypt-on-read and encrypt-on-write pairing as SapPass, backed by the
        /// "urlEncryptionKey" attribute. An empty key stores null.
        /// </summary>
        public string UrlEncryptionKey
        {
            get { return (string.IsNullOrEmpty(this.UrlEncryptionKeyCrypted)) ? this.UrlEncryptionKeyCrypted : Crypter.decrypt(this.UrlEncryptionKeyCrypted); }
            set { this.UrlEncryptionKeyCrypted = (string.IsNullOrEmpty(value)) ? null : Crypter.encrypt(value); }
        }

        [ConfigurationProperty("webViewTemplate", IsRequired = false)]
        public string WebViewTemplate
        {
            get { return (string)this["webViewTemplate"]; }
            set { SetNoDefault("webViewTemplate", value); }
        }

        [ConfigurationProperty("webViewName", IsRequired = false)]
        public string WebViewName
        {
            get { return (string)this["webViewName"]; }
            set { SetNoDefault("webViewName", value); }
        }

        [ConfigurationProperty("webViewFolder", IsRequired = false)]
        public string WebViewFolder
        {
            get { return (string)this["webViewFolder"]; }
            set { SetNoDefault("webViewFolder", value); }
        }

        [ConfigurationProperty("webViewFilterFolderChar", IsRequired = false)]
        public string WebViewFilterFolderChar
        {
            get { return (string)this["webViewFilterFolderChar"]; }
            set { SetNoDefault("webViewFilterFolderChar", value); }
        }

        /// <summary>
        /// Boolean flag written directly. It is distinct from the string webViewPreferIPUser below;
        /// nothing here relates the two.
        /// </summary>
        [ConfigurationProperty("webViewIP", IsRequired = false)]
        public bool WebViewIP
        {
            get { return (bool)this["webViewIP"]; }
            set { this["webViewIP"] = value; }
        }

        [ConfigurationProperty("webViewImpersonation", IsRequired = false)]
        public string WebViewImpersonation
        {
            get { return (string)this["webViewImpersonation"]; }
            set { SetNoDefault("webViewImpersonation", value); }
        }

        /// <summary>
        /// Its setter goes through SetNoDefault, unlike SapPassCrypted. Since WebViewSecret already
        /// turns empty input into null, both routes end with null stored for an empty secret.
        /// </summary>
        [ConfigurationProperty("webViewSecret", IsRequired = false)]
        private string WebViewSecretCrypted
        {
            get { return (string)this["webViewSecret"]; }
            set { SetNoDefault("webViewSecret", value); }
        }
        /// <summary>
        /// Plaintext view of "webViewSecret", following the same null and empty handling as
        /// SapPass.
        /// </summary>
        public string WebViewSecret
        {
            get { return (string.IsNullOrEmpty(this.WebViewSecretCrypted)) ? this.WebViewSecretCrypted : Crypter.decrypt(this.WebViewSecretCrypted); }
            set { this.WebViewSecretCrypted = (string.IsNullOrEmpty(value)) ? null : Crypter.encrypt(value); }
        }

        [ConfigurationProperty("webViewSearchColumn", IsRequired = false)]
        public string WebViewSearchColumn
        {
            get { return (string)this["webViewSearchColumn"]; }
            set { SetNoDefault("webViewSearchColumn", value); }
        }

        [ConfigurationProperty("webViewSearchType", IsRequired = false)]
        public string WebViewSearchType
        {
            get { return (string)this["webViewSearchType"]; }
            set { SetNoDefault("webViewSearchType", value); }
        }

        [ConfigurationProperty("webNameTemplate", IsRequired = false)]
        public string WebNameTemplate
        {
            get { return (string)this["webNameTemplate"]; }
            set { SetNoDefault("webNameTemplate", value); }
        }

        /// <summary>
        /// Written directly, so "" is stored as an empty string rather than cleared to null.
        /// </summary>
        [ConfigurationProperty("webViewPreferIPUser", IsRequired = false)]
        public string WebViewPreferIPUser
        {
            get { return (string)this["webViewPreferIPUser"]; }
            set { this["webViewPreferIPUser"] = value; }
        }

        /// <summary>
        /// Plain string written as given. Repository has its own singleContentDocuments attribute
        /// with the same direct setter.
        /// </summary>
        [ConfigurationProperty("singleContentDocuments", IsRequired = false)]
        public string SingleContentDocuments
        {
            get { return (string)this["singleContentDocuments"]; }
            set { this["singleContentDocuments"] = value; }
        }

        /// <summary>
        /// The attribute name contains a dot, "cyroRel.ilm", and must be written that way in the
        /// file. The value is a nested element of type CyroRelIlmConfiguration.
        /// </summary>
        [ConfigurationProperty("cyroRel.ilm", IsRequired = false)]
        public CyroRelIlmConfiguration CyroRelIlm
        {
            get { return (CyroRelIlmConfiguration)this["cyroRel.ilm"]; }
            set { this["cyroRel.ilm"] = value; }
        }

        /// <summary>
        /// Written directly with no null mapping.
        /// </summary>
        [ConfigurationProperty("fallbackNTDomain", IsRequired = false)]
        public string FallbackNTDomain
        {
            get { return (string)this["fallbackNTDomain"]; }
            set { this["fallbackNTDomain"] = value; }
        }

        /// <summary>
        /// Stored as a string, not a bool, through SetNoDefault. Any interpretation of its text
        /// happens outside this class.
        /// </summary>
        [ConfigurationProperty("deleteLogicalOnly", IsRequired = false)]
        public string DeleteLogicalOnly
        {
            get { return (string)this["deleteLogicalOnly"]; }
            set { this.SetNoDefault("deleteLogicalOnly", value); }
        }

        /// <summary>
        /// Normalises string writes: null or "" clears the attribute to null, and any other value,
        /// including whitespace, is stored unchanged. Example: " " is kept, while "" becomes null.
        /// </summary>
        void SetNoDefault(string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                this[name] = null;
            }
            else
            {
                this[name] = value;
            }
        }

        /// <summary>
        /// Treats both the given default and zero as "not set". Example with defvalue 1000: 1000
        /// stores null, 0 stores null, and 250 stores 250. Paired with GetDefault(name, defvalue),
        /// a stored null reads back as the default.
        /// </summary>
        void SetNoDefault(string name, int value, int defvalue)
        {
            if (value == defvalue || value == 0)
            {
                this[name] = null;
            }
            else
            {
                this[name] = value;
            }
        }

        /// <summary>
        /// NotSet is stored as null so that GetDefault(name) can turn it back into NotSet. Every
        /// other TrimSpaces value is stored as is.
        /// </summary>
        void SetNoDefault(string name, TrimSpaces value)
        {
            if (value == TrimSpaces.NotSet)
            {
                this[name] = null;
            }
            else
            {
                this[name] = value;
            }
        }

        /// <summary>
        /// Falls back to defvalue only when the indexer yields null; any stored value is cast to
        /// int.
        /// </summary>
        int GetDefault(string name, int defvalue)
        {
            if (null == this[name])
            {
                return defvalue;
            }
            else
            {
                return (int)this[name];
            }
        }

        /// <summary>
        /// Inverse of the TrimSpaces SetNoDefault: null maps to NotSet, and anything else is cast
        /// to TrimSpaces.
        /// </summary>
        TrimSpaces GetDefault(string name)
        {
            if (null == this[name])
            {
                return TrimSpaces.NotSet;
            }
            else
            {
                return (TrimSpaces)this[name];
            }
        }
        
        /// <summary>
        /// Inverse of SetNoDefaultName: null maps to DocumentNameHandling.NotSet, and anything else
        /// is cast to the enum.
        /// </summary>
        DocumentNameHandling GetDefaultName(string name)
        {
            if (null == this[name])
            {

                return DocumentNameHandling.NotSet;
            }
            else
            {
                return (DocumentNameHandling)(this[name]);
            }
        }

        /// <summary>
        /// NotSet is stored as null, keeping "absent" and NotSet one state for GetDefaultName.
        /// </summary>
        void SetNoDefaultName(string name, DocumentNameHandling value)
        {
            if (value == DocumentNameHandling.NotSet)
            {
                this[name] = null;
            }
            else
            {
                this[name] = value;
            }
        }
        /// <summary>
        /// The section name is taken from the NorneniaConfigSectionName attribute on this class
        /// through the base class lookup.
        /// </summary>
        public static string SectionName { get { return GetSectionName(typeof(ArchiveLinkSection)); } }

        /// <summary>
        /// Intentionally empty override, required by NorneniaConfigSectionBase.
        /// </summary>
        public override void Clean()
        {

        }
        #region class RepositoryCollection
        /// <summary>
        /// Collection behind the "repositories" element. Entries are keyed by Repository.Name, and
        /// a name lookup is offered on top of the framework's keyed storage.
        /// </summary>
        [ComVisible(false)]
        [ConfigurationCollection(typeof(Repository))]
        public class RepositoryCollection : ConfigurationElementCollection
        {
            /// <summary>
            /// Called by the configuration framework for each child entry it reads, so every entry
            /// becomes a Repository.
            /// </summary>
            protected override ConfigurationElement CreateNewElement()
            {
                return new Repository();
            }

            /// <summary>
            /// The Name attribute is the element key, which makes Name the identity of an entry
            /// inside the base collection.
            /// </summary>
            protected override object GetElementKey(ConfigurationElement element)
            {
                return ((Repository)element).Name;
            }

            /// <summary>
            /// Linear scan in collection order; with several entries that differ only by case, the
            /// first one found wins.
            /// </summary>
            public Repository GetRepository(string Name)
            {
                foreach (Repository r in this)
                {
                    // Case-insensitive, culture-invariant comparison. Example: a request for
                    // "main" matches an entry named "MAIN". A null Name argument matches nothing,
                    // because string.Equals with a null value returns false.
                    if (r.Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return r;
                    }
                }
                // A missing name throws instead of returning null, so callers must handle
                // KeyNotFoundException or check the name first.
                throw new KeyNotFoundException();
            }

            /// <summary>
            /// Thin wrapper over BaseIndexOf.
            /// </summary>
            public int IndexOf(Repository item)
            {
                return BaseIndexOf(item);
            }

            /// <summary>
            /// The setter replaces the element at the index; at the end it appends.
            /// </summary>
            public Repository this[int index]
            {
                get
                {
                    return (Repository)BaseGet(index);
                }
                // Example with Count 3: index 1 removes the entry at 1 and inserts the new value
                // at 1; index 3 skips the removal and inserts at position 3, after the last entry.
                set { if (index >= 0 && index < Count) BaseRemoveAt(index); BaseAdd(index, value); }
            }

            /// <summary>
            /// Appends through the framework's BaseAdd, which keys the element by its Name through
            /// GetElementKey.
            /// </summary>
            public void Add(Repository item)
            {
                BaseAdd(item);
            }

            /// <summary>
            /// Hides the base non-generic enumerator. A foreach over a RepositoryCollection-typed
            /// value binds to this method and yields Repository items, as GetRepository does. It
            /// copies the entries into a list first, so iteration works on a snapshot taken at the
            /// start.
            /// </summary>
            public new IEnumerator<Repository> GetEnumerator()
            {
                List<Repository> result = new List<Repository>();
                for (int i = 0; i < Count; i++)
                    result.Add((Repository)BaseGet(i));
                return result.GetEnumerator();
            }
        }
        #endregion

        #region class Repository
        /// <summary>
        /// One repository entry. It carries its own identifiers, optional connection and web-view
        /// overrides, update job settings and an eidMapping collection. It repeats many
        /// section-level attribute names, but this class only stores them.
        /// </summary>
        [ComVisible(false)]
        public class Repository : ConfigurationElement
        {
            /// <summary>
            /// Required, and used as the collection key and as the match target in GetRepository.
            /// </summary>
            [ConfigurationProperty("name", IsRequired = true)]
            public string Name
            {
                get { return (string)this["name"]; }
                set { this["name"] = value; }
            }

            /// <summary>
            /// Required short, so values outside the short range fail conversion when the file is
            /// read.
            /// </summary>
            [ConfigurationProperty("archId", IsRequired = true)]
            public short ArchId
            {
                get { return (short)this["archId"]; }
                set { this["archId"] = value; }
            }

            /// <summary>
            /// Required short, like archId.
            /// </summary>
            [ConfigurationProperty("unitId", IsRequired = true)]
            public short UnitId
            {
                get { return (short)this["unitId"]; }
                set { this["unitId"] = value; }
            }


            /// <summary>
            /// Boolean flag on each repository. The barcode query and block size strings are
            /// declared further down.
            /// </summary>
            [ConfigurationProperty("barcode", IsRequired = false)]
            public bool Barcode
            {
                get { return (bool)this["barcode"]; }
                set { this["barcode"] = value; }
            }

            /// <summary>
            /// This and the following sap* attributes mirror the section-level names. Each uses
            /// this element's own SetNoDefault, so clearing one affects only this repository.
            /// </summary>
            [ConfigurationProperty("sapServer", IsRequired = false)]
            public string SapServer
            {
                get { return (string)this["sapServer"]; }
                set { SetNoDefault("sapServer", value); }
            }

            [ConfigurationProperty("sapSysNr", IsRequired = false)]
            public string SapSysNr
            {
                get { return (string)this["sapSysNr"]; }
                set { SetNoDefault("sapSysNr", value); }
            }

            [ConfigurationProperty("sapMsHost", IsRequired = false)]
            public string SapMsHost
            {
                get { return (string)this["sapMsHost"]; }
                set { SetNoDefault("sapMsHost", value); }
            }

            [ConfigurationProperty("sapMsServ", IsRequired = false)]
            public string SapMsServ
            {
                get { return (string)this["sapMsServ"]; }
                set { SetNoDefault("sapMsServ", value); }
            }

            [ConfigurationProperty("sapSysId", IsRequired = false)]
            public string SapSysId
            {
                get { return (string)this["sapSysId"]; }
                set { SetNoDefault("sapSysId", value); }
            }

            [ConfigurationProperty("sapGroup", IsRequired = false)]
            public string SapGroup
            {
                get { return (string)this["sapGroup"]; }
                set { SetNoDefault("sapGroup", value); }
            }


            [ConfigurationProperty("sapClient", IsRequired = false)]
            public string SapClient
            {
                get { return (string)this["sapClient"]; }
                set { SetNoDefault("sapClient", value); }
            }

            [ConfigurationProperty("sapUser", IsRequired = false)]
            public string SapUser
            {
                get { return (string)this["sapUser"]; }
                set { SetNoDefault("sapUser", value); }
            }

            /// <summary>
            /// Private store for the encrypted "sapPass" of this repository, written directly like
            /// its section-level counterpart.
            /// </summary>
            [ConfigurationProperty("sapPass", IsRequired = false)]
            private string SapPassCrypted
            {
                get { return (string)this["sapPass"]; }
                set { this["sapPass"] = value; }
            }
            /// <summary>
            /// Same decrypt and encrypt handling as the section's SapPass, applied to this
            /// repository's attribute.
            /// </summary>
            public string SapPass
            {
                get { return (string.IsNullOrEmpty(this.SapPassCrypted)) ? this.SapPassCrypted : Crypter.decrypt(this.SapPassCrypted); }
                set { this.SapPassCrypted = (string.IsNullOrEmpty(value)) ? null : Crypter.encrypt(value); }
            }

            [ConfigurationProperty("sapLang", IsRequired = false)]
            public string SapLang
            {
                get { return (string)this["sapLang"]; }
                set { SetNoDefault("sapLang", value); }
            }

            [ConfigurationProperty("sapRouter", IsRequired = false)]
            public string SapRouter
            {
                get { return (string)this["sapRouter"]; }
                set { SetNoDefault("sapRouter", value); }
            }

            [ConfigurationProperty("sapTrace", IsRequired = false)]
            public string SapTrace
            {
                get { return (string)this["sapTrace"]; }
                set { SetNoDefault("sapTrace", value); }
            }

            [ConfigurationProperty("barcodeDocType", IsRequired = false)]
            public string BarcodeDocType
            {
                get { return (string)this["barcodeDocType"]; }
                set { SetNoDefault("barcodeDocType", value); }
            }


            /// <summary>
            /// Uses the TrimSpaces helpers of the Repository class, so NotSet here means no value
            /// is stored on this element.
            /// </summary>
            [ConfigurationProperty("trimHeaderValues", IsRequired = false)]
            public TrimSpaces TrimHeaderValues
            {
                get { return this.GetDefault("trimHeaderValues"); }
                set { this.SetNoDefault("trimHeaderValues", value); }
            }

            /// <summary>
            /// NotSet-to-null scheme through this element's GetDefaultName and SetNoDefaultName.
            /// </summary>
            [ConfigurationProperty("documentNameHandling", IsRequired = false)]
            public DocumentNameHandling DocumentNameHandling
            {
                get { return this.GetDefaultName("documentNameHandling"); }
                set { this.SetNoDefaultName("documentNameHandling", value); }
            }


            [ConfigurationProperty("webViewName", IsRequired = false)]
            public string WebViewName
            {
                get { return (string)this["webViewName"]; }
                set { SetNoDefault("webViewName", value); }
            }

            [ConfigurationProperty("webViewTemplate", IsRequired = false)]
            public string WebViewTemplate
            {
                get { return (string)this["webViewTemplate"]; }
                set { SetNoDefault("webViewTemplate", value); }
            }

            [ConfigurationProperty("webViewFolder", IsRequired = false)]
            public string WebViewFolder
            {
                get { return (string)this["webViewFolder"]; }
                set { SetNoDefault("webViewFolder", value); }
            }

            [ConfigurationProperty("webViewFilterFolderChar", IsRequired = false)]
            public string WebViewFilterFolderChar
            {
                get { return (string)this["webViewFilterFolderChar"]; }
                set { SetNoDefault("webViewFilterFolderChar", value); }
            }

            [ConfigurationProperty("webViewSearchColumn", IsRequired = false)]
            public string WebViewSearchColumn
            {
                get { return (string)this["webViewSearchColumn"]; }
                set { SetNoDefault("webViewSearchColumn", value); }
            }

            [ConfigurationProperty("webViewSearchType", IsRequired = false)]
            public string WebViewSearchType
            {
                get { return (string)this["webViewSearchType"]; }
                set { SetNoDefault("webViewSearchType", value); }
            }

            [ConfigurationProperty("webNameTemplate", IsRequired = false)]
            public string WebNameTemplate
            {
                get { return (string)this["webNameTemplate"]; }
                set { SetNoDefault("webNameTemplate", value); }
            }

            /// <summary>
            /// Written directly, so "" is stored as empty rather than null, as at section level.
            /// </summary>
            [ConfigurationProperty("webViewPreferIPUser", IsRequired = false)]
            public string WebViewPreferIPUser
            {
                get { return (string)this["webViewPreferIPUser"]; }
                set { this["webViewPreferIPUser"] = value; }
            }

            /// <summary>
            /// Function name for the idx update settings. It is stored null-for-empty, and the bulk
            /// size and skip hours for it follow.
            /// </summary>
            [ConfigurationProperty("idxUpdateFunction", IsRequired = false)]
            public string IdxUpdateFunction
            {
                get { return (string)this["idxUpdateFunction"]; }
                set { SetNoDefault("idxUpdateFunction", value); }
            }

            /// <summary>
            /// DefaultValue and the GetDefault fallback both use 1000. Writes go through
            /// SetNoDefault with 1000, so setting 0 or 1000 stores null and reads back as 1000,
            /// while 250 reads back as 250.
            /// </summary>
            [ConfigurationProperty("idxUpdateBulkSize", IsRequired = false, DefaultValue = 1000)]
            public int IdxUpdateBulkSize
            {
                get { return (int)this.GetDefault("idxUpdateBulkSize", 1000); }
                set { this.SetNoDefault("idxUpdateBulkSize", value, 1000); }
            }

            /// <summary>
            /// Default 0. Setting 0 stores null and reads back as 0, so "absent" and 0 are the same
            /// state.
            /// </summary>
            [ConfigurationProperty("idxUpdateSkipHours", IsRequired = false, DefaultValue = 0)]
            public int IdxUpdateSkipHours
            {
                get { return (int)this.GetDefault("idxUpdateSkipHours", 0); }
                set { this.SetNoDefault("idxUpdateSkipHours", value, 0); }
            }

            /// <summary>
            /// Start of the ws update settings, which hold a URL, a user, an encrypted password, a
            /// type, a bulk size and skip hours. The strings use null-for-empty storage.
            /// </summary>
            [ConfigurationProperty("wsUpdateUrl", IsRequired = false)]
            public string WsUpdateUrl
            {
                get { return (string)this["wsUpdateUrl"]; }
                set { SetNoDefault("wsUpdateUrl", value); }
            }

            [ConfigurationProperty("wsUpdateUser", IsRequired = false)]
            public string WsUpdateUser
            {
                get { return (string)this["wsUpdateUser"]; }
                set { SetNoDefault("wsUpdateUser", value); }
            }

            /// <summary>
            /// Private store for the encrypted password. Unlike SapPassCrypted, its setter goes
            /// through SetNoDefault, so an empty string becomes null on both routes.
            /// </summary>
            [ConfigurationProperty("wsUpdatePass", IsRequired = false)]
            private string WsUpdatePassCrypted
            {
                get { return (string)this["wsUpdatePass"]; }
                set { SetNoDefault("wsUpdatePass", value); }
            }
            /// <summary>
            /// Plaintext view of "wsUpdatePass", following the same null and empty rules as
            /// SapPass.
            /// </summary>
            public string WsUpdatePass
            {
                get { return (string.IsNullOrEmpty(this.WsUpdatePassCrypted)) ? this.WsUpdatePassCrypted : Crypter.decrypt(this.WsUpdatePassCrypted); }
                set { this.WsUpdatePassCrypted = (string.IsNullOrEmpty(value)) ? null : Crypter.encrypt(value); }
            }

            [ConfigurationProperty("wsUpdateType", IsRequired = false)]
            public string WsUpdateType
            {
                get { return (string)this["wsUpdateType"]; }
                set { SetNoDefault("wsUpdateType", value); }
            }

            /// <summary>
            /// Same 1000 default scheme as idxUpdateBulkSize: 0 or 1000 is stored as null and read
            /// as 1000.
            /// </summary>
            [ConfigurationProperty("wsUpdateBulkSize", IsRequired = false, DefaultValue = 1000)]
            public int WsUpdateBulkSize
            {
                get { return (int)this.GetDefault("wsUpdateBulkSize", 1000); }
                set { this.SetNoDefault("wsUpdateBulkSize", value, 1000); }
            }

            /// <summary>
            /// Same zero default scheme as idxUpdateSkipHours.
            /// </summary>
            [ConfigurationProperty("wsUpdateSkipHours", IsRequired = false, DefaultValue = 0)]
            public int WsUpdateSkipHours
            {
                get { return (int)this.GetDefault("wsUpdateSkipHours", 0); }
                set { this.SetNoDefault("wsUpdateSkipHours", value, 0); }
            }


            /// <summary>
            /// Stored null-for-empty; nothing here validates it.
            /// </summary>
            [ConfigurationProperty("sapFunctionModule", IsRequired = false)]
            public string SapFunctionModule
            {
                get { return (string)this["sapFunctionModule"]; }
                set { SetNoDefault("sapFunctionModule", value); }
            }


            /// <summary>
            /// A single string. Any splitting into separate fields happens outside this class.
            /// </summary>
            [ConfigurationProperty("sapSelectFields", IsRequired = false)]
            public string SapSelectFields
            {
                get { return (string)this["sapSelectFields"]; }
                set { SetNoDefault("sapSelectFields", value); }
            }

            /// <summary>
            /// Another 1000 default: writing 0 or 1000 clears the attribute, and reads then return
            /// 1000.
            /// </summary>
            [ConfigurationProperty("sapBulkSize", IsRequired = false, DefaultValue = 1000)]
            public int SapBulkSize
            {
                get { return (int)this.GetDefault("sapBulkSize", 1000); }
                set { this.SetNoDefault("sapBulkSize", value, 1000); }
            }

            /// <summary>
            /// Written directly, with no null mapping.
            /// </summary>
            [ConfigurationProperty("singleContentDocuments", IsRequired = false)]
            public string SingleContentDocuments
            {
                get { return (string)this["singleContentDocuments"]; }
                set { this["singleContentDocuments"] = value; }
            }

            /// <summary>
            /// Nested element of type CyroRelConfiguration under the attribute name "cyroRel". It
            /// is separate from the "cyroRel.ilm" element declared next.
            /// </summary>
            [ConfigurationProperty("cyroRel", IsRequired = false)]
            public CyroRelConfiguration CyroRel
            {
                get { return (CyroRelConfiguration)this["cyroRel"]; }
                set { this["cyroRel"] = value; }
            }

            /// <summary>
            /// The explicit null default matches the section-level cyroRel.ilm property, which
            /// declares none. Reads still go through the base indexer.
            /// </summary>
            [ConfigurationProperty("cyroRel.ilm", IsRequired = false, DefaultValue = null)]
            public CyroRelIlmConfiguration CyroRelIlm
            {
                get { return (CyroRelIlmConfiguration)this["cyroRel.ilm"]; }
                set { this["cyroRel.ilm"] = value; }
            }

            /// <summary>
            /// String stored through this element's SetNoDefault, mirroring the section-level
            /// attribute of the same name.
            /// </summary>
            [ConfigurationProperty("deleteLogicalOnly", IsRequired = false)]
            public string DeleteLogicalOnly
            {
                get { return (string)this["deleteLogicalOnly"]; }
                set { this.SetNoDefault("deleteLogicalOnly", value); }
            }

            /// <summary>
            /// Per-repository preferEid, stored null-for-empty.
            /// </summary>
            [ConfigurationProperty("preferEid", IsRequired = false)]
            public string PreferEid
            {
                get { return (string)this["preferEid"]; }
                set { SetNoDefault("preferEid", value); }
            }

            [ConfigurationProperty("preferEidColumn", IsRequired = false)]
            public string PreferEidColumn
            {
                get { return (string)this["preferEidColumn"]; }
                set { SetNoDefault("preferEidColumn", value); }
            }

            /// <summary>
            /// EID prefix to archive repository mapping.
            /// The mapping is done with EID/Repository XML elements under element eidMapping.
            /// </summary>
            [ConfigurationProperty("eidMapping", IsDefaultCollection = false, IsRequired = false)]
            [ConfigurationCollection(typeof(ConfigurationElementCollection<EidToRepository>))]
            public ConfigurationElementCollection<EidToRepository> EidMapping
            {
                // The cast matches the collection type named in the ConfigurationCollection
                // attribute above.
                get { return (ConfigurationElementCollection<EidToRepository>)this["eidMapping"]; }
                set { this["eidMapping"] = value; }
            }

            [ConfigurationProperty("barcodeQuery", IsRequired = false)]
            public string BarcodeQuery
            {
                get { return (string)this["barcodeQuery"]; }
                set { SetNoDefault("barcodeQuery", value); }
            }

            /// <summary>
            /// Kept as a string; no numeric parsing happens here.
            /// </summary>
            [ConfigurationProperty("barcodeBlocksize", IsRequired = false)]
            public string BarcodeBlocksize
            {
                get { return (string)this["barcodeBlocksize"]; }
                set { SetNoDefault("barcodeBlocksize", value); }
            }

            /// <summary>
            /// Repeats the section's helpers because a nested class instance has no access to the
            /// outer section's instance indexer; these write this element's own attributes. Null or
            /// "" is stored as null.
            /// </summary>
            void SetNoDefault(string name, string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    this[name] = null;
                }
                else
                {
                    this[name] = value;
                }
            }

            /// <summary>
            /// Example with defvalue 1000: writing 0 or 1000 stores null, and any other value is
            /// stored. With defvalue 0, only 0 clears the attribute.
            /// </summary>
            void SetNoDefault(string name, int value, int defvalue)
            {
                if (value == defvalue || value == 0)
                {
                    this[name] = null;
                }
                else
                {
                    this[name] = value;
                }
            }

            /// <summary>
            /// NotSet clears the attribute, and any other TrimSpaces value is stored.
            /// </summary>
            void SetNoDefault(string name, TrimSpaces value)
            {
                if (value == TrimSpaces.NotSet)
                {
                    this[name] = null;
                }
                else
                {
                    this[name] = value;
                }
            }

            /// <summary>
            /// Returns defvalue when this element's indexer yields null, and otherwise the stored
            /// int.
            /// </summary>
            int GetDefault(string name, int defvalue)
            {
                if (null == this[name])
                {
                    return defvalue;
                }
                else
                {
                    return (int)this[name];
                }
            }

            /// <summary>
            /// A null stored value maps back to TrimSpaces.NotSet.
            /// </summary>
            TrimSpaces GetDefault(string name)
            {
                if (null == this[name])
                {
                    return TrimSpaces.NotSet;
                }
                else
                {
                    return (TrimSpaces)this[name];
                }
            }

            /// <summary>
            /// A null stored value maps back to DocumentNameHandling.NotSet.
            /// </summary>
            DocumentNameHandling GetDefaultName(string name)
            {
                if (null == this[name])
                {

                    return DocumentNameHandling.NotSet;
                }
                else
                {
                    return (DocumentNameHandling)(this[name]);
                }
            }

            /// <summary>
            /// NotSet is stored as null so that GetDefaultName reports it again.
            /// </summary>
            void SetNoDefaultName(string name, DocumentNameHandling value)
            {
                if (value == DocumentNameHandling.NotSet)
                {
                    this[name] = null;
                }
                else
                {
                    this[name] = value;
                }
            }


        }
        #endregion

        #region class Trace
        /// <summary>
        /// Element behind the section's "trace" property. It holds a set of independent boolean
        /// flags, and nothing here combines enabled with the per-operation flags, so any gating is
        /// left to the code that reads them.
        /// </summary>
        [ComVisible(false)]
        public class Trace : ConfigurationElement
        {
            /// <summary>
            /// Read and written directly through the indexer under the attribute name "enabled".
            /// </summary>
            [ConfigurationProperty("enabled", IsRequired = false)]
            public bool Enabled
            {
                get { return (bool)this["enabled"]; }
                set { this["enabled"] = value; }
            }

            /// <summary>
            /// Outcome flags: "success" and the "error" flag below are stored separately from the
            /// per-operation flags.
            /// </summary>
            [ConfigurationProperty("success", IsRequired = false)]
            public bool Success
            {
                get { return (bool)this["success"]; }
                set { this["success"] = value; }
            }

            [ConfigurationProperty("error", IsRequired = false)]
            public bool Error
            {
                get { return (bool)this["error"]; }
                set { this["error"] = value; }
            }

            /// <summary>
            /// From here down, each flag is keyed by a lowercase attribute name that differs in
            /// casing from the property name, such as "attrsearch" for AttrSearch. The file must
            /// use the lowercase form.
            /// </summary>
            [ConfigurationProperty("append", IsRequired = false)]
            public bool Append
            {
                get { return (bool)this["append"]; }
                set { this["append"] = value; }
            }

            [ConfigurationProperty("attrsearch", IsRequired = false)]
            public bool AttrSearch
            {
                get { return (bool)this["attrsearch"]; }
                set { this["attrsearch"] = value; }
            }

            [ConfigurationProperty("create", IsRequired = false)]
            public bool Create
            {
                get { return (bool)this["create"]; }
                set { this["create"] = value; }
            }

            [ConfigurationProperty("delete", IsRequired = false)]
            public bool Delete
            {
                get { return (bool)this["delete"]; }
                set { this["delete"] = value; }
            }

            /// <summary>
            /// "docget" and "get" below are two distinct attributes with separate flags.
            /// </summary>
            [ConfigurationProperty("docget", IsRequired = false)]
            public bool DocGet
            {
                get { return (bool)this["docget"]; }
                set { this["docget"] = value; }
            }

            [ConfigurationProperty("get", IsRequired = false)]
            public bool Get
            {
                get { return (bool)this["get"]; }
                set { this["get"] = value; }
            }

            [ConfigurationProperty("info", IsRequired = false)]
            public bool Info
            {
                get { return (bool)this["info"]; }
                set { this["info"] = value; }
            }

            /// <summary>
            /// Attribute "mcreate" is separate from "create" above; setting one does not affect the
            /// other.
            /// </summary>
            [ConfigurationProperty("mcreate", IsRequired = false)]
            public bool MCreate
            {
                get { return (bool)this["mcreate"]; }
                set { this["mcreate"] = value; }
            }

            [ConfigurationProperty("putcert", IsRequired = false)]
            public bool PutCert
            {
                get { return (bool)this["putcert"]; }
                set { this["putcert"] = value; }
            }

            [ConfigurationProperty("search", IsRequired = false)]
            public bool Search
            {
                get { return (bool)this["search"]; }
                set { this["search"] = value; }
            }

            /// <summary>
            /// Attribute "serverinfo" is independent of "info" above.
            /// </summary>
            [ConfigurationProperty("serverinfo", IsRequired = false)]
            public bool ServerInfo
            {
                get { return (bool)this["serverinfo"]; }
                set { this["serverinfo"] = value; }
            }

            /// <summary>
            /// Last flag of the element, read directly from the "update" attribute.
            /// </summary>
            [ConfigurationProperty("update", IsRequired = false)]
            public bool Update
            {
                get { return (bool)this["update"]; }
                set { this["update"] = value; }
            }
        }
        #endregion
    }

}
