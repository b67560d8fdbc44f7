using Infragistics.Documents.RichText.Layout;
using Infragistics.Serialization;

namespace Infragistics.Documents.RichText.Serialization
{
    /// <summary>
    /// Provides info to save a document to the clipboard.
    /// </summary>
    public class SaveToClipboardContext
    {
        #region Private Members

        /// <summary>
        /// Passed to Selection.GetClipboardRootNode; null when the public constructor is used.
        /// </summary>
        private readonly int? _clipboardOperationId;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the SaveToClipboardContext class.
        /// </summary>
        /// <param name="selection">The <see cref="Selection"/>.</param>
        /// <param name="format">The format in which to save the document.</param>
        public SaveToClipboardContext(Selection selection, string format) : this(selection, format, null)
        { }

        internal SaveToClipboardContext(Selection selection, string format, int? clipboardOperationId)
        {
            this.Format = format;
            this.Selection = selection;
            this._clipboardOperationId = clipboardOperationId;
        }

        #endregion

        #region Public methods and properties

        /// <summary>
        /// Gets the data to place on the clipboard.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Gets the format in which to save the document.
        /// </summary>
        public string Format { get; private set; }

        /// <summary>
        /// Gets the content nodes that represents the selection in the <see cref="RichTextContentArea"/>.
        /// </summary>
        public Selection Selection { get; private set; }

        /// <summary>
        /// Gets the <see cref="DocumentRootNode"/> corresponding to the current <see cref="Selection"/>.
        /// </summary>
        public DocumentRootNode SelectedContentRootNode { get { return this.Selection.GetClipboardRootNode(this._clipboardOperationId); } }

        #endregion
    }
}
