/*
 * Purges one document from the archive. Destroy first audits the purge if the session asks for it,
 * then checks that the document exists and has not changed since a time the caller gives, and
 * moves it to external storage. Unless the archive reports the document as validated, Destroy then
 * checks a protection date, collects the document's content files, purges them through PurgeDoc
 * and deletes its database rows. CountContents and MatchDocToContent scan a list of documents from
 * the end backwards to find contents matching a given one by ConId and version, or by file. All
 * database work runs on the single TransContext passed in, whose session supplies table names and
 * feature flags.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Security.Principal;
using NORNENIA = Nornenia;
using Nornenia.Audit;
using Nornenia.Match;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using Nornenia.Archive.API;
using Nornenia.Archive.Audit;
using System.Collections;
using System.Text.RegularExpressions;

namespace Nornenia.Archive
{
    /// <summary>
    /// Represents the internal implementation of the archive server.
    /// </summary>
    public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
    {
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            /// <summary>
            /// Removes a document along with its content from the archive.
            /// </summary>
            internal int Destroy(EID doc, Func<PurgeFileInfo, bool> predicate, DateTime? isModified, TransContext context)
            {
                // Counts the content files for which PurgeDoc returned true; this is the result
                // unless the purge path finds nothing at all.
                int m = 0;

                // The audit event is raised before any existence check, so it is recorded even if
                // the document later turns out to be missing or modified.
                if (context.Session.SessionData.Purge)
                {
                    OnDocReferenceUpdate(context, ArchiveAuditEvents.DocumentPurge, doc);
                }

                using (NorneniaDBCommand dbc = context.CreateCommand())
                {
                    string t = context.Session.TableNames.Desc;
                    dbc.CommandText = string.Format(SqlCommands.SELECT_DOC_ISMODIFIED, t, dbc.AddParameterInValue(ParT.DOC_ID, doc.DocID));

                    bool docexists = false;

                    // Only the first row is needed, because the stamp in column 0 is all that gets
                    // compared.
                    using (IDataReader r = dbc.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        if (r.Read())
                        {
                            docexists = true;

                            // This is an optimistic concurrency check. If the caller passed 10:00
                            // and the stored stamp is 10:05, the purge is refused. A null stamp
                            // reads as DateTime.MinValue and so never blocks.
                            if (isModified.HasValue)
                            {
                                DateTime now = DBAccess.GetValue(r, 0, DateTime.MinValue);
                                if (now > isModified.Value)
                                {
                                    throw new DocumentIsModifiedException(this, doc, isModified.Value, now);
                                }
                            }
                        }
                    }

                    // A missing document skips the move to external storage, but the purge steps
                    // below still run.
                    if (docexists)
                    {
                        using (Log.Create("ToExternalStorage[{0}]", doc.Prefix()))
                        {
                            ToExternalStorage(doc, context);
                        }
                    }
                }

                // A validated document is left untouched; the method then returns 0.
                if (!_archive.IsValidated(this, context, doc))
                {
                    TableNames tnames = context.Session.TableNames;
                    List<PurgeFileInfo> ports = new List<PurgeFileInfo>();
                    List<PurgeFileInfo> ports2 = new List<PurgeFileInfo>();

                    // The protection check runs only when the session configures a file ID column;
                    // a null FileIDColumns yields null and skips it.
                    string doccol = context.Session.FileIDColumns?.Column;

                    if (!string.IsNullOrEmpty(doccol))
                    {
                        using (NorneniaDBCommand dbcom1 = context.Database.CreateCommand(context.Match))
                        {
                            dbcom1.CommandText = string.Format(SqlCommands.SELECT_DOC_PROTECTION, doccol, tnames.DescV,
                                dbcom1.AddParameterIn(ParT.DOC_ID, DbType.AnsiString, doc.DocID, 50));

                            DateTime now = DateTime.Now;
                            // A null or missing protection date becomes now, so skip > now is
                            // false and nothing is blocked. A date set to tomorrow throws instead.
                            DateTime skip = DBAccess.ConvertValue(dbcom1.ExecuteScalar(), now);
                            if (skip > now)
                            {
                                throw new DocumentIsProtectedException(this, doc, skip);
                            }
                        }
                    }

                    //
                    // a) the document is not validated and
                    // b) the document is not protected
                    // we can (really) purge the document


                    string sqlQueryDeleteContents = !context.Session.ContentAccessEnabled ? "" : SM.I._0;
                    // The select is extended by fragments that depend on content access and the
                    // hybrid store; with both disabled, nothing is appended.
                    sqlQueryDeleteContents += context.Session.HybridStoreEnabled ? SM.I__ : "";

                    string sqlQueryDelete = string.Format(SqlCommands.SELECT_CONFILE_FILE,
                        tnames.ContV,
                        tnames.ExtV,
                        context.Database.BuildParamName(ParT.REF_DOC_ID),
                        context.Database.BuildParamName(ParT.CON_DOC_ID),
                        sqlQueryDeleteContents);

                    using (NorneniaDBCommand dbcom = context.CreateCommand())
                    {
                        string docid;
                        // The same document ID is bound twice, under REF_DOC_ID and CON_DOC_ID,
                        // because the formatted query refers to both parameter names.
                        string refd = dbcom.AddParameterIn(ParT.REF_DOC_ID, DbType.AnsiString, doc.DocID);
                        docid = dbcom.AddParameterIn(ParT.CON_DOC_ID, DbType.AnsiString, doc.DocID);

                        dbcom.CommandText = sqlQueryDelete;
                        using (IDataReader reader = dbcom.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Reader columns are file ID, name, history kind, type, size and
                                // modification time, in that order.
                                long fileid = DBAccess.ConvertValue(reader, 0, 0L);
                                string name = DBAccess.ConvertValue<string>(reader, 1, null);
                                int dochistor = DBAccess.ConvertValue(reader, 2, 0);
                                string type = DBAccess.ConvertValue(reader, 3, "");
                                long size = DBAccess.ConvertValue(reader, 4, 0L);
                                DateTime isModi = DBAccess.ConvertValue(reader, 5, DateTime.MinValue);

                                FileID file;

                                // A nonzero file ID is used as is. Zero means the file has to be
                                // resolved through GetContentFile from the name, with reader
                                // column 5 passed along.
                                if (fileid != 0)
                                {
                                    file = new FileID(fileid);
                                }
                                else
                                {
                                    file = GetContentFile(context.Session, doc, name, reader, 5);
                                }

                                // Rows whose file resolves to an empty ID are dropped and never
                                // purged.
                                if (!file.IsEmpty())
                                {
                                    PurgeFileInfo info = new PurgeFileInfo()
                                    {
                                        File = file,
                                        Name = type,
                                        Size = size,
                                        Modified = isModi
                                    };
                                    // Rows with a history kind of 0 or 1 go into the list that
                                    // gets sorted; every other value is kept apart in read order.
                                    if (dochistor == 0 || dochistor == 1)
                                    {
                                        ports.Add(info);

                                    }
                                    else
                                    {
                                        ports2.Add(info);
                                    }
                                }
                            }
                        }
                    }

                    //
                    // It is important to sort the content file ID's
                    // to reduce the number of updates on the database.
                    ports.Sort(compare);
                    // The sorted entries are purged first, followed by the others in the order
                    // they were read.
                    ports.AddRange(ports2);
                    foreach (PurgeFileInfo cf in ports)
                    {
                        // The caller's predicate is passed through to PurgeDoc; only files it
                        // reports as purged are counted.
                        if (PurgeDoc(doc, context, cf, predicate))
                        {
                            ++m;
                        }
                    }

                    //
                    // removing any document references
                    //
                    string[] queries = new string[3];
                    // Rows are deleted in this order: rows joined across the extension and content
                    // tables, then content rows, then the descriptor row.
                    queries[0] = string.Format(SqlCommands.DELETE_V,
                        tnames.ExtV,
                        tnames.ContV,
                        context.Database.BuildParamName(ParT.DOC_ID)
                    );
                    queries[1] = string.Format(SqlCommands.DELETE_WHERE,
                        tnames.ContV,
                        context.Database.BuildParamName(ParT.DOC_ID)
                    );
                    queries[2] = string.Format(SqlCommands.DELETE_WHERE,
                        tnames.DescV,
                        context.Database.BuildParamName(ParT.DOC_ID)
                    );

                    int affects = 0;

                    using (NorneniaDBCommand dbcom2 = context.CreateCommand())
                    {
                        string referens = dbcom2.AddParameterIn(ParT.DOC_ID, DbType.AnsiString, doc.DocID);

                        // One command with a single bound parameter is reused for all three
                        // deletes, and the affected row counts are summed.
                        for (int i = 0; i < queries.Length; ++i)
                        {
                            dbcom2.CommandText = queries[i];
                            affects += dbcom2.ExecuteNonQuery();
                        }
                        _archive.RemoveDocFiles(this, context, doc);
                    }
                    // -1 signals that neither any file was purged nor any row deleted; the
                    // validated path returns 0 instead.
                    if (m == 0 && affects == 0)
                        return -1;
                }
                return m;
            }

            /// <summary>
            /// Returns usage flags for isContent across list[co-1] down to list[0], where a
            /// negative co means the whole list. co1 receives the content with the same ConId and
            /// version that the backward scan meets last, which is the one at the lowest list
            /// index; co1 stays null if there is none.
            /// </summary>
            private ContentUsage CountContents(IList<InternalDoc> list, int co, InternalCont isContent, out InternalCont co1)
            {
                if (co < 0)
                {
                    co = list.Count;
                }

                FileID fileid = isContent.File.Id;
                ContentUsage m = ContentUsage.None;
                co1 = null;

                for (int i = co - 1; i >= 0; i--)
                {
                    foreach (IContent cont in list[i].Contents)
                    {
                        // string.Equals compares ordinally here, and two null ConIds count as
                        // equal.
                        if (string.Equals(cont.ConId, isContent.ConId))
                        {
                            if (cont.Version == isContent.Version)
                            {
                                co1 = (InternalCont)cont;
                                m |= ContentUsage.SameVersion;
                            }
                        }

                        // The file match does not depend on ConId, so any content in the scanned
                        // range that shares the file ID sets SameFile, including isContent itself
                        // if it is in the list.
                        if (fileid.Equals(cont.File.Id))
                        {
                            m |= ContentUsage.SameFile;
                        }
                    }
                }
                return m;
            }

            /// <summary>
            /// Returns the document with the highest index that holds a content with the same ConId
            /// and version as isContent, or null if none does.
            /// </summary>
            private InternalDoc MatchDocToContent(IList<InternalDoc> list, IContent isContent)
            {
                int co = list.Count;

                FileID fileid = isContent.File.Id;

                for (int i = co - 1; i >= 0; i--)
                {
                    InternalDoc doc = list[i];
                    foreach (IContent cont in doc.Contents)
                    {
                        if (string.Equals(cont.ConId, isContent.ConId))
                        {
                            if (cont.Version == isContent.Version)
                            {
                                // The first hit in the backward scan wins, so later documents take
                                // precedence over earlier ones.
                                return doc;
                            }
                        }
                    }
                }

                return null;
            }
        }
    }
}
