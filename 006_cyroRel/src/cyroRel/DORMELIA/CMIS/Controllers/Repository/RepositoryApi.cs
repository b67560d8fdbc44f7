/*
 * Holds one repository's settings and keeps a cache of its type definitions. Each type is stored
 * in the database as a row whose Data is the definition serialized to UTF-8 JSON. Reads turn rows
 * back into definitions and put the same instance into two concurrent dictionaries, one keyed by
 * the text type id and one by the database id, so a lookup by either key fills both. Create,
 * update and delete open a database context, write the row, then refresh or evict both cache
 * entries. Rows with a negative id are predefined types and are built from static definitions
 * instead of their JSON.
 */
#pragma warning disable IDE0059

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using cyroRel.DORMELIA.CMIS.Security;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;

using static Nornenia.DB.DBAccess;


namespace cyroRel.DORMELIA.CMIS.Controllers.Repository {
    public partial record RepositoryApi {
        /// <summary>
        /// Set from the repository setting, or empty when it has none.
        /// </summary>
        public string ItemUri {
            get;
            init;
        }

        /// <summary>
        /// Falls back to the repository id when the setting has no name.
        /// </summary>
        public string Name {
            get;
            init;
        }

        public string Id {
            get;
            init;
        }

        /// <summary>
        /// False unless the repository setting enables it.
        /// </summary>
        public bool LogicalDelete {
            get;
            init;
        }

        /// <summary>
        /// Keeps this default only when no current UPN is found at construction.
        /// </summary>
        public string UserName {
            get;
            init;
        } = "root@ip";
        /// <summary>
        /// Type cache keyed by text type id; holds the same instances as typesNum, and every method
        /// that changes one also updates or evicts the other.
        /// </summary>
        private readonly ConcurrentDictionary<string, TypeDefinition> typesTxt = [];
        /// <summary>
        /// Type cache keyed by database id (IdDb), so predefined types sit under negative keys.
        /// </summary>
        private readonly ConcurrentDictionary<int, TypeDefinition> typesNum = [];
        /// <summary>
        /// Replaced by the constructor argument; its serializer options are used both to write and
        /// to read type JSON, so both directions stay in the same format.
        /// </summary>
        private readonly JsonOptions jsonOptions = new();

        /// <summary>
        /// Per-repository directory under the configured root, e.g. root "/data" and id "main" give
        /// "/data/main".
        /// </summary>
        public string FileLocation {
            get;
            init;
        }
        /// <summary>
        /// Default permission for each allowable action: true for ACL get and apply, creating
        /// documents, folders and items, and reading children, descendants, folder tree and
        /// properties; false for the rest.
        /// </summary>
        private readonly Dictionary<AllowableAction, bool> defaultAllowableActions = new() {
            { AllowableAction.canAddObjectToFolder, false },
            { AllowableAction.canApplyACL , true },
            { AllowableAction.canApplyPolicy, false },
            { AllowableAction.canCancelCheckOut, false },
            { AllowableAction.canCheckIn, false },
            { AllowableAction.canCheckOut, false },
            { AllowableAction.canCreateDocument, true },
            { AllowableAction.canCreateFolder, true },
            { AllowableAction.canCreateItem, true },
            { AllowableAction.canCreateRelationship, false },
            { AllowableAction.canDeleteContentStream, false },
            { AllowableAction.canDeleteObject, false },
            { AllowableAction.canDeleteTree, false },
            { AllowableAction.canGetACL, true },
            { AllowableAction.canGetAllVersions, false },
            { AllowableAction.canGetAppliedPolicies, false },
            { AllowableAction.canGetChildren, true },
            { AllowableAction.canGetContentStream, false },
            { AllowableAction.canGetDescendants, true },
            { AllowableAction.canGetFolderParent, false },
            { AllowableAction.canGetFolderTree, true },
            { AllowableAction.canGetObjectParents, false },
            { AllowableAction.canGetObjectRelationships, false },
            { AllowableAction.canGetProperties, true },
            { AllowableAction.canGetRenditions, false },
            { AllowableAction.canMoveObject, false },
            { AllowableAction.canRemoveObjectFromFolder, false },
            { AllowableAction.canRemovePolicy, false },
            { AllowableAction.canSetContentStream, false },
            { AllowableAction.canUpdateProperties, false }
        };
        private readonly IMemoryCache _cache;
        private string _nameField;
        private string _descField;
        /// <summary>
        /// Checks run in a fixed order: a null repDb throws ArgumentNullException before any
        /// configuration error, then a missing FileLocation, a missing repository setting and a
        /// missing id each throw InvalidConfiguration.
        /// </summary>
        public RepositoryApi(string id, RepositorySetting rep, JsonOptions jsonOptions, CyroRelSettings cyroRelSettings, IRepositoryDatabase repDb, IMemoryCache cache, ILogger<RepositoryServiceController> logger, IVirusScanner virusScanner) {
            if (repDb == null) {
                throw new ArgumentNullException(nameof(repDb));
            }
            if (cyroRelSettings?.FileLocation == null) {
                throw new CmisException(CmisErrorType.InvalidConfiguration, "FileLocation not set in appsettings.json");
            }
            if (rep is null) {
                throw new CmisException(CmisErrorType.InvalidConfiguration, "Repository not set in appsettings.json");
            }
            Id = id ?? throw new CmisException(CmisErrorType.InvalidConfiguration, "Repository id not set in appsettings.json");
            // rep is known to be non-null here, so these fall back only when its own values are
            // null.
            ItemUri = rep?.ItemUri ?? string.Empty;
            Name = rep?.Name ?? Id;
            LogicalDelete = rep?.LogicalDelete ?? false;
            this.jsonOptions = jsonOptions;
            this.logger = logger;
            this.virusScanner = virusScanner;
            FileLocation = Path.Combine(cyroRelSettings.FileLocation, id);
            // Creates the directory on first construction, so later file operations can assume it
            // exists.
            if (!Directory.Exists(FileLocation)) {
                Directory.CreateDirectory(FileLocation);
            }
            // Overrides the default user name with the current UPN, when there is one, lower-cased,
            // so comparisons do not depend on case.
            UserName = UserHelper.GetCurrentUPN()?.ToLowerInvariant() ?? UserName;
            _cache = cache;
        }

