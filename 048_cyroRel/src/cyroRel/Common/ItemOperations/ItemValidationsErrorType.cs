namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Validation error kinds, numbered implicitly from WrongHierarchy as 0.
    /// </summary>
    public enum ItemValidationsErrorType
    {
        WrongHierarchy,
        WrongCutSecurity,
        WrongCopySecurity,
        WrongPasteSecurity,
        SameFolder,
        WrongSite,
        TargetIsNotChildFolder,
        SourceIsDirectChildFolder,
        TooManyLevels,
        NameAlreadyInUse,
        LinkAlreadyExists,
        FailedToCreateLink,
        /// <summary>
        /// Implicit numbering makes WrongOperation 12; the next member is set to 14, leaving 13
        /// unnamed.
        /// </summary>
        WrongOperation,
        // members cyroRel.Forms (003) names (DocumentPasteAsLink)
        ItemLink_Failed_Notification = 14,
    }
}
