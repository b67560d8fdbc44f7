/*
 * Maps a configuration section's attributes to typed properties and holds a collection of
 * repository elements read from the same section. Secret values are stored encrypted in their
 * attributes: the properties ending in Crypted read and write the stored text, while
 * UrlEncryptionPassword and WcfPass run it through the private Encrypt and Decrypt helpers, which
 * call Crypter. The nested RepositoryCollection builds Repository elements keyed by Name. It
 * offers lookup by name ignoring case, access by index, and typed enumeration.
 */
using Nornenia.Config;
using System;
using System.Collections.Generic;
using System.Configuration;
using Cryptography;
using System.Runtime.InteropServices;


namespace Nornenia.SAP
{
    /// <summary>
    /// Binds this section to the "BriveVan" element; SectionName reads the name from this attribute.
    /// </summary>
    [NorneniaConfigSectionName("BriveVan")]
    [ComVisible(false)]
    public class NorneniaConfigSection : NorneniaConfigSectionBase
    {
        /// <summary>
        /// The repository elements are read from a "repositories" child element instead of sitting
        /// directly under the section, because IsDefaultCollection is false.
        /// </summary>
        [ConfigurationProperty("repositories", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(RepositoryCollection))]
        [ComVisible(false)]
        public RepositoryCollection Repositories
        {
            get { return (RepositoryCollection)this["repositories"]; }
            set { this["repositories"] = value; }
        }

        /// <summary>
        /// Holds the encrypted text exactly as stored; use UrlEncryptionPassword to get or set the
        /// plain value.
        /// </summary>
        [ConfigurationProperty("urlEncryptionPassword", IsRequired = false, DefaultValue = null)]
        public string UrlEncryptionPasswordCrypted
        {
            get { return (string)this["urlEncryptionPassword"]; }
            set { this["urlEncryptionPassword"] = value; }
        }
        /// <summary>
        /// Plain-text view over the encrypted attribute with no storage of its own, so every get
        /// decrypts again and every set overwrites the stored text.
        /// </summary>
        public string UrlEncryptionPassword
        {
            get
            {
                return Decrypt(UrlEncryptionPasswordCrypted);
            }
            set
            {
                UrlEncryptionPasswordCrypted = Encrypt(value);
            }
        }

        [ConfigurationProperty("unifyWcfUrl", IsRequired = false, DefaultValue = null)]
        public string UnifyWcfUrl
        {
            get { return (string)this["unifyWcfUrl"]; }
            set { this["unifyWcfUrl"] = value; }
        }

        [ConfigurationProperty("wcfUser", IsRequired = false, DefaultValue = null)]
        public string WcfUser
        {
            get { return (string)this["wcfUser"]; }
            set { this["wcfUser"] = value; }
        }

        /// <summary>
        /// Stored encrypted; WcfPass further down is the plain-text view of this attribute.
        /// </summary>
        [ConfigurationProperty("wcfPass", IsRequired = false, DefaultValue = null)]
        public string WcfPassCrypted
        {
            get { return (string)this["wcfPass"]; }
            set { this["wcfPass"] = value; }
        }

        [ConfigurationProperty("wcfTrace", IsRequired = false, DefaultValue = null)]
        public bool WcfTrace
        {
            get { return (bool)this["wcfTrace"]; }
            set { this["wcfTrace"] = value; }
        }
        [ConfigurationProperty("WfUser", IsRequired = false, DefaultValue = null)]
        public string WfUser
        {
            get { return (string)this["WfUser"]; }
            set { this["WfUser"] = value; }
        }

        [ConfigurationProperty("secureExUrl", IsRequired = false, DefaultValue = null)]
        public string SecureExUrl
        {
            get { return (string)this["secureExUrl"]; }
            set { this["secureExUrl"] = value; }
        }

        [ConfigurationProperty("secureExUser", IsRequired = false, DefaultValue = null)]
        public string SecureExUser
        {
            get { return (string)this["secureExUser"]; }
            set { this["secureExUser"] = value; }
        }

        /// <summary>
        /// Returns the stored text as it stands; no decrypting wrapper for this attribute appears
        /// here.
        /// </summary>
        [ConfigurationProperty("secureExPass", IsRequired = false, DefaultValue = null)]
        public string SecureExPassCrypted
        {
            get { return (string)this["secureExPass"]; }
            set { this["secureExPass"] = value; }
        }



        /// <summary>
        /// Works the same way as UrlEncryptionPassword, over the "wcfPass" attribute.
        /// </summary>
        public string WcfPass
        {
            get
            {
                return Decrypt(WcfPassCrypted);
            }
            set
            {
                WcfPassCrypted = Encrypt(value);
            }
        }

