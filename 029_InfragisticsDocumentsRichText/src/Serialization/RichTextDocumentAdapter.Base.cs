/*
 * Keeps a RichTextDocument and a value property defined by a derived class in sync, in both
 * directions. Document edits mark the document as having unsaved changes and, depending on
 * RefreshTrigger, are pushed to the value at once, after DispatcherTimer delays, when the editor
 * loses focus, or only on an explicit RefreshValue call. A value change marks the value dirty and
 * starts a deferred RefreshDocumentOrValue, which rebuilds the document from the value. All paths
 * share the dirty and reentrancy flags, and each completed refresh clears the flags, cancels
 * pending deferred work and stops the timers. Derived classes supply the actual conversion through
 * RefreshDocumentCore and RefreshValueCore.
 */
using System.Diagnostics;
using System.Windows;
using Infragistics.Documents.RichText;
using Infragistics.Documents.RichText.FormatSettings;
using Infragistics.Documents.RichText.Layout;
using Infragistics.Documents.RichText.Serialization;
using Infragistics.Properties;
using System.Windows.Threading;
using System;

namespace Infragistics.Documents.RichText.Serialization
{
    /// <summary>
    /// Provides a base class for wiring RichTextDocument instances to simple types such as strings.
    /// </summary>
    public abstract class RichTextDocumentAdapterBase : FrameworkElement
    {
        #region Private Members

        /// <summary>
        /// Deferred run of RefreshDocumentOrValue, started whenever the Document or the value
        /// changes, so that both directions are settled in a single pass.
        /// </summary>
        private readonly DeferredOperation _deferredRefreshDocumentOrValueOperation;
        /// <summary>
        /// Deferred run of RefreshValue, started by OnSaveOptionsChanged and cancelled when the
        /// value itself changes, so that a stale document-to-value write cannot overwrite the new
        /// value.
        /// </summary>
        private readonly DeferredOperation _deferredRefreshValueOperation;

        /// <summary>
        /// True when the document holds edits not yet written to the value; RefreshValue does
        /// nothing while this is false.
        /// </summary>
        private bool _documentHasUnsavedChanges;
        /// <summary>
        /// Set when a document is attached or detached; when the value is not dirty,
        /// RefreshDocumentOrValue then pushes the document into the value.
        /// </summary>
        private bool _documentPropertyIsDirty;
        /// <summary>
        /// Becomes true at the first flag reset that sees a non-null Document, and never goes back
        /// to false.
        /// </summary>
        private bool _hasDocumentBeenSetOnce;
        /// <summary>
        /// Guards against subscribing to ContentChanged twice or unsubscribing when no handler is
        /// attached.
        /// </summary>
        private bool _isContentChangedHooked;
        /// <summary>
        /// Reentrancy guards: while one is true, document content events or value change
        /// notifications are treated as echoes of this adapter's own write and are ignored.
        /// </summary>
        private bool _isRefreshingDocument;
        private bool _isRefreshingValue;
        /// <summary>
        /// Exists only while the matching delay property has a value; it is created and removed in
        /// UpdateFirstEditTimer and UpdateLastEditTimer.
        /// </summary>
        private DispatcherTimer _timerFromFirstEdit;
        private DispatcherTimer _timerFromLastEdit;
        /// <summary>
        /// Set by OnValueChanged; RefreshDocument does nothing while this is false, and it takes
        /// precedence over a dirty document in RefreshDocumentOrValue.
        /// </summary>
        private bool _valuePropertyIsDirty;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextDocumentAdapterBase"/> class.
        /// </summary>
        protected RichTextDocumentAdapterBase()
        {
            // Both deferred operations are created once and reused, and they are only cancelled or
            // restarted, never replaced.
            _deferredRefreshDocumentOrValueOperation = new DeferredOperation(RefreshDocumentOrValue);
            _deferredRefreshValueOperation = new DeferredOperation(RefreshValue);
        }

        #endregion Constructor

        #region Public methods and properties

        #region DelayAfterFirstEdit

