using Infragistics.Documents;
using Infragistics.Collections;
using Infragistics.Controls.Editors.Primitives;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Helper class used by the XamSyntaxEditor.Undo(int count) method. An instance of this class is created
    /// for each caret location. This instance then subscribes to the OnUndoExecuted event of the TextDocument
    /// persisting the caret manipulation.
    /// </summary>
    internal class UndoCallbackHelper
    {
        /// <summary>
        /// Captures a text location rather than a snapshot point, so the caret position survives
        /// the snapshot changes the undo itself makes.
        /// </summary>
        Infragistics.Documents.Parsing.TextLocation _caretTextLocation;
		EditorDocumentView _documentView;

        internal UndoCallbackHelper(Infragistics.Documents.Parsing.TextLocation caretTextLocation, EditorDocumentView documentView)
        {
            _caretTextLocation = caretTextLocation;
            _documentView = documentView;
        }

        /// <summary>
        /// Handler for the when an undo occurrs. It sets the caret position of the XamSyntaxEditor.
        /// </summary>
        internal void OnUndoExecuted(TextDocumentUndoUnit unit, Infragistics.Undo.UndoExecuteContext executeInfo)
        {
			// The undo event may come from other documents, so only units that target this
			// editor's document move the caret.
			if (unit.Target == _documentView.SyntaxEditor.Document)
			{
				_documentView.Caret.SetSnapshotPoint(_caretTextLocation, true);
			}
        }
    }
}
