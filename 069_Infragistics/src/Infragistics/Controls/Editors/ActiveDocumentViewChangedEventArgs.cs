using System;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Event arguments for after the active document view has changed.
    /// </summary>
	public class ActiveDocumentViewChangedEventArgs : EventArgs
	{
		#region Member Variables
		
        /// <summary>
        /// Either view may be null, since the constructor stores both values without checking them.
        /// </summary>
        private DocumentViewBase _oldDocumentView;
		private DocumentViewBase _newDocumentView;

		#endregion // Member Variables

		#region Constructor

        /// <summary>
        /// Initializes an instance of the ActiveDocumentViewChangedEventArgs class.
        /// </summary>
        /// <param name="oldDocumentView">Old document view</param>
        /// <param name="newDocumentView">New document view</param>
        public ActiveDocumentViewChangedEventArgs(DocumentViewBase oldDocumentView, DocumentViewBase newDocumentView)
		{
			// No validation here, unlike the other event argument classes, so handlers must be
			// ready for a null old or new view.
			_oldDocumentView = oldDocumentView;
			_newDocumentView = newDocumentView;
		}

		#endregion Constructor

        #region Public Methods

        /// <summary>
        /// Gets new document view.
        /// </summary>
        public DocumentViewBase NewDocumentView
        {
            get { return _newDocumentView; }
        }

		/// <summary>
		/// Gets old document view.
		/// </summary>
        public DocumentViewBase OldDocumentView
        {
            get { return _oldDocumentView; }
		}
		#endregion Public Methods
	}
}
