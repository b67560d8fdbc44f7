namespace cyroRel.Forms
{
    /// <summary>
    /// Explicit numeric values keep each permission stable if members are added or reordered.
    /// </summary>
    public enum ElementAllowedActionsVisual
    {
        Read = 0,
        CreateNewChildDocuments = 1,
        CreateNewChildElements = 2,
        DeleteChildElements = 3,
        DeleteChildDocuments = 4,
        // AllowedActionVisual: the entry shown when the principal has no access at all
        NoAccess = 5,
    }
}
