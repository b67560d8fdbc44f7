namespace cyroRel.Forms
{
    /// <summary>
    /// Explicit values mean stored or compared numbers keep their meaning if members are reordered.
    /// </summary>
    public enum DocumentAllowedActionsVisual
    {
        Read = 0,
        ModifyDocument = 1,
        // AllowedActionVisual: the entry shown when the principal has no access at all
        NoAccess = 2,
    }
}
