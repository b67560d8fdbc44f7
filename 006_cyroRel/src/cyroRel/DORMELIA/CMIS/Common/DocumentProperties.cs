using System;

namespace cyroRel.DORMELIA.CMIS.Common
{
 /* Open CMIS Specification LSIG, Version 1.0 Candidate.pdf

    cmis:document Properties

    The CMIS base type cmis:document includes the base type cmis:document and all of its sub-types, 
    defined as properties of the repository object.
    There SHOULD be a property definition for each property below in the repository.
    The property definitions SHOULD have all of the attributes as described in the
    section above regarding Property Definitions that are either specified as RECOMMENDED or assigned a
    specific value.

    If any constraints on these values are present in the repository, they SHOULD fit with the descriptions 
    given in this table. If a repository defines a sub-type of cmis:document and does not explicitly state 
    the semantics of a given property present in cmis:document or a parent of the repository, 
    the repository SHOULD follow the semantics as presented in this table.

    ----- BEGIN TABLE
    Property Name Property Type Cardinality Description
    (M, R, O, NP) (M, R, O, NP)
    cmis:isImmutable boolean single Defines if the object can be modified.
                                    If TRUE the repository MUST throw an error at any attempt to update or
                                    delete the object.
    cmis:isLatestVersion boolean single If TRUE the document object is the latest version (most recent last
                                    modification date) in its version series. FALSE otherwise.
    cmis:isMajorVersion boolean single If TRUE the document object is a major version in its version series.
                                    FALSE otherwise.
    cmis:isLatestMajorVersion boolean single If TRUE the document object is the latest major version in its version series.
                                    FALSE otherwise.
    cmis:isPrivateWorkingCopy boolean single If TRUE the document object is a Private Working Copy
                                    FALSE otherwise
    cmis:versionLabel string single Textual description the position of an individual object with respect to
                                    the version series. (For example, 'version 1.0'). MAY be 'not set'
    cmis:versionSeriesId ID single Id of the version series for this object.
    cmis:isVersionSeriesChecked boolean single TRUE if there currenly exists a Private Working Copy for this version
                                    Out series. FALSE otherwise
    cmis:versionSeriesCheckedO string single If cmis:isVersionSeriesCheckedOut is TRUE:
    utBy An identifier for the user who created
    the Private Working Copy.
    'Not set' otherwise.
    cmis:versionSeriesCheckedO ID single If cmis:isVersionSeriesCheckedOut is TRUE:
    utId The object id for the Private Working
    Copy.
    'Not set' otherwise.
    cmis:checkinComment string single Textual comment associated with the given version. MAY be 'not set'
    cmis:contentStreamLength integer single Length of the content stream (in bytes).
    cmis:contentStreamMimeType String single MIME type of the content stream.
    cmis:contentStreamFileName String single File name of the content stream.
    cmis:contentStreamId ID single Id of the content stream
    ----- END TABLE

    If a repository defines a subtype (secondary or more often primary) of cmis:document and does not 
    explicitly state the semantics of a given property present in cmis:document or a parent of the 
    repository, the repository SHOULD follow the semantics as presented in this table.

    */

