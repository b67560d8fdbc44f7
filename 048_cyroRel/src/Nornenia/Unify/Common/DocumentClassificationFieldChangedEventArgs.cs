/*
 * Carries the view settings and the new value of a changed document classification field to event
 * handlers. Both are set only in the constructor.
 */
using System;

namespace Nornenia.Unify.Common
{
    public class DocumentClassificationFieldChangedEventArgs : EventArgs
    {
        public DocumentClassificationFieldChangedEventArgs(DocumentFieldViewSettings settings, object newValue)
        {
            Settings = settings;
            Value = newValue;
        }

        public object Value { get; private set; }

        public DocumentFieldViewSettings Settings { get; private set; }
    }
}
