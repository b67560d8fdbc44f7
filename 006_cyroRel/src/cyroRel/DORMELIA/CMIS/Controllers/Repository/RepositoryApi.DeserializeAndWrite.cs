/*
 * The RepositoryApi partial record turns the property XML kept in a row's Data column into typed
 * dictionaries, and creates or changes folders, items and documents through IRepositoryDatabase.
 * DataDeserialize walks the elements under "root" and matches them to the type's property
 * definitions. Elements that don't match are parked and then resolved against secondary types,
 * which a callback fetches from the ids in cmis:secondaryObjectTypeIds. UpdateFolder, CreateItem
 * and CreateDocument each open a context with CreateDbContext, validate, convert string input with
 * ConvertStringToObject, serialize with DataSerialize, write the row and only then call Commit.
 * DeleteFolder maps database integrity failures to CMIS errors.
 */
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using cyroRel.DORMELIA.CMIS.Security;
using System.Xml;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using static Nornenia.DB.DBAccess;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public partial record RepositoryApi
{
    /// <summary>
    /// Declares xmlns attributes on the current element: first the main type's entries (key as
    /// prefix, value as URI), then one for each key from the additional types not yet present,
    /// under a generated prefix. The result holds the main entries plus, for each added key, a
    /// mapping to its generated prefix.
    /// </summary>
    private static IDictionary<string, string> XmlGenerateNamespaces(XmlWriter xml, TypeDefinition typeDefinition, List<TypeDefinition>? additionalTypes)
    {
        var namespaces = typeDefinition.GetNamespaces();
        foreach (var ns in namespaces)
        {
            xml.WriteAttributeString("xmlns", ns.Key, null, ns.Value);
        }

        // Generated prefixes continue from the main type's count. With 2 main namespaces
        // writeIndex starts at 1, so the first new key becomes "ns2", the next "ns3".
        var writeIndex = namespaces.Count - 1;

        if (additionalTypes is not null)
        {
            // Additions go into a new dictionary, so the instance returned by GetNamespaces is
            // never modified here.
            namespaces = new Dictionary<string, string>(namespaces);

            foreach (var additionalType in additionalTypes)
            {
                var addNamespaces = additionalType.GetNamespaces();
                foreach (var addNamespace in addNamespaces)
                {
                    // Keys already declared, by the main type or an earlier additional type, are
                    // skipped, so each key gets one declaration.
                    if (!namespaces.ContainsKey(addNamespace.Key))
                    {
                        var key = $"ns{++writeIndex}";
                        // A null namespace value is written as an empty attribute value.
                        var value = addNamespace.Value ?? "";
                        xml.WriteAttributeString("xmlns", key, null, value);
                        namespaces.Add(addNamespace.Key, key);
                    }
                }
            }
        }

        return namespaces;
    }

    /// <summary>
    /// Deserializes the meta-data.
    /// </summary>
    /// <param name="xmlData"></param>
    /// <param name="typeDefinition"></param>
    /// <param name="fetchSecondaryTypes">
    /// Resolves the secondary type definitions for the given secondary type ids.
    /// </param>
    /// <returns></returns>
    public static (Dictionary<string, object> Props, List<TypeDefinition>? SecondaryTypes) DataDeserialize(string xmlData, TypeDefinition typeDefinition, Func<IEnumerable<string>, List<TypeDefinition>> fetchSecondaryTypes)
    {
        // typeDefinition is checked before xmlData, so a null type throws even for empty XML.
        if (typeDefinition is null)
            throw new ArgumentNullException(nameof(typeDefinition));

        var props = new Dictionary<string, object>();

        // Empty or null XML yields an empty dictionary and null secondary types, not an error.
        if (string.IsNullOrEmpty(xmlData))
            return (props, null);

        List<TypeDefinition>? secondaryTypes = null;
        // Holds (namespace-URI:localname, outer XML) pairs for elements the main type doesn't
        // define. Empty elements store an empty string here.
        List<(string, string)>? unknownSecondaryTypes = new List<(string, string)>();

        var readerSettings = new XmlReaderSettings
        {
            IgnoreWhitespace = true,
            IgnoreComments = true,
            IgnoreProcessingInstructions = true,
            DtdProcessing = DtdProcessing.Ignore
        };

        using (var reader = XmlReader.Create(new StringReader(xmlData), readerSettings))
        {
            // skip to first element
            reader.ReadToFollowing("root");
            // ReadToFollowing leaves the reader on the root start tag. This Read moves to its
            // first child so the loop doesn't treat root as a property.
            reader.Read();

            // Every branch advances the reader. ReadElementContentAs, ReadValues and ReadOuterXml
            // consume the whole element, so no extra Read follows them.
            while (reader.EOF == false)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var propId = reader.Name;

                    // Lookup uses the qualified name as written, prefix included (e.g.
                    // "cmis:name"), so the XML prefixes must match the definition keys.
                    if (typeDefinition.PropertyDefinitions?.TryGetValue(propId, out var pdef) == true)
                    {
                        if(reader.IsEmptyElement)
                        {
                            // An empty element stores the definition's null value. The explicit
                            // Read is needed because nothing else consumes a self-closing element
                            // here.
                            props[propId] = pdef.GetNullValue(true);
                            reader.Read();
                        }
                        else
                        {
                            if (pdef.IsMulti == true)
                            {
                                props[propId] = ReadValues(reader, pdef.GetDataDbType());
                            }
                            else
                            {
                                // Converts the element text to the definition's CLR type and moves
                                // past the end tag.
                                props[propId] = reader.ReadElementContentAs(pdef.GetDataType(), null);
                            }
                        }
                    }
                    else
                    {
                        // Unmatched elements are keyed by namespace URI rather than prefix. An
                        // element with URI "urn:x" and local name "size" becomes "urn:x:size", the
                        // form FindPropertyDefinitionByFullName searches for.
                        propId = reader.NamespaceURI + ":" + reader.LocalName;
                        if (reader.IsEmptyElement)
                        {
                            unknownSecondaryTypes.Add((propId, string.Empty));
                            reader.Read();
                        }
                        else
                        {
                            // ReadOuterXml keeps the element's markup for a later parse and
                            // advances past it.
                            var outerXml = reader.ReadOuterXml();
                            unknownSecondaryTypes.Add((propId, outerXml));
                        }

                    }
                }
                else
                {
                    // Non-element nodes such as end tags and text outside matched elements are
                    // stepped over.
                    reader.Read();
                }
            }

            // attempt to decode unknown values
            if (unknownSecondaryTypes.Count > 0)
            {
                // The secondary type list exists only when unmatched elements were seen; otherwise
                // the method returns null for it.
                secondaryTypes = new List<TypeDefinition>();
                // Resolution runs after the whole document is read, so it works wherever
                // cmis:secondaryObjectTypeIds appears. That property must already have been parsed
                // into a string sequence from the main type, or no secondary types are fetched.
                if (props.TryGetValue("cmis:secondaryObjectTypeIds", out var secondaryTypeIdsValue))
                {
                    if (secondaryTypeIdsValue is IEnumerable<string> secondaryTypeIds)
                    {
                        // A null callback or a null result leaves the list empty, and every parked
                        // element is then dropped.
                        var fetchedSecondaryTypes = fetchSecondaryTypes?.Invoke(secondaryTypeIds);
                        if (fetchedSecondaryTypes is not null)
                        {
                            secondaryTypes.AddRange(fetchedSecondaryTypes);
                        }
                    }
                }

                foreach (var unknownSecondaryType in unknownSecondaryTypes)
                {
                    // Unknown elements that no secondary type defines are discarded without error.
                    var unknownType = FindPropertyDefinitionByFullName(secondaryTypes, unknownSecondaryType.Item1);
                    if(unknownType is not null)
                    {
                        if ( string.IsNullOrEmpty(unknownSecondaryType.Item2))
                        {
                            // Empty element ?
                            props[unknownSecondaryType.Item1] = unknownType.GetNullValue(true);
                        }
                        else
                        {
                            // The fragment parser shares the outer reader's name table, xml:lang
                            // and xml:space.
                            var ctx = new XmlParserContext(reader.NameTable, null, reader.XmlLang, reader.XmlSpace);
                            using (var subReader = XmlReader.Create(new StringReader(unknownSecondaryType.Item2), readerSettings, ctx))
                            {
                                // Moves the sub-reader onto the fragment's element so ReadValues
                                // or ReadElementContentAs start at its start tag.
                                subReader.Read();
                                if(unknownType.IsMulti == true)
                                {
                                    // The parsed value is stored under the definition's Id.
                                    props[unknownType.Id] = ReadValues(subReader, unknownType.GetDataDbType());
                                }
                                else
                                {
                                    props[unknownType.Id] = subReader.ReadElementContentAs(unknownType.GetDataType(), null);
                                }
                            }
                        }
                    }
                }
            }
        }

        return (props, secondaryTypes);
    }

    private static PropertyDefinition? FindPropertyDefinitionByFullName(List<TypeDefinition>? typeDefinitions, string fullname)
    {
        // Types are searched in list order and the first matching definition wins.
        foreach (var typeDefinition in typeDefinitions)
        {
            var propertyDefintion = typeDefinition.FindPropertyDefinitionByFullName(fullname);
            if (propertyDefintion is not null)
                return propertyDefintion;
        }
        return null;
    }

    /// <summary>
    /// Converts the xml-document with property-identifiers and string-values into property-identifiers with string-values.<br />
    /// </summary>
    /// <param name="xmlData"></param>
    public static Dictionary<string, IReadOnlyList<string>>? DataDeserializeAsStrings(string xmlData)
    {
        // Unlike DataDeserialize, empty input yields null rather than an empty dictionary.
        if (string.IsNullOrEmpty(xmlData))
            return null;

        var props = new Dictionary<string, IReadOnlyList<string>>();

        var readerSettings = new XmlReaderSettings
        {
            IgnoreWhitespace = true,
            IgnoreComments = true,
            IgnoreProcessingInstructions = true,
            DtdProcessing = DtdProcessing.Ignore
        };

        using (var reader = XmlReader.Create(new StringReader(xmlData), readerSettings))
        {
            // skip to first element
            reader.ReadToFollowing("root");
            // Steps from the root start tag onto its first child so root itself is not read as a
            // property.
            reader.Read();

            while (reader.EOF == false)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string? propId = null;

                    var ns = reader.NamespaceURI;
                    if (!string.IsNullOrEmpty(ns))
                    {
                        // The namespace URI goes through XmlConvert.DecodeName, which turns
                        // _xHHHH_ escapes back into characters, before being joined with ":" and
                        // the local name.
                        ns = XmlConvert.DecodeName(reader.NamespaceURI);
                        propId = ns + ":" + reader.LocalName;
                    }
                    else
                    {
                        // Elements without a namespace are keyed by local name alone.
                        propId = reader.LocalName;
                    }

                    // Each element becomes a one-item list, and a repeated key keeps only the last
                    // value. ReadElementContentAsString throws if the element has child elements,
                    // and it advances past the element.
                    props[propId] = new List<string> { reader.ReadElementContentAsString() };
                }
                else
                {
                    reader.Read();
                }
            }
        }

        return props;
    }

    public void DeleteFolder(IRepositoryDatabase repDb, string? objectId)
    {
        if (repDb is null)
            throw new ArgumentNullException(nameof(repDb));

        try
        {
            // Ids 0 and -1 are the root and the 'Unfiled' folder, per the messages below, and
            // neither may be deleted.
            var folderId = ToFolderId(objectId);
            if (folderId == 0)
                throw new CmisException(CmisErrorType.notSupported, "The root folder cannot be deleted!");
            if (folderId == -1)
                throw new CmisException(CmisErrorType.notSupported, "The 'Unfiled' folder cannot be deleted!");
            repDb.DeleteFolder(folderId, null);
        }
        catch (NorneniaDBException pdbe) when (pdbe.IsIntegrityViolationException())
        {
            logger.LogError(pdbe, "{Repository}: Unable to delete the folder with id '{objectId}' because it is not empty.", Name, objectId);
            throw new CmisException(CmisErrorType.constraint, pdbe.Message, pdbe);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "{Repository}: Unable to delete the folder with id '{objectId}'.", Name, objectId);
            throw;
        }
    }

    public string UpdateFolder(IRepositoryDatabase repDb, string? objectId, IDictionary<string, IReadOnlyList<string>>? folderProps, DatabaseCtx? dbCtxShared = null)
    {
        if (repDb is null)
            throw new ArgumentNullException(nameof(repDb));

        var folderId = ToFolderId(objectId);
        // The context is disposed when the method exits. Commit is reached only if every step
        // succeeds.
        using var dbCtx = repDb.CreateDbContext(dbCtxShared, true);

        if (folderProps is null)
            throw new CmisException(CmisErrorType.invalidArgument, $"Unable to update the folder '{folderId}' because no properties were provided. (Repository: {this.Name})");

        var folder = repDb.FindFolder(folderId, dbCtx) ?? throw new CmisException(CmisErrorType.objectNotFound, $"Unable to update the folder '{folderId}' because it was not found. (Repository: {this.Name})");
        // Negative ids such as -1 are refused. The root (0) passes this check.
        if (folder.Id < 0)
            throw new CmisException(CmisErrorType.invalidArgument, $"Unable to update the folder '{folderId}' because it is predefined folder. (Repository: {this.Name})");

        // check type
        var existingType = GetType(folder.ObjectTypeId, repDb, dbCtx);
        var objType = folderProps.GetSingleValue("cmis:objectTypeId", "");
        // An absent or empty type id, or one equal to the current type, is accepted. Any other
        // value is an attempt to change the type and is refused.
        if (!string.IsNullOrEmpty(objType) && objType != existingType.Id)
        {
            throw new CmisException(CmisErrorType.invalidArgument, $"Unable to update the folder '{folderId}' because the type cannot be changed from '{existingType.Id}' to '{objType}''. (Repository: {this.Name})");
        }

        // update date/time and user
        var now = DateTime.UtcNow;
        folder.ModifiedBy = 1; // empty not supported, put "System"
        folder.ModifiedDate = now;

        var name = folderProps.GetSingleValue("cmis:name", null);
        if (!string.IsNullOrEmpty(name) && folder.Name != name)
        {
            if (folder.FullPath != null && folder.Name != null)
            {
                // The path is rebuilt by replacing its trailing old name. FullPath "/a/old" with
                // Name "old" renamed to "new" gives "/a/" + "new" = "/a/new". This assumes
                // FullPath ends with Name.
                folder.FullPath = folder.FullPath.Substring(0, folder.FullPath.Length - folder.Name.Length) + name;
            }
            folder.Name = name;
        }

        // create props from data
        var (existingData, secondaryTypes) = DataDeserialize(folder.Data, existingType, (list) => FetchSecondaryTypes(list, repDb, dbCtx));

        // detect and fetch new secondary types
        (List<TypeDefinition>? newSecondaryTypes, List<TypeDefinition>? deletedSecondaryTypes) = FetchNewSecondaryTypes(folderProps, repDb, dbCtx, secondaryTypes);
        // When FetchNewSecondaryTypes reports added or removed types, its list replaces the stored
        // one, and the properties of the removed types are nulled in the existing data before
        // merging.
        if (newSecondaryTypes != null || deletedSecondaryTypes != null)
        {
            secondaryTypes = newSecondaryTypes;
            RemoveOldSecondaryTypes(existingData!, deletedSecondaryTypes, objectId!);
        }

        // The conversion and merge below need a list, so no secondary types becomes an empty one.
        if(secondaryTypes == null)
            secondaryTypes = new List<TypeDefinition>();

        // convert props
        var newData = ConvertStringToObject(folderProps, false, existingType, secondaryTypes );

        // merge props
        DataMerge(existingData!, newData, existingType, true, () => secondaryTypes);

        // The merged dictionary, not just the new properties, is serialized, so untouched stored
        // values survive.
        folder.Data = DataSerialize(existingData!, existingType, false, secondaryTypes);

        repDb.UpdateFolder(folder, dbCtx);

        dbCtx.Commit();

        // The caller's id string is returned as given, not re-derived from the row.
        return objectId;
    }

    /// <summary>
    /// Each property of each removed type is set to null rather than removed, so the key stays in
    /// the dictionary with no value.
    /// </summary>
    private void RemoveOldSecondaryTypes(Dictionary<string, object> existingData, List<TypeDefinition>? removeTypeList, object objectId)
    {
        // A null or empty removal list leaves the data untouched.
        if (removeTypeList is null || removeTypeList.Count == 0)
            return;

        foreach (var secondaryType in removeTypeList)
        {
            logger.LogDebug(
                "{Repository}: '{objectId}' remove secondaryType {removeType}.",
                this.Name, objectId, secondaryType.Id);

            if (secondaryType.PropertyDefinitions is not null)
            {
                foreach (var prop in secondaryType.PropertyDefinitions)
                {
                    logger.LogDebug(
                        "{Repository}: '{objectId}' remove secondaryType {removeType} - {property}.",
                        this.Name, objectId, secondaryType.Id, prop.Key);

                    existingData[prop.Key] = null;
                }
            }
        }
    }

    /// <summary>
    /// An absent or empty allowed-types list means the parent allows any type. Otherwise one
    /// entry's Name must equal typeId.
    /// </summary>
    private void VerifyAllowedTypes(IRepositoryDatabase repDb, DatabaseCtx dbCtx, long folderParent, string typeId)
    {
        var allowedTypes = repDb.GetAllowedTypes(folderParent, dbCtx);
        if (allowedTypes != null && allowedTypes.Count > 0 && !allowedTypes.Any(x => x.Name == typeId))
        {
            throw new CmisException(CmisErrorType.invalidArgument, $"Unable to create an object because the type '{typeId}' is not allowed. (Repository: {this.Name}, argument: 'cmis:objectTypeId' is not allowed)!");
        }
    }
    /// <summary>
    /// Same rule as the string overload, but the match is on the numeric Id.
    /// </summary>
    private void VerifyAllowedTypes(IRepositoryDatabase repDb, DatabaseCtx dbCtx, long folderParent, int typeId)
    {
        var allowedTypes = repDb.GetAllowedTypes(folderParent, dbCtx);
        if (allowedTypes != null && allowedTypes.Count > 0 && !allowedTypes.Any(x => x.Id == typeId))
        {
            throw new CmisException(CmisErrorType.invalidArgument, $"Unable to create an object because the type '{typeId}' is not allowed. (Repository: {this.Name}, argument: 'cmis:objectTypeId' is not allowed)!");
        }
    }

    /// <summary>
    /// Rejects a resolved type whose base differs from the one being created, e.g. a folder type
    /// passed to CreateDocument.
    /// </summary>
    private void VerifyBaseType(TypeDefinition typeDefinition, BaseObjectTypeId objectTypeId)
    {
        if (typeDefinition.BaseId != objectTypeId)
        {
            throw new CmisException(CmisErrorType.invalidArgument, $"Unable to create an object because the type '{typeDefinition.Id}' is not a '{objectTypeId}' type. (Repository: {this.Name}, argument: 'cmis:objectTypeId' is not allowed)!");
        }

    }

    public static string CreateID()
    {
        // s_counter is static and shared by all callers. Interlocked makes the increment atomic,
        // and the mask keeps its low 16 bits, so 70000 becomes 4464, written "1170".
        var idcounter = (Interlocked.Increment(ref s_counter)) & 0xffff;
        // Only the thread id's low byte is kept: thread 300 gives 44, written "2C".
        var tid = (Thread.CurrentThread.ManagedThreadId) & 0xff;
        var now = DateTime.Now;
        // Local time to the millisecond (17 digits), then 2 hex digits of thread and 4 of counter,
        // for 23 characters.
        return FormattableString.Invariant($"{now:yyyyMMddHHmmss}{now.Millisecond:000}{tid:X2}{idcounter:X4}");
    }

    internal async Task<string> CreateItem(IRepositoryDatabase repDb, string? parentId, Dictionary<string, IReadOnlyList<string>> metadata, DatabaseCtx? dbCtxShared)
    {
        if (repDb is null)
            throw new ArgumentNullException(nameof(repDb));

        var folderParent = ToFolderId(parentId);
        using var dbCtx = repDb.CreateDbContext(dbCtxShared, true);

        // The parent row must exist before anything else is resolved.
        var folder = repDb.FindFolder( folderParent, dbCtx);
        if (folder is null)
            throw new CmisException(CmisErrorType.objectNotFound, $"Unable to create an item because the parent with the id '{parentId}' was not found. (Repository: {this.Name})");

        var objectTypeId = metadata.GetSingleValueOrError("cmis:objectTypeId", () => new CmisException(CmisErrorType.invalidArgument, $"Unable to create an item because the type is not set. (Repository: {this.Name}, argument: 'cmis:objectTypeId' missing or empty)!"));
        // A whitespace-only type id falls back to "cmis:item".
        if (string.IsNullOrWhiteSpace(objectTypeId))
            objectTypeId = "cmis:item";

        // Allowed types are checked against the requested name before the type itself is resolved.
        VerifyAllowedTypes(repDb, dbCtx, folderParent, objectTypeId);
        var typeObj = GetType(objectTypeId, repDb, dbCtx);
        VerifyBaseType(typeObj, BaseObjectTypeId.CmisItem);

        var now = DateTime.UtcNow;
        var name = metadata.GetSingleValueOrError("cmis:name", () => new CmisException(CmisErrorType.invalidArgument, $"Unable to create an item because the name is not set. (Repository: {this.Name}, argument: 'cmis:name' missing or empty)!"));

        // Under the root (Id 0) the path is "/name". Otherwise the parent path gains "/name", e.g.
        // "/a" and "b" give "/a/b".
        var folderPath = (folder.Id == 0) ? "/" + name : folder.FullPath + "/" + name;

        var secondaryTypes = FetchSecondaryTypes(metadata, repDb, dbCtx);
        var newObjectProps = ConvertStringToObject(metadata, true, typeObj, secondaryTypes);

        // Items are stored as folder rows, distinguished by BaseTypeId Item.
        var newObject = new CmisFolderRow()
        {
            Name = name,
            ParentId = folderParent,
            Description = metadata.GetSingleValue("cmis:description", null),
            ObjectTypeId = typeObj.IdDb,
            CreatedBy = 1, // empty not supported, put "System"
            CreationDate = now,
            ModifiedBy = 1, // empty not supported, put "System"
            ModifiedDate = now,
            FullPath = folderPath,
            Data = newObjectProps is not null ? DataSerialize(newObjectProps, typeObj, true, secondaryTypes) : null,
            BaseTypeId = TypeDefinition.PredefinedType.Item
        };
        // The new row id comes from CreateFolder and is used for the returned id. Nothing is
        // persisted until Commit.
        newObject.Id = repDb.CreateFolder(newObject, dbCtx);

        dbCtx.Commit();

        // FromFolderId turns the numeric row id back into the API's string id form.
        return FromFolderId(newObject.Id);
    }

    private void OptionalVirusScan(Microsoft.AspNetCore.Http.IFormFile? content)
    {
        // Without content or a configured scanner no scan happens.
        if (content is not null && virusScanner is not null)
        {
            var stream = content.OpenReadStream();
            var virusScanResult = virusScanner.Scan(stream, content.FileName);
            if (virusScanResult.IsVirus())
            {
                throw new CmisException(CmisErrorType.constraint, $"The uploaded file '{content.FileName}' is infected with a virus and cannot be stored. (Result: {virusScanResult})");
            }
        }
    }
    private void OptionalVirusScan(Stream? content, string name = "unknown")
    {
        if (content is not null && virusScanner is not null)
        {
            // The stream is rewound so the scan covers the whole content. Setting Position throws
            // on a stream that can't seek.
            content.Position = 0;
            var virusScanResult = virusScanner.Scan(content, name);
            if (virusScanResult.IsVirus())
            {
                throw new CmisException(CmisErrorType.constraint, $"The uploaded file '{name}' is infected with a virus and cannot be stored. (Result: {virusScanResult})");
            }
        }
    }

    public async Task<CmisEID> CreateDocument(IRepositoryDatabase repDb, [FromRoute(Name = "objectId")] string objectId, IDictionary<string, IReadOnlyList<string>> documentProps,
        VersioningState? versioningState, Microsoft.AspNetCore.Http.IFormFile? content,
        string? sourceId, WriteDocumentFileCallback? archiveFile, cyroRel.DORMELIA.CMIS.DB.DatabaseCtx? dbCtxShared)
    {
        if (repDb is null)
            throw new ArgumentNullException(nameof(repDb));
        // The archive callback is required because the document id comes from the URI it returns.
        if (archiveFile is null)
            throw new ArgumentNullException(nameof(archiveFile));

        if (string.IsNullOrEmpty(objectId))
            throw new CmisException(CmisErrorType.notSupported, "Not supported to create a document without a parent folder");

        // Scanning happens before the properties are validated, so an infected upload is rejected
        // even if the properties are bad.
        OptionalVirusScan(content);

        if (documentProps is null)
            throw new CmisException(CmisErrorType.invalidArgument, "The list of properties must not be empty!");

        var folderParent = ToFolderId(objectId ?? "root");
        using var dbCtx = repDb.CreateDbContext(dbCtxShared, true);


        // A missing cmis:objectTypeId defaults to "cmis:document", and a whitespace value falls
        // back to it below.
        var objectTypeId = documentProps.GetSingleValue("cmis:objectTypeId", "cmis:document");
        if (objectTypeId is null)
            throw new CmisException(CmisErrorType.invalidArgument, $"Unable to create a document because the type is not set. (Repository: {this.Name}, argument: 'cmis:objectTypeId' missing or empty)!");
        if (string.IsNullOrWhiteSpace(objectTypeId))
            objectTypeId = "cmis:document";

        VerifyAllowedTypes(repDb, dbCtx, folderParent, objectTypeId);

        var typeObj = GetType(objectTypeId, repDb, dbCtx);
        VerifyBaseType(typeObj, BaseObjectTypeId.CmisDocument);

        CmisEID? sourceEid = null;
        string? docName = null;
        var hasContent = true;
        IDictionary<string, object?> documentPropsTyped;
        List<TypeDefinition>? secondaryTypes;

        // With a source id the new document starts from the source's stored properties, read with
        // the new type. The supplied properties overwrite them key by key, and the content flag is
        // taken from the source.
        if (sourceId != null)
        {
            var eidSource = CmisEID.TryParse(sourceId);
            if (eidSource == null)
                throw new CmisException(CmisErrorType.invalidArgument, $"Unable to create a document because the sourceId is not valid. (Repository: {this.Name}, SourceId: {sourceId})!");

            sourceEid = eidSource;
            // DocID from the parsed source EID selects the row to copy from.
            var existingDoc = repDb.FindDocument(sourceEid.DocID, dbCtx) ?? throw new CmisException(CmisErrorType.invalidArgument, $"Unable to create a document because the sourceId was not found. (Repository: {this.Name}, SourceId: {sourceId})!");
            // Docname is preferred and Webdavname is the fallback. The resulting name is passed to
            // the archive callback.
            docName = existingDoc.Docname ?? existingDoc.Webdavname;
            var (props, detectedSecondaryTypes) = DataDeserialize(existingDoc.Data!, typeObj, (list) => FetchSecondaryTypes(list, repDb, dbCtx));
            documentPropsTyped = props!;
            secondaryTypes = detectedSecondaryTypes;

            var newProps = ConvertStringToObject(documentProps, true, typeObj, secondaryTypes);
            foreach (var newProp in newProps)
            {
                documentPropsTyped[newProp.Key] = newProp.Value;
            }
            hasContent = existingDoc.HasContent;
        }
        else
        {
            secondaryTypes = FetchSecondaryTypes(documentProps, repDb, dbCtx);
            documentPropsTyped = ConvertStringToObject(documentProps, true, typeObj, secondaryTypes);
            // Without a source, the document has content only when a file was uploaded.
            hasContent = (content is not null);
        }

        string? itemUri = null;
        if (archiveFile != null)
        {
            // The callback receives the upload, the source EID string (or null) and the name, and
            // returns an item URI.
            var returnValue = await archiveFile(content, sourceEid?.Eid, docName).ConfigureAwait(false);
            itemUri = returnValue;
        }

        if (itemUri == null)
        {
            throw new CmisException(CmisErrorType.runtime, $"Unable to create a document, the server did not return a valid ItemUri. (Repository: {this.Name}, ItemUri: {itemUri ?? "<null>"})!");
        }

        // The EID is the text after "@eid=". An index below 5 rejects both a missing marker (-1)
        // and one that starts the URI. For "x/abc@eid=123" the index is 5 and "123" is parsed.
        var index = itemUri.IndexOf("@eid=", System.StringComparison.Ordinal);
        if (index < 5)
        {
            throw new CmisException(CmisErrorType.runtime, $"Unable to create a document, the server did not return a valid ItemUri. (Repository: {this.Name}, ItemUri: {itemUri})!");
        }
        var eid = CmisEID.TryParse(itemUri.Substring(index + 5));
        if (eid == null)
        {
            throw new CmisException(CmisErrorType.runtime, $"Unable to create a document, the server did not return a valid ItemUri (eid not found). (Repository: {this.Name}, ItemUri: {itemUri})!");
        }

        // The uploaded file's name and MIME type override any values supplied in the properties.
        if (content is not null)
        {
            if (!string.IsNullOrEmpty(content.FileName))
                documentPropsTyped["cmis:contentStreamFileName"] = content.FileName;
            if (!string.IsNullOrEmpty(content.ContentType))
                documentPropsTyped["cmis:contentStreamMimeType"] = content.ContentType;
        }

        // A new document row always starts at version 1 with the EID's DocID.
        var newObject = new CmisDocumentRow
        {
            Docid = eid.DocID,
            Version = 1,
            ObjectTypeId = typeObj.IdDb,
            ParentId = folderParent,
            Data = DataSerialize(documentPropsTyped, typeObj, true, secondaryTypes),
            HasContent = hasContent
        };

        newObject.Id = repDb.CreateDocument(newObject, dbCtx);
        // The returned EID is given the same version as the stored row.
        eid.Version = 1;

        // When created checked out, PwcCreate runs in the same context, and the returned EID is
        // flagged IsPwc.
        if (versioningState == VersioningState.checkedout)
        {
            PwcCreate(repDb, eid.Eid, CmisObjectDetails.All, dbCtx, null);
            eid.IsPwc = true;
        }

        // The document row and any PwcCreate work are committed together, after the archive
        // callback has already run.
        dbCtx.Commit();

        return eid;
    }
}