        /// <summary>
        /// Null and empty are returned unchanged, so Crypter.decrypt only receives non-empty text
        /// and an unset attribute reads back as null or "".
        /// </summary>
        private string Decrypt(string passwordCrypted)
        {
            if (string.IsNullOrEmpty(passwordCrypted))
            {
                return passwordCrypted;
            }
            else
            {
                return Crypter.decrypt(passwordCrypted);
            }
        }
        /// <summary>
        /// Both null and "" become null. Assigning "" to a plain property therefore clears the
        /// attribute, and it later reads back as null, not "".
        /// </summary>
        private string Encrypt(string passwordPlain)
        {
            if (string.IsNullOrEmpty(passwordPlain))
            {
                return null;
            }
            else
            {
                return Crypter.encrypt(passwordPlain);
            }
        }





        [ConfigurationCollection(typeof(Repository))]
        [ComVisible(false)]
        public class RepositoryCollection : ConfigurationElementCollection
        {
            /// <summary>
            /// The configuration system calls this for each element it reads; GetElementKey then
            /// supplies the Name to use as that element's key.
            /// </summary>
            protected override ConfigurationElement CreateNewElement() { return new Repository(); }
            protected override object GetElementKey(ConfigurationElement element)
            {
                return ((Repository)element).Name;
            }
            /// <summary>
            /// Scans the elements in order and returns the first whose Name matches ignoring case,
            /// so "Main" finds an element named "MAIN". If no element matches, it throws
            /// KeyNotFoundException instead of returning null.
            /// </summary>
            public Repository GetRepository(string Name)
            {
                foreach (Repository R in this)
                {
                    if (R.Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return R;
                    }
                }

                throw new KeyNotFoundException();
            }

            public int IndexOf(Repository item)
            {
                return base.BaseIndexOf(item);
            }

            public new Repository this[int index]
            {
                get { return (Repository)BaseGet(index); }
                // Replaces the element stored at the index; at the end it appends.
                set { if (index >= 0 && index < Count) BaseRemoveAt(index); BaseAdd(index, value); }
            }
            /// <summary>
            /// Appends through BaseAdd, and the element's key comes from GetElementKey, that is its
            /// Name.
            /// </summary>
            public void Add(Repository item)
            {
                base.BaseAdd(item);
            }
            /// <summary>
            /// Hides the base non-generic enumerator, so foreach over this type yields Repository.
            /// It first copies each element into a new list, and the enumerator returned walks that
            /// copy.
            /// </summary>
            public new IEnumerator<Repository> GetEnumerator()
            {
                List<Repository> values = new List<Repository>();
                for (int i = 0; i < Count; i++)
                    values.Add((Repository)BaseGet(i));
                return values.GetEnumerator();
            }
        }


        [ComVisible(false)]
        public class Repository : ConfigurationElement
        {

            /// <summary>
            /// Used as the collection key, so it must be set on every repository element.
            /// </summary>
            [ConfigurationProperty("name", IsRequired = true)]
            public string Name
            {
                get { return (string)this["name"]; }
                set { this["name"] = value; }
            }
            [ConfigurationProperty("archId", IsRequired = true)]
            public short ArchId
            {
                get { return (short)this["archId"]; }
                set { this["archId"] = value; }
            }

            [ConfigurationProperty("unitId", IsRequired = true)]
            public short UnitId
            {
                get { return (short)this["unitId"]; }
                set { this["unitId"] = value; }
            }


            [ConfigurationProperty("barcode", IsRequired = false)]
            public bool Barcode
            {
                get { return (bool)this["barcode"]; }
                set { this["barcode"] = value; }
            }

            [ConfigurationProperty("useAsDocumentDate", IsRequired = false)]
            public string UseAsDocumentDate
            {
                get { return (string)this["useAsDocumentDate"]; }
                set { this["useAsDocumentDate"] = value; }
            }

            /// <summary>
            /// If the attribute is left out, the value read back is a single comma.
            /// </summary>
            [ConfigurationProperty("separator", IsRequired = false, DefaultValue = ",")]
            public string Separator
            {
                get { return (string)this["separator"]; }
                set { this["separator"] = value; }
            }


        }


        /// <summary>
        /// Computed on each access from the attribute on this type through the base class helper.
        /// </summary>
        public static string SectionName => GetSectionName(typeof(NorneniaConfigSection));

        /// <summary>
        /// Performs no work, so calling it leaves every stored value as it was.
        /// </summary>
        public override void Clean()
        {

        }
    }

}
