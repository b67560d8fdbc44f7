using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Runtime.Serialization;
using Serilog;
using Nornenia.Archive.API;
using Nornenia.Utils;

namespace Nornenia.Archive
{
	/// <summary>
    /// This class the API for the server.
    /// There you can connect to a INorneniaArchive.
    /// </summary>
	public abstract partial class NorneniaArchiveAccess : MarshalByRefObject
    {
        /// <summary>
        /// A null lease makes this remoted object live until its AppDomain ends, so it never
        /// expires between remote calls.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #region Client only
        /// <summary>
        /// This method is for clients only. It connects to a INorneniaArchive with the name of a server.
        /// You are anonymous to the system. Review which operations are anonymous. Attention: DOn't use this method on a server.
        /// </summary>
        public INorneniaArchive ConnectForServerAnonymous()
        {
            // The cast picks the PAUser overload. With a null user and a null machine the
            // connection is anonymous, and location 0 is the same default as the overload's own.
            return Connect((PAUser)null, null, 0);
        }

        /// <summary>
        /// This method is for clients only. It connects to a INorneniaArchive with the name of a server.
        /// You are anonymous to the system. Review which operations are anonymous. Attention: DOn't use this method on a server.
        /// </summary>
        public INorneniaArchive ConnectRawForServerAnonymous()
        {
            return ConnectRaw((PAUser)null, null, 0);
        }

        /// <summary>
        /// The servername of the server that you want to connect to.
        /// </summary>
        public string ServerName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// Obtains cached object of useser
        /// </summary>
        /// <returns>User for Active Directory which is logged in to the system</returns>
        public PAUser GetCurrentUser()
        {
            var name = Environment.UserDomainName + @"\" + Environment.UserName;
            var user = FindUserByName(name);
            // FindUserByName returns null for an unknown name. Here that case becomes a
            // KeyNotFoundException, so callers never get a null back.
            if (user == null)
                throw new KeyNotFoundException("User: \"" + name + "\" not found in database!");
            return user;
        }

        /// <summary>
        /// Obtains cached or DB object of user
        /// </summary>
        /// <param name="userName">Name of user without machine name</param>
        /// <returns>DB or cached user</returns>
        public PAUser GetUserByName(string userName)
        {
            var user = FindUserByName(userName);
            if (user == null)
                throw new KeyNotFoundException("User: \"" + userName + "\" not found in database!");
            return user;
        }

        #endregion

        #region static Members

        internal const string Namespace = "http://vendor.example/Nornenia.Archive";

        #region Known Types

        /// <summary>
        /// Both this list and the name map below come from separate calls of BuildInitialKnownTypes
        /// and hold the same types. Only RegisterKnownTypes replaces them, under _registrationLock.
        /// Readers take no lock and see either the old reference or the new one.
        /// </summary>
        internal static IReadOnlyList<Type> _knownDataContractTypes = BuildInitialKnownTypes().AsReadOnly();
        private static readonly object _registrationLock = new object();
        internal static IReadOnlyDictionary<string, Type> _knownTypesByName =
            BuildInitialKnownTypes().ToDictionary(t => t.FullName);

        private static List<Type> BuildInitialKnownTypes()
        {
            var baseTypes = new List<Type>
            {
                typeof(FileID),
                typeof(FileIdEmpty),
                typeof(Nornenia3File),
                typeof(FileIdDuplicate),
                typeof(FileIdSheleved),
                typeof(FileIdGZip),
                typeof(HybridStoreFile),
                typeof(NorneniaLocalStorage),
                typeof(FileIdAttachments),
                typeof(FileIdAttachments.AttachmentFile),
                typeof(FileIdAttachments.PrimaryFileType),
                typeof(RetrieveActionFile),
                typeof(DescValue),
                typeof(InternalDoc),
                typeof(InternalCont),
                typeof(InternalExtension),
                typeof(NorneniaFileInfo)
            };

            // The HashSet removes the duplicates, and each base type is followed by its
            // one-dimensional array type. The 17 base types give 34 entries, and the 11 primitive
            // entries bring the total to 45.
            var set = new HashSet<Type>();
            foreach (var t in baseTypes)
            {
                var arr = t.MakeArrayType();
                set.Add(t);
                set.Add(arr);
            }

            set.Add(typeof(DateTime));
            set.Add(typeof(string));
            set.Add(typeof(long));
            set.Add(typeof(int));
            set.Add(typeof(short));
            set.Add(typeof(decimal));
            set.Add(typeof(double));
            set.Add(typeof(float));
            set.Add(typeof(bool));
            set.Add(typeof(char));
            set.Add(typeof(DBNull));

            // The order in the list is not fixed by the HashSet, so code must not rely on the
            // position of a type in KnownTypes.
            return set.ToList();
        }

