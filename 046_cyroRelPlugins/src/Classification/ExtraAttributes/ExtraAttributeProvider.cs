namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// ExtraAttributeProvider manage the connection of a ExtraAttribute to a HierarchyElement
    /// </summary>
    public enum ExtraAttributeProvider
    {
        /// <summary>
        /// No Provider assigned. This will throw an exception
        /// </summary>
        None = 0,
        /// <summary>
        /// Will use ElementFormatBlobs to store
        /// </summary>
        Blob = 1,
        /// <summary>
        /// Will use ElementFields to link data from a grid view onto the element
        /// </summary>
        ItemFields = 2,
        /// <summary>
        /// Undocumented; the numeric values are fixed, so existing entries must keep them and new
        /// ones must use fresh values.
        /// </summary>
        Repository = 3,

        /// <summary>
        /// connection to extern database
        /// </summary>
        ExternalSource = 4,

        /// <summary>
        /// Will use Grid Elements to link data onto the element
        /// </summary>
        GridRepository = 5,

        /// <summary>
        /// Will use Grid Elements to link data onto the element, but in a second step regenerate the display with also linked elements of another element
        /// </summary>
        LinkedGridRepository = 6

    }
}