	/// <summary>
    /// Collection of well-known CMIS properties to use with the cmis:document base type
	/// </summary>
    public static class DocumentProperties
    {
        /// <summary>
        /// The constant string for cmis:isImmutable
        /// </summary>
        public const string IsImmutable = "cmis:isImmutable";
        /// <summary>
        /// The constant string for cmis:isLatestVersion
        /// </summary>
        public const string IsLatestVersion = "cmis:isLatestVersion";
        /// <summary>
        /// The constant string for cmis:isMajorVersion
        /// </summary>
        public const string IsMajorVersion = "cmis:isMajorVersion";
        /// <summary>
        /// The constant string for cmis:isLatestMajorVersion
        /// </summary>
        public const string IsLatestMajorVersion = "cmis:isLatestMajorVersion";
        /// <summary>
        /// The constant string for cmis:isPrivateWorkingCopy
        /// </summary>
        public const string IsPrivateWorkingCopy = "cmis:isPrivateWorkingCopy";
        /// <summary>
        /// The constant string for cmis:versionLabel
        /// </summary>
        public const string VersionLabel = "cmis:versionLabel";
        /// <summary>
        /// The constant string for cmis:versionSeriesId
        /// </summary>
        public const string VersionSeriesId = "cmis:versionSeriesId";
        /// <summary>
        /// The constant string for cmis:isVersionSeriesCheckedOut
        /// </summary>
        public const string IsVersionSeriesCheckedOut = "cmis:isVersionSeriesCheckedOut";
        /// <summary>
        /// The constant string for cmis:versionSeriesCheckedOutBy
        /// </summary>
        public const string VersionSeriesCheckedOutBy = "cmis:versionSeriesCheckedOutBy";
        /// <summary>
        /// The constant string for cmis:versionSeriesCheckedOutId
        /// </summary>
        public const string VersionSeriesCheckedOutId = "cmis:versionSeriesCheckedOutId";
        /// <summary>
        /// The constant string for cmis:checkinComment
        /// </summary>
        public const string CheckinComment = "cmis:checkinComment";
        /// <summary>
        /// The constant string for cmis:contentStreamLength
        /// </summary>
        public const string ContentStreamLength = "cmis:contentStreamLength";
        /// <summary>
        /// The constant string for cmis:contentStreamMimeType
        /// </summary>
        public const string ContentStreamMimeType = "cmis:contentStreamMimeType";
        /// <summary>
        /// The constant string for cmis:contentStreamFileName
        /// </summary>
        public const string ContentStreamFileName = "cmis:contentStreamFileName";
        /// <summary>
        /// The constant string for cmis:contentStreamId
        /// </summary>
        public const string ContentStreamId = "cmis:contentStreamId";

        /// <summary>
        /// The cmis:isImmutable property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_IsImmutable = new PropertyDefinition()
        {
            Id = "cmis:isImmutable",
            LocalName = PropertyDefinition.GetLocalName("cmis:isImmutable"),
            PropertyType = PropertyType.boolean,
            Description = "Defines if the object can be modified. If TRUE the repository MUST throw an error at any attempt to update or delete the object.",
            DisplayName = "IsImmutable",
            Cardinality = Cardinality.single,
            Updatability = Updatability.@readonly,
        };

        /// <summary>
        /// The cmis:isLatestVersion property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_IsLatestVersion = new PropertyDefinition()
        {
            Id = "cmis:isLatestVersion",
            LocalName = PropertyDefinition.GetLocalName("cmis:isLatestVersion"),
            PropertyType = PropertyType.boolean,
            Description = "TRUE if the document object is the latest version (most recent last modification date) in its version series. FALSE otherwise. MUST be FALSE for Private Working Copy objects.\r\n",
            DisplayName = "IsLatestVersion",
        };

        /// <summary>
        /// The cmis:isMajorVersion property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_IsMajorVersion = new PropertyDefinition()
        {
            Id = "cmis:isMajorVersion",
            LocalName = PropertyDefinition.GetLocalName("cmis:isMajorVersion"),
            PropertyType = PropertyType.boolean,
            Description = "TRUE if the document object is a major version in its version series. FALSE otherwise. MUST be FALSE for Private Working Copy objects.",
            DisplayName = "IsMajorVersion",
        };

        /// <summary>
        /// The cmis:isLatestMajorVersion property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_IsLatestMajorVersion = new PropertyDefinition()
        {
            Id = "cmis:isLatestMajorVersion",
            LocalName = PropertyDefinition.GetLocalName("cmis:isLatestMajorVersion"),
            PropertyType = PropertyType.boolean,
            Description = "TRUE if the document object is the latest major version in its version series. FALSE otherwise. MUST be FALSE for Private Working Copy objects.",
            DisplayName = "IsLatestMajorVersion",
        };

        /// <summary>
        /// The cmis:isPrivateWorkingCopy property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_IsPrivateWorkingCopy = new PropertyDefinition()
        {
            Id = "cmis:isPrivateWorkingCopy",
            LocalName = PropertyDefinition.GetLocalName("cmis:isPrivateWorkingCopy"),
            PropertyType = PropertyType.boolean,
            Description = "TRUE if the document object is a Private Working Copy. FALSE otherwise",
            DisplayName = "IsPrivateWorkingCopy",
        };

        /// <summary>
        /// The cmis:versionLabel property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_VersionLabel = new PropertyDefinition()
        {
            Id = "cmis:versionLabel",
            LocalName = PropertyDefinition.GetLocalName("cmis:versionLabel"),
            PropertyType = PropertyType.@string,
            Description = "Textual description the position of an individual object with respect to the version series. (For example, 'version 1.0'). MAY be 'not set'",
            DisplayName = "VersionLabel",
        };