        /// <summary>
        /// Maps a CMIS folder id to a numeric id: "42" gives 42, and both "root" and "*" give 0.
        /// NumberStyles.Integer accepts a sign and surrounding spaces, so " -5" parses to -5;
        /// anything else, such as "abc", throws invalidArgument.
        /// </summary>
        public static Int64 ToFolderId(String objectId) {
            if (Int64.TryParse(objectId, NumberStyles.Integer, CultureInfo.InvariantCulture, out Int64 folderId)) {
                return folderId;
            }
            if (objectId == "root") {
                return 0;
            }
            if (objectId == "*") {
                return 0;
            }
            throw new CmisException(CmisErrorType.invalidArgument, "Invalid folder id: '" + objectId + "' (not a number)");
        }

        /// <summary>
        /// Reverse of ToFolderId: 0 becomes "root", so a "*" input does not come back as "*".
        /// </summary>
        static String FromFolderId(Int64 folderId) => folderId == 0 ? "root" : folderId.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Serializes the whole definition as JSON into Data and copies the audit fields and ids
        /// into the row; a missing parent gives ParentId 0. Callers overwrite the audit fields
        /// afterwards.
        /// </summary>
        private CmisTypeRow CreateTypeRow(String typeId, TypeDefinition typeObj, TypeDefinition parentTypeObj = null) {
            String json = JsonSerializer.Serialize(typeObj, jsonOptions.JsonSerializerOptions);
            var dbType = new CmisTypeRow() {
                CreatedBy = typeObj.CreatedBy,
                CreationDate = typeObj.CreationDate,
                ModifiedDate = typeObj.ModifiedDate,
                ModifiedBy = typeObj.ModifiedBy,
                BaseId = typeObj.BaseId.NiceName(),
                Id = typeObj.IdDb,
                ParentId = parentTypeObj?.IdDb ?? 0,
                TypeId = typeId,
                Data = Encoding.UTF8.GetBytes(json),
            };
            return dbType;
        }

