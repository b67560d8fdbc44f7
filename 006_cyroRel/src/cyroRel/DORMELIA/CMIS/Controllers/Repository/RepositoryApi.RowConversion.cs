/*
 * Turns folder, item and document database rows into CMIS objects. Each conversion builds a flat
 * property dictionary from the row's serialized Data plus fixed cmis: values. It then shapes that
 * dictionary into succinct values or PropertyValue entries, keyed by the definitions of the object
 * type and its secondary types. Allowable actions, when requested, start from a copy of
 * defaultAllowableActions. For documents, RowToObjectCheckPwc first looks for a private working
 * copy on disk. When one is used, it converts it through the document RowToObject and merges the
 * stored row's data with the working copy's delta properties, resolving secondary types through
 * the FetchSecondaryTypes overloads and Combine.
 */
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using Microsoft.AspNetCore.Mvc;
using Nornenia.Archive;
using System.Text.Json;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public partial record RepositoryApi
{
	/// <summary>
	/// Converts a <see cref="CmisFolderRow"/> to a <see cref="CmisObject"/>.
	/// </summary>
	/// <param name="repDb">The repository database</param>
	/// <param name="folderRow">The database row to be converted</param>
	/// <param name="objectDetails">Information about what has to be included in the returned object.</param>
	/// <param name="dbCtx">The current database context.</param>
	/// <returns>An object that represents the row.</returns>
	private CmisObject RowToObject(IRepositoryDatabase repDb, CmisFolderRow folderRow, CmisObjectDetails objectDetails, DatabaseCtx? dbCtx = null)
	{
		// repDb is checked first because GetType and the secondary-type callback passed to
		// DataDeserialize both query it.
		if (repDb == null)
			throw new ArgumentNullException(nameof(repDb));

		// get base type id
		var type = GetType(folderRow.ObjectTypeId, repDb, dbCtx);
		// Without property definitions neither CreateObjectSuccinctProperties nor
		// CreateObjectProperties would emit any of the main type's properties, so the conversion
		// stops here with a runtime error.
		if (type.PropertyDefinitions == null)
			throw new CmisException(CmisErrorType.runtime, "The type '" + type.Id + "' has no property definitions.");

		(var props, var secondaryTypes) = DataDeserialize(folderRow.Data, type, s => FetchSecondaryTypes(s, repDb, dbCtx));

		var objectId = FromFolderId(folderRow.Id);

		// Add is used rather than the indexer, so if the deserialized Data already holds any of
		// these cmis: keys, Add throws ArgumentException instead of overwriting.
		props.Add("cmis:objectId", objectId);
		props.Add("cmis:objectTypeId", type.Id);
		props.Add("cmis:baseTypeId", type.BaseId);
		props.Add("cmis:name", folderRow.Name);
		props.Add("cmis:description", folderRow.Description);
		// Both createdBy and lastModifiedBy report the current UserName, not a value stored in the
		// row.
		props.Add("cmis:createdBy", UserName);
		props.Add("cmis:creationDate", folderRow.CreationDate);
		props.Add("cmis:lastModifiedBy", UserName);
		props.Add("cmis:lastModificationDate", folderRow.ModifiedDate);
		// The root folder is the row whose Id equals its type's default value; it gets a null
		// parent, and every other row converts ParentId with the same FromFolderId used for its
		// own id.
		if (folderRow.Id == default)
			props.Add("cmis:parentId", null); // CMIS 1.1 spec states null for root folder
		else
			props.Add("cmis:parentId", FromFolderId(folderRow.ParentId));
		// Only folder rows get allowedChildObjectTypeIds and cmis:path; if GetAllowedTypes returns
		// null, the property value is null rather than an empty list.
		if (folderRow.BaseTypeId == TypeDefinition.PredefinedType.Folder)
		{

			// allowed child types
			props.Add("cmis:allowedChildObjectTypeIds", GetAllowedTypes(repDb, objectId, dbCtx)?.Select(x => x.Id).ToList());
			props.Add("cmis:path", folderRow.FullPath);
		}

		var cmisObject = new CmisObject();
		if (objectDetails.Succinct)
			cmisObject.SuccinctProperties = CreateObjectSuccinctProperties(props, type, secondaryTypes);
		else
			cmisObject.Properties = CreateObjectProperties(props, type, secondaryTypes);
		if (objectDetails.IncludeAllowableActions)
		{
			// The defaults are copied so the changes below stay on this object and never alter the
			// shared defaultAllowableActions.
			cmisObject.AllowableActions = new Dictionary<AllowableAction, bool>(defaultAllowableActions);
			if (folderRow.BaseTypeId == TypeDefinition.PredefinedType.Folder)
			{
				// The root folder keeps the defaults, so it is never offered update, move, delete
				// or parent navigation here.
				if (folderRow.Id != default)
				{
					cmisObject.AllowableActions[AllowableAction.canUpdateProperties] = true;
					cmisObject.AllowableActions[AllowableAction.canMoveObject] = true;
					cmisObject.AllowableActions[AllowableAction.canDeleteObject] = true;
					cmisObject.AllowableActions[AllowableAction.canDeleteTree] = true;
					cmisObject.AllowableActions[AllowableAction.canGetFolderParent] = true;
				}
			}
			else if (folderRow.BaseTypeId == TypeDefinition.PredefinedType.Item)
			{
				// Items may be edited, moved and deleted but get no container or check-out
				// actions.
				cmisObject.AllowableActions[AllowableAction.canUpdateProperties] = true;
				cmisObject.AllowableActions[AllowableAction.canMoveObject] = true;
				cmisObject.AllowableActions[AllowableAction.canDeleteObject] = true;
				cmisObject.AllowableActions[AllowableAction.canCheckOut] = false;
				cmisObject.AllowableActions[AllowableAction.canGetDescendants] = false;
				cmisObject.AllowableActions[AllowableAction.canGetChildren] = false;
				cmisObject.AllowableActions[AllowableAction.canDeleteTree] = false;
				cmisObject.AllowableActions[AllowableAction.canCreateDocument] = false;
				cmisObject.AllowableActions[AllowableAction.canCreateFolder] = false;
			}
		}
		return cmisObject;
	}
	/// <summary>
	/// Create the succinct cmis property dictionary of a object
	/// </summary>
	/// <param name="props">Dictionary</param>
	/// <param name="type">Type definition of the object</param>
	/// /// <param name="extraTypes">Extra type definitions for the object</param>
	/// <returns>Simple cmis property dictionary</returns>
	private static Dictionary<string, object?> CreateObjectSuccinctProperties(Dictionary<string, object?> props, TypeDefinition type, List<TypeDefinition>? extraTypes)
	{
		// Keys come from the type definitions, not from props, so a props entry with no matching
		// definition is dropped and a defined property with no value is written as null.
		Dictionary<string, object?> cmisProperties = [];
		AddValueByType(props, cmisProperties, type);
		if (extraTypes != null)
		{
			foreach (var secType in extraTypes)
			{
				// A secondary type with the same IdDb as the main type is skipped so its
				// properties are not added twice.
				if (secType.IdDb != type.IdDb)
				{
					AddValueByType(props, cmisProperties, secType);
				}
			}
		}
		return cmisProperties;
	}

	/// <summary>
	/// Create the cmis property dictionary of a object
	/// </summary>
	/// <param name="props">Dictionary</param>
	/// <param name="type">Type definition of the object</param>
	/// /// <param name="extraTypes">Extra type definitions for the object</param>
	/// <returns>Cmis property dictionary</returns>
	private static Dictionary<string, PropertyValue> CreateObjectProperties(Dictionary<string, object?> props, TypeDefinition type, List<TypeDefinition>? extraTypes)
	{
		Dictionary<string, PropertyValue> cmisProperties = [];
		AddPropertiesByType(type, props, cmisProperties);
		if (extraTypes != null)
		{
			foreach (var secType in extraTypes)
			{
				if (secType.IdDb != type.IdDb)
				{
					AddPropertiesByType(secType, props, cmisProperties);
				}
			}
		}
		return cmisProperties;
	}

	private static void AddValueByType(Dictionary<string, object?> props, Dictionary<string, object?> cmisProperties, TypeDefinition type)
	{
		if (type.PropertyDefinitions == null)
			return;
		foreach (var p in type.PropertyDefinitions)
		{
			// For example, a multi-valued definition with no entry in props yields an empty string
			// array, while a single-valued one yields null.
			var value = props.GetValueOrDefault(p.Key);
			if (p.Value.Cardinality == Cardinality.multi && value == null)
				value = new string[0];
			cmisProperties[p.Key] = value;
		}
	}

	private static void AddPropertiesByType(TypeDefinition type, Dictionary<string, object?> props, Dictionary<string, PropertyValue> cmisProperties)
	{
		if (type.PropertyDefinitions == null)
			return;
		foreach (var p in type.PropertyDefinitions)
		{
			// The raw value, which may be null, is paired with its definition; a later type with
			// the same key overwrites the earlier entry.
			cmisProperties[p.Key] = new PropertyValue(p.Value, props.GetValueOrDefault(p.Key));
		}
	}

	/// <summary>
	/// Checks if the document is checked out and the user is not the checker.
	/// </summary>
	/// <param name="documentRow">The document to check.</param>
	/// <returns>True, if the document is checked out and the user is not the checker, false otherwise.</returns>
	private bool IsCheckOutOther(CmisDocumentDetailRow documentRow)
	{
		if (documentRow == null)
			return false;
		// Check-out status 2 counts as not checked out, matching how the document RowToObject
		// derives cmis:isVersionSeriesCheckedOut; a null row also counts as not checked out.
		if (documentRow.Doccheckoutstatus == 2)
			return false;
		// The comparison ignores case, so a checkout held by "USER1" counts as the caller's own
		// when UserName is "user1".
		if (string.Equals(documentRow.Doccheckoutname, UserName, StringComparison.OrdinalIgnoreCase))
			return false;
		return true;
	}

	/// <summary>
	/// Checks if the document is checked out and the user is the checker.
	/// </summary>
	/// <param name="documentRow">The document to check.</param>
	/// <returns>True, if the document is checked out and the user is the checker, false otherwise.</returns>
	private bool IsSelfCheckOut(CmisDocumentDetailRow documentRow)
	{
		if (documentRow == null)
			return false;
		if (documentRow.Doccheckoutstatus == 2)
			return false;
		// Mirrors IsCheckOutOther: for a non-null row with a status other than 2, exactly one of
		// the two methods returns true.
		if (!String.Equals(documentRow.Doccheckoutname, UserName, StringComparison.OrdinalIgnoreCase))
			return false;
		return true;
	}
	private CmisObject RowToObjectCheckPwc(IRepositoryDatabase repDb, EID eid, CmisDocumentDetailRow? docRow, CmisObjectDetails objectDetails, DatabaseCtx? dbCtx = null, TypeDefinition? optionalTypeDefinition = null) 
	{ 
		// Only the user holding the checkout, or a call without a stored row, sees the working
		// copy from disk. Everyone else, or a missing data file, falls through to the stored row.
		if (docRow == null || IsSelfCheckOut(docRow)) 
		{ 
			// PwcPathData names the JSON file holding the serialized PwcDocument; PwcPathCont
			// names the working copy's content file, whose length is read further down.
			var pwcDataFn = this.PwcPathData(eid); 
			if (File.Exists(pwcDataFn)) 
			{ 
				try 
				{
					var conFn = this.PwcPathCont(eid);
					using (var fs = File.OpenRead(pwcDataFn))
					{
						if (fs is not null)
						{
							// A null deserialization result is reported as objectNotFound, the
							// same error used when the file vanishes.
							var pwcDocument = 
								System.Text.Json.JsonSerializer.Deserialize<PwcDocument>(
									fs, jsonOptions.JsonSerializerOptions) ?? 
								throw new CmisException(
									CmisErrorType.objectNotFound, 
									$"Unable to find the document with id '{eid} (reading error from disk: '{pwcDataFn}')'.");
							// For a PwcDocument, the document RowToObject moves the file's data
							// into DeltaProps and stores its final dictionary in Props, which the
							// next steps read.
							var res = RowToObject(repDb, eid, pwcDocument, objectDetails, dbCtx, optionalTypeDefinition);
							if (res.TypeDefinition == null)
							{
								throw new CmisException(CmisErrorType.runtime, $"TypeDefinition is null for document '{res}'.");
							}
							else
							{ 
								// The secondary types named by the working copy's properties are
								// used for the stored row's data too, because the lambda ignores
								// the ids found in that data.
								var secondaryTypesPwc = FetchSecondaryTypes(pwcDocument.Props, repDb, dbCtx);
								(var propsPwc, var secondaryTypes) = DataDeserialize(
									docRow?.Data,
									res.TypeDefinition,
									(_) => secondaryTypesPwc);
								// Combine puts the row's types first, so on a duplicate IdDb the
								// row's definition wins.
								secondaryTypes = Combine(secondaryTypes, secondaryTypesPwc);
								Func<List<TypeDefinition>?>? secondaryTypesCreator = 
									secondaryTypes == null ?
									null :
									() => secondaryTypes;
								List<TypeDefinition>? newSecondaryTypes = null;
								// The working copy's delta properties are merged over the stored
								// properties so the result shows the pending edits; DataMerge
								// returns the secondary types DataDeserialize then records.
								if (pwcDocument.DeltaProps != null)
								{
									newSecondaryTypes = DataMerge(
										propsPwc, 
										pwcDocument.DeltaProps, 
										res.TypeDefinition,
										false, fetchTypes: secondaryTypesCreator);
								}
								var updatedData = DataSerialize(propsPwc, res.TypeDefinition, null, newSecondaryTypes);
								// With a stored row, that row object's Data is replaced by the
								// merged data before being attached; without one, the PwcDocument
								// itself is attached.
								if (docRow != null)
								{
									docRow.Data = updatedData;
									res.SetDocData(docRow, propsPwc);
								}
								else
								{
									res.SetDocData(pwcDocument, propsPwc);
								}
								// The content length comes from the content file's size on disk,
								// but only when the file exists and the working copy does not
								// report having no content.
								var conFile = new FileInfo(conFn);
								if (conFile.Exists)
								{ 
									if (pwcDocument?.HasContent ?? true)
										res.SetExistingProperty("cmis:contentStreamLength", conFile.Length);
								}
								return res;
							}
						}
					}
				}
				catch (IOException ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
				{ 
					// A file or directory that disappears between the Exists check and the read is
					// reported as objectNotFound; other IO errors propagate unchanged.
					throw new CmisException(CmisErrorType.objectNotFound, $"Unable to find the document with id '{eid}'."); 
				} 
			} 
		} 
		// Reached when another user holds the checkout or no working-copy file exists, so the
		// stored row is converted as is.
		return RowToObject(repDb, eid, docRow, objectDetails, dbCtx, optionalTypeDefinition); 
	}

	private static List<TypeDefinition>? Combine(List<TypeDefinition>? a, List<TypeDefinition>? b)
	{
		// The result is never null: two null inputs give an empty list, and a single non-null
		// input is copied without removing duplicates.
		var ret = new List<TypeDefinition>();
		if(a != null)
			ret.AddRange(a);
		if(b != null)
			ret.AddRange(b);
		if(a != null && b != null)
			ret = [..ret.DistinctBy(t => t.IdDb)];
		return ret;
	}

	private List<TypeDefinition>? FetchSecondaryTypes(IEnumerable<string>? secondaryTypes, IRepositoryDatabase repDb, DatabaseCtx? dbCtx = null)
	{
		// A null id sequence means no secondary types, not an empty list.
		if (secondaryTypes == null)
			return null;
		return GetTypes(secondaryTypes, repDb, dbCtx);
	}

	private (List<TypeDefinition>? newTypeList, List<TypeDefinition>? existingSecondaryTypes) FetchNewSecondaryTypes(IDictionary<string, IReadOnlyList<string>?> props, IRepositoryDatabase repDb, DatabaseCtx? dbCtx, List<TypeDefinition>? existingSecondaryTypes)
	{
		if (props == null)
			return (null, null);
		// Without the cmis:secondaryObjectTypeIds key, no change is requested and both results are
		// null.
		if (props.TryGetValue("cmis:secondaryObjectTypeIds", out var secTypes))
		{
			if(secTypes == null || secTypes.Count == 0)
				return (new List<TypeDefinition>(), existingSecondaryTypes);
			var newTypeList = GetTypes(secTypes, repDb, dbCtx);
			// For example, existing {A, B} and requested {B, C} return new {B, C} and remove {A};
			// the match is by IdDb.
			List<TypeDefinition>? toRemove = existingSecondaryTypes?.Where(t => !newTypeList.Any(nt => nt.IdDb == t.IdDb)).ToList();
			return (newTypeList, toRemove);
		}
		return (null, null);
	}

	private List<TypeDefinition>? FetchSecondaryTypes(IDictionary<string, IReadOnlyList<string>?>? props, IRepositoryDatabase repDb, DatabaseCtx? dbCtx = null)
	{
		if (props != null)
		{
			if (props.TryGetValue("cmis:secondaryObjectTypeIds", out var secTypes))
			{
				// A key present with a null list is treated like a missing key and yields null.
				if (secTypes != null)
				{
					return GetTypes(secTypes, repDb, dbCtx);
				}
			}
		}
		return null;
	}

	private List<TypeDefinition>? FetchSecondaryTypes(IDictionary<string, object>? props, IRepositoryDatabase repDb, DatabaseCtx? dbCtx = null)
	{
		if (props != null)
		{
			if (props.TryGetValue("cmis:secondaryObjectTypeIds", out var secTypesObj) && secTypesObj != null)
			{
				// Accepts either a sequence of ids or a single id string, because a string is not
				// an IEnumerable of strings; any other value type yields null.
				if(secTypesObj is IEnumerable<string> secTypesList)
					return GetTypes(secTypesList, repDb, dbCtx);
				if (secTypesObj is string st)
					return [GetType(st, repDb, dbCtx)];
			}
		}
		return null;
	}
	/// <summary>
	/// Converts a <see cref="CmisDocumentDetailRow"/> to a <see cref="CmisObject"/>.
	/// </summary>
	/// <param name="repDb">The repository database</param>
	/// <param name="documentRow">The database row to be converted</param>
	/// <param name="objectDetails">Information about what has to be included in the returned object.</param>
	/// <param name="dbCtx">The current database context.</param>
	/// <param name="optionalTypeDefinition">Optional type definition to avoid a lookup.</param>
	/// <param name="versionSeriesCheckedOutId">Optional cmisVersionSeriesCheckedOutId to force a given value</param>
	/// <returns>An object that represents the row.</returns>
	private CmisObject RowToObject(IRepositoryDatabase repDb, EID eid, CmisDocumentDetailRow? documentRow, CmisObjectDetails objectDetails, DatabaseCtx? dbCtx = null, TypeDefinition? optionalTypeDefinition = null, CmisEID? versionSeriesCheckedOutId = null)
	{
		if (repDb == null)
			throw new ArgumentNullException(nameof(repDb));

		// get base type id
		var type = optionalTypeDefinition ?? GetType(documentRow.ObjectTypeId, repDb, dbCtx);
		if (type.PropertyDefinitions == null)
			throw new CmisException(CmisErrorType.runtime, "The type '" + type.Id + "' has no property definitions.");

		Dictionary<string, object?>? props = null;
		var cmisObject = new CmisObject();
		List<TypeDefinition>? secondaryTypes = null;
		CmisEID objectId;
		// A PwcDocument gets a working-copy object id. Its deserialized properties are kept as
		// DeltaProps and copied into a new dictionary, so the fixed values added below do not
		// change DeltaProps.
		if (documentRow is PwcDocument pwcDocument)
		{ 
			objectId = new CmisEID(eid, true, documentRow.Version, false);
			(props, secondaryTypes) = DataDeserialize(documentRow.Data, type, s => FetchSecondaryTypes(s, repDb, dbCtx));
			pwcDocument.DeltaProps = props;
			props = [];
			if (pwcDocument.DeltaProps != null)
			{
				foreach (var prop in pwcDocument.DeltaProps)
				{
					props[prop.Key] = prop.Value;
				}
			}
			var objId = objectId.ToString();
			props["cmis:objectId"] = objId;
			cmisObject.IsPwcDocument = true;
			// A working copy is never a latest or major version and reports its own id as the
			// checked-out id.
			props["cmis:isLatestMajorVersion"] = false;
			props["cmis:isMajorVersion"] = false;
			props["cmis:isVersionSeriesCheckedOut"] = true;
			props["cmis:versionSeriesCheckedOutId"] = objId;
			props["cmis:isLatestVersion"] = false;
			// Props receives the final dictionary, including the fixed values added below, which
			// RowToObjectCheckPwc reads for secondary types.
			pwcDocument.Props = props;
		}
		else
		{
			// A stored version gets a non-working-copy id and always counts as a major version;
			// Add throws if Data already holds cmis:objectId or cmis:isLatestVersion.
			objectId = new CmisEID(eid, false, documentRow.Version, false);
			(props, secondaryTypes) = DataDeserialize(documentRow.Data, type, s => FetchSecondaryTypes(s, repDb, dbCtx));
			props.Add("cmis:objectId", objectId.AsString);
			props.Add("cmis:isLatestVersion", documentRow.IsLastMajor);
			props["cmis:isLatestMajorVersion"] = documentRow.IsLastMajor;
			props["cmis:isMajorVersion"] = true;
		}

		cmisObject.TypeDefinition = type;
		props.Add("cmis:objectTypeId", type.Id);
		props.Add("cmis:baseTypeId", type.BaseId);
		props.Add("cmis:name", documentRow.Webdavname);
		props.Add("cmis:description", documentRow.Docname);
		props.Add("cmis:createdBy", UserName);
		props.Add("cmis:creationDate", documentRow.Doccreationdate);
		props.Add("cmis:lastModifiedBy", UserName);
		props.Add("cmis:lastModificationDate", documentRow.Doclastmodifieddate);
		// Computed before the version branch because an older version forces it to true below.
		var isCheckOutOther = IsCheckOutOther(documentRow);
		var isPwc = false;
		// check if document has content
		var hasContent = documentRow.HasContent;
		// A stored MIME type or file name wins over the defaults, but the length always comes from
		// FileSize; without content, all three are removed even if Data holds them.
		if (hasContent)
		{
			// set the content type
			// webdav file does not have a content type
			// (only a cache control and a etag)
			if (!props.ContainsKey("cmis:contentStreamMimeType"))
				props["cmis:contentStreamMimeType"] = "application/octet-stream";
			if (!props.ContainsKey("cmis:contentStreamFileName"))
				props["cmis:contentStreamFileName"] =  documentRow.Webdavname ?? "File.bin";
			props["cmis:contentStreamLength"] = documentRow.FileSize;
		}
		else
		{
			props.Remove("cmis:contentStreamMimeType");
			props.Remove("cmis:contentStreamFileName");
			props.Remove("cmis:contentStreamLength");
		}

		if (documentRow.IsCurrentVersion || cmisObject.IsPwcDocument)
		{
			// checkout status
			props["cmis:isVersionSeriesCheckedOut"] = !(documentRow.Doccheckoutstatus == 2);
			props["cmis:versionSeriesCheckedOutBy"] = documentRow.Doccheckoutname;
			props["cmis:isImmutable"] = isCheckOutOther;
			// Status 1 publishes a checked-out id: the caller's versionSeriesCheckedOutId if
			// given, otherwise a working-copy id built from this object's eid and version,
			// replacing any value set above.
			if (documentRow.Doccheckoutstatus == 1)
			{
				if (versionSeriesCheckedOutId == null)
				{
					versionSeriesCheckedOutId = new CmisEID(objectId.Eid, true, objectId.Version);
				}
				props["cmis:versionSeriesCheckedOutId"] = versionSeriesCheckedOutId.AsString;
			}
		}
		else
		{
			// previous version
			props["cmis:isVersionSeriesCheckedOut"] = false;
			// Older versions are immutable; setting isCheckOutOther and isPwc here makes the
			// action block below deny update, move, delete and check-out for them.
			props["cmis:versionSeriesCheckedOutBy"] = null;
			props["cmis:isImmutable"] = true;
			isCheckOutOther = true;
			isPwc = true;
		}
		// The version series id comes from objectId, so the working copy and the stored versions
		// share it.
		props["cmis:versionSeriesId"] = objectId.VersionSeriesId;
		props["cmis:isPrivateWorkingCopy"] = cmisObject.IsPwcDocument;

		if (objectDetails.Succinct)
			cmisObject.SuccinctProperties = CreateObjectSuccinctProperties(props, type, secondaryTypes);
		else
			cmisObject.Properties = CreateObjectProperties(props, type, secondaryTypes);
		if (objectDetails.IncludeAllowableActions)
		{
			// Properties may be updated only when the caller holds the checkout and the row is not
			// an older version.
			var canUpdateProperties = !isPwc && IsSelfCheckOut(documentRow);
			cmisObject.AllowableActions = new Dictionary<AllowableAction, bool>(defaultAllowableActions);
			// section 2.2.3
			cmisObject.AllowableActions[AllowableAction.canUpdateProperties] = canUpdateProperties;
			cmisObject.AllowableActions[AllowableAction.canMoveObject] = !isCheckOutOther;
			cmisObject.AllowableActions[AllowableAction.canDeleteObject] = !isCheckOutOther && documentRow.IsCurrentVersion;
			cmisObject.AllowableActions[AllowableAction.canMoveObject] = !isCheckOutOther;
			cmisObject.AllowableActions[AllowableAction.canDeleteContentStream] = !isCheckOutOther && documentRow.IsCurrentVersion;
			cmisObject.AllowableActions[AllowableAction.canCheckIn] = canUpdateProperties && cmisObject.IsPwcDocument;
			cmisObject.AllowableActions[AllowableAction.canCancelCheckOut] = canUpdateProperties && cmisObject.IsPwcDocument;
			// Check-out is offered only when nobody holds the document (status 2) and the row is
			// not an older version.
			cmisObject.AllowableActions[AllowableAction.canCheckOut] = documentRow.Doccheckoutstatus == 2 && !isPwc;

			//section 2.2.4
			cmisObject.AllowableActions[AllowableAction.canDeleteContentStream] = !isCheckOutOther;

			// additional properties that are actually supported by webdav
			cmisObject.AllowableActions[AllowableAction.canGetContentStream] = true;
			// Setting content follows the same rule as updating properties.
			cmisObject.AllowableActions[AllowableAction.canSetContentStream] = canUpdateProperties;
			cmisObject.AllowableActions[AllowableAction.canGetAllVersions] = true;
			cmisObject.AllowableActions[AllowableAction.canGetObjectParents] = true;

			// additional properties that are NOT supported by webdav
			cmisObject.AllowableActions[AllowableAction.canGetDescendants] = false;
			cmisObject.AllowableActions[AllowableAction.canGetChildren] = false;
			cmisObject.AllowableActions[AllowableAction.canDeleteTree] = false;
			cmisObject.AllowableActions[AllowableAction.canCreateDocument] = false;
			cmisObject.AllowableActions[AllowableAction.canCreateFolder] = false;
		}
		return cmisObject;
	}
}