        /// <summary>
        /// The cmis:versionSeriesId property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_VersionSeriesId = new PropertyDefinition()
        {
            Id = "cmis:versionSeriesId",
            LocalName = PropertyDefinition.GetLocalName("cmis:versionSeriesId"),
            PropertyType = PropertyType.id,
            Description = "Id of the version series for this object.",
            DisplayName = "VersionSeriesId",
        };

        /// <summary>
        /// The cmis:isVersionSeriesCheckedOut property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_IsVersionSeriesCheckedOut = new PropertyDefinition()
        {
            Id = "cmis:isVersionSeriesCheckedOut",
            LocalName = PropertyDefinition.GetLocalName("cmis:isVersionSeriesCheckedOut"),
            PropertyType = PropertyType.boolean,
            Description = "TRUE if there currenly exists a Private Working Copy for this version series. FALSE otherwise",
            DisplayName = "IsVersionSeriesCheckedOut",
        };

        /// <summary>
        /// The cmis:versionSeriesCheckedOutBy property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_VersionSeriesCheckedOutBy = new PropertyDefinition()
        {
            Id = "cmis:versionSeriesCheckedOutBy",
            LocalName = PropertyDefinition.GetLocalName("cmis:versionSeriesCheckedOutBy"),
            PropertyType = PropertyType.@string,
            Description = "If cmis:isVersionSeriesCheckedOut is TRUE: An identifier for the user who created the Private Working Copy. 'Not set' otherwise.",
            DisplayName = "VersionSeriesCheckedOutBy",
        };

        /// <summary>
        /// The cmis:versionSeriesCheckedOutId property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_VersionSeriesCheckedOutId = new PropertyDefinition()
        {
            Id = "cmis:versionSeriesCheckedOutId",
            LocalName = PropertyDefinition.GetLocalName("cmis:versionSeriesCheckedOutId"),
            PropertyType = PropertyType.id,
            Description = "If cmis:isVersionSeriesCheckedOut is TRUE: The object id for the Private Working Copy. 'Not set' otherwise.",
            DisplayName = "VersionSeriesCheckedOutId",
        };

        /// <summary>
        /// The cmis:checkinComment property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_CheckinComment = new PropertyDefinition()
        {
            Id = "cmis:checkinComment",
            LocalName = PropertyDefinition.GetLocalName("cmis:checkinComment"),
            PropertyType = PropertyType.@string,
            Description = "Textual comment associated with the given version. MAY be 'not set'",
            DisplayName = "CheckinComment",
        };

        /// <summary>
        /// The cmis:contentStreamLength property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_ContentStreamLength = new PropertyDefinition()
        {
            Id = "cmis:contentStreamLength",
            LocalName = PropertyDefinition.GetLocalName("cmis:contentStreamLength"),
            PropertyType = PropertyType.integer,
            Description = "Length of the content stream (in bytes).",
            DisplayName = "ContentStreamLength",
        };

        /// <summary>
        /// The cmis:contentStreamMimeType property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_ContentStreamMimeType = new PropertyDefinition()
        {
            Updatability = Updatability.@readonly,
            Id = "cmis:contentStreamMimeType",
            LocalName = PropertyDefinition.GetLocalName("cmis:contentStreamMimeType"),
            PropertyType = PropertyType.@string,
            Description = "MIME type of the content stream.",
            DisplayName = "ContentStreamMimeType",
        };

        /// <summary>
        /// The cmis:contentStreamFileName property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_ContentStreamFileName = new PropertyDefinition()
        {
            Updatability = Updatability.@readonly,
            Id = "cmis:contentStreamFileName",
            LocalName = PropertyDefinition.GetLocalName("cmis:contentStreamFileName"),
            PropertyType = PropertyType.@string,
            Description = "File name of the content stream.",
            DisplayName = "ContentStreamFileName",
        };

        /// <summary>
        /// The cmis:ContentStreamId property definition
        /// </summary>
        public static readonly PropertyDefinition Cmis_ContentStreamId = new PropertyDefinition()
        {
            Id = "cmis:contentStreamId",
            LocalName = PropertyDefinition.GetLocalName("cmis:contentStreamId"),
            PropertyType = PropertyType.id,
            Description = "Id of the content stream",
            DisplayName = "ContentStreamId"
        };
    }
}
