namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Describes the different ways that the rich text editor should draw the hidden symbol formatting marks such as a paragraph mark.
    /// </summary>
    public enum HiddenSymbolDisplayMode
    {
        /// <summary>
        /// Hidden format marks are not being displayed.
        /// </summary>
        /// <remarks>
        /// <p class="body">
        /// The value of this field is 0.
        /// </p>
        /// </remarks>
        DoNotDisplay = 0,
        /// <summary>
        /// All hidden format marks are visible, a paragraph mark is displayed as “¶”
        /// </summary>
        /// <remarks>
        /// <p class="body">
        /// The value of this field is 1.
        /// </p>
        /// </remarks>
        DisplayAllHiddenSymbols = 1,
    }
}
