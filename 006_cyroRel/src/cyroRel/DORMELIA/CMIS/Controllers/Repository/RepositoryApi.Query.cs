/*
 * Runs a single-table CMIS query against the repository database and turns the matching document
 * and folder rows into CMIS objects, returned with the total match count. The queried table is
 * resolved to a type definition. For most types, the ids of its descendant types and of the folder
 * types are read from a memory cache and passed to the database query. Each row is then mapped,
 * and documents can optionally be checked for a private working copy.
 */
using System.Text.Json.Serialization;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using cyroRel.DORMELIA.CMIS.Query;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Nornenia.Archive;
using Nornenia.DB;
using EID = Nornenia.Archive.EID;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public partial record RepositoryApi {
	/// <summary>
	/// Calls the base constructor with true; both property dictionaries are left out of JSON
	/// serialization.
	/// </summary>
	internal record PwcDocument : CmisDocumentDetailRow {
		public PwcDocument() : base(true) {
		}

		[JsonIgnore] public Dictionary<string, object> Props { get; set; }
		[JsonIgnore] public Dictionary<string, object> DeltaProps { get; set; }
	}


	public delegate Task DeleteDocumentCallback(EID documents);

	public delegate Task<List<EID>> DeleteDocumentsCallback(List<EID> documents);

	public delegate Task<string> WriteDocumentFileCallback(IFormFile content, EID existingDocument, string existingName);

	public delegate Task<int> WriteDocumentVersionCallback(EID existingDocument, Stream content, Dictionary<string, object> properties);

	public (List<CmisObject> Results, int TotalCount) Query(IRepositoryDatabase repDb, IQueryParser queryParser, long? maxItems,
		long? skipCount, CmisObjectDetails objectDetails, DatabaseCtx dbCtx, bool allowPwc = false, bool searchAllVersions = false) {
		if (repDb == null) {
			throw new ArgumentNullException(nameof(repDb));
		}

		if (queryParser == null) {
			throw new ArgumentNullException(nameof(queryParser));
		}

		if (dbCtx == null) {
			throw new ArgumentNullException(nameof(dbCtx));
		}

		if (objectDetails == null) {
			throw new ArgumentNullException(nameof(objectDetails));
		}

		// This pattern rejects a parser with zero or several tables, and also one whose Tables is
		// null.
		if (queryParser is not { Tables.Count: 1 }) {
			throw new CmisException(CmisErrorType.notSupported, $"Joins and multiple tables are not supported!: {queryParser?.SqlQuery}");
		}

		// get possible matching children
		TableName indexName = queryParser.Tables[0];
		TypeDefinition rootType = GetType(indexName.Name, repDb, dbCtx);
		List<int> indexTypes = null;
		// Secondary types and types with database id -1 or -2 get no type filter, so indexTypes
		// stays null for them.
		if (rootType.BaseId != BaseObjectTypeId.CmisSecondary && rootType.IdDb is not -1 and not -2) {
			// The list is cached per type id for 15 minutes, so type changes made in that time do
			// not show up in queries.
			indexTypes = _cache.GetOrCreate("childTypesOf-" + rootType.Id, entry => {
				entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(15);
				var rootTypes = repDb.FindTypeChildren(rootType.IdDb, dbCtx);
				rootTypes.Add(rootType.IdDb);
				rootTypes.Add(-4); // also find folder objects
				var folderTypes = repDb.FindTypeChildren(-4, null);
				rootTypes.AddRange(folderTypes);
				return rootTypes;
			});
		}

		QueryResult result = repDb.QueryDb(repDb, queryParser, rootType, maxItems, skipCount, indexTypes, dbCtx, true, searchAllVersions);

		var results = new List<CmisObject>();
		// Rows that are neither document nor folder rows are skipped. A document without an Eid
		// gets one built from its Docid.
		foreach (NorneniaDBTableRow row in result.Rows) {
			if (row is CmisDocumentDetailRow doc) {
				EID id = doc.Eid ?? repDb.CreateEid(doc.Docid);
				CmisObject obj = allowPwc
					? RowToObjectCheckPwc(repDb, id, doc, objectDetails, dbCtx)
					: RowToObject(repDb, id, doc, objectDetails, dbCtx);
				results.Add(obj);
			}

			if (row is CmisFolderRow folder) {
				CmisObject obj = RowToObject(repDb, folder, objectDetails, dbCtx);
				results.Add(obj);
			}
		}

		// A null TotalCount is returned as 0.
		return (results, result.TotalCount.GetValueOrDefault());
	}
}
