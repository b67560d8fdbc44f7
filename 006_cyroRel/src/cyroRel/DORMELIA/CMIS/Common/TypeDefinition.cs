/*
 * Describes one object type: its identity and capability flags, its property definitions keyed by
 * id, and caches built lazily from those definitions. A caller either fills a type in or takes one
 * from the static getters for the predefined types. Those getters assemble their dictionaries from
 * CommonProperties, FolderProperties and DocumentProperties and return a fresh TypeDefinition on
 * every access. Prepare passes this instance to each of its property definitions.
 * GetRequiredFields, GetNamespaces and FindPropertyDefinitionByFullName each compute their result
 * on the first call and keep it, so the dictionary should be complete before any of them runs.
 * ClonePart copies the scalar members and can share the same property dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common
{
    public class TypeDefinition
    {
        /// <summary>
        /// IdDb and ParentDb are kept out of both System.Text.Json and data-contract serialization.
        /// The predefined types set IdDb to a negative PredefinedType value.
        /// </summary>
        [JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public int IdDb { get; set; }

        [JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public int ParentDb { get; set; }

        /// <summary>
        /// Cache for GetRequiredFields; null means not yet computed.
        /// </summary>
        [JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        private HashSet<string> requiredFields;

        /// <summary>
        /// Returns the keys of definitions that are Required and not SkipDbSave. The set is built
        /// on the first call and the same set is returned afterwards, so later changes to
        /// PropertyDefinitions are not reflected, and a caller that modifies the returned set
        /// alters the cache. For example, for Document both cmis:name and cmis:objectTypeId are
        /// Required but also SkipDbSave, so neither is included.
        /// </summary>
        public HashSet<string> GetRequiredFields()
        {
            var result = requiredFields;
            // A null PropertyDefinitions still yields an empty set, and that empty set is cached
            // as well, so a dictionary assigned later is ignored here.
            if (result == null)
            {
                result = new HashSet<string>();
                if (PropertyDefinitions != null)
                {
                    foreach (var item in PropertyDefinitions)
                    {
                        if (!item.Value.SkipDbSave && item.Value.Required)
                        {
                            result.Add(item.Key);
                        }
                    }
                }
                requiredFields = result;
            }
            return result;
        }

        /// <summary>
        /// Cache for FindPropertyDefinitionByFullName, keyed by each definition's XmlFullName.
        /// </summary>
        private IDictionary<string, PropertyDefinition> propertyDefinitionsByFullName;

        /// <summary>
        /// Cache for GetNamespaces, mapping namespace id to namespace.
        /// </summary>
        [JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        private IDictionary<string, string> namespaces { get; set; }

        /// <summary>
        /// Builds a map from namespace id to namespace, seeded with "cmis" mapped to itself. It
        /// then adds each property's XmlNamespaceId and XmlNamespace unless the namespace is empty
        /// or exactly "cmis" (ordinal comparison, so case matters). With a null dictionary the
        /// result is just the cmis entry. Like GetRequiredFields, the map is computed once and then
        /// cached.
        /// </summary>
        public IDictionary<string, string> GetNamespaces()
        {
            var result = namespaces;
            if (result == null)
            {
                result = new Dictionary<string, string>()
                {
                    { "cmis", "cmis" }
                };
                if (PropertyDefinitions != null)
                {
                    foreach (var item in PropertyDefinitions)
                    {
                        if (!"cmis".Equals(item.Value.XmlNamespace, StringComparison.Ordinal) && !string.IsNullOrEmpty(item.Value.XmlNamespace))
                        {
                            // Indexer assignment instead of Add, so two properties with the same
                            // XmlNamespaceId do not throw; the later one in enumeration order
                            // overwrites the earlier.
                            result[item.Value.XmlNamespaceId] = item.Value.XmlNamespace;
                        }
                    }
                }
                namespaces = result;
            }
            return result;
        }

        public string? Id { get; set; }

        public string? LocalName { get; set; }

        public string? LocalNamespace { get; set; }

        public string? DisplayName { get; set; }

        /// <summary>
        /// QueryName has no storage of its own and always equals Id.
        /// </summary>
        public string? QueryName
        {
            get { return Id; }
        }

        public string? Description { get; set; }

        /// <summary>
        /// BaseId is a non-nullable enum, so an unset value is the enum's default rather than null.
        /// </summary>
        public BaseObjectTypeId BaseId { get; set; }

        public string? ParentId { get; set; }

        /// <summary>
        /// Creatable is nullable, unlike the other capability flags, so an unset value can be told
        /// apart from false.
        /// </summary>
        public bool? Creatable { get; set; }

        public bool Fileable { get; set; }

        public bool Queryable { get; set; }

        public bool FulltextIndexed { get; set; }

        public bool IncludedInSupertypeQuery { get; set; }

        public bool ControllablePolicy { get; set; }

        public bool ControllableACL { get; set; }

        /// <summary>
        /// Keyed by property id; the predefined getters use each definition's Id, with a null Id
        /// mapped to "". Replacing this dictionary after a lazy getter has run leaves that getter's
        /// cache unchanged.
        /// </summary>
        public IDictionary<string, PropertyDefinition> PropertyDefinitions { get; set; }

        /// <summary>
        /// Looks a definition up by XmlFullName rather than by id. The first call builds a
        /// full-name map over every value, and when two definitions share a full name the later one
        /// in enumeration order wins. When PropertyDefinitions is null it returns null without
        /// caching, so a dictionary assigned later is still picked up; once the map is cached,
        /// later changes are not.
        /// </summary>
        public PropertyDefinition? FindPropertyDefinitionByFullName(string fullName)
        {
            var map = propertyDefinitionsByFullName;
            if (map == null)
            {
                if (PropertyDefinitions == null)
                {
                    return null;
                }
                map = new Dictionary<string, PropertyDefinition>();
                foreach (var item in PropertyDefinitions.Values)
                {
                    map[item.XmlFullName] = item;
                }
                propertyDefinitionsByFullName = map;
            }
            // A missing name leaves result null and returns null instead of throwing; a null
            // fullName makes the dictionary throw ArgumentNullException.
            map.TryGetValue(fullName, out var result);
            return result;
        }

        /// <summary>
        /// Calls Prepare(this) on each definition and returns this, which allows chaining such as
        /// TypeDefinition.Document.Prepare(). The predefined types hold the shared static
        /// definitions from CommonProperties, so preparing one type passes it to objects that other
        /// types hold too.
        /// </summary>
        public TypeDefinition Prepare()
        {
            if (PropertyDefinitions != null)
            {
                foreach (var prop in PropertyDefinitions.Values)
                {
                    prop.Prepare(this);
                }
            }
            return this;
        }

        /// <summary>
        /// Only Document sets ContentStreamAllowed; every other predefined type leaves it null.
        /// </summary>
        public TypeMutability? TypeMutability { get; set; }

        public ContentStreamAllowedEnum? ContentStreamAllowed { get; set; }

        public bool Versionable { get; set; }

        /// <summary>
        /// These audit fields are excluded from JSON and can be set only from inside this assembly;
        /// ClonePart copies all four.
        /// </summary>
        [JsonIgnore]
        public int CreatedBy { get; internal set; }

        [JsonIgnore]
        public DateTime CreationDate { get; internal set; }

        [JsonIgnore]
        public int ModifiedBy { get; internal set; }

        [JsonIgnore]
        public DateTime ModifiedDate { get; internal set; }

        /// <summary>
        /// Process-wide switch that stays false until InitializeSapEcmProperties is called. It is
        /// read on every GetDefaultProperties call, so types built before the call lack the sapecm:
        /// properties and types built after it have them.
        /// </summary>
        private static bool _includeSapEcmProperties;

        public static void InitializeSapEcmProperties(bool includeSapEcmProperties)
        {
            _includeSapEcmProperties = includeSapEcmProperties;
        }

        /// <summary>
        /// Returns a new list on each call, so callers can append to it without affecting other
        /// callers, as the folder and document variants do. The definitions inside are still the
        /// shared static instances. The list holds eleven cmis: properties, followed by the two
        /// sapecm: ones when the switch is on.
        /// </summary>
        public static List<PropertyDefinition> GetDefaultProperties()
        {
            List<PropertyDefinition> defaultProperties = new()
            {
                CommonProperties.Cmis_Name,
                CommonProperties.Cmis_Description,
                CommonProperties.Cmis_ObjectId,
                CommonProperties.Cmis_BaseTypeId,
                CommonProperties.Cmis_ObjectTypeId,
                CommonProperties.Cmis_SecondaryObjectTypeIds,
                CommonProperties.Cmis_CreatedBy,
                CommonProperties.Cmis_CreationDate,
                CommonProperties.Cmis_LastModifiedBy,
                CommonProperties.Cmis_LastModificationDate,
                CommonProperties.Cmis_ChangeToken
            };

            if (_includeSapEcmProperties)
            {
                defaultProperties.Add(CommonProperties.Sapecm_ExternalURI);
                defaultProperties.Add(CommonProperties.Sapecm_MimeType);
            }

            return defaultProperties;
        }

        /// <summary>
        /// Exact, case-sensitive match on the eleven common ids only. The sapecm:, folder and
        /// document ids return null, as do any unknown name and null.
        /// </summary>
        public static PropertyDefinition? FindDefaultProperty(string name)
        {
            return name switch
            {
                "cmis:name" => CommonProperties.Cmis_Name,
                "cmis:description" => CommonProperties.Cmis_Description,
                "cmis:objectId" => CommonProperties.Cmis_ObjectId,
                "cmis:baseTypeId" => CommonProperties.Cmis_BaseTypeId,
                "cmis:objectTypeId" => CommonProperties.Cmis_ObjectTypeId,
                "cmis:secondaryObjectTypeIds" => CommonProperties.Cmis_SecondaryObjectTypeIds,
                "cmis:createdBy" => CommonProperties.Cmis_CreatedBy,
                "cmis:creationDate" => CommonProperties.Cmis_CreationDate,
                "cmis:lastModifiedBy" => CommonProperties.Cmis_LastModifiedBy,
                "cmis:lastModificationDate" => CommonProperties.Cmis_LastModificationDate,
                "cmis:changeToken" => CommonProperties.Cmis_ChangeToken,
                _ => null,
            };
        }

        /// <summary>
        /// A fresh list of the common properties followed by the three FolderProperties
        /// definitions.
        /// </summary>
        public static List<PropertyDefinition> GetDefaultFolderProperties()
        {
            var result = GetDefaultProperties();
            List<PropertyDefinition> folderProperties = new()
            {
                FolderProperties.Cmis_ParentId,
                FolderProperties.Cmis_Path,
                FolderProperties.Cmis_AllowedChildObjectTypeIds
            };
            result.AddRange(folderProperties);

            return result;
        }

        /// <summary>
        /// Same pattern, with the fifteen DocumentProperties definitions appended after the common
        /// ones.
        /// </summary>
        public static List<PropertyDefinition> GetDefaultDocumentProperties()
        {
            var result = GetDefaultProperties();
            List<PropertyDefinition> documentProperties = new()
            {
                DocumentProperties.Cmis_IsImmutable,
                DocumentProperties.Cmis_IsLatestVersion,
                DocumentProperties.Cmis_IsMajorVersion,
                DocumentProperties.Cmis_IsLatestMajorVersion,
                DocumentProperties.Cmis_IsPrivateWorkingCopy,
                DocumentProperties.Cmis_VersionLabel,
                DocumentProperties.Cmis_VersionSeriesId,
                DocumentProperties.Cmis_IsVersionSeriesCheckedOut,
                DocumentProperties.Cmis_VersionSeriesCheckedOutBy,
                DocumentProperties.Cmis_VersionSeriesCheckedOutId,
                DocumentProperties.Cmis_CheckinComment,
                DocumentProperties.Cmis_ContentStreamLength,
                DocumentProperties.Cmis_ContentStreamMimeType,
                DocumentProperties.Cmis_ContentStreamFileName,
                DocumentProperties.Cmis_ContentStreamId
            };
            result.AddRange(documentProperties);

            return result;
        }

        /// <summary>
        /// Shows both the string Id and IdDb; for Document the DB part reads -1.
        /// </summary>
        public override string ToString()
        {
            return $"TypeDefinition: Id: '{Id}' (DB: {IdDb}), based on '{BaseId.NiceName()}'";
        }

        /// <summary>
        /// Each access builds a new instance, so a caller can modify it without affecting the next
        /// caller, but its dictionary values are the shared static definitions. ToDictionary throws
        /// ArgumentException if two definitions have the same Id, and a null Id becomes the key "".
        /// </summary>
        internal static TypeDefinition Document
        {
            get
            {
                return new TypeDefinition()
                {
                    IdDb = (int)TypeDefinition.PredefinedType.Document,
                    Id = BaseObjectTypeId.CmisDocument.NiceName(),
                    Description = "The default document type",
                    DisplayName = "Document",
                    BaseId = BaseObjectTypeId.CmisDocument,
                    LocalName = BaseObjectTypeId.CmisDocument.NiceName(),
                    LocalNamespace = "",
                    TypeMutability = TypeMutability.ReadOnly,
                    Creatable = true,
                    Queryable = true,
                    Fileable = true,
                    FulltextIndexed = true,
                    ControllableACL = false,
                    ControllablePolicy = false,
                    IncludedInSupertypeQuery = false,
                    ContentStreamAllowed = ContentStreamAllowedEnum.allowed,
                    Versionable = true,
                    PropertyDefinitions = GetDefaultDocumentProperties().ToDictionary(p => p.Id ?? "")
                };
            }
        }

        /// <summary>
        /// Folder leaves FulltextIndexed, IncludedInSupertypeQuery, ControllableACL,
        /// ControllablePolicy and Versionable at false, and ContentStreamAllowed at null.
        /// </summary>
        internal static TypeDefinition Folder
        {
            get
            {
                return new TypeDefinition()
                {
                    IdDb = (int)TypeDefinition.PredefinedType.Folder,
                    Id = BaseObjectTypeId.CmisFolder.NiceName(),
                    Description = "The default folder type",
                    DisplayName = "Folder",
                    BaseId = BaseObjectTypeId.CmisFolder,
                    LocalName = BaseObjectTypeId.CmisFolder.NiceName(),
                    LocalNamespace = "",
                    TypeMutability = TypeMutability.ReadOnly,
                    Creatable = true,
                    Queryable = true,
                    Fileable = true,
                    PropertyDefinitions = GetDefaultFolderProperties().ToDictionary(p => p.Id ?? "")
                };
            }
        }

        /// <summary>
        /// Secondary is not creatable, queryable or fileable. It gets an empty dictionary rather
        /// than null, so GetRequiredFields returns an empty set and full-name lookups miss instead
        /// of taking the null branch.
        /// </summary>
        internal static TypeDefinition Secondary
        {
            get
            {
                return new TypeDefinition()
                {
                    IdDb = (int)TypeDefinition.PredefinedType.Secondary,
                    Id = BaseObjectTypeId.CmisSecondary.NiceName(),
                    Description = "The Secondary type",
                    DisplayName = "Secondary",
                    BaseId = BaseObjectTypeId.CmisSecondary,
                    LocalName = BaseObjectTypeId.CmisSecondary.NiceName(),
                    LocalNamespace = "",
                    TypeMutability = TypeMutability.ReadOnly,
                    Creatable = false,
                    Queryable = false,
                    Fileable = false,
                    PropertyDefinitions = new Dictionary<string, PropertyDefinition>()
                };
            }
        }

        /// <summary>
        /// Unlike the other predefined types, Item gets a new TypeMutability with only Create set
        /// instead of TypeMutability.ReadOnly, and it carries only the common properties.
        /// </summary>
        internal static TypeDefinition Item
        {
            get
            {
                return new TypeDefinition()
                {
                    IdDb = (int)TypeDefinition.PredefinedType.Item,
                    Id = BaseObjectTypeId.CmisItem.NiceName(),
                    Description = "The default item type",
                    DisplayName = "Item",
                    BaseId = BaseObjectTypeId.CmisItem,
                    LocalName = BaseObjectTypeId.CmisItem.NiceName(),
                    LocalNamespace = "",
                    TypeMutability = new TypeMutability()
                    {
                        Create = true
                    },
                    Creatable = true,
                    Queryable = true,
                    Fileable = true,
                    PropertyDefinitions = GetDefaultProperties().ToDictionary(p => p.Id ?? "")
                };
            }
        }

        /// <summary>
        /// The sapbo types and Cmis_rm_hold are secondary types whose ParentId is taken from
        /// TypeDefinition.Secondary.Id, which builds a whole Secondary instance each time. Their
        /// dictionary keys repeat each definition's Id by hand, so the key and the Id must stay
        /// equal for lookups by id to work.
        /// </summary>
        internal static TypeDefinition Sapbo_basedocument
        {
            get
            {
                return new TypeDefinition()
                {
                    IdDb = (int)PredefinedType.sapbo_basedocument,
                    Id = "sapbo:basedocument",
                    ParentId = TypeDefinition.Secondary.Id,
                    Description = "The base document type for SAP",
                    DisplayName = "sapbo:basedocument",
                    BaseId = BaseObjectTypeId.CmisSecondary,
                    LocalName = "sapbo:basedocument",
                    LocalNamespace = "https://sap.vendor.example/sapbo/basedocument",
                    TypeMutability = TypeMutability.ReadOnly,
                    Creatable = false,
                    Queryable = false,
                    Fileable = false,
                    PropertyDefinitions = new Dictionary<string, PropertyDefinition>()
                    {
                        {
                            "sapbo:basedocument:Document",
                            new PropertyDefinition()
                            {
                                Id = "sapbo:basedocument:Document",
                                LocalNamespace = "https://sap.vendor.example/sapbo/basedocument",
                                LocalName = "Document",
                                DisplayName = "Document",
                                Description = "The document id in SAP",
                                PropertyType = PropertyType.@string,
                                Cardinality = Cardinality.single,
                                Updatability = Updatability.readwrite,
                                Queryable = true
                            }
                        },
                        {
                            "sapbo:basedocument:DocumentComponentID",
                            new PropertyDefinition()
                            {
                                Id = "sapbo:basedocument:DocumentComponentID",
                                LocalNamespace = "https://sap.vendor.example/sapbo/basedocument",
                                LocalName = "DocumentComponentID",
                                DisplayName = "DocumentComponentID",
                                Description = "The document component id in SAP",
                                PropertyType = PropertyType.@string,
                                Cardinality = Cardinality.single,
                                Updatability = Updatability.readwrite,
                                Queryable = true
                            }
                        },
                        {
                            "sapbo:basedocument:synchronized",
                            new PropertyDefinition()
                            {
                                Id = "sapbo:basedocument:synchronized",
                                LocalNamespace = "https://sap.vendor.example/sapbo/basedocument",
                                LocalName = "synchronized",
                                DisplayName = "Synchronized",
                                Description = "Indicates if the document is synchronized in SAP",
                                PropertyType = PropertyType.@string,
                                Cardinality = Cardinality.single,
                                Updatability = Updatability.readwrite,
                                Queryable = true
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// The same pattern with one property; the type and its property use the same namespace
        /// string.
        /// </summary>
        internal static TypeDefinition Sapbo_SAPoffice
        {
            get
            {
                return new TypeDefinition()
                {
                    IdDb = (int)PredefinedType.sapbo_SAPoffice,
                    Id = "sapbo:SAPoffice",
                    ParentId = TypeDefinition.Secondary.Id,
                    Description = "The base SAPoffice type for SAP",
                    DisplayName = "sapbo:SAPoffice",
                    BaseId = BaseObjectTypeId.CmisSecondary,
                    LocalName = "sapbo:SAPoffice",
                    LocalNamespace = "https://sap.vendor.example/sapbo/SAPoffice",
                    TypeMutability = TypeMutability.ReadOnly,
                    Creatable = false,
                    Queryable = false,
                    Fileable = false,
                    PropertyDefinitions = new Dictionary<string, PropertyDefinition>()
                    {
                        {
                            "sapbo:SAPoffice:SAPofficeDocument",
                            new PropertyDefinition()
                            {
                                Id = "sapbo:SAPoffice:SAPofficeDocument",
                                LocalNamespace = "https://sap.vendor.example/sapbo/SAPoffice",
                                LocalName = "SAPofficeDocument",
                                DisplayName = "SAPofficeDocument",
                                Description = "An SAP office document",
                                PropertyType = PropertyType.@string,
                                Cardinality = Cardinality.single,
                                Updatability = Updatability.readwrite,
                                Queryable = true
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// GetPredefined reaches this type only through PredefinedType.sapbo_ArchiveLink;
        /// FindPredefined does not return it by string.
        /// </summary>
        internal static TypeDefinition Sapbo_ArchiveLink
        {
            get
            {
                return new TypeDefinition()
                {
                    IdDb = (int)PredefinedType.sapbo_ArchiveLink,
                    Id = "sapbo:ArchiveLink",
                    ParentId = TypeDefinition.Secondary.Id,
                    Description = "The ArchiveLink type for SAP",
                    DisplayName = "sapbo:ArchiveLink",
                    BaseId = BaseObjectTypeId.CmisSecondary,
                    LocalName = "sapbo:ArchiveLink",
                    LocalNamespace = "https://sap.vendor.example/sapbo/ArchiveLink",
                    TypeMutability = TypeMutability.ReadOnly,
                    Creatable = false,
                    Queryable = false,
                    Fileable = false,
                    PropertyDefinitions = new Dictionary<string, PropertyDefinition>()
                    {
                        {
                            "sapbo:ArchiveLink:ArchiveLinkDocument",
                            new PropertyDefinition()
                            {
                                Id = "sapbo:ArchiveLink:ArchiveLinkDocument",
                                LocalNamespace = "https://sap.vendor.example/sapbo/ArchiveLink",
                                LocalName = "ArchiveLinkDocument",
                                DisplayName = "ArchiveLinkDocument",
                                Description = "An SAP archive link document",
                                PropertyType = PropertyType.@string,
                                Cardinality = Cardinality.single,
                                Updatability = Updatability.readwrite,
                                Queryable = true
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Also reachable only through GetPredefined, as PredefinedType.sapbo_KnowledgeProvider
        /// (-14).
        /// </summary>
        internal static TypeDefinition Sapbo_KnowledgeProvider
        {
            get
            {
                return new TypeDefinition()
                {
                    IdDb = (int)PredefinedType.sapbo_KnowledgeProvider,
                    Id = "sapbo:KnowledgeProvider",
                    ParentId = TypeDefinition.Secondary.Id,
                    Description = "The KnowledgeProvider type for SAP",
                    DisplayName = "sapbo:KnowledgeProvider",
                    BaseId = BaseObjectTypeId.CmisSecondary,
                    LocalName = "sapbo:KnowledgeProvider",
                    LocalNamespace = "https://sap.vendor.example/sapbo/KnowledgeProvider",
                    TypeMutability = TypeMutability.ReadOnly,
                    Creatable = false,
                    Queryable = false,
                    Fileable = false,
                    PropertyDefinitions = new Dictionary<string, PropertyDefinition>()
                    {
                        {
                            "sapbo:KnowledgeProvider:LogicalDocument",
                            new PropertyDefinition()
                            {
                                Id = "sapbo:KnowledgeProvider:LogicalDocument",
                                LocalNamespace = "https://sap.vendor.example/sapbo/ArchiveLink",
                                LocalName = "LogicalDocument",
                                DisplayName = "LogicalDocument",
                                Description = "An SAP KnowledgeProvider document",
                                PropertyType = PropertyType.@string,
                                Cardinality = Cardinality.single,
                                Updatability = Updatability.readwrite,
                                Queryable = true
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Unlike the sapbo types, this one is queryable and sets no LocalNamespace, leaving it
        /// null. Its multi-valued property uses the same id as CommonProperties.RM_HoldIds, written
        /// here as a literal.
        /// </summary>
        internal static TypeDefinition Cmis_rm_hold
        {
            get
            {
                return new TypeDefinition()
                {
                    IdDb = (int)PredefinedType.cmis_rm_hold,
                    Id = "cmis:rm_hold",
                    ParentId = TypeDefinition.Secondary.Id,
                    Description = "Secondary type representing a legal hold that prevents deletion or modification of an object.",
                    DisplayName = "CMIS: Record Management Hold",
                    BaseId = BaseObjectTypeId.CmisSecondary,
                    LocalName = "cmis:rm_hold",
                    TypeMutability = TypeMutability.ReadOnly,
                    Creatable = false,
                    Queryable = true,
                    Fileable = false,
                    PropertyDefinitions = new Dictionary<string, PropertyDefinition>()
                    {
                        {
                            "cmis:rm_holdIds",
                            new PropertyDefinition()
                            {
                                Id = "cmis:rm_holdIds",
                                LocalName = "rm_holdIds",
                                DisplayName = "RM Hold IDs",
                                Description = "Identifiers of the hold (e.g. legal case or retention policy).",
                                PropertyType = PropertyType.@string,
                                Cardinality = Cardinality.multi,
                                Updatability = Updatability.readwrite,
                                Queryable = true
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Negative values used as the IdDb of the predefined types. The ranges -5 to -10 and -15
        /// to -19 are not assigned.
        /// </summary>
        public enum PredefinedType
        {
            Document = -1,
            Folder = -2,
            Item = -3,
            Secondary = -4,
            sapbo_basedocument = -11,
            sapbo_SAPoffice = -12,
            sapbo_ArchiveLink = -13,
            sapbo_KnowledgeProvider = -14,
            cmis_rm_hold = -20
        }

        /// <summary>
        /// Maps an enum value to a freshly built predefined type. An int cast to PredefinedType
        /// that is not one of the nine named values, such as (PredefinedType)(-5), throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static TypeDefinition GetPredefined(TypeDefinition.PredefinedType predefinedType)
        {
            return predefinedType switch
            {
                TypeDefinition.PredefinedType.Document => TypeDefinition.Document,
                TypeDefinition.PredefinedType.Folder => TypeDefinition.Folder,
                TypeDefinition.PredefinedType.Item => TypeDefinition.Item,
                TypeDefinition.PredefinedType.Secondary => TypeDefinition.Secondary,
                TypeDefinition.PredefinedType.sapbo_basedocument => TypeDefinition.Sapbo_basedocument,
                TypeDefinition.PredefinedType.sapbo_SAPoffice => TypeDefinition.Sapbo_SAPoffice,
                TypeDefinition.PredefinedType.sapbo_ArchiveLink => TypeDefinition.Sapbo_ArchiveLink,
                TypeDefinition.PredefinedType.sapbo_KnowledgeProvider => TypeDefinition.Sapbo_KnowledgeProvider,
                TypeDefinition.PredefinedType.cmis_rm_hold => TypeDefinition.Cmis_rm_hold,
                _ => throw new ArgumentOutOfRangeException(nameof(predefinedType), predefinedType, $"The a type with the id '{((int)predefinedType)}' is not recognized (enum value: {predefinedType})!"),
            };
        }

        /// <summary>
        /// Resolves only the four base types by their exact ids. Null or empty input returns null
        /// early, and sapbo: ids, cmis:rm_hold and ids with different casing also return null.
        /// </summary>
        public static TypeDefinition? FindPredefined(string predefinedType)
        {
            if (string.IsNullOrEmpty(predefinedType))
            {
                return null;
            }

            return predefinedType switch
            {
                "cmis:document" => TypeDefinition.Document,
                "cmis:folder" => TypeDefinition.Folder,
                "cmis:item" => TypeDefinition.Item,
                "cmis:secondary" => TypeDefinition.Secondary,
                _ => null,
            };
        }

        /// <summary>
        /// Shallow copy: when includePropertyDefinitions is true, the clone holds the same
        /// dictionary object, so adding or removing entries through the clone changes the original.
        /// The private caches are not copied, so the clone rebuilds them on demand. With false,
        /// PropertyDefinitions stays null, and the clone reports no required fields and finds no
        /// property by full name.
        /// </summary>
        public TypeDefinition ClonePart(bool includePropertyDefinitions)
        {
            var td = new TypeDefinition()
            {
                IdDb = this.IdDb,
                Id = this.Id,
                Description = this.Description,
                DisplayName = this.DisplayName,
                LocalName = this.LocalName,
                LocalNamespace = this.LocalNamespace,
                BaseId = this.BaseId,
                ParentId = this.ParentId,
                Creatable = this.Creatable,
                Fileable = this.Fileable,
                Queryable = this.Queryable,
                FulltextIndexed = this.FulltextIndexed,
                IncludedInSupertypeQuery = this.IncludedInSupertypeQuery,
                ControllablePolicy = this.ControllablePolicy,
                ControllableACL = this.ControllableACL,
                TypeMutability = this.TypeMutability,
                ContentStreamAllowed = this.ContentStreamAllowed,
                Versionable = this.Versionable,
                CreatedBy = this.CreatedBy,
                CreationDate = this.CreationDate,
                ModifiedBy = this.ModifiedBy,
                ModifiedDate = this.ModifiedDate
            };

            if (includePropertyDefinitions)
            {
                td.PropertyDefinitions = this.PropertyDefinitions;
            }

            return td;
        }
    }
}
