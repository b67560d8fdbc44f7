namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// Identification of action which has caused opening of the window.
    /// </summary>
    public enum ClassificationType
    {
        /// <summary>New element creation.</summary>
        NewElement = 0,

        /// <summary>New document creation.</summary>
        NewDocument,

        /// <summary>Modification of element attributes.</summary>
        ModifyElement,

        /// <summary>Modification of document attributes.</summary>
        ModifyDocument,

        /// <summary>Move of element.</summary>
        MoveElement,

        /// <summary>Move of document.</summary>
        MoveDocument,

        /// <summary>Copy of document.</summary>
        CopyDocument,
    }
}
