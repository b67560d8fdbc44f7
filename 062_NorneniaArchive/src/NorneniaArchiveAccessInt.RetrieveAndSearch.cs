using System.Linq;
using System.Timers;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.IO;
using Nornenia.Archive.API;
using Nornenia.Archive.API.Paging;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using log4net;
namespace Nornenia.Archive
{
  ///<summary>This class is the internal implementation of the Archive object model.
  ///</summary>
  public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
  {
    /// <summary>Basic implementation for archive storage access via e.g Socket or WCF tunnel connections
    /// </summary>
    public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
    {
      /// <summary>common document access
      /// </summary>
      internal IDocument RetrieveLC(EID eid, NorneniaArchiveAccessInt.DocumentAccessMode accessMode)
      {
        // Unlike the public Retrieve overloads, this takes no reader-writer lock and starts no
        // stopwatch. The caller is expected to hold the lock already. The access mode is passed
        // through to the LogContext.
        using (LogContext lc = new LogContext(eid, this, accessMode))
        {
          if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
            WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, eid);

          InternalDoc intiDoc = lc.RetrieveInternalDoc(0, true);

          var rc = RetrieveContentInfo(eid, intiDoc, true);
          // Important! Do not remove even if there is no out parameter on this method
          lc.AC.InitiaFile = true;
          return rc;
        }
      }

      /// <summary>Retrieve document with defined eid
      /// </summary>
      public IDocument Retrieve(EID eid)
      {
        // Every public archive call first takes the shared reader-writer lock, with timeout
        // sc_iLockTimeout, so calls on this connection are serialized. The stopwatch and the
        // LogContext are created inside the lock, so only time spent holding it is measured.
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "Retrievie: Exec: eid={0}", eid.Prefix()))
        {
          using (LogContext lc = new LogContext(eid, this))
          {
            // The read is audited before the document is fetched, so a read attempt is recorded
            // even if the retrieval below throws.
            if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
              WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, eid);

            // Version 0 selects the latest version of the document.
            InternalDoc intiDoc = lc.RetrieveInternalDoc(0, true);

            var rc = RetrieveContentInfo(eid, intiDoc, true);
            // Important! Do not remove even if there is no out parameter on this method
            lc.AC.InitiaFile = true;
            return rc;
          }
        }
      }

      /// <summary>Retrieve document with defined eid and version
      /// </summary>
      public IDocument Retrieve(EID eid, int version)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "Retrievie: Exec: eid={0}:{1}", eid.Prefix(), version))
        {
          using (LogContext lc = new LogContext(eid, this))
          {
            if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
              WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, eid, version);

            InternalDoc intiDoc = lc.RetrieveInternalDoc(version, true);

            var rc = RetrieveContentInfo(eid, intiDoc, true);
            // Important! Do not remove even if there is no out parameter on this method
            lc.AC.InitiaFile = true;
            // When a specific version was asked for and the content-info result carries a
            // different version number, the internal document for that version is returned
            // instead, so callers get the version they named. Version 0 means the latest version
            // and always takes the content-info result.
            if (version == 0 || rc.Version == version)
              return rc;

            // Reached only when rc.Version differs from a non-zero requested version. The internal
            // document is returned without the content info attached to rc.
            return intiDoc;
          }
        }
      }

      /// <summary>Retrieve document by description based search within the
      /// specified archive and archive-unit.
      /// The first document matching the description will be returned or null.
      /// </summary>
      public IDocument RetrieveByDesc(short archive, short archiveUnit, DescValue[] docDesc)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "RetrieviByDesc: Exec: a:au={0}:{1}", archive, archiveUnit))
        {
          // A search context has no document number, so the EID is built with number 0 and only
          // archive and archive unit set.
          using (LogContext lc = new LogContext(new EID(0, archive, archiveUnit), this))
          {
            // internal -> small doc
            InternalDoc initialDoc = lc.RetrieveInternalDoc(docDesc);

            // small doc -> final doc
            IDocument final = RetrieveContentInfo(initialDoc.Eid, initialDoc, true);

            // Here the audit is written after the search, because the matching document's EID is
            // only known once the lookup succeeds. A failed lookup therefore leaves no audit
            // entry.
            if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
              WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, final.Eid);

            // Important! Do not remove even if there is no out parameter on this method
            lc.AC.InitiaFile = true;
            return final;
          }
        }
      }

      /// <summary>Retrieve document descriptions by description based search
      /// within the specified archive and archive unit.
      /// All foud documents will be returned.
      /// </summary>
      public IList<IDocumentDescription> SearchDocumentsDesc(short archive, short archiveUnit, DescValue[] docDesc)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "SearchDocumentsDesc: Exec: a:au={0}:{1}", archive, archiveUnit))
        {
          // create LogContext
          using (var lc = new LogContext(new EID(0, archive, archiveUnit), this))
          {
            IList<IDocumentDescription> result = NorneniaArchiveAccessInt.NorneniaArchiveConnection.LogContext.InternalDocsToDocumentDescription(lc.SearchDocumentsDeskLC(docDesc, false));
            // Important! Do not remove even if there is no out parameter on this method
            lc.AC.InitiaFile = true;
            return result;
          }
        }
      }
      /// <summary>appends only existing files to search details
      /// </summary>
      private List<EID> EidList(string basePath, short archive, short archiveUnit)
      {
        List<EID> eids = new List<EID>();
        string searchStr;
        // When archive and archive unit are both 0, every directory qualifies. Otherwise only
        // directories whose names start with the path form of the archive/unit prefix are listed.
        if (archive == 0 && archiveUnit == 0)
        {
          searchStr = "*";
        }
        else
        {
          // path format for filtering, matching criteria
          searchStr = new EID(0, archive, archiveUnit, "").PathFormat() + "*";
        }

        // A missing base path yields an empty list rather than an exception.
        if (Directory.Exists(basePath))
        {
          // get directory list for all paths
          foreach (string dir in Directory.GetDirectories(basePath, searchStr))
          {
            // search directory existance
            if (File.Exists(Path.Combine(dir, "direc.txt")))
            {
              // A directory whose name does not parse as an EID is skipped, so stray folders
              // cannot make the listing fail.
              try
              {
                // generate archive and archive unit information
                EID eid = new EID(Path.GetFileName(dir));
                // Each EID is stamped with this connection's location so callers can tell which
                // store it came from.
                eid.Location = Location;
                eids.Add(eid);
              }
              catch (NorneniaArgumentException)
              {
                // do not process path, it doesn't correspond to EID
              }
            }
          }
        }
        return eids;
      }

      /// <summary>
      /// Archive 0 and archive unit 0 mean no filter: shelved documents of every archive and unit
      /// are listed.
      /// </summary>
      public IDictionary<string, IList<EID>> ListShelvedEidsForAll()
      {
        return ListShelvedEidsForAll((short)0, (short)0);
      }

      public IDictionary<string, IList<EID>> ListShelvedEidsForAll(short archive, short archiveUnit)
      {
        using (NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "ListShelvedEidsForAll: Exec: a:au={0}:{1}", archive, archiveUnit))
        {
          var result = new Dictionary<string, IList<EID>>();
          // With the shelf disabled, an empty dictionary is returned, so callers never have to
          // handle null.
          if (m_archiveConfig.UseShelf == false)
            return result;

          // Each subdirectory of the shelf path belongs to one user. Its folder name is the
          // path-encoded user name.
          foreach (var pathToShelvedUserData in Directory.GetDirectories(m_archiveConfig.ShelfPath))
          {
            var shelveds = EidList(pathToShelvedUserData, archive, archiveUnit);
            // Users with no matching shelved documents are left out of the result entirely.
            if (shelveds.Count > 0)
            {
              // Reseve path encoding to gain username from shelved user data path directory
              string tmpUserName = Nornenia.Utils.PathEncoder.Decode(Path.GetFileName(pathToShelvedUserData));
              // Add throws if two folders decode to the same user name.
              result.Add(tmpUserName, shelveds);
            }
          }
          return result;
        }
      }

      public IList<EID> ListShelvedEids()
      {
        return ListShelvedEids((short)0, (short)0);
      }

      public IList<EID> ListShelvedEids(short archive, short archiveUnit)
      {
        using (NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "ListShelvedEids: Exec: a:au={0}:{1}", archive, archiveUnit))
        {
          if (m_archiveConfig.UseShelf == false)
            return new List<EID>();

          // Only the calling user's own shelf folder is searched, as returned by
          // GetUserShelfFolder.
          var shelveds = EidList(Path.Combine(m_archiveConfig.ShelfPath, GetUserShelfFolder()), archive, archiveUnit);

          return shelveds;
        }
      }

      /// <summary>Search eids from documents with defined description
      /// </summary>
      public IList<EID> SearchEids(Int16 archive, Int16 archiveUnit, SearchParam[] docDesc, int maxItems, out bool moreData)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "SearchDocuments: Exec: a:au={0}:{1}", archive, archiveUnit))
        using (var lc = new LogContext(new EID(0, archive, archiveUnit), this))
        {
          // moreData is set by the search when more than maxItems matches exist.
          IList<EID> result = lc.SearchEidsLC(docDesc, maxItems, out moreData);
          // Important! Do not remove even if there is no out parameter on this method
          lc.AC.InitiaFile = true;
          return result;
        }
      }

      /// <summary>Search eids with version from documents with defined description
      /// </summary>
      public IList<EID> SearchEidsVersion(Int16 archive, Int16 archiveUnit, SearchParam[] docDesc, int maxItems, out bool moreData)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "SearchDocuments: Exec: a:au={0}:{1}", archive, archiveUnit))
        {
          using (var lc = new LogContext(new EID(0, archive, archiveUnit), this))
          {
            IList<EID> result = lc.SearchEidsVersionLC(docDesc, maxItems, out moreData);
            // Important! Do not remove even if there is no out parameter on this method
            lc.AC.InitiaFile = true;
            return result;
          }
        }
      }

      /// <summary>Search documents with defined description
      /// </summary>
      public IList<IDocument> SearchDocumentsAll(short archive, short archiveUnit, DescValue[] docDesc)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "SearchDocumentsAll: Exec: a:au={0}:{1}", archive, archiveUnit))
        {
          using (var lc = new LogContext(new EID(0, archive, archiveUnit), this))
          {
            var bacthDocs = lc.SearchDocumentsDeskLC(docDesc, true);
            IList<IDocument> result = NorneniaArchiveAccessInt.NorneniaArchiveConnection.LogContext.DocsToFinalDoc(bacthDocs);

            // Search audits record the search description, not the individual EIDs, and are
            // written only after the search succeeds.
            if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
              WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, docDesc);

            // Important! Do not remove even if there is no out parameter on this method
            lc.AC.InitiaFile = true;
            return result;
          }
        }
      }

      /// <summary>Search document descriptions with defined description
      /// </summary>
      public IList<IDocumentDescription> SearchDocumentsDesc(short archive, short archiveUnit, SearchParam[] docDesc, int maxItems, out bool moreData)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "SearchDocumentsDesc: Exec: a:au={0}:{1}", archive, archiveUnit))
        using (var lc = new LogContext(new EID(0, archive, archiveUnit), this))
        {
          // The null argument means no allowed-document-id filter is applied. The false flag asks
          // for descriptions only, not whole documents.
          IList<IDocumentDescription> result = NorneniaArchiveAccessInt.NorneniaArchiveConnection.LogContext.InternalDocsToDocumentDescription(lc.SearchDocumentsDeskLC(docDesc, maxItems, false, null, out moreData));
          // Important! Do not remove even if there is no out parameter on this method
          lc.AC.InitiaFile = true;
          return result;
        }
      }

      /// <summary>Search whole documents with defined description
      /// </summary>
      public IList<IDocument> SearchDocumentsAll(short archive, short archiveUnit, SearchParam[] docDesc, int maxItems, out bool moreData)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "SearchDocumentsAll: Exec: a:au={0}:{1}", archive, archiveUnit))
        using (var lc = new LogContext(new EID(0, archive, archiveUnit), this))
        {
          var bacthDocs = lc.SearchDocumentsDeskLC(docDesc, maxItems, true, null, out moreData);
          IList<IDocument> result = NorneniaArchiveAccessInt.NorneniaArchiveConnection.LogContext.DocsToFinalDoc(bacthDocs);

          if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
            WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, docDesc);

          // Important! Do not remove even if there is no out parameter on this method
          lc.AC.InitiaFile = true;
          return result;
        }
      }

      /// <summary>Search whole documents with defined description
      /// </summary>
      public IList<IDocument> SearchDocumentsAll(short archive, short archiveUnit, SearchParam[] docDesc, List<string> allowedDocIds, int maxItems, out bool moreData)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "SearchDocumentsAll: Exec: a:au={0}:{1}", archive, archiveUnit))
        using (var lc = new LogContext(new EID(0, archive, archiveUnit), this))
        {
          // allowedDocIds restricts the results to the given document ids in addition to the
          // description search.
          var bacthDocs = lc.SearchDocumentsDeskLC(docDesc, maxItems, true, allowedDocIds, out moreData);
          IList<IDocument> result = NorneniaArchiveAccessInt.NorneniaArchiveConnection.LogContext.DocsToFinalDoc(bacthDocs);

          if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
            WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, docDesc);

          // Important! Do not remove even if there is no out parameter on this method
          lc.AC.InitiaFile = true;
          return result;
        }
      }

      /// <summary> Retrive to document versions be eid without
      /// content but with content references
      /// </summary>
      public IList<IDocumentDescription> VersionListDesc(EID eid)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "VersionListSimple: Exec: eid={0}", eid.Prefix()))
        using (var lc = new LogContext(eid, this))
        {
          if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
            WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, eid);

          // The false flag asks for versions without full content. Content references are added by
          // RetrieveVersionContentInfos.
          var versionListResult = lc.VersionListLC(false);

          RetrieveVersionContentInfos(eid, versionListResult);

          var resultList = NorneniaArchiveAccessInt.NorneniaArchiveConnection.LogContext.InternalDocsToDocumentDescription(versionListResult);

          // Important! Do not remove even if there is no out parameter on this method
          lc.AC.InitiaFile = true;
          return resultList;
        }
      }

      /// <summary> Retrive all to document versions be eid 
      /// </summary>
      public IList<IDocument> VersionListAll(EID eid)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "VersionListAll: Exec: eid={0}", eid.Prefix()))
        using (var lc = new LogContext(eid, this))
        {
          if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
            WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, eid);
          var versionListResult = lc.VersionListLC(true);

          RetrieveVersionContentInfos(eid, versionListResult);
          // Unlike VersionListDesc, this does not set InitiaFile before returning.
          return NorneniaArchiveAccessInt.NorneniaArchiveConnection.LogContext.DocsToFinalDoc(versionListResult);
        }
      }

      /// <summary> Retrive all to document versions be eid with paging support (sqlserver storage support only).
      /// For continuing fetching just call this again with old result ContinueId. First request must have 
      /// empty ContinueId. if last fetch operation returned no ContinueId (result set is null) we have no 
      /// more fetchable data. 
      /// </summary>
      /// <param name="eid">Eid for requested document</param>
      /// <param name="searchPointerPaging">Paging information with the continue id of the previous request</param>
      public IPointerPagedResult<IDocument> VersionListSearch(EID eid, SearchPointerPaging searchPointerPaging, bool includeContentInfo)
      {
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "VersionListAll: Exec: eid={0}", eid.Prefix()))
        using (var lc = new LogContext(eid, this))
        {
          if (lc.AC.ArchiveAccess.AccessSettingsInt.IsAuditingEnabled)
            WriteAuditEvent(lc.AC, ArchiveAuditEvents.DocumentRead, eid);

          var versionListResult = lc.VersionListLC(includeContentInfo, searchPointerPaging);
          var docs = versionListResult.Item1;
          var continueId = versionListResult.Item2;
          string data = null;
          // A null continue id means the version list is exhausted, so ContinueId stays null and
          // the caller must stop paging. A non-null id implies docs holds at least one entry,
          // because Last() throws on an empty list.
          if (continueId != null)
          {
            var lastDoc = docs.Last();
            // Each ordering field of the continue id is filled from the last document of this
            // page, so the next request resumes right after it. The field values must be set
            // before ToDataString serializes them.
            foreach (var field in continueId.Order)
            {
              field.ValueAsObject = lastDoc.GetValue<object>(field.Name, null);
            }
            data = continueId.ToDataString();
          }

          return new DocumentPagedResult
          {
            Data = NorneniaArchiveAccessInt.NorneniaArchiveConnection.LogContext.DocsToFinalDoc(docs),
            ContinueId = data
          };
        }
      }

      /// <summary> Retrive count of versions by eid
      /// </summary>
      public int VersionCount(EID eid)
      {
        // The latest version number doubles as the count of versions, so this counts versions by
        // number rather than listing them.
        using (new AccessTotalExecutionGuard(readerWriterLock, sc_iLockTimeout))
        using (NorneniaStopWatch.NorneniaStopWatch spw = NorneniaStopWatch.NorneniaStopWatch.Create(SwLog, "VersionCount: Exec: eid={0}", eid.Prefix()))
        using (var lc = new LogContext(eid, this))
        {
          // check prime version (latest)
          InternalDoc intiDoc = lc.RetrieveInternalDoc(0, false);
          // The version number is read after content info is applied, which can replace the
          // internal document.
          intiDoc = RetrieveContentInfo(eid, intiDoc, true);
          return intiDoc.Version;
        }
      }

      /// <summary> Move content between given indexes
      /// </summary>
      public void MoveContent(EID eid, int oldIndex, int newIndex)
      {
        // The trailing false is the default used by this overload.
        MoveContent(eid, oldIndex, newIndex, false);
      }
    } // end of NorneniaArchiveConnection class
  } // end of NorneniaArchiveAccessInt class
}
