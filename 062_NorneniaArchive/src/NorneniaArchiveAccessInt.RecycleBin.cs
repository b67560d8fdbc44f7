using System;
using System.IO;
using System.Xml.Schema;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using Nornenia;
using Nornenia.DB;
using Nornenia.API;
using log4net;
using Nornenia.Archive.API;
using Nornenia.Archive.Audit;
using NorneniaDBCommand = Nornenia.DB.DBAccess.NorneniaDBCommand;

namespace Nornenia.Archive
{
  /// <summary>
  /// This is the implementation of the access interface for the Nornenia.Archive server.
  /// </summary>
  public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
  {
    /// <summary>
    /// Implementation of the <see cref="INorneniaArchive"/> service interface.
    /// </summary>
    public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
    {
      /// <summary>
      /// Mapps a int (from DB) to a API enum value.
      /// </summary>
      private RecycleBinDeleteError MapRecycleBinEnum(int x)
      {
        // Any value that is not itself a declared member of RecycleBinDeleteError yields None.
        // This includes a combination of two member values, even though the column holds a bit
        // pattern.
        if (!Enum.IsDefined(typeof(RecycleBinDeleteError), x))
          return RecycleBinDeleteError.None;
        return ((RecycleBinDeleteError)x);
      }


      /// <summary>
      /// Columns are read by position 0 to 9, so the SELECT * that feeds this reader must return
      /// the recycle table's columns in the order listed below. A reader with no rows gives an
      /// empty list.
      /// </summary>
      private List<RecycleBinEntry> ReadRecycleBinEntries(IDataReader reader)
      {
        var entries = new List<RecycleBinEntry>();
        // ***Recycle_Table => Id
        // ***Recycle_Table => DeletionDate
        // ***Recycle_Table => UserId
        // ***Recycle_Table => UserName
        // ***Recycle_Table => DocName
        // ***Recycle_Table => Breadcrumb
        // ***Recycle_Table => ItemUri
        // ***Recycle_Table => TextEid
        // ***Recycle_Table => ErrorCode (Bittmuster) 
        // ***Recycle_Table => ErrorText
        while (reader.Read())
        {
          // Each read passes a fallback of 0, the current time or an empty string. Breadcrumb is
          // split on "/" with StringSplitOptions.None, so "a/b" gives ["a","b"] and an empty
          // breadcrumb gives one empty element, not an empty array.
          var entry = new RecycleBinEntry()
          {
            Id = DBAccess.ConvertValue(reader, 0, 0),
            DeletionDate = DBAccess.ConvertValue(reader, 1, System.DateTime.Now),
            UserId = DBAccess.ConvertValue(reader, 2, 0),
            UserName = DBAccess.GetValue(reader, 3, String.Empty),
            Name = DBAccess.GetValue(reader, 4, String.Empty),
            Breadcrumb = DBAccess.GetValue(reader, 5, string.Empty).Split(new string[] { "/" }, StringSplitOptions.None),
            ItemUri = DBAccess.GetValue(reader, 6, String.Empty),
            TextEid = DBAccess.GetValue(reader, 7, String.Empty),
            ErrorCode = MapRecycleBinEnum(DBAccess.ConvertValue(reader, 8, 0)),
            ErrorText = DBAccess.GetValue(reader, 9, String.Empty),
          };
          entries.Add(entry);
        }
        return entries;
      }
      /// <summary>
      /// Adds a UserId condition only when userid &gt; 0 and a TenantId condition only when
      /// tenantId &gt; 0. rootonly takes effect only together with the tenant condition, and with
      /// both ids at 0 the whole table is returned.
      /// </summary>
      private List<RecycleBinEntry> ListRecycleBinInt(short archive, int userid, int tenantId, bool rootonly)
      {
        using (var conn = GetArchiveDbForAccess(archive))
        using (NorneniaDBCommand cmd = conn.CreateCommand())
        {
          var sql = new StringBuilder();
          // ***Recycle_Table => Id
          // ***Recycle_Table => DeletionDate
          // ***Recycle_Table => UserId
          // ***Recycle_Table => UserName
          // ***Recycle_Table => DocName
          // ***Recycle_Table => Breadcrumb
          // ***Recycle_Table => ItemUri
          // ***Recycle_Table => TextEid
          // ***Recycle_Table => ErrorCode (Bittmuster) 
          // ***Recycle_Table => ErrorText
          sql.AppendFormat("Select * FROM {0}", conn.RecycleTableDesc.Name);
          // whereClause holds the keyword for the next condition: " WHERE" before the first one
          // and " AND" after it. For example, userid 5 and tenantId 3 give "Select * FROM <table>
          // WHERE UserId=<p1> AND TenantId=<p2>".
          string whereClause = " WHERE";
          if (userid > 0)
          {
            sql.AppendFormat("{0} UserId={1}", whereClause, cmd.AddParameterIn("UserId", DbType.Int32, userid));
            whereClause = " AND";
          }
          if (tenantId > 0)
          {
            if (rootonly)
            {
              // Root entries are those whose Breadcrumb column is an empty string.
              // ReadRecycleBinEntries returns such an entry with a single empty breadcrumb
              // element.
              sql.AppendFormat("{0} TenantId={1} AND Breadcrumb = ''", whereClause, cmd.AddParameterIn("TenantId", DbType.Int32, tenantId));
            }
            else
            {
              sql.AppendFormat("{0} TenantId={1}", whereClause, cmd.AddParameterIn("TenantId", DbType.Int32, tenantId));
            }
          }
          cmd.CommandText = sql.ToString();
          // The entries are fully read into a list before the reader, command and connection are
          // disposed.
          using (IDataReader reader = cmd.ExecuteReaderIgnoreNoObject())
            return ReadRecycleBinEntries(reader);
        }
      }

      /// <summary>
      /// Passing user id 0 drops the user filter, so this lists every user's root entries within
      /// the connection's TenantId.
      /// </summary>
      public List<RecycleBinEntry> ListRecycleBinAllRoot(short archive)
      {
        using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "AccessInt.ListRecycleBinAllRoot(archive:{0},TenantId:{1})",
        new Object[] { archive, TenantId }))
        {
          return ListRecycleBinInt(archive, 0, TenantId, true);
        }
      }

