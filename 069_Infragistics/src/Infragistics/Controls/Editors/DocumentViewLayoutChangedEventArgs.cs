using System;
using System.Collections.Generic;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Event arguments for when the layout of a document view has changed.
    /// </summary>
    public class DocumentViewLayoutChangedEventArgs : EventArgs
    {
        #region Member Variables

        /// <summary>
        /// Each line belongs to one of three groups: new or reformatted, deleted, or only moved
        /// without being reformatted.
        /// </summary>
        IEnumerable<DocumentViewLine> _newOrReformattedLines;
        IEnumerable<DocumentViewLine> _deletedLines;
        IEnumerable<DocumentViewLine> _translatedLines;

        #endregion // Member Variables

        #region Constructor

        /// <summary>
        /// Initializes an instance of the DocumentViewLayoutChangedEventArgs class.
		/// </summary>
        /// <param name="newOrReformattedLines">A <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="DocumentViewLine"/> objects that represent lines that were new or reformatted</param>
        /// <param name="deletedLines">A <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="DocumentViewLine"/> objects that represent lines that were removed</param>
        /// <param name="translatedLines">A <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="DocumentViewLine"/> objects that represent lines that were simply moved</param>
        /// <exception cref="ArgumentNullException">If <paramref name="newOrReformattedLines"/> is <c>null</c></exception>
        /// <exception cref="ArgumentNullException">If <paramref name="deletedLines"/> is <c>null</c></exception>
        /// <exception cref="ArgumentNullException">If <paramref name="translatedLines"/> is <c>null</c></exception>
        public DocumentViewLayoutChangedEventArgs(IEnumerable<DocumentViewLine> newOrReformattedLines, IEnumerable<DocumentViewLine> deletedLines, IEnumerable<DocumentViewLine> translatedLines)
        {
            // Empty sequences are accepted; only null is refused, so a change that touched no
            // lines of a kind should pass an empty sequence.
            CoreUtilities.ValidateNotNull(newOrReformattedLines, "newOrReformattedLines");
            CoreUtilities.ValidateNotNull(deletedLines, "deletedLines");
            CoreUtilities.ValidateNotNull(translatedLines, "translatedLines");

            // The sequences are stored as given, not copied, so a lazy or mutable source is
            // enumerated whenever a handler reads it.
            _newOrReformattedLines = newOrReformattedLines;
            _deletedLines = deletedLines;
            _translatedLines = translatedLines;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Returns a <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="DocumentViewLine"/> objects representing lines that were removed.  
        /// </summary>
        public IEnumerable<DocumentViewLine> DeletedLines
        {
            get { return _deletedLines; }
        }

        /// <summary>
        /// Returns a <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="DocumentViewLine"/> objects representing lines that were either newly formatted or reformatted.  
        /// </summary>
        public IEnumerable<DocumentViewLine> NewOrReformattedLines
        {
            get { return _newOrReformattedLines; }
        }

        /// <summary>
        /// Returns a <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="DocumentViewLine"/> objects representing lines that were simply moved.  
        /// </summary>
        public IEnumerable<DocumentViewLine> TranslatedLines
        {
            get { return _translatedLines; }
        }

        #endregion Public Properties
    }
}
