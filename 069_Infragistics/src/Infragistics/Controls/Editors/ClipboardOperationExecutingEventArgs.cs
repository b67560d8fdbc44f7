using System;
using System.ComponentModel;
using Infragistics.Controls.Editors.Primitives;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Provides the data for the <see cref="XamSyntaxEditor.ClipboardOperationExecuting"/> event.
    /// </summary>
    public class ClipboardOperationExecutingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Initializes a new <see cref="ClipboardOperationExecutingEventArgs"/>.
        /// </summary>
        /// <param name="clipboardOperation">A <see cref="ClipboardOperation"/> value that identifies the clipboard operation that will be performed.</param>
        /// <param name="dataObject">A <see cref="SyntaxEditorDataObject"/> object that references the clipboard data.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="dataObject"/> is null.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="clipboardOperation"/> is not a valid <see cref="ClipboardOperation"/> value.</exception>
        public ClipboardOperationExecutingEventArgs(ClipboardOperation clipboardOperation, SyntaxEditorDataObject dataObject)
        {
            // The data object is checked before the enum, so when both are bad the caller gets
            // ArgumentNullException, not ArgumentException.
            CoreUtilities.ValidateNotNull(dataObject, "dataObject");
            CoreUtilities.ValidateEnum("clipboardOperation", typeof(ClipboardOperation), clipboardOperation);

            // Both properties have private setters, so handlers can only cancel the operation and
            // cannot swap it for another.
            this.ClipboardOperation = clipboardOperation;
            this.DataObject = dataObject;
        }

        /// <summary>
        /// Gets a value that identifies the clipboard operation that will be performed.
        /// </summary>
        public ClipboardOperation ClipboardOperation { get; private set; }

        /// <summary>
        /// Gets the clipboard data.
        /// </summary>
        public SyntaxEditorDataObject DataObject { get; private set; }
    }
}
