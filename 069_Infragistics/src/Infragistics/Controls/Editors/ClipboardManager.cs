/*
 * Wraps system clipboard text access with a private in-process fallback. Every method first checks
 * one flag: while it is unset the system Clipboard is used, and the first SecurityException from
 * any call sets it. After that every read and write goes to a private string field for the rest of
 * this instance's life. Only SecurityException is caught; any other exception from the clipboard
 * reaches the caller.
 */
using System.Security;
using System.Windows;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Represents a class that wraps access to the system clip board.
    /// </summary>
    internal class ClipboardManager
    {
        #region Members

        /// <summary>
        /// One-way switch: set on the first SecurityException and never cleared, so the system
        /// clipboard is not tried again.
        /// </summary>
        private bool _exceptionThrownWhenAccessingClipboard;
        /// <summary>
        /// Starts empty, so in fallback mode ContainsText returns false until SetText stores a
        /// non-empty string.
        /// </summary>
        private string _privateClipboardText = string.Empty; 

        #endregion // Members

        #region Internal Methods

        #region ContainsText

        /// <summary>
        /// Reports true if either plain or Unicode text is present; in fallback mode, only a
        /// non-null, non-empty private string counts.
        /// </summary>
        internal bool ContainsText()
        {
            if (_exceptionThrownWhenAccessingClipboard)
            {
                return !string.IsNullOrEmpty(_privateClipboardText);
            }

            try
            {
                return Clipboard.ContainsText(TextDataFormat.Text) || Clipboard.ContainsText(TextDataFormat.UnicodeText);
            }
            catch (SecurityException)
            {
                _exceptionThrownWhenAccessingClipboard = true;

                return !string.IsNullOrEmpty(_privateClipboardText);
            }
        }

        #endregion // ContainsText

        #region GetText

        /// <summary>
        /// Prefers Unicode text and falls back to the plain-text format when no Unicode text is
        /// present.
        /// </summary>
        internal string GetText()
        {
            if (_exceptionThrownWhenAccessingClipboard)
            {
                return this.GetTextPrivate();
            }

            try
            {
                if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
                {
                    return Clipboard.GetText(TextDataFormat.UnicodeText);
                }
                else
                {
                    return Clipboard.GetText(TextDataFormat.Text);
                }
            }
            catch (SecurityException)
            {
                _exceptionThrownWhenAccessingClipboard = true;

                return this.GetTextPrivate();
            }
        }

        #endregion // GetText

        #region SetText

        internal void SetText(string text)
        {
            if (_exceptionThrownWhenAccessingClipboard)
            {
                this.SetTextPrivate(text);
            }
            else
            {
                try
                {
                    // Writes both the plain and Unicode formats, so GetText finds text whichever
                    // format it checks first.
                    Clipboard.SetText(text, TextDataFormat.Text);
                    Clipboard.SetText(text, TextDataFormat.UnicodeText);
                }
                catch (SecurityException)
                {
                    _exceptionThrownWhenAccessingClipboard = true;

                    // If the exception comes from the second write, the first may already have
                    // reached the system clipboard; the text is still stored privately for later
                    // reads.
                    this.SetTextPrivate(text);
                }
            }
        }

        #endregion // SetText 
        #endregion // Internal Methods

            #region Private Methods

            #region GetTextPrivate

        private string GetTextPrivate()
        {
            return _privateClipboardText; 
        } 

            #endregion // GetTextPrivate

            #region SetTextPrivate

        /// <summary>
        /// A null argument is stored as is; ContainsText then reports false because it uses
        /// IsNullOrEmpty.
        /// </summary>
        private void SetTextPrivate(string text)
        {
            _privateClipboardText = text;
        }

        #endregion // SetTextPrivate 

        #endregion // Private Methods
    }
}
