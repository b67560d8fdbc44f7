using System;
using Infragistics.Documents;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Event arguments for after the current document has changed.
    /// </summary>
    public class DocumentChangedEventArgs : EventArgs
    {
        #region Member Variables
        
		/// <summary>
		/// Neither document is validated, so either may be null, for example when a document is
		/// first attached or later cleared.
		/// </summary>
		private TextDocument _oldDocument;
        private TextDocument _newDocument;

		#endregion // Member Variables

        #region Constructor

        /// <summary>
		/// Constructor for the document changed event argument class.
		/// </summary>
        public DocumentChangedEventArgs(TextDocument oldDocument, TextDocument newDocument)
		{
			_oldDocument = oldDocument;
			_newDocument = newDocument;
		}

		#endregion Constructor

        #region Public Methods

        /// <summary>
        /// Gets the new document.
        /// </summary>
        public TextDocument NewDocument
        {
            get { return _newDocument; }
        }

		/// <summary>
		/// Gets the old document.
		/// </summary>
        public TextDocument OldDocument
        {
            get { return _oldDocument; }
        }

        #endregion Public Methods
    }
}