        private TypeDefinition CreateTypeDefinition(string typeId, CmisTypeRow dbType) {
            // A missing row is reported as objectNotFound under the requested type id.
            if (dbType == null) {
                throw new CmisException(CmisErrorType.objectNotFound, $"Type '{typeId}' not found!");
            }
            var typeObj = dbType.Data == null ? null : JsonSerializer.Deserialize<TypeDefinition>(dbType.Data, jsonOptions.JsonSerializerOptions);
            // For a negative id the deserialized JSON is discarded and the static predefined
            // definition is used instead.
            if (dbType.Id < 0) {
                //predefined types: do not exist in the database - use a static definition
                typeObj = TypeDefinition.GetPredefined((TypeDefinition.PredefinedType)dbType.Id);
            } else if (typeObj != null) {
                //predefined types: do not save the skip database properties to the database - use the static definition
                var baseObj = TypeDefinition.FindPredefined(dbType.BaseId);
                // Marks a stored property SkipDbSave only when the predefined base type marks the
                // same key so and the stored type has that key; base properties the stored type
                // lacks are not added.
                if (baseObj != null && baseObj.PropertyDefinitions != null) {
                    foreach (var p in baseObj.PropertyDefinitions.Where(p => p.Value.SkipDbSave)) {
                        if (typeObj.PropertyDefinitions != null && typeObj.PropertyDefinitions.TryGetValue(p.Key, out var x) && x != null) {
                            x.SkipDbSave = true;
                        }
                    }
                }
            }


            //apply to definitions some internal setting
            if (typeObj?.PropertyDefinitions != null) {
                // Each property definition is prepared against its owning type before the
                // definition is handed out.
                foreach (var p in typeObj.PropertyDefinitions) {
                    p.Value.Prepare(typeObj);
                }
            }
            // A row without TypeId, or with no JSON and a non-negative id, throws objectNotFound;
            // otherwise the row's ids and audit fields override whatever the JSON held.
            if (dbType.TypeId != null && typeObj != null) {
                typeObj.IdDb = dbType.Id;
                typeObj.ParentDb = dbType.ParentId;
                typeObj.CreatedBy = dbType.CreatedBy;
                typeObj.CreationDate = dbType.CreationDate;
                typeObj.ModifiedDate = dbType.ModifiedDate;
                typeObj.ModifiedBy = dbType.ModifiedBy;
            } else {
                throw new CmisException(CmisErrorType.objectNotFound, $"Type {typeId} is bad configured in the database!");
            }
            return typeObj;
        }

        /// <summary>
        /// Returns the cached definition or loads it; a missing or broken row throws and nothing is
        /// cached. ConcurrentDictionary may run the factory more than once under contention, so the
        /// database can be read twice for one name.
        /// </summary>
        public TypeDefinition GetType(string typeName, IRepositoryDatabase db, DatabaseCtx dbCtx = null) {
            var type = typesTxt.GetOrAdd(typeName, key => {
                var dbType = db.FindType(key, dbCtx);
                var obj = CreateTypeDefinition(key, dbType);
                typesNum[obj.IdDb] = obj;
                return obj;
            });
            return type;
        }
        /// <summary>
        /// Unlike GetType, a missing row returns null instead of throwing. The row is read outside
        /// GetOrAdd, so if another thread cached the name meanwhile its instance is kept and this
        /// row is dropped.
        /// </summary>
        public TypeDefinition FindType(string typeName, IRepositoryDatabase db, DatabaseCtx dbCtx = null) {
            if (typesTxt.TryGetValue(typeName, out var type)) {
                return type;
            }
            var dbType = db.FindType(typeName, dbCtx);
            if (dbType == null) {
                return null;
            }
            return typesTxt.GetOrAdd(typeName, key => {
                var obj = CreateTypeDefinition(key, dbType);
                typesNum[obj.IdDb] = obj;
                return obj;
            });
        }

        /// <summary>
        /// Null or empty names are skipped; any other name that does not exist throws through
        /// GetType, so the whole call fails rather than returning a partial list.
        /// </summary>
        public List<TypeDefinition> GetTypes(IEnumerable<string> typeNames, IRepositoryDatabase db, DatabaseCtx dbCtx = null) {
            List<TypeDefinition> result = [];
            if (typeNames == null) {
                return result;
            }
            foreach (var typeName in typeNames) {
                if (!String.IsNullOrEmpty(typeName)) {
                    TypeDefinition type = this.GetType(typeName, db, dbCtx);
                    result.Add(type);
                }
            }

            return result;
        }
        /// <summary>
        /// Lookup by database id. The text key is the row's TypeId; when the row is missing,
        /// CreateTypeDefinition throws objectNotFound with an empty type name in its message.
        /// </summary>
        public TypeDefinition GetType(int typeId, IRepositoryDatabase db, DatabaseCtx dbCtx = null) {
            var type = typesNum.GetOrAdd(typeId, (key) => {
                var dbType = db.FindType(key, dbCtx);
                var typeName = dbType?.TypeId ?? "";
                var obj = CreateTypeDefinition(typeName, dbType);
                typesTxt[typeName] = obj;
                return obj;
            });
            return type;
        }

