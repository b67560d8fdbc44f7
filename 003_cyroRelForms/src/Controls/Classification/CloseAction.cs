namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// CLose Action indicates what action is to be are taken on the window.
    /// </summary>
    /// <description>
    /// CancelWithQuery - will revert changes and close window after asking for confirmation (in case no
    /// changes where made it will close without asking).
    /// Cancel - will revert changes and close window almost immediately.
    /// Ok - will save document and close window, without user interaction (no message box).
    /// </description>
    public enum CloseAction
    {
        /// <summary>
        /// CancelWithQuery is the default value, so an unset action asks before discarding changes.
        /// </summary>
        CancelWithQuery,
        Cancel,
        Ok
    }
}
