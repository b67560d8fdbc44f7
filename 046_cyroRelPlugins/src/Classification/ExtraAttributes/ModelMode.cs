using System;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Flags can be combined; ShowClassification and Create are marked as not to be used.
    /// </summary>
    [Flags]
    public enum ModelMode
    {
        /// <summary>
        /// No Flags
        /// </summary>
        None = 0,
        /// <summary>
        /// Current View is launched to make a Extra Attribute retrieved from the plugin visible.
        /// </summary>
        ShowPanel = 1,
        /// <summary>
        /// Deprecated. Do not use
        /// </summary>
        ShowClassification = 2,
        /// <summary>
        /// Current View is launched to edit the settings of the plugin.
        /// </summary>
        Edit = 4,
        /// <summary>
        /// Deprecated. Do not use
        /// </summary>
        Create = 8,
        /// <summary>
        /// The current metadata will be parsed for a document and not for an element
        /// </summary>
        ForDocument = 16, // Metadata for Document
        /// <summary>
        /// The current metadata will be parsed for a hierarchy element.
        /// </summary>
        ForElement = 32 // Metadata for Element
    }
}