        public static int RegisterKnownTypes(params Type[] types)
        {
            if (types == null) {
                // The argument name is passed as the parameter name. The same exception is thrown
                // for a null element of the array.
                throw new ArgumentNullException($"{nameof(types)}");
            }

            lock (_registrationLock)
            {
                var added = 0;

                // Works on a copy and publishes it only at the end, so a reader of KnownTypes
                // never sees a half-built set. If a null element throws part way, nothing is
                // published and the earlier types in the call are lost as well.
                var set = new HashSet<Type>(_knownDataContractTypes);

                foreach (var t in types)
                {
                    if (t == null) {
                        throw new ArgumentNullException($"{nameof(types)}");
                    }

                    if (set.Add(t)) added++;
                    // For each non-array type its array type is added too, the same way the
                    // initial set does it. Passing int yields int and int[], so added is 2 if both
                    // were new. A type that is already registered counts as 0.
                    if (t.IsArray is false)
                    {
                        var arr = t.MakeArrayType();
                        if (set.Add(arr))
                            added++;
                    }
                }

                // The name map is rebuilt before the list is swapped. A reader between the two
                // assignments can find a type by name in GetKnownType that KnownTypes does not
                // list yet. ToDictionary throws on two types with the same FullName, and it does
                // so before either field changes.
                _knownTypesByName = set.ToDictionary(t => t.FullName);
                _knownDataContractTypes = set.ToList();

                return added;
            }
        }

        public static IReadOnlyList<Type> KnownTypes => _knownDataContractTypes;

        /// <summary>
        /// This throws KeyNotFoundException for a name that was never registered. The key is
        /// Type.FullName, and generic types therefore need their full assembly-qualified argument
        /// list.
        /// </summary>
        public static Type GetKnownType(string fullname) =>
            _knownTypesByName[fullname];

        #endregion

        #region Serialization

        internal static byte[] Serialize<T>(T value)
        {
            var buffer = new MemoryStream();
            // Every serializer gets the known types as they stand at call time. Data written after
            // a RegisterKnownTypes call may hold types that a peer without the same registration
            // cannot read back.
            var serializer = new DataContractSerializer(typeof(T), KnownTypes);
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(buffer, null, null, false))
            {
                serializer.WriteObject(writer, value);
            }
            // ToArray is called only after the writer is disposed, because the binary writer may
            // still be holding bytes until then.
            return buffer.ToArray();
        }

        internal static T Deserialize<T>(byte[] data)
        {
            var serializer = new DataContractSerializer(typeof(T), KnownTypes);
            // XmlDictionaryReaderQuotas.Max lifts every size and depth limit, so the size of the
            // input alone bounds how much the reader will accept.
            using var reader = XmlDictionaryReader.CreateBinaryReader(data, XmlDictionaryReaderQuotas.Max);
            return (T)serializer.ReadObject(reader);
        }

        internal static object Deserialize(byte[] data, Type type)
        {
            var serializer = new DataContractSerializer(type, KnownTypes);
            using var reader = XmlDictionaryReader.CreateBinaryReader(data, XmlDictionaryReaderQuotas.Max);
            return serializer.ReadObject(reader);
        }

