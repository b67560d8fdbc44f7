using System;

namespace Infragistics.Documents.RichText.Serialization
{
    /// <summary>
    /// Provides information when an error has occurred while trying to load a document into a <see cref="RichTextDocumentAdapterBase.Document"/>.
    /// </summary>
    public class DocumentLoadErrorEventArgs : EventArgs
    {
        private readonly Exception _exception;
        /// <summary>
        /// Rethrowing is the default, so an unhandled load error still surfaces to the caller.
        /// </summary>
        private bool _rethrowException = true;

        public DocumentLoadErrorEventArgs(Exception exception)
        {
            this._exception = exception;
        }

        /// <summary>
        /// Gets a descriptive error text.
        /// </summary>
        public string Description
        {
            get
            {
                if (_exception.InnerException == null)
                    return _exception.Message;

                // Only one level of InnerException is included in the description.
                return string.Format("{0}\r\n{1}", _exception.Message, _exception.InnerException.Message);
            }
        }

        /// <summary>
        /// Gets the exception that occurred.
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
        }

        /// <summary>
        /// Gets or sets whether to throw again the exception that occurred.
        /// </summary>
        public bool RethrowException
        {
            get { return _rethrowException; }
            set { _rethrowException = value; }
        }
    }
}
