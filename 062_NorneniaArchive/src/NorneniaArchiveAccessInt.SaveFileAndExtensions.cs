/*
 * Saves files into one of three stores, duplicates stored files, loads and caches compiled XSL
 * transforms, applies them to retrieved XML files, and answers extension queries for archive
 * documents. SaveFile and CreateFileFromSource both call
 * c5c8690082be1a7616736cbb34cfaa3c7.OnFileSaving first. They do their own work, followed by
 * OnFileSaved, only when that call returns false. SaveFileInt picks the local VFS store for
 * ArchType -1, HybridStore when it is enabled and selected, and the HSM store otherwise.
 * Get_FileOut_Transfomed reuses transforms cached under a lock, and the public extension methods
 * hold the connection reader-writer lock and check the in-memory document before querying the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Xml.Linq;
using PAMFIFLib;
using System.IO;
using System.Net.Mail;
using System.Xml;
using System.Xml.Xsl;
using static Nornenia.DB.DBAccess;
using Nornenia.Utils;
using System.ServiceModel;
using Nornenia.Archive.API;

namespace Nornenia.Archive
{
    sealed public partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
    {
        /// <summary>
        /// A .NET távolsági környezetben kliens oldalon is létrejönnek NorneniaArchiveConnection példányok,
        /// melyek kliens oldalon a leginkább azok meghívásait a távolsági hívásokhoz konvertálják.
        /// </summary>
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            /// Fájl mentése
            private FileID SaveFile(ArchiveDbContext context, EID eid, string extern_filename,
                INorneniaFileInfo file, int ArchType, int fileNum, DateTime? modified = null)
            {
                // When OnFileSaving returns true, both the store write and the OnFileSaved
                // notification are skipped, yet file.Id is still returned, so the result is
                // whatever id the file object carries after the hook.
                if (!c5c8690082be1a7616736cbb34cfaa3c7.OnFileSaving(this, (NorneniaArchiveAccessServer.c9774e507c98a99050730448712a63d9b)context, file, ArchType, fileNum, modified))
                {
                    SaveFileInt(context, eid, extern_filename, file as INorneniaFileInfo, ArchType, fileNum, modified);
                    c5c8690082be1a7616736cbb34cfaa3c7.OnFileSaved(this, (NorneniaArchiveAccessServer.c9774e507c98a99050730448712a63d9b)context, file, ArchType, fileNum, modified);
                }

                // The id is read back from the file object because SaveFileInt returns nothing;
                // the VFS branch sets it there through SetServerFile.
                return file.Id;
            }


            /// Fájl mentése - belső meghíváshoz (pl saveDoc-ból)
            private void SaveFileInt(ArchiveDbContext context, EID eid, string extern_filename,
                INorneniaFileInfo file, int ArchType, int fileNum, DateTime? modified)
            {
                // ArchType -1 selects the local VFS path, which needs a session key from a prior
                // BeginSave and the environment's usevfs flag; if either is missing, an
                // ArgumentException naming ArchType is thrown before anything is written.
                if (ArchType == -1)
                {
                    if (string.IsNullOrEmpty(config.SessionKey))
                        throw new ArgumentException("ci_CurrentAction.SessionKey is null or empty, but ArchType is " + (-1).ToString() + ". Calling Client must use BeginSave before.", "ArchType");
                    if (!context.EnvironmentInfo.usevfs)
                        throw new ArgumentException("m_Parent.EnvironmentInfo.usevfs is true, but ArchType is " + (-1).ToString() + ". Calling Client must use BeginSave before.", "ArchType");
                    // The local store returns a FileID whose otherID becomes the server-side
                    // identifier recorded on the file.
                    var fileId = localStorageAccess.SaveFile(eid, extern_filename, file);
                    file.SetServerFile(fileId.otherID);
                }
                else if (context.EnvironmentInfo.HybridStoreEnabled
                    && context.EnvironmentInfo.UsingStorageType == NorneniaConfigSection.Archive.StorageType.HybridStore)
                {
                    // With a modification time, the HybridStore overload taking the DateTime is
                    // used and fileNum is not passed; without one, fileNum is passed instead.
                    if (modified.HasValue)
                        context.ArchiveData.HybridStore.SaveFile(file, (int)ArchType, modified.Value);
                    else
                        context.ArchiveData.HybridStore.SaveFile(file, (int)ArchType, fileNum);
                }
                else
                {
                    // Every other case goes through the HSM file access, including HybridStore
                    // enabled but not selected as the storage type.
                    hsmFileAccess.SaveFile(file, (int)ArchType, fileNum);
                }

            }

            /// Fájl létrehozása
            /// <param name="source">A létrehozandó fájl forrása.</param>
            private FileID CreateFileFromSource(ArchiveDbContext context, EID eid, string extern_filename,
                FileIdDuplicate source, INorneniaFileInfo dest, int ArchType, int fileNum, DateTime? modified = null)
            {
                // Same hook contract as SaveFile: a true result from OnFileSaving skips the copy
                // and OnFileSaved, and dest.Id is returned as it stands.
                if (!c5c8690082be1a7616736cbb34cfaa3c7.OnFileSaving(this, (NorneniaArchiveAccessServer.c9774e507c98a99050730448712a63d9b)context, dest, ArchType, fileNum, modified))
                {
                    // A server-side HSM copy is made only when the source has a nonzero HSM id,
                    // the target ArchType is positive and the environment's storage type is 0; the
                    // copy's HsmID becomes dest's server file.
                    if (source.FileID.HsmID != 0 && ArchType > 0 && context.EnvironmentInfo.UsingStorageType == 0)
                    {
                        // ha volt archivum fajl akkor azt hasznaljuk forrasnak
                        dest.SetServerFile(hsmFileAccess.DuplicateFile(source.FileID.HsmID, dest, ArchType, fileNum).HsmID);
                    }
                    else
                    {
                        // HybridStore
                        long hsFileId = HybridStoreFile.GetHsFileId(source.FileID);
                        // Otherwise, if the source maps to a nonzero HybridStore id and
                        // HybridStore is enabled and selected, the store duplicates the file
                        // itself, choosing between modified and fileNum the same way SaveFileInt
                        // does.
                        if (hsFileId != 0 && ArchType > 0 && context.EnvironmentInfo.HybridStoreEnabled
                            && context.EnvironmentInfo.UsingStorageType == NorneniaConfigSection.Archive.StorageType.HybridStore)
                        {
                            var hsDup = modified.HasValue
                                ? context.ArchiveData.HybridStore.DuplicateFile(hsFileId, dest, ArchType, modified.Value)
                                : context.ArchiveData.HybridStore.DuplicateFile(hsFileId, dest, ArchType, fileNum);
                            // The duplicate's OtherID becomes dest's server-side identifier.
                            dest.SetServerFile(hsDup.OtherID);
                        }
                        else
                        {
                            // Ha nem volt akkor a tarolt
                            using (FileOut FO = GetFile(source.FileID))
                            {
                                // As a last resort, the stored source content is read back through
                                // GetFile and saved as a new file, with a fresh NorneniaFileInfo
                                // carrying the stream, so this path costs a full read and write.
                                NorneniaFileInfo srcinfo = new NorneniaFileInfo();
                                // Any negative dest.Size falls back to the stored file's size, but
                                // only -1 is written back to dest through the NorneniaFileInfo
                                // cast; e.g. dest.Size -1 and FO.GetSize() 2048 gives size 2048
                                // and dest.Size 2048.
                                long size = dest.Size >= 0 ? dest.Size : FO.GetSize();
                                if (dest.Size == -1)
                                {
                                    (dest as NorneniaFileInfo).Size = size;
                                }

                                srcinfo.fi = FO.File;
                                // The client file keeps the source stream and MD5 but takes its
                                // name from dest.
                                srcinfo.SetClientFile(FO.File, dest.Name, size, FO.Md5);

                                // This nested SaveFile call runs the saving hooks again for
                                // srcinfo, inside the outer OnFileSaving/OnFileSaved pair for
                                // dest.
                                FileID clonedFileId = SaveFile(context, eid, extern_filename, srcinfo, ArchType, fileNum, modified);
                                // The id SaveFile left on srcinfo is copied to dest as an HSM id
                                // or as the other-store id, depending on which kind it is.
                                if (srcinfo.Id.IsHsm())
                                {
                                    dest.SetServerFile(srcinfo.Id.HsmID);
                                }
                                else
                                {
                                    dest.SetServerFile(srcinfo.Id.OtherID);
                                }
                            }
                        }
                    }
                    // OnFileSaved is reached on every branch above once dest has its server file
                    // set.
                    c5c8690082be1a7616736cbb34cfaa3c7.OnFileSaved(this, (NorneniaArchiveAccessServer.c9774e507c98a99050730448712a63d9b)context, dest, ArchType, fileNum, modified);
                }

                return dest.Id;
            }

            /// Getting an XslCompiledTransformation for a specific XSL param. Prefetch by name in cache or load from file and process.
            /// <param name="param">The param value of RetrieveActionFile. Used as filename. If null or empty, the value of unit.xml is used.</param>
            private XslCompiledTransform Get_XslCompiledTransformation_PathFunction(string param)
            {
                // A null or empty param defaults to unit.xml, which then also serves as the cache
                // key.
                if (string.IsNullOrEmpty(param))
                    param = "unit.xml";

                if (log.IsInfoEnabled)
                {
                    log.InfoFormat("Get_XslCompiledTransformation_PathFunction started for XSL {0}.", param);
                }

                XslCompiledTransform retval;
                // The lock covers both the lookup in c9402e4e639be96a0659fd1177ed21dc6 and the
                // load, so concurrent first requests for one name compile it once while the other
                // callers wait.
                lock (ced2a660c411e1b1ca731f851746f93d6)
                {
                    if (!c9402e4e639be96a0659fd1177ed21dc6.TryGetValue(param, out retval))
                    {
                        using (var stopWatch = NorneniaStopWatchWrapper.Create(s_swLog, "NorneniaArchive.XslTransform",
                                                                            new object[] { param }))
                        {
                            if (log.IsInfoEnabled)
                            {
                                log.InfoFormat("Get_XslCompiledTransformation_PathFunction started for XSL {0}. First time this XSL will load, then stored in memory cache.",
                                                     param);
                            }
                            retval = new XslCompiledTransform();
                            var settings = new XmlReaderSettings();
                            // DTDs in the stylesheet are parsed, and the XSLT document() function
                            // and embedded scripts are enabled for this transform.
                            settings.DtdProcessing = DtdProcessing.Parse;
                            var setXslt = new XsltSettings();
                            setXslt.EnableDocumentFunction = true;
                            setXslt.EnableScript = true;
                            // config.CustomXslMode serves as the XSL folder, and GetXslFilePath
                            // rejects names that resolve outside it.
                            using (XmlReader reader = XmlReader.Create(GetXslFilePath(config.CustomXslMode, param), settings))
                            {
                                // If loading throws, nothing is added to the cache, so the next
                                // call for that name tries again.
                                retval.Load(reader, setXslt, new XmlUrlResolver());
                            }

                            // This method only adds entries, so each compiled stylesheet stays in
                            // the cache under its name after its first load.
                            c9402e4e639be96a0659fd1177ed21dc6.Add(param, retval);
                        }
                    }
                }
                return retval;
            }

            /// Builds the path of an XSL file inside the XSL folder.
            private static string GetXslFilePath(string baseDir, string name)
            {
                // GetFullPath resolves segments such as "..", and the trailing separator on the
                // base keeps a sibling folder such as C:\xsl2 from matching C:\xsl\; e.g. base
                // C:\xsl with name ..\x.xsl gives C:\x.xsl, which is rejected.
                string basePath = Path.GetFullPath(baseDir + "\\");
                string fullPath = Path.GetFullPath(baseDir + "\\" + name);
                if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("The XSL file name must refer to a file inside the XSL folder.", "param");
                return fullPath;
            }

            /// Visszaadja egy meghatározott fájl, custom mode szerint kiszámolt MD5-ét és méretét.
            /// <param name="RAF_instance">Egy RetrieveActionFile példány, mely tartalmazza a végrehajtandó ChangeID-t, a fájl adatait és title-ét.</param>
            /// <param name="retval">Referencia hozzáférés a visszatérési értékhez (File, MD5, FileSize).</param>
            private void Get_FileOut_Transfomed(RetrieveActionFile RAF_instance, ref FileOut retval)
            {
                // The source file is always fetched first; when c57f7f97f9f05bae566cdc69adb28fc71
                // is true, its stream, MD5 and size go out untransformed and fout is not disposed,
                // since its stream is passed on in retval.
                FileOut fout = GetFile(RAF_instance.FileID);
                if (c57f7f97f9f05bae566cdc69adb28fc71)
                {
                    retval.File = fout.File;
                    retval.Md5 = fout.Md5;
                    retval.FileSize = fout.FileSize;
                    return;
                }

                using (var stopWatch = NorneniaStopWatchWrapper.Create(s_swLog, "NorneniaArchive.Get_FileOut_Transfomed",
                                                                            new object[] { RAF_instance }))
                {
                    if (log.IsInfoEnabled)
                    {
                        log.InfoFormat("Get_FileOut_Transfomed started for {0}. XML transformation may happen.", RAF_instance.ToString());
                    }
                    // XSL betöltése fájlból
                    var xslt = Get_XslCompiledTransformation_PathFunction(RAF_instance.Param);
                    // The output MemoryStream is not disposed here because it is handed out in
                    // retval.File.
                    var outputStream = new MemoryStream();
                    using (XmlReader reader = XmlReader.Create(fout.File))
                    {
                        using (XmlWriter writer = XmlWriter.Create(outputStream, xslt.OutputSettings))
                        {
                            if (log.IsInfoEnabled)
                            {
                                log.InfoFormat("Get_FileOut_Transfomed started for {0}. XML transformation may happen.", RAF_instance.ToString());
                            }
                            XsltArgumentList xslParam = new XsltArgumentList();
                            // The stylesheet receives two parameters in the empty namespace: hsmId
                            // from the file id and unitXPath from configuration.
                            xslParam.AddParam("hsmId", "", RAF_instance.FileID.hsmID);
                            xslParam.AddParam("unitXPath", "", config.Unit_XPath);
                            // Itt hajtódik végre a transzformáció
                            xslt.Transform(reader, xslParam, writer);
                            // MD5 and length are taken from the output stream, and its Position is
                            // then reset to 0 so a consumer reads from the start.
                            retval.File = outputStream;
                            retval.Md5 = Nornenia.Utils.Helper.CreateMD5(outputStream);
                            retval.FileSize = outputStream.Length;
                            outputStream.Position = 0;
                        }
                    }
                    // The source stream is disposed only after the transform has read it.
                    fout.Dispose();
                }
            }

        #region IArchiveConnection members

            /// Kiterjesztés hozzáadása
            public void SetExtension(EID eid, string conId, IExtension extIn)
            {
                // Both SetExtension overloads lead into SetExtensionInt; this one passes the eid
                // and takes archive and unit from it.
                SetExtensionInt(eid, eid.Archive, eid.ArchiveUnit, conId, extIn);
            }

            /// Kiterjesztés hozzáadása
            public void SetExtension(Int16 archive, Int16 unit, string conId, IExtension extIn)
            {
                // No eid is available here, so null is passed together with the explicit archive,
                // unit and conId.
                SetExtensionInt(null, archive, unit, conId, extIn);
            }

            /// Létezik-e az adott kiterjesztés?
            public bool HasExtension(EID eid, ExtensionType extensionType)
            {
                // The connection lock is taken with the sc_iLockTimeout timeout before any lookup.
                using (ConnectionLocker lck = new ConnectionLocker(readerWriterLock, sc_iLockTimeout))
                {
                    using (var stopWatch = NorneniaStopWatchWrapper.Create(s_swLog, "NorneniaArchive.INorneniaArchive.HasExtension",
                                                                            new object[] { eid.Archive, eid.ArchiveUnit, eid.DocID }))
                    {
                        config.GetArchData(eid, out var archive, out var def);

                        // If GetDocument returns a document, every content's extensions are
                        // checked in memory; the database is queried only when it returns null.
                        InternalDoc doc = GetDocument(eid);
                        if (doc != null)
                        {
                            return doc.Contents.Any(x => x.Extensions.Any(y => y.ExType == extensionType));
                        }
                        else
                        {
                            // The database context is created from the archive data resolved above
                            // and disposed once the check is done.
                            using (ArchiveDbContext dbc = ArchiveDbContext.Create(archive, def, this, RawMode))
                            {
                                return HasExtensionInternal(dbc, eid, extensionType);
                            }
                        }
                    }
                }
            }

            /// Kiterjesztés leírások törlése
            private void DeleteDescriptions(ArchiveDbContext dbx, EID eid, string conId)
            {
                TableNames tNames = dbx.EnvironmentInfo.Base;
                using (var dbc = dbx.NewCommand())
                {
                    string wherepart;

                    // With an eid, descriptions under all contents of the document are targeted
                    // through DOCID; without one, only those under content conId. Both values are
                    // bound as AnsiString parameters of length 30.
                    if (eid != null)
                        wherepart = string.Format("WHERE DOCID = {0}", dbc.AddParameterIn("docid", DbType.AnsiString, eid.DocID, 30));
                    else
                        wherepart = string.Format("WHERE {0}.CONTID = {1}", tNames.Cont, dbc.AddParameterIn("contid", DbType.AnsiString, conId, 30));

                    // SQL Server accepts a DELETE with joins, while other databases get an
                    // equivalent IN subquery over the same joins.
                    if (dbc.IsMSSQL)
                        dbc.FormatCommandText("DELETE {0} FROM {0} INNER JOIN {1} ON {1}.EXTID = {0}.EXTID INNER JOIN {2} ON {2}.CONTID = {1}.CONTID {3}",
                            tNames.Desc, tNames.Ext, tNames.Cont, wherepart);
                    else
                        dbc.FormatCommandText("DELETE FROM {0} WHERE EXTID IN (SELECT {1}.EXTID FROM {1} INNER JOIN {2} ON {2}.CONTID = {1}.CONTID {3})",
                            tNames.Desc, tNames.Ext, tNames.Cont, wherepart);

                    // Descriptions are removed through their extension and content rows, which are
                    // not deleted here.
                    dbc.ExecuteNonQuery();
                }
            }

            /// Létezik-e az adott kiterjesztés az adatbázisban?
            private bool HasExtensionInternal(ArchiveDbContext dbx, EID eid, ExtensionType extensionType)
            {
                using (var dbc = dbx.NewCommand())
                {
                    // The query joins extensions to their contents so it can filter by the
                    // document's DOCID and the given extension type.
                    dbc.FormatCommandText("SELECT 1 FROM {0} INNER JOIN {1} ON {1}.CONTID = {0}.CONTID WHERE {1}.DOCID = {2} AND {0}.EXTYPE = {3}",
                        dbx.EnvironmentInfo.Base.Ext,
                        dbx.EnvironmentInfo.Base.Cont,
                        dbc.AddParameterIn("docid", DbType.AnsiString, eid.DocID),
                        dbc.AddParameterIn("extype", DbType.Int32, (int)extensionType));

                    object result = dbc.ExecuteScalar();
                    // Any matching row yields 1, while no match gives null from ExecuteScalar, so
                    // the result is true exactly when at least one such extension exists.
                    return result != null && result != DBNull.Value;
                }
            }

            /// Az adott eid-jű rekord hozzázendelt kiterjesztéseinek típusának lekérése
            public List<ExtensionType> GetExtensionTypes(EID eid)
            {
                using (ConnectionLocker lck = new ConnectionLocker(readerWriterLock, sc_iLockTimeout))
                {
                    using (var stopWatch = NorneniaStopWatchWrapper.Create(s_swLog, "NorneniaArchive.GetExtensionTypes",
                                                                            new object[] { eid.Archive, eid.ArchiveUnit, eid.DocID }))
                    {
                        // The archive and definition resolved here are needed only if the database
                        // path below is taken.
                        config.GetArchData(eid, out var archive, out var def);

                        // collection
                        List<ExtensionType> olRet = new List<ExtensionType>();
                        InternalDoc doc = GetDocument(eid);
                        if (doc != null)
                        {
                            foreach (IContent o_c in doc.Contents)
                            {
                                foreach (IExtension o_ex in o_c.Extensions)
                                {
                                    olRet.Add(o_ex.ExType);
                                }
                            }

                            // Distinct removes repeats, e.g. two contents each carrying the same
                            // type give one entry; no filter on the type value is applied on this
                            // path.
                            return olRet.Distinct().ToList();
                        }

                        using (ArchiveDbContext dbx = ArchiveDbContext.Create(archive, def, this, RawMode))
                        {
                            using (var dbc = dbx.NewCommand())
                            {
                                dbc.FormatCommandText("SELECT {0}.EXTYPE FROM {0} INNER JOIN {1} ON {1}.CONTID = {0}.CONTID WHERE {1}.DOCID = {2}",
                                    def.Base.Ext,
                                    def.Base.Cont,
                                    dbc.AddParameterIn("docid", DbType.AnsiString, eid.DocID)
                                    );
                                using (IDataReader Dr = dbc.ExecuteReader())
                                {
                                    while (Dr.Read())
                                    {
                                        ExtensionType exType = (ExtensionType)DBAccess.ReadNumeric(Dr, 0, 0);
                                        // Only positive type values are collected here, and
                                        // repeated types are not removed on this path.
                                        if ((int)exType > 0)
                                        {
                                            olRet.Add(exType);
                                        }
                                    }
                                }
                            }

                            // Types come back in the order the reader returns the rows.
                            return olRet;
                        }
                    }
                }
            }

            #endregion
        }
    }
}