        /// <summary>
        /// Defaults to null, which means no first-edit timer exists.
        /// </summary>
        public static readonly DependencyProperty DelayAfterFirstEditProperty = DependencyPropertyUtilities.Register(
            "DelayAfterFirstEdit",
            typeof(TimeSpan?),
            typeof(RichTextDocumentAdapterBase),
            DependencyPropertyUtilities.CreateMetadata((TimeSpan?)null, OnDelayAfterFirstEditChanged));

        private static void OnDelayAfterFirstEditChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RichTextDocumentAdapterBase)d).UpdateFirstEditTimer((TimeSpan?)e.NewValue);
        }

        /// <summary>
        /// Gets or sets the delay after the first edit to refresh the value.
        /// </summary>
        public TimeSpan? DelayAfterFirstEdit
        {
            get { return (TimeSpan?)GetValue(DelayAfterFirstEditProperty); }
            set { SetValue(DelayAfterFirstEditProperty, value); }
        }

        #endregion DelayAfterFirstEdit

        #region DelayAfterLastEdit

        /// <summary>
        /// Defaults to null, which means no last-edit timer exists.
        /// </summary>
        public static readonly DependencyProperty DelayAfterLastEditProperty = DependencyPropertyUtilities.Register(
            "DelayAfterLastEdit",
            typeof(TimeSpan?),
            typeof(RichTextDocumentAdapterBase),
            DependencyPropertyUtilities.CreateMetadata((TimeSpan?)null, OnDelayAfterLastEditChanged));

        private static void OnDelayAfterLastEditChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RichTextDocumentAdapterBase)d).UpdateLastEditTimer((TimeSpan?)e.NewValue);
        }

        /// <summary>
        /// Gets or sets the delay after the last edit to refresh the value.
        /// </summary>
        public TimeSpan? DelayAfterLastEdit
        {
            get { return (TimeSpan?)GetValue(DelayAfterLastEditProperty); }
            set { SetValue(DelayAfterLastEditProperty, value); }
        }

        #endregion DelayAfterLastEdit

        #region Document

        /// <summary>
        /// A change detaches the old document before attaching the new one, then starts a deferred
        /// sync.
        /// </summary>
        public static readonly DependencyProperty DocumentProperty = DependencyPropertyUtilities.Register(
            "Document",
            typeof(RichTextDocument),
            typeof(RichTextDocumentAdapterBase),
            DependencyPropertyUtilities.CreateMetadata((RichTextDocument)null, OnDocumentChanged));

        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adapter = (RichTextDocumentAdapterBase)d;

            var oldDocument = (RichTextDocument)e.OldValue;
            if (oldDocument != null)
                adapter.DetachFromDocument(oldDocument);

            var newDocument = (RichTextDocument)e.NewValue;
            if (newDocument != null)
                adapter.AttachToDocument(newDocument);

            // After an attach or detach both document flags are set, so the deferred pass
            // refreshes the document if the value is dirty and otherwise writes the new document
            // into the value.
            adapter.OnDocumentOrValueChanged();
        }

        /// <summary>
        /// Gets or sets the document that is wired to the string property.
        /// </summary>
        public RichTextDocument Document
        {
            get { return (RichTextDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        #endregion Document

        #region RefreshTrigger

        /// <summary>
        /// Defaults to LostFocus, so edits reach the value when OnEditorLostFocus is called or when
        /// RefreshValue is called directly.
        /// </summary>
        public static readonly DependencyProperty RefreshTriggerProperty = DependencyPropertyUtilities.Register(
            "RefreshTrigger",
            typeof(RichTextRefreshTrigger),
            typeof(RichTextDocumentAdapterBase),
            DependencyPropertyUtilities.CreateMetadata(RichTextRefreshTrigger.LostFocus, OnRefreshTriggerChanged));

        private static void OnRefreshTriggerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RichTextDocumentAdapterBase)d).UpdateTigger((RichTextRefreshTrigger)e.NewValue);
        }

        /// <summary>
        /// Gets or sets when changes to the document state will be reflected to the string property.
        /// </summary>
        public RichTextRefreshTrigger RefreshTrigger
        {
            get { return (RichTextRefreshTrigger)GetValue(RefreshTriggerProperty); }
            set { SetValue(RefreshTriggerProperty, value); }
        }

        #endregion RefreshTrigger

        #region DocumentLoadError

        /// <summary>
        /// Occurs when an error has occurred while trying to load a document into a <see cref="Document"/>.
        /// Handling the event and setting the <see cref="DocumentLoadErrorEventArgs.RethrowException"/> property to <c>false</c> will prevent the exception from being rethrown and stop the load operation.
        /// </summary>
        public event EventHandler<DocumentLoadErrorEventArgs> DocumentLoadError;
        /// <summary>
        /// Derived classes can override this to observe load errors before or instead of raising
        /// the event.
        /// </summary>
        protected virtual void OnDocumentLoadError(DocumentLoadErrorEventArgs args)
        {
            var handler = DocumentLoadError;
            if (handler != null)
                handler(this, args);
        }
        /// <summary>
        /// RethrowException starts as true, so the exception is thrown again unless a handler sets
        /// it to false.
        /// </summary>
        internal void RaiseDocumentLoadError(Exception exception)
        {
            var args = new DocumentLoadErrorEventArgs(exception);
            OnDocumentLoadError(args);
            if (args.RethrowException)
                throw exception;
        }

        #endregion DocumentLoadError

        /// <summary>
        /// Rebuilds the document from the value when the value is dirty. A failure in
        /// RefreshDocumentCore is caught and passed to RaiseDocumentLoadError, but only after image
        /// downloads resume and the flags, pending operations and timers are cleared. A failed load
        /// therefore does not stay dirty and is not retried.
        /// </summary>
        public void RefreshDocument()
        {
            if (!_valuePropertyIsDirty)
                return; // Nothing to do.

            // The previous flag is restored rather than simply cleared, so a nested call does not
            // end the suppression of content events too early.
            bool wasRefreshingDocument = _isRefreshingDocument;
            var document = this.Document;

            Exception exception = null;
            try
            {
                if (document != null)
                    document.SuspendImageDownloads();

                // Content events raised while the core writes into the document are ignored by
                // OnDocumentContentChanged, which stops the load from being counted as a user
                // edit.
                _isRefreshingDocument = true;
                try
                {
                    this.RefreshDocumentCore();
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
            }
            finally
            {
                _isRefreshingDocument = wasRefreshingDocument;

                if (document != null)
                    document.ResumeImageDownloads();
            }

            this.OnDocumentOrValueRefreshed();

            if (exception != null)
                RaiseDocumentLoadError(exception);
        }

        /// <summary>
        /// Writes the document into the value when it has unsaved changes. If RefreshValueCore
        /// throws, the exception propagates without the refreshed cleanup, so the dirty flags and
        /// any timers remain as they were.
        /// </summary>
        public void RefreshValue()
        {
            if (!_documentHasUnsavedChanges)
                return; // Nothing to do.

            bool wasRefreshingValue = _isRefreshingValue;
            try
            {
                // OnValueChanged returns early while this is set, so the value the core writes is
                // not treated as a new external value.
                _isRefreshingValue = true;

                this.RefreshValueCore();
            }
            finally
            {
                _isRefreshingValue = wasRefreshingValue;
            }

            this.OnDocumentOrValueRefreshed();
        }

        /// <summary>
        /// Marks the document as unsaved even though the content is unchanged, because the
        /// serialized value depends on the save options; the deferred RefreshValue then writes it
        /// again.
        /// </summary>
        protected void OnSaveOptionsChanged()
        {
            _documentHasUnsavedChanges = true;
            _deferredRefreshValueOperation.StartAsyncOperation();
        }

        /// <summary>
        /// Derived classes call this when their value property changes.
        /// </summary>
        protected void OnValueChanged()
        {
            if (_isRefreshingValue)
                return;

            _valuePropertyIsDirty = true;
            // A pending document-to-value write would overwrite the incoming value, so it is
            // cancelled before the deferred two-way sync starts.
            _deferredRefreshValueOperation.CancelPendingOperation();
            OnDocumentOrValueChanged();
        }

        protected abstract void RefreshDocumentCore();

        protected abstract void RefreshValueCore();

        #endregion

        #region Internal methods and properties
        /// <summary>
        /// DispatcherTimer.IsEnabled is true from Start until Stop, which is how a running
        /// first-edit countdown is detected.
        /// </summary>
        internal bool IsFirstEditTimerRunning { get { return _timerFromFirstEdit != null && _timerFromFirstEdit.IsEnabled; } }

        /// <summary>
        /// Calls are compiled away unless the LOG_DOCUMENT_VALUE_ACTIVITY symbol is defined where
        /// the call is made.
        /// </summary>
        [Conditional("LOG_DOCUMENT_VALUE_ACTIVITY")]
        internal static void LogActivity(string message)
        {
            Utilities.LogDebuggerError(message + Environment.NewLine);
        }

        /// <summary>
        /// Under any other trigger, losing focus does not push edits.
        /// </summary>
        internal void OnEditorLostFocus()
        {
            if (RefreshTrigger == RichTextRefreshTrigger.LostFocus)
                RefreshValue();
        }

        #endregion Internal methods and properties

        #region Private methods and properties

        private void AttachToDocument(RichTextDocument document)
        {
            // Registration comes before any refresh, so the document knows its adapter by the time
            // the deferred sync runs.
            document.RegisterDocumentAdapter(this);
            HookContentChanged(document);

            // Values will be synchronized from the document to the string property after it has been fully attached.
            _documentHasUnsavedChanges = true;
            _documentPropertyIsDirty = true;
        }

        /// <summary>
        /// The IsOperationPending checks limit cancellation to operations that are actually queued.
        /// </summary>
        private void CancelPendingOperations()
        {
            if (_deferredRefreshValueOperation.IsOperationPending)
                _deferredRefreshValueOperation.CancelPendingOperation();

            if (_deferredRefreshDocumentOrValueOperation.IsOperationPending)
                _deferredRefreshDocumentOrValueOperation.CancelPendingOperation();
        }

        private void DetachFromDocument(RichTextDocument document)
        {
            document.UnregisterDocumentAdapter(this);
            UnhookContentChanged(document);

            _documentHasUnsavedChanges = true;
            _documentPropertyIsDirty = true;
        }

        private void HookContentChanged(RichTextDocument document)
        {
            if (_isContentChangedHooked)
                return;

            document.ContentChanged += OnDocumentContentChanged;

            _isContentChangedHooked = true;
        }

        /// <summary>
        /// Either timer reaching its tick stops both timers, so a single refresh covers the
        /// first-edit and last-edit delays together.
        /// </summary>
        private void OnDelayTimerTick(object sender, EventArgs e)
        {
            StopTimers();
            RefreshValue();
        }

        private void OnDocumentContentChanged(object sender, DocumentContentChangedEventArgs e)
        {
            if (_isRefreshingDocument)
                return;

            _documentHasUnsavedChanges = true;

            switch (RefreshTrigger)
            {
                case RichTextRefreshTrigger.ContentChanged:
                    RefreshValue();
                    break;

                // The last-edit timer restarts on every edit, but the first-edit timer starts only
                // if it is not already running. For example, with DelayAfterFirstEdit at 5s and
                // DelayAfterLastEdit at 1s and a keystroke every 0.5s, the last-edit timer never
                // fires, and the first-edit timer refreshes the value 5s after the first
                // keystroke. Under LostFocus or Explicit only the unsaved flag is set.
                case RichTextRefreshTrigger.Delayed:
                    ResetLastEditTimer();
                    if (!IsFirstEditTimerRunning)
                        ResetFirstEditTimer();
                    break;
            }
        }

        private void OnDocumentOrValueChanged()
        {
            _deferredRefreshDocumentOrValueOperation.StartAsyncOperation();
        }

        /// <summary>
        /// This is the shared cleanup after a successful refresh in either direction; it leaves no
        /// queued operation or running timer to repeat work that is already done.
        /// </summary>
        private void OnDocumentOrValueRefreshed()
        {
            ResetDirtyFlags();
            CancelPendingOperations();
            StopTimers();
        }

        private void RefreshDocumentOrValue()
        {
            if (_valuePropertyIsDirty)
            {
                // If a binding exists for Document but has not delivered one yet, the method
                // returns before the flags are reset. The dirty value is kept, and the attach that
                // comes later triggers another pass that loads it.
                if (_hasDocumentBeenSetOnce == false && this.Document == null && this.GetBindingExpression(DocumentProperty) != null)
                    return;

                RefreshDocument();
            }
            else if (_documentPropertyIsDirty)
                RefreshValue();

            // When neither flag is set, the method only clears flags and may record that a
            // document has now been set.
            ResetDirtyFlags();
        }

        private void ResetDirtyFlags()
        {
            _documentHasUnsavedChanges = false;
            _documentPropertyIsDirty = false;
            _valuePropertyIsDirty = false;
            if ( _hasDocumentBeenSetOnce == false)
                _hasDocumentBeenSetOnce = this.Document != null;
        }

        /// <summary>
        /// Does nothing when the delay is unset or no timer exists. Stop followed by Start restarts
        /// the countdown from the full Interval.
        /// </summary>
        private void ResetFirstEditTimer()
        {
            if (_timerFromFirstEdit == null ||
                !DelayAfterFirstEdit.HasValue)
                return;

            _timerFromFirstEdit.Stop();
            _timerFromFirstEdit.Start();
        }

        private void ResetLastEditTimer()
        {
            if (_timerFromLastEdit == null ||
                !DelayAfterLastEdit.HasValue)
                return;

            _timerFromLastEdit.Stop();
            _timerFromLastEdit.Start();
        }

        private void StopTimers()
        {
            if (_timerFromFirstEdit != null)
                _timerFromFirstEdit.Stop();

            if (_timerFromLastEdit != null)
                _timerFromLastEdit.Stop();
        }

        private void UnhookContentChanged(RichTextDocument document)
        {
            if (!_isContentChangedHooked)
                return;

            document.ContentChanged -= OnDocumentContentChanged;

            _isContentChangedHooked = false;
        }

        /// <summary>
        /// A null delay unhooks and discards the timer. A value creates the timer on demand and
        /// updates its Interval without starting it; edits start it under the Delayed trigger.
        /// </summary>
        private void UpdateFirstEditTimer(TimeSpan? delayAfterFirstEdit)
        {
            if (!delayAfterFirstEdit.HasValue)
            {
                if (_timerFromFirstEdit != null)
                {
                    _timerFromFirstEdit.Tick -= OnDelayTimerTick;
                    _timerFromFirstEdit.Stop();
                    _timerFromFirstEdit = null;
                }
            }
            else
            {
                if (_timerFromFirstEdit == null)
                {
                    _timerFromFirstEdit = new DispatcherTimer();
                    _timerFromFirstEdit.Tick += OnDelayTimerTick;
                }

                _timerFromFirstEdit.Interval = delayAfterFirstEdit.Value;
            }
        }

        private void UpdateLastEditTimer(TimeSpan? delayAfterLastEdit)
        {
            if (!delayAfterLastEdit.HasValue)
            {
                if (_timerFromLastEdit != null)
                {
                    _timerFromLastEdit.Tick -= OnDelayTimerTick;
                    _timerFromLastEdit.Stop();
                    _timerFromLastEdit = null;
                }
            }
            else
            {
                if (_timerFromLastEdit == null)
                {
                    _timerFromLastEdit = new DispatcherTimer();
                    _timerFromLastEdit.Tick += OnDelayTimerTick;
                }

                _timerFromLastEdit.Interval = delayAfterLastEdit.Value;
            }
        }

        /// <summary>
        /// Switching to ContentChanged flushes any unsaved edits at once. Switching to Delayed
        /// starts both countdowns only if there are unsaved edits. Explicit and LostFocus stop the
        /// timers, so unsaved edits wait for RefreshValue or a lost focus.
        /// </summary>
        private void UpdateTigger(RichTextRefreshTrigger trigger)
        {
            switch (trigger)
            {
                case RichTextRefreshTrigger.ContentChanged:
                    {
                        StopTimers();
                        RefreshValue();
                        break;
                    }

                case RichTextRefreshTrigger.Delayed:
                    {
                        if (_documentHasUnsavedChanges)
                        {
                            ResetFirstEditTimer();
                            ResetLastEditTimer();
                        }
                        break;
                    }

                case RichTextRefreshTrigger.Explicit:
                    {
                        StopTimers();
                        break;
                    }

                case RichTextRefreshTrigger.LostFocus:
                    {
                        StopTimers();
                        break;
                    }
            }
        }

        #endregion Private methods and properties
    }
}
