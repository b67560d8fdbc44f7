/*
 * Event argument types for the syntax editor: selection changed, selection dragging, selection
 * dropping, split status changed and a general view event. Each constructor passes its arguments
 * to CoreUtilities.ValidateNotNull before storing them, and stores them in properties with private
 * setters. Only the dragging and dropping types add a public Cancel that a handler can set.
 */
using System;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Provides data for the <see cref="XamSyntaxEditor.SelectionChanged"/> event.
    /// </summary>
    public class SyntaxEditorSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries only the editor view whose selection changed; a null view is rejected.
        /// </summary>
        public SyntaxEditorSelectionChangedEventArgs(EditorDocumentView documentView)
        {
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            this.DocumentView = documentView;
        }

        public EditorDocumentView DocumentView { get; private set; }
    }

    /// <summary>
    /// Provides data for when a selection is being dragged.
    /// </summary>
    public class SelectionDraggingEventArgs : EventArgs
    {
        /// <summary>
        /// Both the view and the dragged data are required before they are stored.
        /// </summary>
        public SelectionDraggingEventArgs(EditorDocumentView documentView, SyntaxEditorDataObject dataObject)
        {
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            CoreUtilities.ValidateNotNull(dataObject, "dataObject");

            this.DocumentView = documentView;
            this.DataObject = dataObject;
        }

        /// <summary>
        /// Cancel starts false and is the only member a handler can change on this type.
        /// </summary>
        public bool Cancel { get; set; }
        public SyntaxEditorDataObject DataObject { get; private set; }
        public EditorDocumentView DocumentView { get; private set; }
    }

    /// <summary>
    /// Provides data for when a dragged selection is being dropped.
    /// </summary>
    public class SelectionDroppingEventArgs : EventArgs
    {
        /// <summary>
        /// Besides the view and data, records where the drop lands, whether the drag came from
        /// outside the editor and whether the drop is a move; every argument goes through the null
        /// check.
        /// </summary>
        public SelectionDroppingEventArgs(EditorDocumentView documentView, SyntaxEditorDataObject dataObject, SnapshotPoint dropPoint, bool isDragSourceExternal, bool isOperationMove)
        {
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            CoreUtilities.ValidateNotNull(dataObject, "dataObject");
            CoreUtilities.ValidateNotNull(dropPoint, "dropPoint");
            CoreUtilities.ValidateNotNull(isDragSourceExternal, "isDragSourceExternal");
            CoreUtilities.ValidateNotNull(isOperationMove, "isOperationMove");

            this.DocumentView = documentView;
            this.DataObject = dataObject;
            this.DropPoint = dropPoint;
            this.IsDragSourceExternal = isDragSourceExternal;
            this.IsOperationMove = isOperationMove;
        }

        /// <summary>
        /// Starts false; the one writable member, like Cancel on the dragging arguments.
        /// </summary>
        public bool Cancel { get; set; }
        public SyntaxEditorDataObject DataObject { get; private set; }
        public EditorDocumentView DocumentView { get; private set; }
        public SnapshotPoint DropPoint { get; private set; }
        public bool IsDragSourceExternal { get; private set; }
        public bool IsOperationMove { get; private set; }
    }

    /// <summary>
    /// Pairs the split status before and after a change; the constructor takes the old status
    /// first, then the new one.
    /// </summary>
    public class SplitStatusChangedEventArgs : EventArgs
    {
        public SplitStatusChangedEventArgs(EditorDocumentViewSplitStatus oldSplitStatus, EditorDocumentViewSplitStatus newSplitStatus)
        {
            CoreUtilities.ValidateNotNull(oldSplitStatus, "oldSplitStatus");
            CoreUtilities.ValidateNotNull(newSplitStatus, "newSplitStatus");
            this.OldSplitStatus = oldSplitStatus;
            this.NewSplitStatus = newSplitStatus;
        }

        public EditorDocumentViewSplitStatus NewSplitStatus { get; private set; }

        public EditorDocumentViewSplitStatus OldSplitStatus { get; private set; }
    }

    #region ViewEvents

    /// <summary>
    /// Provides data for events that relate to a document view.
    /// </summary>
    public class ViewEventArgs : EventArgs
    {
        /// <summary>
        /// Typed to DocumentViewBase rather than EditorDocumentView, so it can carry any document
        /// view; a null view is rejected.
        /// </summary>
        public ViewEventArgs(DocumentViewBase documentView)
        {
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            this.DocumentView = documentView;
        }

        public DocumentViewBase DocumentView { get; private set; }

    }
    #endregion // ViewEvents
}
