using System;
using Infragistics.Controls.Editors.Primitives;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Provides the data for the <see cref="XamSyntaxEditor.ClipboardOperationExecuted"/> event.
    /// </summary>
    public class ClipboardOperationExecutedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new <see cref="ClipboardOperationExecutedEventArgs"/>.
        /// </summary>
        /// <param name="clipboardOperation">A <see cref="ClipboardOperation"/> value that identifies the clipboard operation that was performed.</param>
        /// <param name="dataObject">A <see cref="SyntaxEditorDataObject"/> object that references the clipboard data.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="dataObject"/> is null.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="clipboardOperation"/> is not a valid <see cref="ClipboardOperation"/> value.</exception>
        public ClipboardOperationExecutedEventArgs(ClipboardOperation clipboardOperation, SyntaxEditorDataObject dataObject)
        {
            // Same check order as the executing event: a null data object is reported before an
            // invalid operation value.
            CoreUtilities.ValidateNotNull(dataObject, "dataObject");
            CoreUtilities.ValidateEnum("clipboardOperation", typeof(ClipboardOperation), clipboardOperation);

            // These values describe an operation that has already run, so there is no Cancel here,
            // unlike the executing arguments.
            this.ClipboardOperation = clipboardOperation;
            this.DataObject = dataObject;
        }

        /// <summary>
        /// Gets a value that identifies the clipboard operation that was performed.
        /// </summary>
        public ClipboardOperation ClipboardOperation { get; private set; }

        /// <summary>
        /// Gets the clipboard data.
        /// </summary>
        public SyntaxEditorDataObject DataObject { get; private set; }
    }
}
