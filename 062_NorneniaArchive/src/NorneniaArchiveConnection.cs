/*
 * Prunes and rebuilds the stored versions of one archived document. CleanVersion loads every
 * version, sorts them into versions to keep and versions to drop, and handles the dropped ones
 * from newest to oldest: it deletes their storage files and runs version commands against the
 * description and content tables. When the oldest stored version is itself dropped, it then
 * re-points the oldest kept version's content rows. RewriteDocument copies a document under a new
 * session id and writes one new version per requested old version, carrying content ids forward
 * through a replacement map. Both methods hold the shared readerWriterLock and work inside one
 * database access object; DeleteOldTupel, KillContentDescHSM and DumpDocumentVersions serve
 * CleanVersion.
 */
using System;
using System.Data;
using System.Linq;

namespace Nornenia.Archive
{
    public sealed partial class NorneniaArchiveAccessInt
    {
        public partial class NorneniaArchiveConnection
        {
            /// <summary>
            /// Just a method for me that allows CheckIn of all old content files
            /// </summary>
            /// <param name="eid">The EID</param>
            /// <param name="keepVersions">The <see cref="DocContVersion"/>s to keep</param>
            /// <exception cref="ArgumentException">Keepversion does not exist, is not supported or other mismatch</exception>
            public void CleanVersion(EID eid, System.Collections.Generic.List<int> keepVersions)
            {
                // oldStatus stays at its default until CheckOut runs, so the finally block
                // releases a checkout only when this call actually took one.
                CheckOutResult oldStatus = default;
                TableNames tn = GetTableName(eid.Archive, eid.ArchiveUnit);

                // The lock, stopwatch, database access and commands are disposed in reverse order
                // when the method ends. Each VersionCommand is bound to one table and two key
                // columns: DocId/Vers for the two description tables and Id/Vers for the two
                // content tables. Their values are supplied later through Execute.
                using (new AppDomainDataLock(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "NORNENIA Archive > CleanVersion > {0}", eid.Prefix()))
                using (NorneniaArchiveAccessInt.ArchiveDbAccess dbd = GetDBAccess(eid))
                using (VersionCommand cmdUpd11 = VersionCommand.Create(dbd, eid, tn.DescV, NorneniaDBS.DocId, NorneniaDBS.Vers))
                using (VersionCommand cmdUpd12 = VersionCommand.Create(dbd, eid, tn.Desc, NorneniaDBS.DocId, NorneniaDBS.Vers))
                using (VersionCommand cmdUpd21 = VersionCommand.Create(dbd, eid, tn.ContV, NorneniaDBS.Id, NorneniaDBS.Vers))
                using (VersionCommand cmdUpd22 = VersionCommand.Create(dbd, eid, tn.Cont, NorneniaDBS.Id, NorneniaDBS.Vers))
                using (var cmdIns21 = new Nornenia.DB.DBAccess.NorneniaDBCommandBuilder.Insert(dbd.Connection, dbd.Transaction,
                   tn.Cont))
                using (var cmd = dbd.CreateCommand())
                {
                    dbd._registerRetentionCommit = true;
                    // Prepared once with placeholder Id, Vers and Vers2 parameters; the content
                    // loop below overwrites their values with SetParamValue and runs the same
                    // command again for each content that carries a last valid version before
                    // deletion.
                    cmd.FormatCommandText("select * from {0} where {1}={2} and coalesce({3},0) not in ({4})", tn.ContV,
                        cmd.AddParameterIn(NorneniaDBS.Id, DbType.AnsiString, eid.DocID, 30),
                        cmd.AddParameterIn(NorneniaDBS.Vers, DbType.Int32, 1),
                        cmd.AddParameterIn(NorneniaDBS.Vers + "2", DbType.Int32, 1));
                    // Holds the version of the dropped document being processed so the error log
                    // can name it; it stays -1 when the failure happens before the delete loop
                    // starts.
                    int dbgver = -1;
                    try
                    {
                        using (InternalDocLoader docLoader = new InternalDocLoader(eid, this, dbd))
                        {
                            System.Collections.Generic.List<InternalDoc> allVersions = docLoader.IterateUnfinished(true);

                            // An empty or null keep list means keep only the newest version,
                            // expressed as the placeholder 0.
                            if (keepVersions == null || keepVersions.Count == 0)
                            {
                                keepVersions = new System.Collections.Generic.List<int>() { 0 };
                            }

                            // Only the first 0 is replaced, by the highest stored version.
                            // Example: with stored versions 1..5 and keepVersions {0,3}, the list
                            // becomes {5,3} and is sorted to {3,5}. A non-empty list passed by the
                            // caller is changed in place here and by the Sort below. Max throws
                            // when no versions were loaded.
                            int idx0 = keepVersions.IndexOf(0);
                            if (idx0 >= 0)
                            {
                                keepVersions[idx0] = allVersions.Max(idoc => idoc.Version);
                            }

                            // Any version that is checked out stops the call before anything has
                            // been deleted or checked out.
                            if (allVersions.Any(s => s.CheckOutStatus != CheckOutStatus.None))
                            {
                                throw new System.NotSupportedException(CHECKED_OUT_FALLBACK_MSG);
                            }

                            // Both lists are sorted ascending, so allVersions[0] is the lowest
                            // stored version and keep[0] the lowest kept one; headDoc and keepDoc
                            // below depend on this order.
                            keepVersions.Sort();
                            allVersions.Sort((InternalDoc a, InternalDoc b) => a.Version - b.Version);

                            System.Collections.Generic.List<InternalDoc> keep = new System.Collections.Generic.List<InternalDoc>();
                            System.Collections.Generic.List<InternalDoc> clean = new System.Collections.Generic.List<InternalDoc>();

                            if (log.IsDebugEnabled)
                            {
                                var alldative = DumpDocumentVersions(allVersions);
                                log.DebugFormat("CleanVersion: allVersions=\n{0}\n", alldative);
                            }

                            //sort all into keep/clean bucket
                            foreach (var doc in allVersions)
                            {
                                // Requested versions that do not exist are silently ignored, as
                                // long as at least one requested version does exist.
                                var mustKeep = keepVersions.Contains(doc.Version);
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug(string.Format("docver: {0}/{1}, keeping: {2}", eid, doc.Version, mustKeep ? "keep" : "DELETE"));
                                }
                                if (mustKeep)
                                {
                                    keep.Add(doc);
                                }
                                else
                                {
                                    clean.Add(doc); // clean implicitly contains all docs that are not in keepVersions
                                }
                            }

                            // Returning here still runs the finally block, which commits.
                            if (clean.Count == 0)
                            {
                                log.DebugFormat("{0} clean is empty, nothing to get rid of", eid);
                                return;
                            }
                            // An empty keep bucket means none of the requested versions exist.
                            // This throws before CheckOut, so no rows or files have been touched.
                            if (keep.Count == 0)
                            {
                                var erm1 = string.Format("Requested to keep versions {1} of {0}, but those do not exist", eid, string.Join(", ", keepVersions));
                                log.ErrorFormat("!!! CleanVersion: " + erm1);
                                throw new System.ArgumentException(erm1);
                            }

                            oldStatus = (CheckOut(dbd, eid, true));

                            // After the ascending sort, headDoc is the oldest stored version, not
                            // the newest. With versions 1..5 and keep {3,5}, headDoc is 1, keepDoc
                            // is 3 and sameHead is false.
                            var headDoc = allVersions[0]; //there is at least 1 after List.Contains
                            var keepDoc = keep[0];
                            var sameHead = headDoc.Version == keepDoc.Version;

                            // When the oldest stored version is dropped, every HSM file that
                            // GetFileIds lists for it is deleted before the per-content loop.
                            if (!sameHead)
                            {
                                DeleteOldTupel(dbd, headDoc);
                            }

                            // Walks the dropped versions from newest to oldest; in the example
                            // above that is 4, then 2, then 1.
                            for (int parentIdx = clean.Count - 1; parentIdx >= 0; --parentIdx)
                            {
                                var parent = clean[parentIdx];
                                dbgver = parent.Version;

                                foreach (InternalCont content in parent.Contents)
                                {
                                    InternalCont kcvc;
                                    // GetHdcv compares the kept versions against this content and
                                    // returns flags; kcvc receives the matching kept content, or
                                    // null.
                                    var hexist = GetHdcv(keep, -1, content, out kcvc);

                                    // A pivot content, in either the dropped or the kept version,
                                    // aborts with the same exception used for checked-out
                                    // documents. Changes from earlier iterations still reach
                                    // dbd.Commit in the finally block.
                                    if (content.Extensions != null)
                                    {
                                        if (IsPivot(content))
                                        {
                                            throw new NotSupportedException(CHECKED_OUT_FALLBACK_MSG);
                                        }
                                    }
                                    if (kcvc != null)
                                    {
                                        if (IsPivot(kcvc))
                                        {
                                            throw new NotSupportedException(CHECKED_OUT_FALLBACK_MSG);
                                        }
                                    }

                                    // The HSM file is deleted unless a kept version is flagged as
                                    // the first to carry this exact content version.
                                    var hexistkeeponlycont = hexist.HasFlag(GetHdcvStatus.FirstDocvWithThisContentVersion);
                                    if (!hexistkeeponlycont)
                                    {
                                        KillContentDescHSM(dbd, parent, content.File);
                                    }

                                    // When no kept version carries this content id at all, a
                                    // content-table command runs. cmdUpd22 on Cont is used when
                                    // the oldest version holds the same content version and
                                    // keepDoc lacks the id; otherwise cmdUpd21 runs on ContV.
                                    var hexistkeepanycont = hexist.HasFlag(GetHdcvStatus.FirstDocvWithThisContentId);
                                    if (!hexistkeepanycont)
                                    {
                                        // was NorneniaFile still used by newer docVer?
                                        var existingContent = headDoc.GetInternalContentByID(content.ConId);
                                        if (existingContent != null && existingContent.Version == content.Version)
                                        {
                                            if (keepDoc.GetInternalContentByID(content.ConId) == null)
                                            {
                                                int removed = cmdUpd22.Execute(content.ConId, content.Version);
                                            }
                                        }
                                        else
                                        {
                                            cmdUpd21.Execute(content.ConId, content.Version);
                                        }
                                    }

                                    // If the content records a last valid document version before
                                    // deletion, and that version is kept, the prepared command
                                    // runs with the kept content's id and version and the kept
                                    // document version.
                                    if (content.LastValidDocverBeforeDel > 0)
                                    {
                                        var dvtemp = keep.FindLast(x => x.Version == content.LastValidDocverBeforeDel);
                                        if (dvtemp != null)
                                        {
                                            var expireCont = dvtemp.GetContentByID(content.ConId);
                                            cmd.SetParamValue(NorneniaDBS.Id, expireCont.ConId);
                                            cmd.SetParamValue(NorneniaDBS.Vers, expireCont.Version);
                                            cmd.SetParamValue(NorneniaDBS.Vers + "2", dvtemp.Version);
                                            cmd.ExecuteNonQuery();
                                        }
                                    }
                                }

                                // For the oldest stored version, cmdUpd11 on DescV runs with
                                // keepDoc's version and keepDoc is checked in. Every other dropped
                                // version runs cmdUpd11 with its own version number.
                                if (parent.Version == headDoc.Version)
                                {
                                    cmdUpd11.Execute(keepDoc.Version);
                                    CheckIn(dbd, keepDoc);
                                }
                                else
                                {
                                    int affectedRows = cmdUpd11.Execute(parent.Version);
                                }
                            }

                            // Once all dropped versions are handled, each content of keepDoc is
                            // linked again when the oldest version was dropped. Ids missing from
                            // headDoc get their keys copied into Cont through the insert builder,
                            // from the last kept version holding them or from keepDoc. Ids present
                            // in headDoc get WriteContentReference instead. Both cases first run
                            // cmdUpd21.
                            if (!sameHead)
                            {
                                foreach (InternalCont content in keepDoc.Contents)
                                {
                                    if (headDoc.GetInternalContentByID(content.ConId) == null)
                                    {
                                        int res1 = cmdUpd21.Execute(content.ConId, content.Version);
                                        var updt = FindLastWithContent(keep, content) ?? keepDoc;
                                        CopyToDescVkeys(cmdIns21, dbd, updt, content);
                                    }
                                    else if (headDoc.Version != keepDoc.Version)
                                    {
                                        var parent = FindLastWithContent(keep, content) ?? keepDoc;
                                        cmdUpd21.Execute(content.ConId, content.Version);
                                        WriteContentReference(dbd, parent, content, false, true);
                                    }
                                }
                            }

                            // Reloads all versions only for the debug dump, so the log shows what
                            // remains after the cleanup.
                            if (log.IsDebugEnabled)
                            {
                                var remainertext2 = DumpDocumentVersions(docLoader.IterateUnfinished(true));
                                log.DebugFormat("After Clean: KeptVersions=\n{0}\n", remainertext2);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs the document and the dbgver version, then rethrows the original
                        // exception.
                        log.Error(string.Format("CleanVersion: Exception for DocI={{{0}}}, failed on i( v{1}).", eid, dbgver, ex));
                        throw;
                    }
                    finally
                    {
                        // The checkout is released only when CheckOut reported Self. The commit
                        // runs on success, on the early return and after an exception alike.
                        if (oldStatus.Status == CheckOutStatus.Self)
                        {
                            SetCheckOut(dbd, eid.DocID, false, null, true, false);
                        }
                        dbd.Commit();
                    }
                }
            }

            /// <summary>
            /// Deletes every HSM file id that GetFileIds returns for the version, passing true to
            /// DeleteHsmFile; the first failure stops the loop and propagates to the caller.
            /// </summary>
            private void DeleteOldTupel(NorneniaArchiveAccessInt.ArchiveDbAccess dbd, InternalDoc docVersion)
            {
                foreach (FileID fileId in GetFileIds(dbd, docVersion))
                {
                    DeleteHsmFile(dbd, fileId, true);
                }
            }

            /// <summary>
            /// Deletes the content's HSM file. Two protection errors become
            /// DocumentIsProtectedException for the version's EID: a specific HsmException code and
            /// a HybridStoreFault with FileIsProtected. That exception carries the file retention,
            /// or HybridStoreAccess.DateForever when GetFileRetention returns null. Any other error
            /// is rethrown unchanged with throw.
            /// </summary>
            private void KillContentDescHSM(NorneniaArchiveAccessInt.ArchiveDbAccess dbd, InternalDoc docVersion, INorneniaFileInfo norneniaFileInfo)
            {
                DateTime? retention;
                try
                {
                    DeleteHsmFile(dbd, norneniaFileInfo.Id, true);
                }
                catch (HsmException hsmEx)
                {
                    if (hsmEx.HsmErrorCode == -2147217110)
                    {
                        EID docEid = docVersion.Eid;
                        retention = GetFileRetention(norneniaFileInfo.Id);
                        throw new DocumentIsProtectedException(null, docEid, retention ?? Nornenia.Archive.HybridStore.HybridStoreAccess.DateForever);
                    }
                    throw;
                }
                catch (System.ServiceModel.FaultException<Nornenia.Archive.HybridStore.HybridStoreFault> fault)
                {
                    if (fault.Detail.ErrorCode == Nornenia.Archive.HybridStore.HybridStoreStatus.FileIsProtected)
                    {
                        EID docEid = docVersion.Eid;
                        retention = GetFileRetention(norneniaFileInfo.Id);
                        throw new DocumentIsProtectedException(null, docEid, retention ?? Nornenia.Archive.HybridStore.HybridStoreAccess.DateForever);
                    }
                    throw;
                }
            }

            /// <summary>
            /// Builds the debug text with the first entry's DocID as its header, then one line per
            /// version, content and extension, indented by two, four and six spaces. A null or
            /// empty list gives an empty string.
            /// </summary>
            private string DumpDocumentVersions(System.Collections.Generic.List<InternalDoc> docVersions)
            {
                if (docVersions == null || docVersions.Count == 0)
                {
                    return "";
                }
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine(docVersions[0].DocID);
                foreach (var doc in docVersions)
                {
                    sb.AppendFormat("  Version {0}\n", doc.Version);
                    foreach (var content in doc.Contents)
                    {
                        sb.AppendFormat("    Content {0}/{1} File {2}\n", content.ConId, content.Version, content.File.Id);
                        foreach (IExtension extension in content.Extensions)
                        {
                            sb.AppendFormat("      Extension {0}/{1} File {2}\n", extension.ExtId, extension.ExtVer, extension.File.Id);
                        }
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Reads the existing DocVer from the database and creates a new version with given DocVerContVers and returns the new <see cref="EID"/>
            /// </summary>
            /// <param name="eid">The original EID when adding this document to the archive or a rewritten EID using this method before</param>
            /// <param name="keepVersions">The DocVerContVer as list</param>
            /// <param name="explicitRetention">Retention specified by used. <c>null</c> = unspecified</param>
            /// <param name="explicitScheme">Storage scheme specified by user. Negative value for unspecified</param>
            /// <param name="additionalDesc">Ext attr </param>
            /// <returns>New EID with dynamicly created SessionId</returns>
            public EID RewriteDocument(EID eid, System.Collections.Generic.List<int> keepVersions, int? explicitRetention,
                int explicitScheme, System.Collections.Generic.IList<DescValue> additionalDesc)
            {
                // Both loaders start on the original EID. docLoader is switched to the new EID
                // further down, while loader2 stays on the original.
                using (new AppDomainDataLock(readerWriterLock, sc_iLockTimeout))
                using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "NORNENIA Archive > RewriteDocument > {0}", eid.Prefix()))
                using (NorneniaArchiveAccessInt.ArchiveDbAccess dbd = GetDBAccess(eid))
                using (InternalDocLoader docLoader = new InternalDocLoader(eid, this, dbd))
                using (InternalDocLoader loader2 = new InternalDocLoader(eid, this, dbd))
                {
                    try
                    {
                        dbd._registerRetentionCommit = true;

                        // The new session id is combined with the original EID into newEid, which
                        // the method returns after the commit.
                        var newSession = CreateID();
                        var newEid = new EID(eid, newSession);

                        // The original DocID is checked out before any write; CheckIn near the end
                        // releases it through cmdx.
                        var hex1 = SetCheckOut(dbd, eid.DocID, true, null, false, false);
                        using (var cmdx = dbd.CreateCommand())
                        {
                            TableNames tn = GetTableName(eid.Archive, eid.ArchiveUnit);

                            string t1 = string.Format("insert into {0} ({1}, {2}, {3}, {4}) values ({5}, {6}, {7}, {8})",
                                      cmdx.AddParameterIn(NorneniaDBS.Id, DbType.AnsiString, newSession, 30),
                                      cmdx.AddParameterIn(NorneniaDBS.DocId, DbType.AnsiString, eid.DocID, 30),
                                      tn.Desc, tn.Cont, tn.DescV, tn.ContV
                                );

                            // On Oracle the statement text is wrapped in a begin ... ;end; block
                            // before it runs.
                            if (cmdx.IsOracle)
                            {
                                t1 = "begin " + t1 + ";end;";
                            }
                            cmdx.CommandText = t1;
                            int affected = cmdx.ExecuteNonQuery();

                            // Description data is copied for newEid, and docLoader is then pointed
                            // at newEid, so the Load(version) calls below read through the new
                            // EID.
                            this.CopyToDesc(newEid, dbd, false);
                            docLoader.SetEid(newEid);

                            InternalDoc newDoc = null;

                            // The default is the placeholder 0, as in CleanVersion. Here 0 is
                            // passed to docLoader.Load unchanged, and the list is used in the
                            // caller's order without sorting.
                            if (keepVersions == null || keepVersions.Count == 0)
                            {
                                keepVersions = new System.Collections.Generic.List<int>() { 0 };
                            }

                            var replaceMap = new System.Collections.Generic.Dictionary<string, string>();

                            // Each listed version produces one WriteDoc call. The first pass
                            // starts from an empty DocTemplate; later passes reload the document
                            // through loader2.
                            foreach (int version in keepVersions)
                            {
                                if (newDoc == null)
                                {
                                    newDoc = (InternalDoc)DocTemplate(eid.Archive, eid.ArchiveUnit);
                                }
                                else
                                {
                                    // From the second pass on, the document is checked out again
                                    // and marked Temp, unless it is already checked out by this
                                    // caller.
                                    if (newDoc.CheckOutStatus.IsSelfCheckOut() == false)
                                    {
                                        var hex3 = SetCheckOut(dbd, eid.DocID, true, null, true, false);
                                        newDoc.CheckOutStatus = CheckOutStatus.Temp;
                                    }

                                    newDoc = loader2.Load(true);
                                }

                                // The requested old version is loaded and its document properties
                                // are copied onto newDoc. The status is then forced back to Temp,
                                // because the copy may have overwritten it.
                                var oldHeader = docLoader.Load(version, true);

                                CopyAllPropertiesFromDocumentToDocument(oldHeader, newDoc);
                                newDoc.CheckOutStatus = CheckOutStatus.Temp;

                                // newIds starts with every content id of newDoc. Ids matched below
                                // are removed, and any left over are deleted after the loop, so
                                // newDoc ends with only the contents of the old version.
                                var newIds = new System.Collections.Generic.HashSet<string>(newDoc.Contents.Select(tup => tup.ConId));

                                foreach (var content in oldHeader.Contents)
                                {
                                    string cid;
                                    // replaceMap translates an old content id into the new id
                                    // created in an earlier pass. Example: version 2 with contents
                                    // A and B yields new ids A' and B'. A later version holding A
                                    // and C then reuses A', adds C' and leaves B' to be deleted.
                                    if (replaceMap.TryGetValue(content.ConId, out cid) == false)
                                    {
                                        cid = content.ConId;
                                    }
                                    var removed = newIds.Remove(cid);

                                    // fill in the "new" doc based on HEAD Content
                                    var newContent = (InternalCont)newDoc.Contents.FirstOrDefault(a => a.ConId == cid);
                                    // A content not yet in the new document is copied with a fresh
                                    // ConId and marked Changed, and the old-to-new mapping is
                                    // recorded for later passes.
                                    if (newContent == null)
                                    {
                                        newContent = (InternalCont)CopyContent(content, eid.Archive, eid.ArchiveUnit, true);
                                        newContent.ConId = CreateID();
                                        newContent.Changed = true;

                                        newDoc.Contents.Add(newContent);

                                        replaceMap[content.ConId] = newContent.ConId;
                                    }
                                    else
                                    {
                                        // An existing content receives the old content's
                                        // properties and file.
                                        CopyAllPropertiesFromContentToContent((InternalCont)content, newContent);

                                        CopyFile(content.File, newContent.File);
                                    }
                                }

                                foreach (var id in newIds)
                                {
                                    newDoc.DeleteContentByID(id);
                                }

                                // Only 0 keeps the retention that came with the copied properties;
                                // any other value is assigned, including null, because null is not
                                // equal to 0. explicitScheme is always assigned.
                                if (explicitRetention != 0)
                                {
                                    newDoc.ExplicitRetentionTimeMonths = explicitRetention;
                                }

                                newDoc.ExplicitStorageSchemeId = explicitScheme;

                                // Each pass writes the new document version under the original
                                // DocID.
                                WriteDoc(newDoc, dbd, true, eid.DocID);

                                var eid2 = newDoc.Eid;
                            }

                            // Extra attributes produce one more version on top of the last one
                            // written; newDoc is not null here because keepVersions has at least
                            // one entry. The version is incremented, the modified stamps take now
                            // and this connection's userMachine and userName, and the document is
                            // written with a null DocID.
                            if (additionalDesc != null && additionalDesc.Count > 0)
                            {
                                newDoc.LastModifiedDate = DateTime.Now;
                                newDoc.LastModifiedMachine = userMachine;
                                newDoc.LastModifiedUser = userName;
                                newDoc.Version++;
                                foreach (var dv in additionalDesc)
                                {
                                    newDoc.UserProps[dv.Name].Value = dv.Value;
                                }
                                WriteDoc(newDoc, dbd, true, null);
                            }

                            bool hex4 = CheckIn(dbd, eid.DocID, cmdx);
                        }

                        // The rewrite flag is set and the commit runs only on the success path. On
                        // an exception the message is logged and rethrown, and this method does
                        // not call Commit.
                        dbd._rewriteDone = true;

                        dbd.Commit();

                        return newEid;
                    }
                    catch (Exception ex)
                    {
                        log.ErrorFormat("!!! RewriteDocument: Exception for DocI={{{0}}}: {1}.", eid, ex.Message);
                        throw;
                    }
                }
            }
        }
    }
}
