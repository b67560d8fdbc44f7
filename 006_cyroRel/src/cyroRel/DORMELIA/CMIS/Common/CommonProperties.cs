
/*
 * Holds the property ids and property definitions that the predefined types are built from.
 * CommonProperties has the ids every base type gets, plus two sapecm: properties. FolderProperties
 * has the three extra folder ids. Each string constant is reused as the Id of its matching
 * definition and is passed to PropertyDefinition.GetLocalName for its LocalName.
 * TypeDefinition.GetDefaultProperties and GetDefaultFolderProperties put these exact static
 * instances into each type's PropertyDefinitions, so every type built from them shares one object
 * per property.
 */
namespace cyroRel.DORMELIA.CMIS.Common
{
    public static class CommonProperties
    {
        /// <summary>
        /// These ids are exact, case-sensitive keys. TypeDefinition.FindDefaultProperty matches the
        /// same strings written out as literals, so changing one here without changing that switch
        /// breaks the lookup.
        /// </summary>
        public const string Name = "cmis:name";
        public const string Description = "cmis:description";
        public const string ObjectId = "cmis:objectId";
        public const string BaseTypeId = "cmis:baseTypeId";
        public const string ObjectTypeId = "cmis:objectTypeId";
        public const string SecondaryObjectTypeIds = "cmis:secondaryObjectTypeIds";
        public const string CreatedBy = "cmis:createdBy";
        public const string CreationDate = "cmis:creationDate";
        public const string LastModifiedBy = "cmis:lastModifiedBy";
        public const string LastModificationDate = "cmis:lastModificationDate";
        public const string ChangeToken = "cmis:changeToken";
        /// <summary>
        /// RM_HoldIds has no definition in this class; the property with this id is built inside
        /// TypeDefinition.Cmis_rm_hold.
        /// </summary>
        public const string RM_HoldIds = "cmis:rm_holdIds";

        /// <summary>
        /// Static readonly fixes only the reference, not the object: the same mutable instance
        /// lands in every type's dictionary, so setting a member on it changes it for all types at
        /// once. Required is true, but SkipDbSave keeps it out of TypeDefinition.GetRequiredFields.
        /// </summary>
        public static readonly PropertyDefinition Cmis_Name = new PropertyDefinition()
        {
            SkipDbSave = true,
            Id = Name,
            LocalName = PropertyDefinition.GetLocalName(Name),
            PropertyType = PropertyType.@string,
            Description = "Name of the object.",
            DisplayName = "Name",
            Inherited = false,
            Required = true,
            Cardinality = Cardinality.single,
            Updatability = Updatability.readwrite,
            Queryable = true,
            Orderable = true
        };

        public static readonly PropertyDefinition Cmis_Description = new PropertyDefinition()
        {
            SkipDbSave = true,
            Id = Description,
            LocalName = PropertyDefinition.GetLocalName(Description),
            PropertyType = PropertyType.@string,
            Description = "Description of the object.",
            DisplayName = "Description",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.readwrite,
            Queryable = true,
            Orderable = true
        };

        /// <summary>
        /// SkipDbSave is set on only the first five definitions (name, description, object id, base
        /// type id, object type id).
        /// </summary>
        public static readonly PropertyDefinition Cmis_ObjectId = new PropertyDefinition()
        {
            SkipDbSave = true,
            Id = ObjectId,
            LocalName = PropertyDefinition.GetLocalName(ObjectId),
            PropertyType = PropertyType.id,
            Description = "Id of the object.",
            DisplayName = "Object Id",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly,
            Queryable = true,
            Orderable = true
        };

        public static readonly PropertyDefinition Cmis_BaseTypeId = new PropertyDefinition()
        {
            SkipDbSave = true,
            Id = BaseTypeId,
            LocalName = PropertyDefinition.GetLocalName(BaseTypeId),
            PropertyType = PropertyType.id,
            Description = "Id of the base object-type for the object.",
            DisplayName = "BaseTypeId",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly,
            Queryable = true,
            Orderable = false
        };

        /// <summary>
        /// Updatability oncreate marks the value as settable only when the object is created. Like
        /// Cmis_Name it is both Required and SkipDbSave, so GetRequiredFields leaves it out.
        /// </summary>
        public static readonly PropertyDefinition Cmis_ObjectTypeId = new PropertyDefinition()
        {
            SkipDbSave = true,
            Id = ObjectTypeId,
            LocalName = PropertyDefinition.GetLocalName(ObjectTypeId),
            PropertyType = PropertyType.id,
            Description = "Id of the object’s type.",
            DisplayName = "ObjectTypeId",
            Inherited = false,
            Required = true,
            Cardinality = Cardinality.single,
            Updatability = Updatability.oncreate,
            Queryable = true,
            Orderable = false
        };

        /// <summary>
        /// From here on SkipDbSave is not set, so these definitions keep the PropertyDefinition
        /// default for it. Cardinality multi makes the value a list of type ids rather than a
        /// single one.
        /// </summary>
        public static readonly PropertyDefinition Cmis_SecondaryObjectTypeIds = new PropertyDefinition()
        {
            Id = SecondaryObjectTypeIds,
            LocalName = PropertyDefinition.GetLocalName(SecondaryObjectTypeIds),
            PropertyType = PropertyType.id,
            Description = "Ids of the object’s secondary types.",
            DisplayName = "SecondaryObjectTypeIds",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.multi,
            Updatability = Updatability.readwrite,
            Queryable = true,
            Orderable = false
        };