        /// <summary>
        /// Reloads every row from the database into both caches and returns all cached values,
        /// including ones cached earlier; with a null db it only returns what is already cached.
        /// </summary>
        public IList<TypeDefinition> GetTypes(IRepositoryDatabase db, DatabaseCtx dbCtx = null) {
            if (db != null) {
                var types = db.ListTypes(dbCtx);
                foreach (var dbType in types) {
                    try {
                        var obj = CreateTypeDefinition(dbType.TypeId ?? "", dbType);
                        // Keyed by the definition's own Id rather than the row's TypeId; for
                        // predefined rows that Id comes from the static definition.
                        typesTxt[obj.Id ?? string.Empty] = obj;
                        typesNum[obj.IdDb] = obj;
                    } catch (CmisException ex) when (ex.ErrorType == CmisErrorType.objectNotFound) {
                        //ignore broken types that does not have type definition. The list should be usefull in any case
                        //it awoids troubles in other parts of the app using it
                    }
                }
            }
            return typesTxt.Values.ToList();
        }
        /// <summary>
        /// Fills in the caller's definition in place (Id, PropertyDefinitions, inherited
        /// properties, TypeMutability), stores it as a new row and returns the database id.
        /// </summary>
        public int CreateType(IRepositoryDatabase repDb, TypeDefinition type) {
            if (repDb == null) {
                throw new ArgumentNullException(nameof(repDb));
            }
            if (type == null) {
                throw new ArgumentNullException(nameof(type));
            }
            if (String.IsNullOrEmpty(type.Id)) {
                // An empty id falls back to LocalName; only a null LocalName throws.
                type.Id = type?.LocalName ?? throw new CmisException(CmisErrorType.invalidArgument, "Unable to create the type " + type?.LocalName + ", because the type id is empty.");
            }
            if (String.IsNullOrEmpty(type.ParentId)) { //base type null not allowed
                throw new CmisException(CmisErrorType.invalidArgument, "Unable to create the type " + type.LocalName + ", because the parent id is empty.");
            }
            type.PropertyDefinitions ??= (new Dictionary<string, PropertyDefinition>());
            using (DatabaseCtx dbCtx = repDb.CreateDbContext()) {
                TypeDefinition parentType;
                try {
                    // The parent is resolved inside the same context; its not-found error is
                    // rethrown with a message naming the missing base type.
                    parentType = GetType(type.ParentId ?? "", repDb, dbCtx);
                } catch (CmisException ex) when (ex.ErrorType == CmisErrorType.objectNotFound) {
                    throw new CmisException(CmisErrorType.objectNotFound, "Unable to create the type, because the base type '" + type.ParentId + "' does not exist.");
                }
                // Only an explicit false blocks sub types; a parent with no mutability allows
                // them.
                if (parentType.TypeMutability?.Create == false) {
                    throw new CmisException(CmisErrorType.constraint, "Unable to create the type, because the base type '" + parentType.Id + "' does not allow creating sub types.");
                }
                if (parentType.IdDb != -4) { //not Folder
                    if (parentType.PropertyDefinitions == null) {
                        throw new CmisException(CmisErrorType.runtime, "The base type '" + parentType.Id + "' has no property definitions.");
                    }
                    // Copies each parent property, flagged Inherited, unless the new type already
                    // defines that key, so a definition given by the caller overrides the
                    // inherited one.
                    foreach (var p in parentType.PropertyDefinitions) {
                        var def = parentType.PropertyDefinitions[p.Key].CreateCopy();
                        def.Inherited = true;
                        if (!type.PropertyDefinitions.ContainsKey(p.Key)) {
                            type.PropertyDefinitions.Add(p.Key, def);
                        }
                    }
                }
                // A type created without mutability can later be updated and deleted and can have
                // sub types.
                type.TypeMutability ??= new TypeMutability() {
                    Create = true, Delete = true, Update = true
                };
                var dbType = CreateTypeRow(type.Id, type, parentType);
                // Audit fields from the caller are replaced: creation and modification both take
                // the current UTC time and user 1.
                dbType.CreationDate = DateTime.UtcNow;
                dbType.CreatedBy = 1;
                dbType.ModifiedDate = dbType.CreationDate;
                dbType.ModifiedBy = dbType.CreatedBy;
                dbType.Id = repDb.CreateType(dbType, dbCtx);

                // The cached definition is rebuilt from the stored row, so it matches what a later
                // reload from the database returns rather than the caller's object.
                var created = CreateTypeDefinition(type.Id, dbType);
                typesTxt[type.Id] = created;
                typesNum[created.IdDb] = created;
                return dbType.Id;
            }
        }

