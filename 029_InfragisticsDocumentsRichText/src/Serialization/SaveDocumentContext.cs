using System.IO;
using System;

namespace Infragistics.Documents.RichText.Serialization
{
    /// <summary>
    /// Provides data to save a document to a serialization format.
    /// </summary>
    public class SaveDocumentContext
    {
        #region Constructor

        /// <summary>
        /// Creates a new instance of the SaveDocumentContext class using the specified stream containing the content of the document.
        /// </summary>
        /// <param name="documentRootNode">The document root node that contains the document content to save.</param>
        /// <param name="stream">The stream that contains the document content to save.</param>
        /// <param name="options">The options to use when saving the document.</param>
        public SaveDocumentContext(DocumentRootNode documentRootNode, Stream stream, SaveOptionsBase options = null)
        {
            DocumentRootNode = documentRootNode;
            Options = options;
            Stream = stream;
        }

        #endregion

        #region Public methods and properties

        #region Options

        /// <summary>
        /// Returns the options as the specified type. If options are not specified the default options are returned.
        /// </summary>
        public T GetOptions<T>(T defaultOptions) where T : SaveOptionsBase
        {
            // A null Options means the caller chose no options, so the provider's defaults apply.
            if (Options == null)
                return defaultOptions;

            // Options of the wrong type are rejected rather than ignored, so a provider never
            // silently saves with its defaults.
            var options = Options as T;
            if (options == null)
                throw new System.ArgumentException(string.Format("The options must be an instance of type {0}.", typeof(T).Name), "options");

            return options;
        }

        #endregion

        /// <summary>
        /// Gets the document root node that contains the document content to save.
        /// </summary>
        public DocumentRootNode DocumentRootNode { get; private set; }

        /// <summary>
        /// Gets the options to use when saving.
        /// </summary>
        public SaveOptionsBase Options { get; private set; }

        /// <summary>
        /// Gets the stream that contains the document content to save.
        /// </summary>
        public Stream Stream { get; private set; }

        #endregion
    }
}
