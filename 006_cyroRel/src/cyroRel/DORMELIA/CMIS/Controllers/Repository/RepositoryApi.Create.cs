/*
 * Creates a folder row under an existing parent and returns the new folder's id, all inside one
 * database context that it commits itself. The parent is resolved first, then the object type,
 * which defaults to cmis:folder when blank, is checked against the parent's allowed types and must
 * have the folder base type. The path is built from the parent's path. The remaining properties
 * are converted and serialized together with any secondary types before the row is inserted.
 */
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public partial record RepositoryApi
{
	public string CreateFolder(DB.IRepositoryDatabase repDb, string parentId, IDictionary<string, IReadOnlyList<string>?> folderProps, DatabaseCtx? dbCtxShared)
	{
		if (repDb == null) throw new ArgumentNullException(nameof(repDb));
		var parentFolderId = ToFolderId(parentId);

		using (var dbCtx = repDb.CreateDbContext(dbCtxShared, true))
		{
			var parent = repDb.FindFolder(parentFolderId, dbCtx);
			if (parent == null)
				throw new CmisException(CmisErrorType.objectNotFound, $"Unable to create a folder because the parent with the id '{parentId}' was not found. (Repository: {Name})");
			var parentFolder = parent;

			// GetSingleValueOrError throws invalidArgument when the key is absent; a present but
			// blank value falls back to cmis:folder.
			var objTypeId = folderProps.GetSingleValueOrError<CmisException>("cmis:objectTypeId", () => new CmisException(CmisErrorType.invalidArgument, "The list of properties MUST contain the 'cmis:objectTypeId' property."));
			if (string.IsNullOrWhiteSpace(objTypeId))
				objTypeId = "cmis:folder";
			VerifyAllowedTypes(repDb, dbCtx, parentFolderId, objTypeId);

			var typeDef = GetType(objTypeId, repDb, dbCtx);
			VerifyBaseType(typeDef, BaseObjectTypeId.CmisFolder);

			var now = DateTime.UtcNow;
			var folderName = folderProps.GetSingleValueOrError<CmisException>("cmis:name", () => new CmisException(CmisErrorType.invalidArgument, "The list of properties MUST contain the 'cmis:name' property."));
			// A parent with Id 0 is treated as the root. For example, "Docs" under the root
			// becomes "/Docs", and under a parent with path "/A" it becomes "/A/Docs".
			var fullPath = (parentFolder.Id == 0) ? ("/" + folderName) : (parentFolder.FullPath + "/" + folderName);
			var secTypes = this.FetchSecondaryTypes(folderProps, repDb, dbCtx);
			var data = ConvertStringToObject(folderProps, true, typeDef, secTypes);
			var folderRow = new CmisFolderRow()
			{
				Name = folderName,
				ParentId = parentFolderId,
				Description = folderProps.GetSingleValue("cmis:description", null),
				ObjectTypeId = typeDef.IdDb,
				CreatedBy = 1,
				CreationDate = now,
				ModifiedBy = 1,
				ModifiedDate = now,
				FullPath = fullPath,
				Data = (data != null) ? DataSerialize(data, typeDef, true, secTypes) : null,
				BaseTypeId = TypeDefinition.PredefinedType.Folder
			};
			folderRow.Id = repDb.CreateFolder(folderRow, dbCtx);
			// Commit is reached only after the insert returned an id; any earlier exception leaves
			// the method before committing.
			dbCtx.Commit();
			return FromFolderId(folderRow.Id);
		}
	}
}
