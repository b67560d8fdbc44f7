namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// Type of additional attribute.
    /// </summary>
    /// <remarks>Must correspond to cyroRel.Management.Class.DefinitionRow.Format enum.</remarks>
    /// <see cref="cyroRel.Management.Class.DefinitionRow"/>
    public enum ClassificationFormat
    {
        /// <summary>
        /// Values must stay equal to the server format enum, so never renumber them.
        /// </summary>
        Text = 0,
        TextBlock = 1,
        Date = 2,
        Number = 3,
        Image = 4,        
        TextFileSize = 5,
        Lookup = 6
    }
}
