namespace Infragistics.Documents.RichText.Serialization
{
    /// <summary>
    /// Represents a base class for providers that load and save documents in a serialization format.
    /// </summary>
    public abstract class SerializationProviderBase
    {
        #region Public methods and properties

        /// <summary>
        /// Gets or sets the clipboard formats supported by the provider.
        /// </summary>
        public string SupportedClipboardFormats { get; set; }

        #endregion

        #region Protected methods

        /// <summary>
        /// Loads a document using the specified context.
        /// </summary>
        protected internal abstract void LoadDocument(LoadDocumentContext context);

        /// <summary>
        /// Saves a document using the specified context.
        /// </summary>
        protected internal abstract void SaveDocument(SaveDocumentContext context);

        /// <summary>
        /// Loads content from the clipboard. Returns <c>null</c> by default.
        /// </summary>
        protected internal virtual LoadFromClipboardResult LoadFromClipboard(LoadFromClipboardContext context)
        {
            // A null result means the provider does not load from the clipboard; override to
            // supply content.
            return null;
        }

        /// <summary>
        /// Saves content to the clipboard. Returns <c>false</c> by default.
        /// </summary>
        protected internal virtual bool SaveToClipboard(SaveToClipboardContext context)
        {
            // Returning false reports that nothing was placed on the clipboard; overrides return
            // true after setting context.Data.
            return false;
        }

        #endregion
    }
}