        /// <summary>
        /// Predefined types are refused by name before the database is touched; the check compares
        /// against the NiceName of each BaseObjectTypeId value.
        /// </summary>
        public void DeleteType(IRepositoryDatabase repDb, string typeId) {
            if (repDb == null) {
                throw new ArgumentNullException(nameof(repDb));
            }
            var predefinedTypeIds = Enum.GetValues<BaseObjectTypeId>().Select(x => x.NiceName()).ToList();
            if (predefinedTypeIds.Contains(typeId)) {
                throw new CmisException(CmisErrorType.constraint, "Unable to delete the type " + typeId + ", because the type is a predefined type.");
            }

            using (DatabaseCtx dbCtx = repDb.CreateDbContext()) {
                // GetType throws objectNotFound for an unknown id, so a missing type ends here.
                var type = GetType(typeId, repDb, dbCtx);
                if (type != null) {
                    if (type.TypeMutability?.Delete == false) {
                        throw new CmisException(CmisErrorType.constraint, "Unable to delete the type " + typeId + ", because the type does not allow it.");
                    }
                }
                try {
                    repDb.DeleteType(typeId);
                    // Cache entries are evicted only after the database delete succeeds, so a
                    // failed delete leaves them in place.
                    if (typesTxt.TryRemove(typeId, out var txtType)) {
                        typesNum.Remove(txtType.IdDb, out var _);
                    }
                } catch (NorneniaDBException ex) when (ex.IsIntegrityViolationException()) {
                    throw new CmisException(CmisErrorType.constraint, "Unable to delete the type " + typeId + ", because it is being used by other objects.");
                }
            }
        }

        /// <summary>
        /// Replaces a stored type's definition, provided it is not predefined, keeps its base and
        /// parent types and allows updates, and then evicts it from both caches.
        /// </summary>
        public void UpdateType(IRepositoryDatabase repDb, TypeDefinition type) {
            if (repDb == null) {
                throw new ArgumentNullException(nameof(repDb));
            }
            if (type == null) {
                throw new ArgumentNullException(nameof(type));
            }
            string typeId = !String.IsNullOrEmpty(type.Id) ? type.Id : throw new CmisException(CmisErrorType.constraint, "Unable to update the type " + type.LocalName + ", because the type is a predefined type.");
            using (DatabaseCtx dbCtx = repDb.CreateDbContext()) {
                // Loads the stored version for comparison; an unknown id throws objectNotFound.
                var oldType = GetType(type.Id ?? "", repDb, dbCtx);
                if (oldType.IdDb < 0) {
                    throw new CmisException(CmisErrorType.constraint, "Unable to update the type " + type.LocalName + ", because the type is a predefined type.");
                }
                if (oldType.BaseId != type.BaseId) {
                    throw new CmisException(CmisErrorType.constraint, "Unable to update the type " + type.LocalName + ", because the base type can not be changed.");
                }
                if (oldType.ParentId != type.ParentId) {
                    throw new CmisException(CmisErrorType.constraint, "Unable to update the type " + type.LocalName + ", because the parent type can not be changed.");
                }
                // As in CreateType, only an explicit false blocks the change.
                if (oldType.TypeMutability?.Update == false) {
                    throw new CmisException(CmisErrorType.constraint, "Unable to update the type " + type.LocalName + " because the type does not allow it.");
                }
                // Modification time becomes the current UTC time and user 1; the row id comes from
                // the stored type, not from the caller's IdDb.
                var dbType = CreateTypeRow(typeId, type, null);
                dbType.ModifiedDate = DateTime.UtcNow;
                dbType.ModifiedBy = 1;
                dbType.Id = oldType.IdDb;
                repDb.UpdateType(dbType, dbCtx);
                // Entries are evicted rather than replaced, so the next lookup rebuilds the type
                // from the database.
                typesTxt.TryRemove(typeId, out var _);
                typesNum.TryRemove(oldType.IdDb, out var _);
            }
        }

        /// <summary>
        /// Returns the types the database allows in the given folder; a null or empty result
        /// becomes null, so callers must test for null rather than for an empty list.
        /// </summary>
        private static List<TypeInfo> GetAllowedTypes(IRepositoryDatabase repDb, string objectId, DatabaseCtx dbCtx = null) {
            if (repDb == null) {
                throw new ArgumentNullException(nameof(repDb));
            }
            // Folder ids go through ToFolderId, so "root" and "*" both query folder 0 and a
            // non-numeric id throws invalidArgument.
            var folderId = ToFolderId(objectId);
            List<TypeInfo> result = repDb.GetAllowedTypes(folderId, dbCtx);
            if (result?.Count > 0) {
                return result;
            }
            return default;
        }
        /// <summary>
        /// Assigned from the constructor argument.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger<RepositoryServiceController> logger;
        /// <summary>
        /// Assigned from the constructor argument.
        /// </summary>
        private readonly IVirusScanner virusScanner;
        private static Int32 s_counter;


    }
}