        public static readonly PropertyDefinition Cmis_CreatedBy = new PropertyDefinition()
        {
            Id = CreatedBy,
            LocalName = PropertyDefinition.GetLocalName(CreatedBy),
            PropertyType = PropertyType.@string,
            Description = "User who created the object.",
            DisplayName = "CreatedBy",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly,
            Queryable = true,
            Orderable = true
        };

        /// <summary>
        /// Resolution is set only on the two date properties. Time asks for the time of day as well
        /// as the date.
        /// </summary>
        public static readonly PropertyDefinition Cmis_CreationDate = new PropertyDefinition()
        {
            Id = CreationDate,
            LocalName = PropertyDefinition.GetLocalName(CreationDate),
            PropertyType = PropertyType.datetime,
            Description = "DateTime when the object was created.",
            DisplayName = "CreationDate",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly,
            Queryable = true,
            Orderable = true,
            Resolution = DateTimeResolution.Time
        };

        public static readonly PropertyDefinition Cmis_LastModifiedBy = new PropertyDefinition()
        {
            Id = LastModifiedBy,
            LocalName = PropertyDefinition.GetLocalName(LastModifiedBy),
            PropertyType = PropertyType.@string,
            Description = "User who last modified the object.",
            DisplayName = "LastModifiedBy",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly,
            Queryable = true,
            Orderable = true
        };

        public static readonly PropertyDefinition Cmis_LastModificationDate = new PropertyDefinition()
        {
            Id = LastModificationDate,
            LocalName = PropertyDefinition.GetLocalName(LastModificationDate),
            PropertyType = PropertyType.datetime,
            Description = "DateTime when the object was last modified.",
            DisplayName = "LastModificationDate",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly,
            Queryable = true,
            Orderable = true,
            Resolution = DateTimeResolution.Time
        };

        /// <summary>
        /// This is the only definition in CommonProperties that is not queryable; it is also not
        /// orderable.
        /// </summary>
        public static readonly PropertyDefinition Cmis_ChangeToken = new PropertyDefinition()
        {
            Id = ChangeToken,
            LocalName = PropertyDefinition.GetLocalName(ChangeToken),
            PropertyType = PropertyType.@string,
            Description = "Opaque token used for optimistic locking and concurrency checking.",
            DisplayName = "ChangeToken",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly,
            Queryable = false,
            Orderable = false
        };

        /// <summary>
        /// The two sapecm: definitions join the defaults only after
        /// TypeDefinition.InitializeSapEcmProperties(true) has been called, and FindDefaultProperty
        /// never returns them.
        /// </summary>
        public static readonly PropertyDefinition Sapecm_ExternalURI = new PropertyDefinition()
        {
            Id = "sapecm:externalURI",
            LocalName = PropertyDefinition.GetLocalName("sapecm:externalURI"),
            PropertyType = PropertyType.@string,
            Description = "Url to an external resource.",
            DisplayName = "ExternalURI",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.readwrite,
            Queryable = true,
            Orderable = true
        };

        public static readonly PropertyDefinition Sapecm_MimeType = new PropertyDefinition()
        {
            Id = "sapecm:mimeType",
            LocalName = PropertyDefinition.GetLocalName("sapecm:mimeType"),
            PropertyType = PropertyType.@string,
            Description = "Mime type of the external resource.",
            DisplayName = "MimeType",
            Inherited = false,
            Required = false,
            Cardinality = Cardinality.single,
            Updatability = Updatability.readwrite,
            Queryable = true,
            Orderable = true
        };
    }

    /// <summary>
    /// Extra definitions that TypeDefinition.GetDefaultFolderProperties appends after the common
    /// ones.
    /// </summary>
    public static class FolderProperties
    {
        public const string ParentId = "cmis:parentId";
        public const string Path = "cmis:path";
        public const string AllowedChildObjectTypeIds = "cmis:allowedChildObjectTypeIds";

        /// <summary>
        /// Only id, names, type, cardinality and updatability are set here; Inherited, Required,
        /// Queryable and Orderable stay at their PropertyDefinition defaults. nameof yields the
        /// member name, so DisplayName becomes "ParentId".
        /// </summary>
        public static readonly PropertyDefinition Cmis_ParentId = new PropertyDefinition()
        {
            Id = FolderProperties.ParentId,
            LocalName = PropertyDefinition.GetLocalName(FolderProperties.ParentId),
            PropertyType = PropertyType.id,
            Description = "Id of the parent folder of the folder.",
            DisplayName = nameof(ParentId),
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly
        };

        public static readonly PropertyDefinition Cmis_Path = new PropertyDefinition()
        {
            Id = FolderProperties.Path,
            LocalName = PropertyDefinition.GetLocalName(FolderProperties.Path),
            PropertyType = PropertyType.@string,
            Description = "Id of the parent folder of the folder.",
            DisplayName = nameof(Path),
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly
        };

        /// <summary>
        /// Multi-valued and read-only, so this list of allowed child type ids is reported but not
        /// set through this property.
        /// </summary>
        public static readonly PropertyDefinition Cmis_AllowedChildObjectTypeIds = new PropertyDefinition()
        {
            Id = FolderProperties.AllowedChildObjectTypeIds,
            LocalName = PropertyDefinition.GetLocalName(FolderProperties.AllowedChildObjectTypeIds),
            PropertyType = PropertyType.id,
            Description = "Id's of the set of object-types that can be created, moved or filed into this folder.",
            DisplayName = nameof(AllowedChildObjectTypeIds),
            Cardinality = Cardinality.multi,
            Updatability = Updatability.@readonly,
        };
    }
}
