/*
 * Keeps a folder-and-link structure in tables named by a repository's CyroRel settings, and passes
 * item URIs to the archive schema's IP_FT_ENQUEUE stored procedure. Private factory methods each
 * build one parameterized command, or return null when the repository or connection is missing,
 * the settings are null or CyroRel is disabled. Callers turn that null into a
 * DbIpCommandNotFoundException. CreateCyrorelStructure links a document to a folder named after
 * its sapDocid, DeleteFromIp removes that link and any emptied folder, and ExecuteFtIndexForEid
 * enqueues each folder URI a document is linked to. When NoDocumentFolder is set, all three skip
 * folders and enqueue one URI from CreateDocumentUriWithoutFolder. TryIfEid decides whether a
 * sapDocid string is used as an EID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO.Pipes;
using System.Linq;
using System.Net.Mime;
using System.Web;
using System.Web.Services;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using cyroRel.Archive.API;
using cyroRel.Web.Secure;
using log4net;
using Nornenia.Archive;
using Nornenia.Archive.Annotation;
using static Nornenia.DB.DBAccess;
using Nornenia.Unify.CommonItemURI;
using EID = Nornenia.Archive.EID;

namespace BriveVan.ContentServer
{
	using cyroRel.Templates.Engine;

	public partial class ArchiveLink : IHttpHandler
	{
        /// <summary>
        /// Builds a query for the IDs of folders directly under ParentElementId whose WEBDAVNAME
        /// matches. Only the table name is interpolated from settings; values go through
        /// parameters. WEBDAVNAME is declared with no value (AnsiString, 255), so callers must call
        /// SetParamValue("WEBDAVNAME", ...) before executing. The command is not executed here.
        /// </summary>
        private static NorneniaDBCommand CreateIpSelectFolderCommand(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null)
	    {
            if (rep != null && dbConnection != null)
	        {
	            if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
	            {
	                return null;
	            }

	            NorneniaDBCommand command = dbConnection.CreateCommand(tran);
	            string parParent = command.AddParameterIn("PARENT_ID", DbType.Int32, rep.CyroRelSettings.ParentElementId);
	            string parFolderName = command.AddParameterInType("WEBDAVNAME", DbType.AnsiString, 255);
	            command.CommandText =
	                $"SELECT ID FROM {rep.CyroRelSettings.FolderTable} WHERE PARENT_ID = {parParent} AND WEBDAVNAME = {parFolderName}";
	            return command;
	        }

	        return null;
	    }

	    /// <summary>
	    /// The PARENT_ID condition limits deletion to a folder directly under the configured parent
	    /// element. The ID parameter has no value until the caller sets it.
	    /// </summary>
	    private static NorneniaDBCommand CreateIpDeleteFolderCommand(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null)
	    {
            if (rep != null && dbConnection != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

                NorneniaDBCommand command = dbConnection.CreateCommand(tran);
                string parParent = command.AddParameterIn("PARENT_ID", DbType.Int32, rep.CyroRelSettings.ParentElementId);
	            string parId = command.AddParameterInType("ID", DbType.Int32);


                command.CommandText = $"DELETE FROM {rep.CyroRelSettings.FolderTable} WHERE PARENT_ID = {parParent} AND ID = {parId}";
                return command;
            }

            return null;
        }

        /// <summary>
        /// Returns an insert builder rather than a plain command, so the generated ID can be read
        /// with GetAutoKeyValue after Execute. Site, element type, format and parent come from
        /// settings. WEBDAVNAME is a null placeholder that the caller must fill.
        /// </summary>
        private static NorneniaDBCommandBuilder.Insert CreateIpInsertFolderCommand(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null)
	    {
            if (rep != null && dbConnection != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

                NorneniaDBCommandBuilder.Insert command = dbConnection.CreateInsert(tran, rep.CyroRelSettings.FolderTable);
                // Creator and modifier are the same user, read from the static norneniaClient.
                // Both date columns get the same local DateTime.Now value.
                int userId = norneniaClient.NorneniaUser.Id;
                DateTime time = DateTime.Now;

                command.AddValue("SITE_ID", DbType.Int32, rep.CyroRelSettings.SiteId);
                command.AddValue("ELEMENT_TYPE", DbType.Int32, rep.CyroRelSettings.ElementType);
                command.AddValue("FORMAT_ID", DbType.Int64, rep.CyroRelSettings.FormatId);

                command.AddValue("WEBDAVNAME", DbType.AnsiString, null, 255);
                command.AddValue("PARENT_ID", DbType.Int32, rep.CyroRelSettings.ParentElementId);

                command.AddValue("CREATOR_ID", DbType.Int32, userId);
                command.AddValue("MODIFIED_ID", DbType.Int32, userId);

                command.AddValue("CREATIONDATE", DbType.DateTime, time);
                command.AddValue("MODIFIEDDATE", DbType.DateTime, time);

                command.SetAutoKeyParameter("ID", DbType.Int32, 12);
                return command;
            }

            return null;
        }

	    /// <summary>
	    /// Counts link rows for one DOCID across all folders. CreateCyrorelStructure inserts a link
	    /// only when this count is 0.
	    /// </summary>
	    private static NorneniaDBCommand CreateIpSelectLinkCommand(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null)
	    {
            if (rep != null && dbConnection != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

                NorneniaDBCommand command = dbConnection.CreateCommand(tran);
	            var parDocId = command.AddParameterInType("DOCID", DbType.AnsiString, 32);
                command.CommandText = $"SELECT COUNT(*) FROM {rep.CyroRelSettings.LinkTable} WHERE DOCID = {parDocId}";
                return command;
            }

            return null;
        }

	    /// <summary>
	    /// Returns two rows through UNION ALL, each with a MIN(ID) and a tag. Tag 0 gives the
	    /// smallest link ID among links whose DOCID appears in the hierarchy's document table with
	    /// the given sapDocid. Tag 1 gives the smallest link ID for the given docid. MIN over no
	    /// rows yields NULL. For example, if sapDocid has links 7 and 9 and docid has none, the
	    /// rows are (7,0) and (NULL,1).
	    /// </summary>
	    private static NorneniaDBCommand CreateIpFindLinkCommand(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null, string sapDocid = null,
	        string docid = null)
	    {
            if (rep != null && dbConnection != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

                NorneniaDBCommand command = dbConnection.CreateCommand(tran);
	            string parSapDocId = command.AddParameterIn("SAPDOCID", DbType.AnsiString, sapDocid, 50);
	            string parDocId = command.AddParameterIn("DOCID", DbType.AnsiString, docid, 32);
	            command.CommandText = $@"select MIN(ID),0 from {rep.CyroRelSettings.LinkTable} l inner join {
		            rep.CyroRelSettings.Hierarchy
			            .DocTable
	            } d ON d.DOCID = l.DOCID where SAPDOCID = {parSapDocId}
UNION ALL
select MIN(ID),1 from {rep.CyroRelSettings.LinkTable} l2 where l2.DOCID = {parDocId}";
                return command;
            }

            return null;
        }

	    /// <summary>
	    /// Unlike the other factories, this one executes its query immediately and returns a built
	    /// ItemURI for HierarchyId. It starts from folderId and follows the PARENT_ID/ID columns,
	    /// excluding ID 0. The command is bound to tran, so inside CreateCyrorelStructure it runs
	    /// within that method's transaction.
	    /// </summary>
	    private static ItemURI CreateIpFindItemUri(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null, int folderId = 0)
	    {
            if (rep != null && dbConnection != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

                using (NorneniaDBCommand command = dbConnection.CreateCommand(tran))
                {
                    var item = new ItemURI(rep.CyroRelSettings.HierarchyId);

                    var parId = command.AddParameterIn("ID", DbType.Int32, folderId);

                    command.CommandText = command.BuildRecursiveCommandText(rep.CyroRelSettings.FolderTable, "ID = " + parId,
                        "PARENT_ID", "ID", false, "ID != 0", null, "ID", "PARENT_ID");

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        var list = new List<int>();
                        while (reader.Read())
                        {
                            list.Add(reader.ConvertValue(0, 0));
                        }

                        // The IDs are added to the URI in the reverse of the order the reader
                        // returned them.
                        list.Reverse();
                        foreach (int i in list)
                        {
                            item.AddItem(0, i.ToString("d", CultureInfo.InvariantCulture));
                        }
                    }

                    return item;
                }
            }

            return null;
        }

	    /// <summary>
	    /// Counts link rows that point at one folder ID. DeleteFromIp deletes the folder only when
	    /// this count is 0.
	    /// </summary>
	    private static NorneniaDBCommand CreateIpSelectLinkIdCommand(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null)
	    {
            if (rep != null && dbConnection != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

                NorneniaDBCommand command = dbConnection.CreateCommand(tran);
	            var parId = command.AddParameterInType("ID", DbType.Int32);
                command.CommandText = $"SELECT COUNT(*) FROM {rep.CyroRelSettings.LinkTable} WHERE ID = {parId}";
                return command;
            }

            return null;
        }

	    /// <summary>
	    /// Both ID and DOCID are set by the caller. In the folder path ID is a folder ID; in
	    /// NoDocumentFolder mode it is ParentElementId.
	    /// </summary>
	    private static NorneniaDBCommand CreateIpInsertLinkCommand(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null)
	    {
            if (rep != null && dbConnection != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

				NorneniaDBCommand command = dbConnection.CreateCommand(tran);
				var parId = command.AddParameterInType("ID", DbType.Int32);
	            var parDocId = command.AddParameterInType("DOCID", DbType.AnsiString, 32);

				command.CommandText = $"INSERT INTO {rep.CyroRelSettings.LinkTable} (ID, DOCID) VALUES ({parId}, {parDocId})";
				return command;
            }

            return null;
        }

	    /// <summary>
	    /// Deletes every link row of a DOCID, whichever folder ID each row carries.
	    /// </summary>
	    private static NorneniaDBCommand CreateIpDeleteLinkCommand(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null)
	    {
            if (rep != null && dbConnection != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

                NorneniaDBCommand command = dbConnection.CreateCommand(tran);
	            var parDocId = command.AddParameterInType("DOCID", DbType.AnsiString, 32);

                command.CommandText = $"DELETE FROM {rep.CyroRelSettings.LinkTable} WHERE DOCID = {parDocId}";
                return command;
            }

            return null;
        }

	    /// <summary>
	    /// Lists the folder IDs linked to one DOCID; ExecuteFtIndexForEid reads them.
	    /// </summary>
	    private static NorneniaDBCommand CreateIpSelectDocLinkCommand(Repository rep, NorneniaDBConnection dbConnection, IDbTransaction tran = null)
	    {
            if (rep != null && dbConnection != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

                NorneniaDBCommand command = dbConnection.CreateCommand(tran);
	            var parDocId = command.AddParameterInType("DOCID", DbType.AnsiString, 32);
                command.CommandText = $"SELECT ID FROM {rep.CyroRelSettings.LinkTable} WHERE DOCID = {parDocId}";
                return command;
            }

            return null;
        }

	    /// <summary>
	    /// This factory checks paa instead of dbConnection, because the procedure name is built
	    /// from paa.GetDBSchemeForArchive(rep.ArchId). ITEMURI starts as null and ACTION as 1.
	    /// Callers always set ITEMURI, and set ACTION when they need another value. TENANTID comes
	    /// from settings.
	    /// </summary>
	    private static NorneniaDBCommandBuilder.StoredProcedure CreateIpExecFtCommand(Repository rep, NorneniaDBConnection dbConnection, Nornenia.Archive.INorneniaArchive paa,  IDbTransaction tran = null)
	    {
            if (rep != null && paa != null)
            {
                if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
                {
                    return null;
                }

				NorneniaDBCommandBuilder.StoredProcedure command = new NorneniaDBCommandBuilder.StoredProcedure(dbConnection, tran,
					$"{paa.GetDBSchemeForArchive(rep.ArchId)}.IP_FT_ENQUEUE");
				command.AddParamIn("ITEMURI", null);
				command.AddParamIn("TENANTID", rep.CyroRelSettings.TenantId);
				command.AddParamIn("ACTION", 1);

				return command;
            }

            return null;
        }

	    /// <summary>
	    /// Links the document eid to a folder named after sapDocid and enqueues the matching item
	    /// URIs. Argument checks come after the enabled check, so a disabled repository returns
	    /// silently even with null arguments. rep itself must not be null, because it is
	    /// dereferenced first. In the folder path, all steps share one transaction that is
	    /// committed only on success. An exception leaves it uncommitted when the using block
	    /// disposes it.
	    /// </summary>
	    internal static void CreateCyrorelStructure(Nornenia.Archive.INorneniaArchive paa, Repository rep, string sapDocid, EID eid,
	        bool updateExisting = false, EID existingEid = null)
	    {
            if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
            {
                return;
            }

	        if (string.IsNullOrEmpty(sapDocid))
	            throw new ArgumentException("The supplied sapDocid is null.");
	        // Pipes are removed to form the folder name, so "AB|12|X" becomes "AB12X".
	        // DeleteFromIp removes pipes the same way so it finds the same folder.
	        string folderWebdavName = sapDocid.Replace("|", "");

	        if (eid == null)
	            throw new ArgumentException("The supplied eid is null.");

            if (paa == null)
	            throw new ArgumentException("The supplied INorneniaArchive is null.");

	        // Without document folders there is no transaction. A new document is linked to
	        // ParentElementId, and an update only re-enqueues the document URI.
	        if (rep.CyroRelSettings.NoDocumentFolder)
	        {
	            using (var db = paa.GetDbConnection(rep.ArchId))
	            using (var execFt = CreateIpExecFtCommand(rep, db, paa))
	            {
	                if (execFt == null)
	                {
	                    throw new DbIpCommandNotFoundException("execFt", rep.Name, sapDocid, eid.ToString());
	                }

	                if (!updateExisting)
	                {
	                    using (var insertLink = CreateIpInsertLinkCommand(rep, db))
	                    {
	                        if (insertLink == null)
	                        {
	                            throw new DbIpCommandNotFoundException("insertLink", rep.Name, sapDocid, eid.ToString());
	                        }

	                        insertLink.SetParamValue("ID", rep.CyroRelSettings.ParentElementId);
	                        insertLink.SetParamValue("DOCID", eid.DocID);

	                        insertLink.ExecuteNonQuery();
	                    }
	                }

	                string uri = rep.CyroRelSettings.CreateDocumentUriWithoutFolder(eid);
	                execFt.SetParamValue("ITEMURI", uri);
	                execFt.Execute();
	            }

	            return;
	        }

	        using (var db = paa.GetDbConnection(rep.ArchId))
	        using (var tran = db.BeginTransaction())
	        using (var execFt = CreateIpExecFtCommand(rep, db, paa, tran))
	        {
	            if (execFt == null)
	            {
	                throw new DbIpCommandNotFoundException("execFt", rep.Name, sapDocid, eid.ToString());
	            }


	            // On update, the find command shows whether sapDocid already has a link (type 0)
	            // and whether this eid has one (type 1). NULL results convert to 0, meaning
	            // "none".
	            if (updateExisting)
	            {
	                int linkDocFolderId = 0;
	                int linkEidFolderId = 0;
	                using (var checkLinkFind = CreateIpFindLinkCommand(rep, db, tran, sapDocid, eid.DocID) ??
	                                           throw new DbIpCommandNotFoundException("findLink", rep.Name, sapDocid, eid.ToString()))
	                using (var reader = checkLinkFind.ExecuteReader())
	                {
	                    while (reader.Read())
	                    {
	                        int folderId = reader.GetValue(0).ConvertValue(0);
	                        int type = reader.GetValue(1).ConvertValue(0);
	                        if (type == 0) // By sapDocid
	                        {
	                            linkDocFolderId = folderId;
	                        }
	                        else if (type == 1) // By eid
	                        {
	                            linkEidFolderId = folderId;
	                        }
	                        else
	                        {
	                            throw new InvalidOperationException(
	                                $"CreateCyrorelStructure unexpected type returned from linkFind: {type} (sapDocid={sapDocid}, eid={eid}");
	                        }
	                    }
	                }
	                
                    // sapDocid has a folder but this eid does not. The eid is linked to that
                    // folder, and the folder's URI with an @eid suffix is enqueued. The item is
                    // resolved before the insert, inside the same transaction.
                    if (linkEidFolderId == 0 && linkDocFolderId != 0)
	                {
	                    var item = CreateIpFindItemUri(rep, db, tran, linkDocFolderId);

	                    using (var insertLink = CreateIpInsertLinkCommand(rep, db, tran))
	                    {
	                        insertLink.SetParamValue("ID", linkDocFolderId);
	                        insertLink.SetParamValue("DOCID", eid.DocID);
	                        insertLink.ExecuteNonQuery();
	                        CreateCyrorelStructure_AddToFulltext(execFt, item, null, eid);
	                    }

	                    log.DebugFormat(
	                        "CreateCyrorelStructure rep: {0}: Document {1} to folder {2} (sapDocid={3}) -> link to existing Id: {4}", rep.Name,
	                        eid, linkDocFolderId, sapDocid, linkDocFolderId);

	                    tran.Commit();
	                    return;
	                }
	                else if (linkEidFolderId != 0 && linkDocFolderId != 0)
	                {
                        // Both are already linked, so nothing is inserted and only the eid's
                        // folder URI is enqueued. In every other update case, control falls
                        // through to the normal folder lookup below.
                        var item = CreateIpFindItemUri(rep, db, tran, linkEidFolderId);
                        CreateCyrorelStructure_AddToFulltext(execFt, item, null, eid);

                        log.DebugFormat(
	                        "CreateCyrorelStructure rep: {0}: Document {1} to folder {2} (sapDocid={3}) -> already linked Id: {4}", rep.Name,
	                        eid, linkDocFolderId, sapDocid, linkEidFolderId);

	                    tran.Commit();
	                    return;
	                }
	            }

	            // All three commands are created before any of them runs. They share the
	            // transaction, so the folder insert and the link insert commit together.
	            using (var selectFolder = CreateIpSelectFolderCommand(rep, db, tran))
	            using (var insertLink = CreateIpInsertLinkCommand(rep, db, tran))
	            using (var selectLink = CreateIpSelectLinkCommand(rep, db, tran))
	            {
	                if (selectFolder == null)
	                {
	                    throw new DbIpCommandNotFoundException("selectFolder", rep.Name, sapDocid, eid.ToString());
	                }

	                if (selectLink == null)
	                {
	                    throw new DbIpCommandNotFoundException("selectLink", rep.Name, sapDocid, eid.ToString());
	                }

	                if (insertLink == null)
	                {
	                    throw new DbIpCommandNotFoundException("insertLink", rep.Name, sapDocid, eid.ToString());
	                }

	                bool newFolder = false;

	                selectFolder.SetParamValue("WEBDAVNAME", folderWebdavName);
	                // A result of 0 is treated as "no folder with this name under the parent", and
	                // a new folder is inserted.
	                int folderId = selectFolder.ExecuteScalar().ConvertValue(0);
	                if (folderId == 0)
	                {
	                    using (var insertFolder = CreateIpInsertFolderCommand(rep, db, tran))
	                    {
	                        if (insertFolder == null)
	                        {
	                            throw new DbIpCommandNotFoundException("insertFolder", rep.Name, sapDocid, eid.ToString());
	                        }

	                        insertFolder.SetParamValue("WEBDAVNAME", folderWebdavName);
	                        insertFolder.Execute();

	                        // The generated key is read back. A value of 0 aborts with an
	                        // exception, and the transaction is left uncommitted.
	                        folderId = insertFolder.GetAutoKeyValue(0);

	                        if (folderId == 0)
	                        {
	                            throw new InvalidOperationException(
	                                "It was not possible to create a folder " + sapDocid + " in " + rep.CyroRelSettings.FolderTable);
	                        }

	                        newFolder = true;
	                    }
	                }

	                // For a new folder, the link is inserted and the folder URI is enqueued
	                // without an eid suffix. For an existing folder, a link is inserted only if
	                // the DOCID has no link in any folder. The folder URI with an @eid suffix is
	                // then enqueued in both cases.
	                if (newFolder)
	                {
	                    insertLink.SetParamValue("ID", folderId);
	                    insertLink.SetParamValue("DOCID", eid.DocID);

	                    insertLink.ExecuteNonQuery();
	                    CreateCyrorelStructure_AddToFulltext(execFt, rep.CyroRelSettings.ParentElementUri, folderId);
	                    log.DebugFormat("CreateCyrorelStructure rep: {0}: Document {1} to folder {2} (sapDocid={3}) -> link to new folder: {4}", rep.Name, eid, rep.CyroRelSettings.ParentElementUri, sapDocid, folderId);
	                }
	                else
	                {
	                    selectLink.SetParamValue("DOCID", eid.DocID);
	                    var selectObj = selectLink.ExecuteScalar();
	                    // The count is parsed from its string form, so any numeric type the
	                    // provider returns for COUNT(*) works.
	                    int selectLinkCount = int.Parse(selectObj.ToString());
	                    if (selectLinkCount == 0)
	                    {
	                        insertLink.SetParamValue("ID", folderId);
	                        insertLink.SetParamValue("DOCID", eid.DocID);

	                        insertLink.ExecuteNonQuery();
	                        log.DebugFormat("CreateCyrorelStructure rep: {0}: Document {1} to folder {2} (sapDocid={3}) -> link to existing folder: {4}", rep.Name, eid, rep.CyroRelSettings.ParentElementUri, sapDocid, folderId);
	                    }
	                    else
	                    {
	                        log.DebugFormat("CreateCyrorelStructure rep: {0}: Document {1} to folder {2} (sapDocid={3}) -> already linked to: {4}", rep.Name, eid, rep.CyroRelSettings.ParentElementUri, sapDocid, folderId);
	                    }

	                    CreateCyrorelStructure_AddToFulltext(execFt, rep.CyroRelSettings.ParentElementUri, folderId, eid);
	                }

	                // Reached only when every step above succeeded; otherwise nothing is written.
	                tran.Commit();
	            }
	        }
	    }

	    private static void CreateCyrorelStructure_AddToFulltext(NorneniaDBCommandBuilder.StoredProcedure execFt, ItemURI itemUri,
	        int? folderId = null, EID eid = null)
	    {
	        if (folderId != null)
	        {
	            itemUri = itemUri.Clone();
	            itemUri.AddItem(0, folderId.Value.ToString(NumberFormatInfo.InvariantInfo));
	        }

	        string dummy = (eid == null) ? itemUri.ShortItemUrl : $"{itemUri.ShortItemUrl}@eid={eid.PathFormat()}";

	        execFt.SetParamValue("ITEMURI", dummy);
	        execFt.Execute();
	    }

	    /// <summary>
	    /// Removes a document's link and, once its folder has no links left, the folder too. Unlike
	    /// CreateCyrorelStructure, the commands here run without a transaction, so each statement
	    /// takes effect on its own. sapDocid must not be null, because Replace is called on it.
	    /// </summary>
	    private static void DeleteFromIp(Nornenia.Archive.INorneniaArchive paa, EID eid, Repository rep, string sapDocid)
		{
		    if (rep.CyroRelSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
		    {
		        return;
		    }

		    sapDocid = sapDocid.Replace("|", "");

		    // In NoDocumentFolder mode, work happens only when DocumentFolderCreationEnabled is
		    // false. The link rows are deleted and the document URI is enqueued with action 5.
		    // Otherwise this branch changes nothing.
		    if (rep.CyroRelSettings.NoDocumentFolder)
		    {
		        using (var db = paa.GetDbConnection(rep.ArchId))
		        using (var deleteLink = CreateIpDeleteLinkCommand(rep, db))
		        using (var execFt = CreateIpExecFtCommand(rep, db, paa))
		        {
		            if (deleteLink == null)
		            {
		                throw new DbIpCommandNotFoundException("deleteLink", rep.Name, sapDocid, eid.ToString());
		            }

		            if (execFt == null)
		            {
		                throw new DbIpCommandNotFoundException("execFt", rep.Name, sapDocid, eid.ToString());
		            }

		            if (!rep.CyroRelSettings.DocumentFolderCreationEnabled)
		            {
		                deleteLink.SetParamValue("DOCID", eid.DocID);
		                deleteLink.ExecuteNonQuery();

		                string uri = rep.CyroRelSettings.CreateDocumentUriWithoutFolder(eid);
		                execFt.SetParamValue("ITEMURI", uri.ToString());
		                execFt.SetParamValue("ACTION", 5);
		                execFt.Execute();
		            }
		        }

		        return;
		    }

		    using (var db = paa.GetDbConnection(rep.ArchId))
		    using (var deleteLink = CreateIpDeleteLinkCommand(rep, db))
		    using (var selectLinkId = CreateIpSelectLinkIdCommand(rep, db))
		    using (var selectFolder = CreateIpSelectFolderCommand(rep, db))
		    using (var deleteFolder = CreateIpDeleteFolderCommand(rep, db))
		    using (var execFt = CreateIpExecFtCommand(rep, db, paa))
		    {
		        if (deleteLink == null)
		        {
		            throw new DbIpCommandNotFoundException("deleteLink", rep.Name, sapDocid, eid.ToString());
		        }

		        if (selectFolder == null)
		        {
		            throw new DbIpCommandNotFoundException("selectFolder", rep.Name, sapDocid, eid.ToString());
		        }

		        if (selectLinkId == null)
		        {
		            throw new DbIpCommandNotFoundException("linkIdSelect", rep.Name, sapDocid, eid.ToString());
		        }

		        if (deleteFolder == null)
		        {
		            throw new DbIpCommandNotFoundException("folderDelete", rep.Name, sapDocid, eid.ToString());
		        }

		        if (execFt == null)
		        {
		            throw new DbIpCommandNotFoundException("execFt", rep.Name, sapDocid, eid.ToString());
		        }

		        // This must run before the link delete below. ExecuteFtIndexForEid finds the
		        // document's folders through the link table, and after the delete it would find
		        // none.
		        ExecuteFtIndexForEid(paa, eid, rep, 5);

		        selectFolder.SetParamValue("WEBDAVNAME", sapDocid);
                // A null result means no folder carries this name, and the method then does
                // nothing more.
                object folderId = selectFolder.ExecuteScalar();
                if (folderId != null)
		        {
		            deleteLink.SetParamValue("DOCID", eid.DocID);
                    deleteLink.ExecuteNonQuery();

		            selectLinkId.SetParamValue("ID", folderId);
		            object obj = selectLinkId.ExecuteScalar();
		            int linkCount = int.Parse(obj.ToString());
		            // Example: folder 42 held links for two documents. After this document's link
		            // is deleted the count is 1, so the folder stays. Only the last document's
		            // removal deletes the folder and enqueues its URI with action 5.
		            if (linkCount == 0)
		            {
		                deleteFolder.SetParamValue("ID", folderId);
		                deleteFolder.ExecuteNonQuery();

		                ItemURI item = new ItemURI(rep.CyroRelSettings.ParentElementUri.ToString());
		                item.AddItem(0, folderId.ToString());
		                execFt.SetParamValue("ITEMURI", item.ToString());
		                execFt.SetParamValue("ACTION", 5);
		                execFt.Execute();
		            }
		        }
            }
		}

	    /// <summary>
	    /// Enqueues the document's URIs with action 1 through ExecuteFtIndexForEid. It returns
	    /// early when the static ipSettings is null or CyroRel is disabled for the repository.
	    /// </summary>
	    private static void ReindexIpDoc(Nornenia.Archive.INorneniaArchive paa, EID eid, Repository rep)
	    {
            if (ipSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
            {
                return;
            }

	        ExecuteFtIndexForEid(paa, eid, rep, 1);
	    }

	    /// <summary>
	    /// Enqueues every URI the document is reachable under, each with the given action. In
	    /// NoDocumentFolder mode that is the single document URI. Otherwise it is one folder URI
	    /// per link row. Each call opens its own connection and uses no transaction.
	    /// </summary>
	    private static void ExecuteFtIndexForEid(Nornenia.Archive.INorneniaArchive paa, EID eid, Repository rep, int action)
	    {
            if (ipSettings == null || (!rep.CyroRelSettings.CyroRelEnabled))
            {
                return;
            }

	        if (rep.CyroRelSettings.NoDocumentFolder)
	        {
	            using (var db = paa.GetDbConnection(rep.ArchId))
	            using (var execFt = CreateIpExecFtCommand(rep, db, paa))
	            {
	                if (execFt == null)
	                {
	                    throw new DbIpCommandNotFoundException("execFt", rep.Name, "", eid.ToString());
	                }

	                string uri = rep.CyroRelSettings.CreateDocumentUriWithoutFolder(eid);
	                execFt.SetParamValue("ITEMURI", uri);
	                execFt.SetParamValue("ACTION", action);
	                execFt.Execute();
	            }

	            return;
	        }

	        using (var db = paa.GetDbConnection(rep.ArchId))
	        using (var selectDocLink = CreateIpSelectDocLinkCommand(rep, db))
	        using (var execFt = CreateIpExecFtCommand(rep, db, paa))
	        {
	            if (selectDocLink == null)
	            {
	                throw new DbIpCommandNotFoundException("selectDocLink", rep.Name, "", eid.ToString());
	            }

	            if (execFt == null)
	            {
	                throw new DbIpCommandNotFoundException("execFt", rep.Name, "", eid.ToString());
	            }

	            selectDocLink.SetParamValue("DOCID", eid.DocID);

	            // The URIs are collected into a list first, so the reader is closed before the
	            // stored procedure runs on the same connection.
	            List<string> linkUris = new List<string>();
	            using (var reader = selectDocLink.ExecuteReader())
	            {
	                while (reader.Read())
	                {
	                    int parentFolderId = reader.GetInt32(0);
	                    // Non-positive IDs such as 0 are skipped. Links with IDs 42 and 0 give
	                    // only one URI: ParentElementUri with "42" added.
	                    if (parentFolderId > 0)
	                    {
	                        ItemURI item = new ItemURI(rep.CyroRelSettings.ParentElementUri.ToString());
	                        item.AddItem(0, parentFolderId.ToString());
	                        linkUris.Add(item.ToString());
	                    }
	                }
	            }

	            foreach (string linkUri in linkUris)
	            {
	                execFt.SetParamValue("ITEMURI", linkUri);
	                execFt.SetParamValue("ACTION", action);
	                execFt.Execute();
	            }
	        }
	    }

	    /// <summary>
	    /// Returns true if any archive in the list with ID aid has a unit with ID uid. Every
	    /// archive entry with that ID is searched, and an empty list gives false.
	    /// </summary>
	    private static bool ContainsArchiveAndUnit(IList<Nornenia.Archive.ArchiveInfo> list, short aid, short uid)
	    {
	        foreach (ArchiveInfo archiveInfo in list)
	        {
	            if (archiveInfo.Id == aid)
	            {
	                foreach (ArchiveInfo.UnitInfo unitInfo in archiveInfo.Units)
	                {
	                    if (unitInfo.Id == uid)
	                    {
	                        return true;
	                    }
	                }
	            }
	        }

	        return false;
	    }

	    /// <summary>
	    /// Returns the parsed EID, or null when the repository does not prefer EIDs or the string
	    /// does not parse. With extendedEidCheck on, it also returns null when the EID's location
	    /// differs from the archive connection's location, or when its archive and unit are not
	    /// listed. A null paa is replaced by a fresh Connect().
	    /// </summary>
	    public static EID TryIfEid(string sapDocId, Repository rep, Nornenia.Archive.INorneniaArchive paa)
	    {
	        if (!rep.PreferEid)
	        {
	            return null;
	        }

	        EID eid = Nornenia.Archive.EID.TryParse(sapDocId);

	        if (eid != null)
	        {
	            if (Settings.extendedEidCheck)
	            {
	                if (paa == null)
	                {
	                    paa = Connect();
	                }

	                if (paa.Location != eid.Location)
	                {
	                    return null;
	                }

	                if (Settings.archiveList == null)
	                {
	                    if (paa == null)
	                    {
	                        paa = Connect();
	                    }

	                    // The archive list is fetched once and kept in the static
	                    // Settings.archiveList, shared by all later calls. Archives or units added
	                    // afterwards are not seen until it is reset.
	                    Settings.archiveList = paa.ListArchives();
	                }

	                if (!ContainsArchiveAndUnit(Settings.archiveList, eid.Archive, eid.ArchiveUnit))
	                {
	                    return null;
	                }
	            }
	        }

	        return eid;
	    }

	}
}
