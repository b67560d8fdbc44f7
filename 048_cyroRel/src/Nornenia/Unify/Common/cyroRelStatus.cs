namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Status defines the response which a method can return.
    /// </summary>
    public enum cyroRelStatus
    {
        /// <summary>
        /// NotSet is 0 and is the default of an unassigned status.
        /// </summary>
        NotSet = 0,
        UnknownError = 1,
        InvalidArgument = 2,
        ConfigurationError = 3,
        Unauthenticated = 4,
        Timeout = 5,

        #region Not Found [Not allowed to read]

        /// <summary>
        /// 100-199 not found state codes (eg: Folder XY not found)
        /// NOTE: ONLY use these values if you are allowed and authorized to read the item! 
        /// </summary>
        NotFound = 100,
        /// <summary>
        /// Specific codes stay inside their hundred block, so a range check on the block still
        /// classifies them.
        /// </summary>
        NotFoundFolder = 101,
        NotFoundDocument = 102,
        NotFoundFormatId = 103,
        NotFoundHierarchySite = 104,
        NotFoundName = 105,
        NotFoundUser = 106,
        NotFoundFormat = 107,

        #endregion

        #region Not Allowed [Not allowed to perform action]

        /// <summary>
        /// 200-299 not allowed state codes (eg: change Hierarchy of a not moveable folder)
        /// </summary>
        NotAllowed = 200,
        NotAllowedHierarchySiteType = 201,
        /// <summary>
        /// Falls in the 200 block, so it counts as not allowed.
        /// </summary>
        DocumentIsProtected = 202,

        #endregion

        #region NullOrEmpty [Required field is not set]

        /// <summary>
        /// 300-399 null or empty state codes (eg: a required item in not present)
        /// </summary>
        NameIsEmptyOrNull = 300,
        NameValueIsEmptyOrNull = 301,
        NameValueListIsEmptyOrNull = 302,

        #endregion

        #region Modify [Can not perform modification]

        /// <summary>
        /// 400-499 modify state codes (eg: can't modify deleted document)
        /// </summary>
        Modify = 400,
        ModifyFolder = 401,
        ModifyDocument = 402,

        #endregion

        #region Invalid

        /// <summary>
        /// 500-599 ivalid state codes (eg: the received itemUri can't be parsed)
        /// </summary>
        InvalidItemUri = 500,
        /// <summary>
        /// Belongs to the 500 invalid block together with InvalidItemUri.
        /// </summary>
        ValuesCannotConverted = 501,

        #endregion

        #region Reached limitations

        /// <summary>
        /// 600-699 Limitations
        /// </summary>
        SearchResultLimitReached = 601,
        /// <summary>
        /// This block starts at 601; 600 itself has no member.
        /// </summary>
        SearchValueExpansionLimitReached = 602,

        #endregion

        // members 035 (TaskResult fault mapping) uses:
        EDocumentNotCheckedOut = 403,
        // members 035 (HierarchyProviderExtensions) uses
        REQESTED_VERSION_NOT_FOUND = 108,
        // member 035 (PurgeRequestFinish: the confirmation workflow is not configured uniquely) uses
        INVALID_WORKFLOWS = 502,
        // members cyroRel.Forms (003) names (FolderPasteAsLink, PurgeRequestHelper)
        Recursion = 603,
        NoMatchingMetaData = 604,
        InvalidOperation = 605,
        UserNotEntitled = 606,
    }
}