        internal static byte[] Serialize(object value, Type type)
        {
            var buffer = new MemoryStream();
            var serializer = new DataContractSerializer(type, KnownTypes);
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(buffer, null, null, false))
            {
                serializer.WriteObject(writer, value);
            }
            return buffer.ToArray();
        }

        internal static void Serialize<T>(T value, Stream target)
        {
            var serializer = new DataContractSerializer(typeof(T), KnownTypes);
            // Disposing the writer also closes the target stream passed in, so the caller cannot
            // keep using it after this returns.
            using var writer = XmlDictionaryWriter.CreateBinaryWriter(target, null, null, false);
            serializer.WriteObject(writer, value);
        }

        internal static T Deserialize<T>(Stream source)
        {
            var serializer = new DataContractSerializer(typeof(T), KnownTypes);
            // Disposing the reader closes the source stream the caller passed in.
            using var reader = XmlDictionaryReader.CreateBinaryReader(source, XmlDictionaryReaderQuotas.Max);
            return (T)serializer.ReadObject(reader);
        }

        #endregion

        #endregion

        #region Conenct

        #region

        /// <summary>
        /// Use this method if your operation uses transparent big data types (NorneniaFileInfo) and works with a valid archive.
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="userMachine">Machine name</param>
        /// <returns></returns>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive Connect(string userName, string userMachine);

        /// <summary>Deprecated. This method is by now supported for clients only!
        /// Use this method if your operation uses transparent big data types (NorneniaFileInfo) and works with a valid archive.
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="userMachine">Machine name.</param>
        /// <param name="location">The location ID of the server.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If there is an internal error and System.Exception is thrown.</returns>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive Connect(string userName, string userMachine, int location);

        /// <summary>
        /// Use this method if your operation uses binary big data types (NorneniaFileInfo2) or you work with invalid archives.
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="userMachine">Machine name.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If there is an internal error and System.Exception is thrown.</returns>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive ConnectRaw(string userName, string userMachine);

        /// <summary>
        /// Use this method if your operation uses binary big data types (NorneniaFileInfo2) or you work with invalid archives.
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="userMachine">Machine name.</param>
        /// <param name="location">The location ID of the server.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If there is an internal error and System.Exception is thrown.</returns>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive ConnectRaw(string userName, string userMachine, int location);

        /// <summary>
        /// Use this method if your operation uses transparent big data types (NorneniaFileInfo) and works with a valid archive. This Method is by now supported for servers only!
        /// </summary>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive Connect(string userName, int userId, string userMachine);

        /// <summary>
        /// Use this method if your operation uses transparent big data types (NorneniaFileInfo) and works with a valid archive. This Method is by now supported for clients only!
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="userId">User Database Id</param>
        /// <param name="userMachine">Name of the client machine.</param>
        /// <param name="location">The location ID of the server.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive Connect(string userName, int userId, string userMachine, int location);

        /// <summary>
        /// Use this method if your operation uses binary big data types (NorneniaFileInfo2) or you work with invalid archives. This Method is by now supported for servers only!
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="userId">User Database Id</param>
        /// <param name="userMachine">Machine name.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive ConnectRaw(string userName, int userId, string userMachine);

        /// <summary>
        /// Use this method if your operation uses binary big data types (NorneniaFileInfo2) or you work with invalid archives. This Method is by now supported for clients only!
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="userId">User Database Id</param>
        /// <param name="userMachine">Machine name.</param>
        /// <param name="location">The location ID of the server.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive ConnectRaw(string userName, int userId, string userMachine, int location);


        /// <summary>
        /// Use this method if your operation uses transparent big data types (NorneniaFileInfo) and works with a valid archive. This Method is by now supported for servers only!
        /// </summary>
        /// <remarks>You need to provide a user name AND the machine he or she will be logging on to.</remarks>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive Connect(string userName, int userId, int tenantId, string userMachine);

        /// <summary>
        /// Use this method if your operation uses transparent big data types (NorneniaFileInfo) and works with a valid archive. This Method is by now supported for clients only!
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="userId">User Database Id</param>
        /// <param name="userMachine">Name of the client machine.</param>
        /// <param name="location">The location ID of the server.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        /// <remarks>You need to provide a user name AND the machine he or she will be logging on to.</remarks>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive Connect(string userName, int userId, int tenantId, string userMachine, int location);

        /// <summary>
        /// Use this method if your operation uses binary big data types (NorneniaFileInfo2) or you work with invalid archives. This Method is by now supported for servers only!
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="userId">User Database Id</param>
        /// <param name="userMachine">Machine name.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        /// <remarks>You need to provide a user name AND the machine he or she will be logging on to.</remarks>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive ConnectRaw(string userName, int userId, int tenantId, string userMachine);

        /// <summary>
        /// Use this method if your operation uses binary big data types (NorneniaFileInfo2) or you work with invalid archives. This Method is by now supported for clients only!
        /// </summary>
        /// <param name="userName">Username.</param>
        /// <param name="userId">User Database Id</param>
        /// <param name="userMachine">Machine name.</param>
        /// <param name="location">The location ID of the server.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        /// <remarks>You need to provide a user name AND the machine he or she will be logging on to.</remarks>
        [Obsolete("Prefer the overload with the PAUser as argument!")]
        public abstract INorneniaArchive ConnectRaw(string userName, int userId, int tenantId, string userMachine, int location);

        /// <summary>
        /// Use this method if your operation uses binary big data types (NorneniaFileInfo2) or you work with invalid archives. This Method is by now supported for clients only!
        /// </summary>
        /// <param name="paUser">The Definition of the user user</param>
        /// <param name="userMachine">Machine name.</param>
        /// <param name="location">The location ID of the server.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        public abstract INorneniaArchive ConnectRaw(PAUser paUser, string userMachine, int location = 0);

        /// <summary>
        /// Use this method if your operation uses binary big data types (NorneniaFileInfo2) or you work with invalid archives. This Method is by now supported for clients only!
        /// </summary>
        /// <param name="paUser">The Definition of the user user</param>
        /// <param name="userMachine">Machine name.</param>
        /// <param name="location">The location ID of the server.</param>
        /// <returns>Returns the INorneniaArchive object if all is well. If no System.Exception ist thrown there is an internal error.</returns>
        public abstract INorneniaArchive Connect(PAUser paUser, string userMachine, int location = 0);

        /// <summary>
        /// Load the user definition by the (otherwise unique) name string
        /// </summary>
        /// <param name="userName">A user name</param>
        /// <returns>Nullable PAUser. Null when user name is unknown.</returns>
        /// <exception cref="ArgumentException">When userName is null or empty</exception>
        public abstract PAUser FindUserByName(string userName);

        /// <summary>
        /// Load the user definition by the database ID.
        /// </summary>
        /// <param name="userId">The id from the database</param>
        /// <returns>Nullable PAUser. Null when user id is unknown.</returns>
        public abstract PAUser FindUserById(int userId);

        #endregion

        #endregion

        #region static helper

        /// <summary>
        /// Small Helper class to ease document archiving.
        /// </summary>
        /// <remarks>Attention: Some members do have side effects (file deletion)</remarks>
        public class NorneniaArchiveHelper
        {
            #region Ctor

            /// <summary>
            /// Ctor
            /// </summary>
            public NorneniaArchiveHelper()
            {

            }

            #endregion

            #region file and content file module

            /// <summary>
            /// Utility Method. Set's the client File and stores its MD5.
            /// </summary>
            /// <param name="filePath">the file to upload</param>
            /// <param name="info">The sending file information.</param>
            public static void SetClientFile(string filePath, INorneniaFileInfo info)
            {
                FileInfo file = new FileInfo(filePath);
                string name = file.Name;
                long length = file.Length;

                // The stream is handed to info and stays open there. CreateMD5 reads it, and this
                // method rewinds it afterwards.
                var clientFile = file.OpenRead();
                var md5 = Helper.CreateMD5(clientFile);
                clientFile.Position = 0;
                info.SetClientFile(clientFile, name, length, md5);
            }

            /// <summary>
            /// Exchanges the client file for an INorneniaFileInfo and keeps a valid MD5 value. Keep an eye
            /// on the retruned stream! function does not change name/size when upload is source of an open stream!
            /// </summary>
            /// <param name="filePath">the file to upload</param>
            /// <param name="info">The sending file information.</param>
            /// <param name="changeName">
            /// true: changes file name (default for filenames) but managed streams cannot change name and length
            /// false: keeps filename (default for streams) but does change stream and sets correct length and hash value.
            /// </param>
            public static Stream ChangeClientFile(string filePath, INorneniaFileInfo info, bool changeName)
            {
                FileInfo file = new FileInfo(filePath);
                var length = file.Length;

                FileStream clientFile = file.OpenRead();

                // hashvalue is from real file, and should not be changed
                // even if stream or filename is from modified source! 
                var hash = Md5Value.CreateMD5(clientFile);

                // let current position at begiing of filestream
                // because caller uses that stream for upload!
                clientFile.Position = 0;

                if (changeName)
                {
                    // The hash of the whole file taken above serves here too, and the stream stays at
                    // its start.
                    info.SetClientFile(clientFile, file.Name, length, hash);
                }
                else
                {
                    info.ChangeClientFile(clientFile, length, hash);
                }

                return clientFile;
            }

            /// <summary>
            /// Creates a content definition
            /// </summary>
            public static IContent CreateContent(INorneniaArchive paa, short arch, short unit, Content content)
            {
                IContent c = paa.ConTemplate(arch, unit);
                SetClientFile(content.FilePath, c.File);

                foreach (var kv in content.UserProps)
                {
                    // The indexer requires that the template already defines every key. An unknown
                    // property name throws instead of being added.
                    c.UserProps[kv.Key].Value = kv.Value;
                }

                foreach (var ext in content.Extensions)
                {
                    // The extension template is filled in and attached to c here.
                    var temp = paa.ExtTemplate();
                    temp.ExType = ext.ExType;
                    SetClientFile(ext.FilePath, temp.File);
                    c.Extensions.Add(temp);
                }

                return c;
            }

            #endregion

            #region content module

            /// <summary>
            /// Copy all Content Definitions
            /// </summary>
            public static IList<IContent> CreateContent(INorneniaArchive paa, short arch, short unit, IList<Content> contents)
            {
                var results = new List<IContent>(contents.Count);

                foreach (var content in contents)
                {
                    results.Add(CreateContent(paa, arch, unit, content));
                }
                return results;
            }

            /// <summary>
            /// Archives a Document in one single step
            /// </summary>
            public static EID ArchiveDocument(INorneniaArchive paa, short arch, short unit, Document doc)
            {
                var newdoc = paa.DocTemplate(arch, unit);
                // Contents are attached before the document properties are set. Both must be in
                // place before Archive is called.
                AddContentToDoc(paa, newdoc, doc.Contents);

                foreach (var kv in doc.UserProps)
                    newdoc.UserProps[kv.Key].Value = kv.Value;

                var eid = paa.Archive(newdoc);
                // Clear runs only after Archive succeeded, so the local files marked DeleteOnClose
                // stay on disk when archiving throws.
                doc.Clear();

                return eid;
            }

            /// <summary>
            /// Attachs a list of content definitioons to a document
            /// </summary>
            public static void AddContentToDoc(INorneniaArchive paa, IDocument doc, IList<Content> contents)
            {
                // The contents are created in the archive and unit of the target document, not in
                // ones the caller chooses.
                short arch = doc.Archive;
                short unit = doc.ArchiveUnit;
                foreach (var content in contents)
                    doc.Contents.Add(CreateContent(paa, arch, unit, content));

            }

            #endregion

            #region file and content file module

            /// <summary>
            /// A Definition of a content extension for the simple helping class.
            /// </summary>
            public class Extension
            {
                public ExtensionType ExType;

                /// <summary>
                /// The file path of the trans.
                /// </summary>
                public string FilePath;

                /// <summary>
                /// true if system should delete client file automatically
                /// </summary>
                public bool DeleteOnClose;

                /// <summary>
                /// The ctor used if just an Annotation file to be added to a content
                /// </summary>
                public Extension(string filePath, bool deleteOnClose)
                {
                    ExType = ExtensionType.AnnotationFile;
                    FilePath = filePath;
                    DeleteOnClose = deleteOnClose;
                }

                /// <summary>
                /// A Ctor used for Letters and other types
                /// </summary>
                public Extension(string filePath, ExtensionType exType, bool deleteOnClose)
                {
                    ExType = exType;
                    FilePath = filePath;
                    DeleteOnClose = deleteOnClose;
                }

                /// <summary>
                /// Ctor not do anything
                /// </summary>
                public Extension()
                {
                }

                /// <summary>
                /// Cancel Reading the file in Path: FilePath, ignore it.
                /// </summary>
                public void Clear()
                {
                    if (DeleteOnClose)
                    {
                        // The flag is reset after deleting, so a later Clear and the finalizer do
                        // not delete again. If File.Delete throws, the flag stays set.
                        File.Delete(FilePath);
                        DeleteOnClose = false;
                    }
                }

                /// <summary>
                /// Cleans up on object destruct
                /// </summary>
                ~Extension()
                {
                    // The finalizer also deletes the file, so a marked file disappears once the
                    // object is collected, even when Clear was never called.
                    Clear();
                }
            }

            /// <summary>
            /// A Definition of a content for the simple helping class.
            /// </summary>
            public class Content
            {
                /// <summary>
                /// The file path of the trans.
                /// </summary>
                public string FilePath;

                /// <summary>
                /// Dictioanry of user properties
                /// </summary>
                public Dictionary<string, object> UserProps;

                /// <summary>
                /// The extension list.
                /// </summary>
                public List<Extension> Extensions;

                /// <summary>
                /// true if system should delete client file automatically
                /// </summary>
                public bool DeleteOnClose;

                /// <summary>
                /// Ctor
                /// </summary>
                public Content(string filePath, bool deleteOnClose)
                {
                    DeleteOnClose = deleteOnClose;
                    FilePath = filePath;
                    UserProps = new Dictionary<string, object>();
                    Extensions = new List<Extension>();
                }

                /// <summary>
                /// Ctor
                /// </summary>
                public Content()
                {
                    FilePath = string.Empty;
                    UserProps = new Dictionary<string, object>();
                    Extensions = new List<Extension>();
                }

                /// <summary>
                /// Cancel Reading the file in Path: FilePath, ignore it.
                /// </summary>
                public void Clear()
                {
                    if (DeleteOnClose)
                    {
                        // Extensions are cleared only when the content itself is marked
                        // DeleteOnClose. An extension marked on its own is then left to its
                        // finalizer.
                        File.Delete(FilePath);
                        foreach (var ext in Extensions)
                            ext.Clear();
                        DeleteOnClose = false;
                    }
                }

                /// <summary>
                /// Cleans up on object destruct
                /// </summary>
                ~Content()
                {
                    Clear();
                }
            }

            /// <summary>
            /// A Definition of a document
            /// </summary>
            public class Document
            {
                /// <summary>
                /// Collection of user properties keyed by the user property name. Values are taken from this table.
                /// </summary>
                public Dictionary<string, object> UserProps = new Dictionary<string, object>();

                /// <summary>
                /// COntents to add to the new document
                /// </summary>
                public List<Content> Contents = new List<Content>();

                /// <summary>
                /// CLear all contents
                /// </summary>
                public void Clear()
                {
                    foreach (var c in Contents)
                        c.Clear();
                }

                /// <summary>
                /// Cleans up on object destruct
                /// </summary>
                ~Document()
                {
                    Clear();
                }
            }

            #endregion

            #region file and content and doc file module

            static private string CombineWithinRoot(string root, string name)
            {
                // An empty root means the current directory. GetFullPath resolves the ".." parts
                // before the check below.
                var baseDir = Path.GetFullPath(string.IsNullOrEmpty(root) ? "." : root);
                // The trailing separator prevents a sibling folder such as "C:\cache2" from
                // matching the root "C:\cache". The name must resolve to an entry strictly inside
                // the root folder.
                var prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())
                    ? baseDir
                    : baseDir + Path.DirectorySeparatorChar;
                var full = Path.GetFullPath(Path.Combine(baseDir, name));
                if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    throw new UnauthorizedAccessException("Name \"" + name + "\" resolves outside of the folder \"" + baseDir + "\".");
                return full;
            }

            static private string DownloadFileImpl(FileOut fout, FileInfo target)
            {
                // Create overwrites an existing file of the same name. On a hash mismatch the
                // written file is left on disk and the exception is raised.
                using var file = target.Create();

                var md5 = Helper.CopyWithMD5(fout.File, file);

                // This compares the MD5 of the bytes just written with the value the server sent
                // for the file.
                if (md5 != fout.Md5)
                    throw new NorneniaDataCorruptionException(null, fout.Md5.AsString, md5.AsString);

                return target.FullName;
            }

            /// <summary>
            /// Load a file content or extension into a cache folder
            /// </summary>
            /// <param name="paa">An archive connection object</param>
            /// <param name="cacheRoot">The root of the cache (e.g C:\temp), the file name is taken from the cold form number</param>
            /// <returns>the full path of the downloaded file (e.g C:\temp\12)</returns>
            public static string DownloadFileColdForm(INorneniaArchive paa, short archive, short archiveUnit, int coldForm, string cacheRoot)
            {
                using var fout = paa.GetColdForm(archive, archiveUnit, coldForm);
                {
                    if (!Directory.Exists(cacheRoot))
                    {
                        DirectoryInfo di = Directory.CreateDirectory(cacheRoot);
                    }

                    // The file name is the cold form number, so a second download of the same form
                    // overwrites the earlier file.
                    FileInfo fileInfo = new FileInfo(Path.Combine(cacheRoot, coldForm.ToString()));

                    return DownloadFileImpl(fout, fileInfo);
                }
            }

            /// <summary>
            ///  Load a file content or extension into a cache folder
            /// </summary>
            /// <param name="paa">An archive connection object</param>
            /// <param name="pf">The file object you want to download. File name is taken from this object.</param>
            /// <param name="cacheRoot">The root of the cache (e.g C:\temp)</param>
            /// <returns>the full path of the downloaded file (e.g C:\temp\xxx.txt)</returns>
            public static string DownloadFile(INorneniaArchive paa, INorneniaFileInfo pf, string cacheRoot)
            {
                using var fout = paa.GetFile(pf.Id);
                {
                    if (!Directory.Exists(cacheRoot))
                    {
                        Directory.CreateDirectory(cacheRoot);
                    }

                    // pf.Name comes from the archive and is kept inside cacheRoot. A name that
                    // leads outside it throws UnauthorizedAccessException before anything is
                    // written.
                    FileInfo fileInfo = new FileInfo(CombineWithinRoot(cacheRoot, pf.Name));

                    return DownloadFileImpl(fout, fileInfo);
                }
            }

            /// <summary>
            /// Load file contents (and their extensions) into a cache folder
            /// </summary>
            /// <param name="paa">An archive connection object</param>
            /// <param name="doc">The document object that points to the contents you want to download. File names are taken from content and extensions.</param>
            /// <param name="cacheRoot">The root of the cache (e.g C:\temp)</param>
            /// <returns>An array of the full path of the downloaded file (e.g C:\temp\dc2fbb5f-17ff-4fad-b73d-b743a4dad87c\note.txt)</returns>
            public static string[][] DownloadFiles(INorneniaArchive paa, IDocument doc, string cacheRoot)
            {
                // Need to make a subfolder of doc id cause of extensions have the same file name
                DirectoryInfo diTarget = new DirectoryInfo(CombineWithinRoot(cacheRoot, doc.DocID));
                // Create does nothing if the folder already exists. Files from an earlier download
                // of the same document are overwritten.
                diTarget.Create();
                string cacheSubFolder = diTarget.FullName;

                var list = new List<string[]>();

                foreach (IContent content in doc.Contents)
                {
                    var resultsContentExtensions = new List<string>();
                    // Each inner array starts with the content file, followed by its extension
                    // files in order. A content and its extension with the same name overwrite
                    // each other within the folder.
                    resultsContentExtensions.Add(DownloadFile(paa, content.File, cacheSubFolder));

                    foreach (IExtension extension in content.Extensions)
                        resultsContentExtensions.Add(DownloadFile(paa, extension.File, cacheSubFolder));

                    list.Add(resultsContentExtensions.ToArray());
                }

                return list.ToArray();
            }

            public static string GetArchiveUnitName(INorneniaArchive paa, short archive, short archiveUnit)
            {
                // An empty string means the unit was not found in the listing. It is not an error.
                string result = "";
                foreach (var unit in paa.ListArchivesUnit(true, archive))
                {
                    if (unit.Id == archiveUnit)
                    {
                        result = unit.Name;
                        break;
                    }
                }
                return result;
            }

            public static string GetArchiveName(INorneniaArchive paa, short archive)
            {
                // This returns an empty string when no archive has this id.
                string result = "";
                foreach (var arch in paa.ListArchives(true))
                {
                    if (arch.Id == archive)
                    {
                        result = arch.Name;
                        break;
                    }
                }
                return result;
            }

            #endregion
        }
        #endregion
    }
}
