/*
 * Keeps configuration files in step, builds a process-wide cache on first use, checks users by
 * name, id and tenant, reads annotation and stamp rights, and shelves documents into the archive
 * data path. The rights and stamp methods each hold readerWriterLock with sc_iLockTimeout, time
 * the call, then open a worker_connect from the connection info. AnnotationRightsForUser and
 * AvailableStampsForUser first resolve the user id from ARCUSER, then bind one rights query and
 * run it once per right id through GetilRights. Shelve sets modification data, ids and versions,
 * writes content files through saveContents, then annotations, then the XML description. The
 * finalizer clears the connection's session.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using log4net;
using Nornenia.Archive.API;
using Nornenia.Config;
using static Nornenia.DB.DBAccess;
using Nornenia.Utils;

namespace Nornenia.Archive
{
    partial class NorneniaArchiveAccessInt
    {
        /// <summary>
        /// this class is remoted to client side and uses the object NorneniaArchiveAccessInt which is the INorneniaArchive interface
        /// </summary>
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            /// <summary>
            /// Remote callable version of DisableConfigFileChangeEvents()
            /// </summary>
            public static void DisableConfigFileChangeEvents()
            {
                // Static, so it can be called without an instance; it only forwards to the loader
                // of the typed section.
                NorneniaConfigLoader<NorneniaConfigSection>.DisableConfigFileChangeEvents();
            }

            /// <summary>
            /// Remote callable version of EnableConfigFileChangeEvents()
            /// </summary>
            public static void EnableConfigFileChangeEvents()
            {
                NorneniaConfigLoader<NorneniaConfigSection>.EnableConfigFileChangeEvents();
            }

            /// <summary>
            /// Merges the Nornenia section of the source configuration into the target
            /// configuration. When the source has no such section, the cast yields null and the
            /// private overload saves nothing.
            /// </summary>
            static internal void UpdateConfigFile(String targetFile, String sourceFile)
            {
                Configuration sourceCfg = ConfigurationManager.OpenExeConfiguration(sourceFile);
                Configuration targetCfg = ConfigurationManager.OpenExeConfiguration(targetFile);
                NorneniaConfigSection sourceSect = sourceCfg.Sections.Get(NorneniaConfigSection.SectionName) as NorneniaConfigSection;

                UpdateConfigFile(targetCfg, sourceSect);
            }

            /// <summary>
            /// Makes sure the target holds a typed NorneniaConfigSection, merges the source into it
            /// and saves. Removing a generic section changes only the in-memory configuration; it
            /// reaches disk only through the Save below, which runs only when a source section
            /// exists.
            /// </summary>
            private static void UpdateConfigFile(Configuration targetCfg, NorneniaConfigSection sourceSect)
            {
                NorneniaConfigSection targetSect = null;
                ConfigurationSection targetSectAbstract = targetCfg.Sections.Get(NorneniaConfigSection.SectionName);
                targetSect = targetSectAbstract as NorneniaConfigSection;
                // A section that exists but is not a NorneniaConfigSection is removed, so a typed
                // section can be added under the same name below.
                if (targetSectAbstract != null)
                {
                    if (targetSect == null)
                    {
                        // the given target has the GENERIC ConfigurationSection -> remove it
                        targetCfg.Sections.Remove(NorneniaConfigSection.SectionName);
                    }
                }

                if (sourceSect != null)
                {
                    if (targetSect == null)
                    {
                        // add new section to target configuration
                        targetSect = new NorneniaConfigSection();
                        // The new section is filled before Add, so it is registered with the
                        // merged values already in place.
                        NorneniaConfigSection.MergeConfig(sourceSect, targetSect);
                        targetCfg.Sections.Add(NorneniaConfigSection.SectionName, targetSect);
                    }
                    else
                    {
                        NorneniaConfigSection.MergeConfig(sourceSect, targetSect);
                    }
                    // Save is reached only with a source section, whether the target section is
                    // new or existing.
                    targetCfg.Save();
                }
            }

            /// <summary>
            /// Returns sharedConfig and builds it on first use. The first read goes into a local
            /// without locking. Only when it is null does the method lock and read sharedConfig
            /// again, so concurrent first callers call InitCaches once and later callers skip the
            /// lock.
            /// </summary>
            static internal NorneniaArchiveCaching GetStaticArchiveCache()
            {
                NorneniaArchiveCaching local = sharedConfig;
                if (local == null)
                {
                    lock (ced2a660c411e1b1ca731f851746f93d6)
                    {
                        if (sharedConfig == null)
                        {
                            if (configLoader == null || sharedConfig == null)
                            {
                                // configLoader?.FilePath passes null as the file path when no
                                // loader exists yet.
                                InitCaches(configLoader?.FilePath, true, c77d5375b3d3331bd11503f4ea1ef4ce6, cef13647107e12ccfb5f28b4c6e79d907, null, null);
                            }
                            local = sharedConfig;
                        }
                        else
                        {
                            local = sharedConfig;
                        }
                    }
                }
                return local;
            }

            /// <summary>
            /// Resolves a user by name first, otherwise by id, and treats id 0 as not given. When
            /// both name and id are empty or zero, it returns null without a tenant check. Example:
            /// name "x" with id 5 while that user's Id is 7 throws ArgumentException for parameter
            /// "NorneniaUser". Name "x" with id 0 skips the id check.
            /// </summary>
            private static PAUser CheckUserInternal(string name, int id, int? tenant)
            {
                NorneniaArchiveCaching cache = GetStaticArchiveCache();
                PAUser user = null;
                if (!string.IsNullOrEmpty(name))
                {
                    // user name given
                    user = FindUserByName(name);
                    if (user == null)
                    {
                        throw new ArgumentException("Der angegebene Benutzer '" + name + "' ist nicht vorhanden", "NorneniaUser");
                    }
                    // Only a nonzero id is compared against the user found by name.
                    if (id != 0)
                    {
                        // id given
                        if (id != user.Id)
                        {
                            throw new ArgumentException(string.Format("Die angegebene Benutzer-Id {0} stimmt nicht mit dem Namen '{1}' ueberein ({2})", id, name, user.Id), "NorneniaUser");
                        }
                    }
                }
                else if (id != 0)
                {
                    // Used only when no name is given; a missing user throws instead of returning
                    // null.
                    user = FindUserById(id);
                    if (user == null)
                    {
                        throw new ArgumentException(string.Format("Der angegebene Benutzer mit der Id {0} ist nicht vorhanden", id), "NorneniaUser");
                    }
                }
                else
                {
                    return null;
                }

                // The tenant is compared only when supplied. Here user is never null, because the
                // neither-name-nor-id case has already returned.
                if (tenant.HasValue)
                {
                    // tenant Id given by connection parameter
                    if (user.TenantId != tenant.Value)
                    {
                        throw new ArgumentException(string.Format("Die angegebene Tenant-Id {0} stimmt nicht mit dem Benutzer {1} ueberein", user, tenant), "NorneniaUser");
                    }
                }
                return user;
            }

            /// <summary>
            /// Runs when the garbage collector finalizes the connection and clears its session with
            /// the ArchiveConnectionFinalized event. The returned value is discarded.
            /// </summary>
            ~NorneniaArchiveConnection()
            {
                _ = c5c8690082be1a7616736cbb34cfaa3c7.ClearSession(this, NorneniaArchiveAccessServer.SessionEventType.ArchiveConnectionFinalized);
            }

            /// <summary>
            /// Returns the user with the given name
            /// </summary>
            public static PAUser FindUserByName(string name)
            {
                // An empty name is rejected here, so ReadUser is never called by name with an
                // empty string. The id 0 passed below marks the lookup as by name.
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException("name", "The user name must not be empty.");
                }
                return ReadUser(name, 0);
            }

            public static PAUser FindUserById(int id)
            {
                // The name is passed as null, so the lookup goes by id.
                PAUser user = ReadUser(null, id);
                if (!user.IsValid)
                {
                    throw new NotSupportedException("todo code");
                }
                return user;
            }

            /// <summary>
            /// Method to check, if the user table exists in database. To avoid several queries, we keep the result in global valiable.
            /// </summary>
            /// <returns></returns>
            public static bool UserTableExists()
            {
                // Stores the tri-state answer in the shared cache, so only calls made while it is
                // still unset open a database connection. Every later call returns the stored
                // value.
                NorneniaArchiveCaching cache = GetStaticArchiveCache();
                if (cache.UserTableExists.IsNotSet)
                {
                    var conInfo = cache.GetRemotingConnectionInfo();
                    using (var dbc = conInfo.CreateDBConnection())
                    {
                        cache.UserTableExists = (TriState)dbc.TableExists(conInfo.ArcSchema, "ARCUSER", null);
                    }
                }
                return (bool)cache.UserTableExists;
            }

            /// <summary>
            /// The result is the granted rights with every forbidden bit removed. When no row
            /// exists, a default applies that depends on whether the right id is the stamp right.
            /// </summary>
            private Permissions GetilRights(NorneniaDBCommand cmd, int norneniaRight)
            {
                // Only parameter 4 changes per call, so one prepared command serves every right;
                // the other parameters must already be bound by the caller.
                cmd.SetParamValue(4, norneniaRight);
                using (IDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // Ordinals 2 and 3 are ATYPERIGHT and FORBIDDEN, the third and fourth
                        // columns of the caller's SELECT; only the first row read is used.
                        int rights = dr.ConvertValue<Int32>(2);
                        Permissions forbidden = (Permissions)dr.ConvertValue<Int32>(3);
                        // Worked example: rights 0b0111 and forbidden 0b0010 give 0b0111 & ~0b0010
                        // = 0b0101.
                        return (Permissions)(rights & ~((int)forbidden));
                    }
                    else
                    {
                        // No matching row: the stamp right id gets None, and every other id gets
                        // WriteInput.
                        if (norneniaRight == AnnotationRightsHelper.AnnotationRightId.Stamp)
                        {
                            // no right to use any stamp
                            return Permissions.None;
                        }
                        else
                        {
                            // all valid inputs are allowed since we have no more differentiations
                            return Permissions.WriteInput;
                        }
                    }
                }
            }

            /// <summary>
            /// Return the available annotation rights for the logged on user in this instance.
            /// </summary>
            /// <param name="archive">Archive number</param>
            /// <param name="archiveUnit">Archive unit number</param>
            /// <returns></returns>
            public AnnotationRights AnnotationRightsForUser(short archive, short archiveUnit)
            {
                // Returns an empty AnnotationRights when the rights table is missing or the user
                // is not in ARCUSER. Otherwise it fills eight right kinds from one prepared
                // command.
                using (var lck = new NorneniaLock(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "Nornenia.Archive.NorneniaArchiveAccessInt.AnnotationRightsForUser({0}/{1})", archive, archiveUnit))
                {
                    NorneniaArchiveCaching.ConnectionInfo conInfo = config.GetConnectionInfo();

                    using (worker_connect wck = worker_connect.Create(conInfo, null, this, RawMode))
                    {
                        // The table check runs on the same transaction as the queries that follow.
                        if (!wck.dbConnection.TableExists(conInfo.ArcSchema, "ARCUSERANNOTYPERIGHT", wck.transaction))
                        {
                            log.Info("ARCUSERANNOTYPERIGHT table does not exist, returning no rights");
                            return new AnnotationRights();
                        }

                        int userId;
                        using (var cmd = wck.dbConnection.CreateCommand(wck.transaction))
                        {
                            // The user is matched by name without its domain, bound as a
                            // parameter; the schema is prepended to the table name.
                            cmd.CommandText = string.Format(@"SELECT USERID FROM {0}ARCUSER WHERE UUSERNAME = {1}", conInfo.ArcSchema, cmd.AddParameterInValue("uname", UserNameWithoutDomain));
                            object result = cmd.ExecuteScalarIgnoreNoObject();
                            if (result == null)
                            {
                                log.InfoFormat("User '{0}' not found in ARCUSER, returning no rights", UserNameWithoutDomain);
                                return new AnnotationRights();
                            }
                            // Convert.ToInt32 handles whichever numeric type the provider returns
                            // for USERID.
                            userId = Convert.ToInt32(result);
                        }

                        using (var cmd = wck.dbConnection.CreateCommand(wck.transaction))
                        {
                            // The user, archive, unit, objectId 0 and annoType 0 are bound once.
                            // GetilRights rebinds parameter 4 before each execution, so this one
                            // command serves every right id below.
                            cmd.CommandText = string.Format(@"SELECT ANET, ANNOTATIONTYPE, ATYPERIGHT, FORBIDDEN FROM {0}ARCUSERANNOTYPERIGHT WHERE USERID = {1} AND ARCHIVE = {2} AND ARCHIVEUNIT = {3} and OBJECTID = {4} AND ANNOTATIONTYPE = {5}"
                                , conInfo.ArcSchema
                                , cmd.AddParameterIn("uid", DbType.Int32, userId)
                                , cmd.AddParameterIn("archive", DbType.Int16, archive)
                                , cmd.AddParameterIn("archiveUnit", DbType.Int16, archiveUnit)
                                , cmd.AddParameterIn("objectId", DbType.Int16, 0)
                                , cmd.AddParameterIn("annoType", DbType.Int32, 0));
                            // Each initializer runs the command again with a different right id:
                            // 101 to 103 for line-style items and 201 to 207 for note-style items.
                            // A right id with no row falls back to the defaults in GetilRights.
                            return new AnnotationRights()
                            {
                                FLineItem = GetilRights(cmd, 101),
                                LineItem = GetilRights(cmd, 102),
                                HiliteItem = GetilRights(cmd, 103),
                                NoteItem = GetilRights(cmd, 201),
                                StickyNoteItem = GetilRights(cmd, 202),
                                TextNoteItem = GetilRights(cmd, 203),
                                TypedTextItem = GetilRights(cmd, 205),
                                NoteInternItem = GetilRights(cmd, 207),
                            };
                        }
                    }
                }
            }

            /// <summary>
            /// Returns all available stamps for a user in a given archive
            /// </summary>
            /// <param name="archive">Archive number</param>
            /// <param name="archiveUnit">Archive unit number</param>
            /// <returns></returns>
            public IList<Stamp> AvailableStampsForUser(short archive, short archiveUnit)
            {
                // Filters the full stamp list by the user's rights. A user missing from ARCUSER,
                // or a database error of the object-not-found kind, returns the unfiltered list,
                // in which every stamp carries WriteInput.
                using (var lck = new NorneniaLock(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "Nornenia.Archive.NorneniaArchiveAccessInt.AvailableStampsForUser({0}/{1})", archive, archiveUnit))
                {
                    NorneniaArchiveCaching.ConnectionInfo conInfo = config.GetConnectionInfo();

                    // Loaded before the user lookup, because both early returns hand back this
                    // list.
                    IList<Stamp> allStamps = AvailableStampsForAll(archive, archiveUnit);
                    List<Stamp> stamps = new List<Stamp>();

                    // Starts at -1, so the debug log in the catch always has a defined id.
                    int userId = -1;

                    using (worker_connect wck = worker_connect.Create(conInfo, null, this, RawMode))
                    {
                        using (var cmd = wck.dbConnection.CreateCommand(wck.transaction))
                        {
                            cmd.CommandText = string.Format(@"SELECT USERID FROM {0}ARCUSER WHERE UUSERNAME = {1}", conInfo.ArcSchema, cmd.AddParameterInValue("uname", UserNameWithoutDomain));
                            object result = cmd.ExecuteScalarIgnoreNoObject();
                            if (result == null)
                            {
                                // An unknown user is not restricted: the full list is returned.
                                return allStamps;
                            }
                            userId = Convert.ToInt32(result);
                        }

                        try
                        {
                            using (var cmd = wck.dbConnection.CreateCommand(wck.transaction))
                            {
                                // Same shape as the annotation rights query. Here each stamp id is
                                // passed in turn as the right id through GetilRights.
                                cmd.CommandText = string.Format(@"SELECT ANET, ANNOTATIONTYPE, ATYPERIGHT, FORBIDDEN FROM {0}ARCUSERANNOTYPERIGHT WHERE USERID = {1} AND ARCHIVE = {2} AND ARCHIVEUNIT = {3} and OBJECTID = {4} AND ANNOTATIONTYPE = {5}"
                                    , conInfo.ArcSchema
                                    , cmd.AddParameterIn("uid", DbType.Int32, userId)
                                    , cmd.AddParameterIn("archive", DbType.Int16, archive)
                                    , cmd.AddParameterIn("archiveUnit", DbType.Int16, archiveUnit)
                                    , cmd.AddParameterIn("objectId", DbType.Int32, 0)
                                    , cmd.AddParameterIn("annoType", DbType.Int32, 0));

                                foreach (Stamp s in allStamps)
                                {
                                    // A stamp id with no row gets the default from GetilRights:
                                    // None for the stamp right id, WriteInput otherwise.
                                    var rights = GetilRights(cmd, s.Stampid);
                                    // A stamp is kept when its rights are exactly WriteInput or
                                    // include Output. Example: None from a missing stamp-right row
                                    // is dropped, and so is any masked value that lacks Output and
                                    // is not exactly WriteInput.
                                    if (rights == Permissions.WriteInput || rights.HasFlag(Permissions.Output))
                                    {
                                        // A new Stamp carries the computed rights in place of the
                                        // WriteInput default from AvailableStampsForAll.
                                        Stamp allowedStamp = new Stamp(s.Stampid, s.Displayname, rights);
                                        stamps.Add(allowedStamp);
                                    }
                                }
                            }
                        }
                        catch (NorneniaDBException ex)
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Reading the stamp rights of user '{0}' (id {1}) failed", User, userId);
                            }
                            // Only this error kind falls back to the full list; every other
                            // database error is rethrown unchanged.
                            if (ex.IsObjectNotFoundException())
                            {
                                return allStamps;
                            }
                            throw;
                        }
                    }
                    return stamps;
                }
            }

            /// <summary>
            /// Return all available stamps for a user in a given archive, independent from the user rights
            /// </summary>
            /// <param name="archive">Archive number</param>
            /// <param name="archiveUnit">Archive unit number</param>
            /// <returns></returns>
            public IList<Stamp> AvailableStampsForAll(short archive, short archiveUnit)
            {
                // Lists every stamp from ARCANNOTATIONTEXT, sorted by name, without looking at
                // user rights; each stamp carries WriteInput. The connection is opened for the
                // given archive and unit.
                using (var lck = new NorneniaLock(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "Nornenia.Archive.NorneniaArchiveAccessInt.AvailableStampsForAll({0}/{1})", archive, archiveUnit))
                {
                    NorneniaArchiveCaching.ConnectionInfo conInfo = config.GetConnectionInfo();

                    List<Stamp> stamps = new List<Stamp>();
                    using (worker_connect wck = GetNorneniaArchiveConnection(archive, archiveUnit))
                    using (var cmd = wck.CreateCommand())
                    {
                        // ArcSchema is joined directly to the table name, with no separator added
                        // here.
                        cmd.CommandText = @"SELECT ID, NAME FROM " + conInfo.ArcSchema + @"ARCANNOTATIONTEXT" + @" ORDER BY NAME";
                        using (IDataReader dr = cmd.ExecuteReaderIgnoreNoObject())
                        {
                            while (dr.Read())
                            {
                                Stamp s = new Stamp(dr.ConvertValue<Int32>(0), dr.ConvertValue<string>(1), Permissions.WriteInput);
                                stamps.Add(s);
                            }
                        }
                    }
                    return stamps;
                }
            }

            /// <summary>
            /// saves the Document into the Archive
            /// </summary>
            /// <param name="docIn">The document object to store/shelve in the archive</param>
            /// <returns>Returns the EID of the new Document</returns>
            public EID Shelve(IDocument docIn)
            {
                // Stores the document. New documents get an id, version 1 and creator data.
                // Existing documents that are not a shelved version get their version raised and
                // their file checked. A shelved version keeps its version. Content files,
                // annotations and the XML description are then written in that order, so the
                // description is written after saveContents has assigned content ids and versions.
                InternalDoc doc = docIn as InternalDoc;
                // A document of another IDocument type, or one without contents, is rejected
                // before anything is changed.
                if (doc == null || doc.ContentsEx == null)
                {
                    throw new NorneniaArgumentException("Shelving document", LangString.CreateOwnRes("The given document is not valid."));
                }

                if (!config.IsShelvingEnabled)
                {
                    throw new NotSupportedException("shelving is not allowed because the command line switch /NoShelve is set");
                }

                bool isNewDocument = string.IsNullOrEmpty(doc.DocID);
                DateTime now = DateTime.Now;

                NorneniaArchiveCaching.ConnectionInfo.ArchiveUnitInfo conInfo = null;

                // Modification data is set on every shelve, new or existing.
                doc.LastModifiedDate = DateTime.Now;
                doc.LastModifiedUser = this.userName;
                doc.LastModifiedMachine = this.userMachine;
                doc.LastModifiedId = this.UserIdOrNull;
                if (isNewDocument)
                {
                    // new document
                    doc.CheckOutStatus = CheckOutStatus.Available;
                    doc.CheckOutUser = this.userName;
                    doc.CheckOutMachine = this.userMachine;
                    doc.Creator = this.userName;
                    // Creation and last modification share one timestamp for a new document.
                    doc.CreationDate = doc.LastModifiedDate;
                    doc.Version = 1;
                    doc.DocID = CreateID();
                    doc.Changed = true;
                    doc.DocCreatorId = this.UserIdOrNull;
                }
                else if (!doc.IsShelvedVersion)
                {
                    // The version is raised only once per shelved state; later shelves of a
                    // shelved version keep it.
                    doc.Version++;
                    using (var cnn = GetNorneniaArchiveConnection(doc.Eid))
                    {
                        // The existing document's file is checked through the connection opened
                        // for its Eid, and that connection's unit info is reused below.
                        this.checkFileAvailability(cnn, doc.Eid, false);
                        conInfo = cnn.connectionInfo;

                        cnn.DocumentCreated = true;
                    }
                }

                // calculate the ArchiveUnit here to share the connection
                if (conInfo == null)
                {
                    // Runs only for new documents and shelved versions, because existing documents
                    // already took conInfo from their connection.
                    config.GetArchiveUnitPath(doc.Archive, doc.ArchiveUnit, out NorneniaArchiveCaching.ConnectionInfo arcUnitInfo, out conInfo);
                }

                this.checkContents(conInfo, doc);
                string com = ConstructCommNumberExternal(docIn.Eid);

                // Files go into a folder named by the communication number under DataPath; the
                // folder is created if needed.
                string pathAbs = Path.Combine(config.DataPath, com);
                if (!Directory.Exists(pathAbs))
                {
                    Directory.CreateDirectory(pathAbs);
                }

                this.saveContents(doc, com);
                this.saveAnnotations(doc);

                string xmlName = Path.Combine(pathAbs, OutputConstants.FileXmlDescription);
                this.saveDocFile(doc, xmlName);

                return docIn.Eid;
            }

            public void UndoShelve(EID eid)
            {
                this.undoShelve(eid);
            }

            /// <summary>
            /// Drops the client-side file of the given file info, so no client data is kept for it.
            /// The cast throws when the info is not a NorneniaFileInfo.
            /// </summary>
            private void clearClientStreams(INorneniaFileInfo norneniaFile)
            {
                NorneniaFileInfo pf = (NorneniaFileInfo)norneniaFile;
                pf.ClientFile = null;
            }

            /// <summary>
            /// Clears client files of deleted contents, including all their live and deleted
            /// extensions, and of deleted extensions of contents that are still present. This runs
            /// before any file is saved.
            /// </summary>
            private void clearEidStreams(InternalDoc doc)
            {
                foreach (InternalCont deletedCont in doc.ContentsEx.Deleted)
                {
                    // delete all files of deleted content for this document
                    this.clearClientStreams(deletedCont.File);
                    foreach (InternalExtension deletedExt in deletedCont.ExtensionsEx)
                    {
                        this.clearClientStreams(deletedExt.File);
                    }
                    foreach (InternalExtension deletedEx in deletedCont.ExtensionsEx.Deleted)
                    {
                        this.clearClientStreams(deletedEx.File);
                    }
                }
                foreach (InternalCont cont in doc.ContentsEx)
                {
                    foreach (InternalExtension deletedEx in cont.ExtensionsEx.Deleted)
                    {
                        // delete all files of deleted extensions for this content
                        this.clearClientStreams(deletedEx.File);
                    }
                }
            }

            /// <summary>
            /// Writes changed content and extension files, assigns ids and versions, and counts
            /// pages. Files are named id-docVersion with six digits; for example ConId "abc" with
            /// document version 3 gives "abc-000003", combined with the relative path argument.
            /// </summary>
            private void saveContents(InternalDoc doc, string path)
            {
                // Deleted items must lose their client files before the loop, so nothing is
                // written for them.
                this.clearEidStreams(doc);

                Int32 pages = 0;
                foreach (InternalCont cont in doc.ContentsEx)
                {
                    if (cont.File.Changed)
                    {
                        cont.LastModifiedDate = DateTime.Now;
                        cont.LastModifiedId = this.UserIdOrNull;
                        cont.LastModifiedUser = this.userName;
                        cont.LastModifiedMachine = this.userMachine;

                        // set internal parameters
                        if (string.IsNullOrEmpty(cont.ConId))
                        {
                            // content is new
                            cont.ConId = CreateID();
                            cont.Version = 1;
                            cont.increasedShelvedVersion = true;
                            cont.Changed = true;
                        }
                        else if (!doc.IsShelvedVersion)
                        {
                            // the content has not been new created with this document
                            // increase version for every changed content, only if not yet handled
                            cont.Version = cont.Version + 1;
                            cont.increasedShelvedVersion = true;
                        }

                        if (cont.File.ClientFile != null)
                        {
                            // no stub shelving
                            if (!cont.increasedShelvedVersion)
                            {
                                cont.Version = cont.Version + 1;
                                cont.increasedShelvedVersion = true;
                            }

                            string filePath = Path.Combine(path, String.Format("{0}-{1:D6}", cont.ConId, doc.Version));
                            SaveClientFile(cont.File, filePath);

                            // Meta information is copied only after a client file was saved.
                            this.copyDocumentContentMetaInformation(cont, cont.File.Id);
                        }
                    }
                    else
                    {
                        // no file attached, increase version of content if something else has changed
                        if (cont.Changed && !cont.increasedShelvedVersion)
                        {
                            cont.Version = cont.Version + 1;
                            cont.increasedShelvedVersion = true;
                        }
                    }

                    // Only image contents that are not OCR contents count as pages.
                    if (cont.ContentType == ContentType.Image)
                    {
                        if (!cont.IsOcrContent())
                        {
                            pages++;
                        }
                    }

                    // Extensions are handled the same way, with their own version field. An
                    // existing extension that is not IsNew is raised by one on every shelve in
                    // which its file changed.
                    foreach (InternalExtension ext in cont.ExtensionsEx)
                    {
                        if (ext.File.Changed)
                        {
                            ext.LastModifiedDate = DateTime.Now;
                            ext.LastModifiedId = this.UserIdOrNull;
                            ext.LastModifiedUser = this.userName;
                            ext.LastModifiedMachine = this.userMachine;

                            if (string.IsNullOrEmpty(ext.ExtId))
                            {
                                // content is new
                                ext.ExtId = CreateID();
                                ext.ExtVer = 1;
                                ext.IsNew = true;
                            }
                            else if (!ext.IsNew)
                            {
                                // the extension has not been new created with this document
                                // increase version for every changed content, only if not yet handled
                                ext.ExtVer = ext.ExtVer + 1;
                            }

                            if (ext.File.ClientFile != null)
                            {
                                // no stub shelving
                                string filePathEx = Path.Combine(path, String.Format("{0}-{1:D6}", ext.ExtId, doc.Version));
                                SaveClientFile(ext.File, filePathEx);
                            }
                        }
                    }
                }

                // Example: two images, one OCR image and one text content give a ContentCount of
                // 2.
                doc.ContentCount = pages;
            }
        }
    }
}