      /// <summary>
      /// Same as ListRecycleBinAllRoot but includes entries at every breadcrumb depth.
      /// </summary>
      public List<RecycleBinEntry> ListRecycleBinAll(short archive)
      {
        using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "AccessInt.ListRecycleBinAll(archive:{0},tenantId:{1})",
          new Object[] { archive, TenantId }))
        {
          return ListRecycleBinInt(archive, 0, TenantId, false);
        }
      }
      public List<RecycleBinEntry> ListRecycleBinSelf(short archive)
      {
        // Without a positive UserId, this falls back to matching on UserName, and that path
        // applies no tenant condition.
        if (UserId <= 0)
        {
          return ListRecycleBin(archive, UserName);
        }
        else
        {
          using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "AccessInt.ListRecycleBinSelf(archive:{0},UserId:{1} TenantId:{2})",
             new Object[] { archive, UserId, TenantId }))
          {
            return ListRecycleBinInt(archive, UserId, TenantId, false);
          }
        }
      }
      /// <summary>
      /// Filters on the UserName column alone, bound as a string parameter of size 255, with no
      /// tenant restriction.
      /// </summary>
      public List<RecycleBinEntry> ListRecycleBin(short archive, string userName)
      {
        using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "AccessInt.ListRecycleBin(archive:{0},userName:{1})",
         new Object[] { archive, userName}))
        {
          using (var conn = GetArchiveDbForAccess(archive))
          using (NorneniaDBCommand cmd = conn.CreateCommand())
          {
            cmd.CommandText = String.Format("Select * FROM {0} Where UserName={1}", conn.RecycleTableDesc.Name,
              cmd.AddParameterIn("UserName", DbType.String, userName, 255));
            using (IDataReader reader = cmd.ExecuteReaderIgnoreNoObject())
              return ReadRecycleBinEntries(reader);
          }
        }
      }
      #region Delete/Restore
      /// <summary>
      /// Marks the document/object as logical deleted.
      /// </summary>
      public void DeleteLogical(EID eid)
      {
        using (new UseReaderLockMaxWait(m_lock, MAX_WAIT))
        {
          // performance monitoring
          using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "AccessInt.DeleteLogical({0})", new Object[] { eid.Prefix() }))
          {
            using (ArchiveActiveDatabase db = GetArchiveDbForAccess(eid))
            {
              // makeAudit is true here, so the check-out handling in DeleteLogicalInt runs. Commit
              // is called even when DeleteLogicalInt returned early through the
              // BeforeLogicalDelete hook.
              DeleteLogicalInt(eid, db, true);
              db.Commit();
            }
          }
        }
      } // NorneniaArchiveService.DeleteLogical


      // raeumt unverzuegliche Loeschen zuerst auf, falls ein CheckOut vorhanden ist
      private void DeleteLogicalInt(EID eid, ArchiveActiveDatabase conn, bool makeAudit)
      {
        // The audit entry is written before the factory hook, so the event is recorded even when
        // the hook takes over the deletion.
        if (conn.Arc.ArchiveConfig.AuditTrailIsConfigured)
        {
          Audit(conn, ArchiveAuditEvents.DocumentDeleteLogical, eid);
        }
        // A true result means the hook handled the delete. The recycle insert, the
        // AfterLogicalDelete hook and setting Completed are all skipped.
        if (s_archiveFactory.BeforeLogicalDelete(this, conn, eid))
          return;

        if (makeAudit)
        {
          DocInfo doc = CheckDoc(conn, eid.DocID, false);
          // On TestError the connection is marked completed and committed here, and no recycle row
          // is written. The caller then commits a second time.
          if (doc.TestError)
          {
            conn.Completed = true;
            conn.Commit();
            return;
          }
          // A check-out in TestOK state is undone, and a document in DocCheckedOut state goes
          // through CheckOut(eid, true) before the deletion; the returned status is not used.
          if (doc.CheckinStatus == CheckOutStatus.TestOK)
            doc.undoCheckout();
          // da unverzueglich geloescht wird
          if (doc.CheckinStatus == CheckOutStatus.DocCheckedOut)
          {
            CheckOutStatus status = CheckOut(eid, true);
          }
        }
        // sofortige Löschung
        using (NorneniaDBCommand cmd = conn.CreateCommand())
        using (NorneniaDBCommand cmdErrorDoc = conn.CreateCommand())
        {
          // Fehler-Doc-Update
          cmdErrorDoc.CommandText = String.Format("Update {0} Set UnixDate=1 Where DocId={1}",
            conn.Arc.TableDesc.Desc, cmdErrorDoc.AddParameterIn("DocId", DbType.AnsiString, eid.DocID));

          // The recycle row stores who deleted the document, when (local DateTime.Now) and in
          // which tenant. Id, Breadcrumb, ItemUri and the error columns are not set by this
          // insert.
          cmd.CommandText =
            String.Format("Insert Into {0} (DeletionDate, UserId, UserName, DocID, TextEid, TenantId) Values ({1},{2},{3},{4},{5},{6})",
            conn.RecycleTableDesc.Name,
            cmd.AddParameterIn("DeletionDate", DbType.DateTime, DateTime.Now),
            cmd.AddParameterIn("UserId", DbType.Int32, UserId),
            cmd.AddParameterIn("UserName", DbType.String, UserName),
            cmd.AddParameterIn("DocID", DbType.String, eid.DocID),
            cmd.AddParameterIn("TextEid", DbType.AnsiString, eid.TextEid),
            cmd.AddParameterIn("TenantId", DbType.Int32, TenantId)
            );
          // The description row is marked first and the recycle row inserted second, both on the
          // same connection. They become durable only when the caller commits.
          int noRecords = cmdErrorDoc.ExecuteNonQuery();
          noRecords = cmd.ExecuteNonQuery();
        }
        s_archiveFactory.AfterLogicalDelete(this, conn, eid);
        // Completed is set only after the AfterLogicalDelete hook has run.
        conn.Completed = true;
      }

      /// <summary>
      /// Restores a logically deleted document/object.
      /// </summary>
      public void RestoreLogical(EID eid)
      {
        using (new UseReaderLockMaxWait(m_lock, MAX_WAIT))
        {
          // performance monitoring
          using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "AccessInt.RestoreLogical({0})", new Object[] { eid.Prefix() }))
          {
            using (ArchiveActiveDatabase conn = GetArchiveDbForAccess(eid))
            {
              if (conn.Arc.ArchiveConfig.AuditTrailIsConfigured)
              {
                Audit(conn, ArchiveAuditEvents.DocumentRestoreLogical, eid);
              }


              // A true result returns from inside the using block, without setting Completed or
              // calling Commit.
              if (s_archiveFactory.BeforeRestoreLogical(this, conn, eid))
                return;

              // evtl. entsperren
              DocInfo doc = CheckDoc(conn, eid.DocID, false);
              // A checked-out document goes through CheckOut(eid, true) before its markers are
              // reset.
              if (doc.CheckinStatus == CheckOutStatus.DocCheckedOut)
                CheckOut(eid, true);

              using (NorneniaDBCommand cmdErrorDoc = conn.CreateCommand())
              using (NorneniaDBCommand cmd = conn.CreateCommand())
              {
                // Fehler-Doc-Update
                cmdErrorDoc.CommandText = String.Format("Update {0} Set UnixDate=0 Where DocId={1}",
                  conn.Arc.TableDesc.Desc, cmdErrorDoc.AddParameterIn("DocId", DbType.AnsiString,
                  eid.DocID));
                // Removes every recycle row with this TextEid, so rows left by repeated logical
                // deletes of the same document are all cleared.
                cmd.CommandText = String.Format("Delete FROM {0} Where TextEid={1}",
                  conn.RecycleTableDesc.Name, cmd.AddParameterIn("TextEid", DbType.AnsiString,
                  eid.TextEid));
                int noRecords = cmdErrorDoc.ExecuteNonQuery();
                noRecords = cmd.ExecuteNonQuery();
              }
              s_archiveFactory.AfterRestoreLogical(this, conn, eid);
              conn.Completed = true;
              // Completed is set before Commit, and both happen inside the connection's using
              // scope.
              conn.Commit();
            } // using
          }
        }
      } // NorneniaArchiveService.RestoreLogical

      public void Delete(EID eid)
      {
        using(new UseReaderLockMaxWait(m_lock, MAX_WAIT))
        {
          // performance monitoring
          using(NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "AccessInt.Delete({0})", new Object[] { eid.Prefix() }))
          {
            using(ArchiveActiveDatabase db = GetArchiveDbForAccess(eid))
            {
              DeleteInt(eid, db);
              db.Commit();
            }
          }
        }
      }

      private void DeleteInt(EID eid, ArchiveActiveDatabase conn)
      {
        if (conn.Arc.ArchiveConfig.AuditTrailIsConfigured)
        {
          Audit(conn, ArchiveAuditEvents.DocumentDelete, eid);
        }

        // Unlike the logical delete, a handled hook still sets Completed here, and AfterDelete is
        // not called.
        if(s_archiveFactory.BeforeDelete(this, conn, eid))
        {
          conn.Completed = true;
          return;
        }

        // Rows are deleted only when the document is not DocEmpty. For an empty document, only
        // Completed is set and AfterDelete runs.
        DocInfo doc = CheckDocument(conn, eid, true);
        term_input(eid);
        if(doc.CheckinStatus != CheckOutStatus.DocEmpty)
        {
          TableNames n=conn.Arc.TableDesc;
          // The V tables of the extension, content and description tables are cleared before their
          // base tables, because two of the statements select the DocIds from the base table in a
          // subquery. String.Format ignores unused arguments, so for example the first statement
          // uses only {0} and {3}.
          string[] xstr=new String[]
          {
            String.Format("Delete From {0} where DocId={3}" , n.ExtV, n.Ext, n.Cont, conn.DbAccess.BuildParamName("DocId")),
            String.Format("Delete From {0} where DocId=any (select DocId from {1} where DocId={2})"  , n.ContV, n.Cont, conn.DbAccess.BuildParamName("DocId")),
            String.Format("Delete From {0} where DocId=any (select DocId from {1} where DocId={2})" , n.DescV, n.Desc, conn.DbAccess.BuildParamName("DocId")),
            String.Format("Delete From {0} where DocId={2}" , n.Ext, n.Cont, conn.DbAccess.BuildParamName("DocId")),
            String.Format("Delete From {0} where DocId={1}" , n.Cont, conn.DbAccess.BuildParamName("DocId")),
            String.Format("Delete From {0} where DocId={1}" , n.Desc, conn.DbAccess.BuildParamName("DocId")),
          };
          using (NorneniaDBCommand cmd = conn.CreateCommand())
          using (NorneniaDBCommand undoCmd = conn.CreateCommand())
          {
            // The DocId parameter is added once and stays on cmd while CommandText changes, so all
            // six statements share it.
            string docId = cmd.AddParameterIn("DocId", DbType.AnsiString, eid.DocID);

            for (int i = 0; i < xstr.Length; i++)
            {
              cmd.CommandText = xstr[i];
              int noRec = cmd.ExecuteNonQuery();
            }
            StringBuilder sb = new StringBuilder();
            // On Oracle, the two statements are wrapped in a begin ... end; block so that one
            // command can run both.
            if (cmd.IsOracle)
              sb.AppendLine("begin");
            sb.AppendFormat("Delete From {0} Where DeletionDate < {1} AND TextEid={2};",
              conn.RecycleTableDesc.Name,
              undoCmd.AddParameterIn("limit", DbType.Int32, conn.Arc.UndoneTime),
              undoCmd.AddParameterIn("DocId", DbType.AnsiString, eid.DocID));
            sb.AppendLine();
            // The second statement removes all recycle rows for the document's TextEid, whatever
            // their deletion date.
            sb.AppendFormat("Delete From {0} Where TextEid={1};",
              conn.RecycleTableDesc.Name,
              undoCmd.AddParameterIn("TextEid", DbType.AnsiString, eid.TextEid));
            if (cmd.IsOracle)
              sb.AppendLine("end;");
            undoCmd.CommandText = sb.ToString();
            int xx = undoCmd.ExecuteNonQuery();

            // In this branch AfterDelete runs before Completed is set, while in the empty-document
            // branch the order is reversed.
            s_archiveFactory.AfterDelete(this,conn,eid);

            conn.Completed = true;
          } // using
          return;
        } // if
        conn.Completed = true;

        s_archiveFactory.AfterDelete(this, conn, eid);
      } // NorneniaArchiveService.Delete
      #endregion //Delete/Restore
    }//end of class NorneniaArchiveConnection
  }//end of class NorneniaArchiveAccessInt
} //end of namespace Nornenia.Archive
