/*
 * Watches the syntax editor's font family, size, style and weight, its foreground and background,
 * and its attached TextFormattingMode, using one PropertyValueTracker per property. Every tracker
 * reports to the same callback, which raises AmbientPropertyChanged without saying which property
 * changed. The read properties always fetch the current value from the editor; the two brushes
 * fall back to white background or black foreground when the editor's value is null. The editor
 * must be non-null, and the constructor checks this before creating any tracker.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Infragistics.Windows.Internal;

namespace Infragistics.Controls.Editors
{
    internal class AmbientPropertyManager
    {
        #region Member Variables

        /// <summary>
        /// The trackers are stored once at construction and not read again here; each one exists
        /// only to call OnAmbientPropertyChanged.
        /// </summary>
        XamSyntaxEditor _syntaxEditor;
        PropertyValueTracker _fontFamilyTracker;
        PropertyValueTracker _fontSizeTracker;
        PropertyValueTracker _fontStyleTracker;
        PropertyValueTracker _fontWeightTracker;
        PropertyValueTracker _foregroundTracker;
        PropertyValueTracker _backgroundTracker;
        PropertyValueTracker _textFormattingModeTracker;

        #endregion // Member Variables

        #region Constructor

        internal AmbientPropertyManager(XamSyntaxEditor syntaxEditor)
        {
            CoreUtilities.ValidateNotNull(syntaxEditor, "syntaxEditor");

            this._syntaxEditor = syntaxEditor;
            this._fontFamilyTracker = new PropertyValueTracker(syntaxEditor, XamSyntaxEditor.FontFamilyProperty.Name, OnAmbientPropertyChanged);
            this._fontSizeTracker = new PropertyValueTracker(syntaxEditor, XamSyntaxEditor.FontSizeProperty.Name, OnAmbientPropertyChanged);
            this._fontStyleTracker = new PropertyValueTracker(syntaxEditor, XamSyntaxEditor.FontStyleProperty.Name, OnAmbientPropertyChanged);
            this._fontWeightTracker = new PropertyValueTracker(syntaxEditor, XamSyntaxEditor.FontWeightProperty.Name, OnAmbientPropertyChanged);
            this._foregroundTracker = new PropertyValueTracker(syntaxEditor, XamSyntaxEditor.ForegroundProperty.Name, OnAmbientPropertyChanged);
            this._backgroundTracker = new PropertyValueTracker(syntaxEditor, XamSyntaxEditor.BackgroundProperty.Name, OnAmbientPropertyChanged);
            // TextFormattingMode is an attached property rather than a member of the editor, so it
            // is tracked by a parenthesized attached-property path string instead of a property's
            // Name.
            this._textFormattingModeTracker = new PropertyValueTracker(syntaxEditor, "(TextOptions.TextFormattingMode)", OnAmbientPropertyChanged);
        }

        #endregion // Constructor

        #region Internal Properties

        /// <summary>
        /// Falls back to a white brush so consumers always receive a non-null brush, even when the
        /// editor has no Background set.
        /// </summary>
        internal Brush Background
        {
            get
            {
                if (null != this._syntaxEditor.Background)
                {
                    return this._syntaxEditor.Background;
                }

                return Brushes.White;
            }
        }

        internal FontFamily FontFamily
        {
            get { return this._syntaxEditor.FontFamily; }
        }

        internal double FontSize
        {
            get { return this._syntaxEditor.FontSize; }
        }

        internal FontStyle FontStyle
        {
            get { return this._syntaxEditor.FontStyle; }
        }

        internal FontWeight FontWeight
        {
            get { return this._syntaxEditor.FontWeight; }
        }

        /// <summary>
        /// Falls back to a black brush when the editor's Foreground is null, giving text a non-null
        /// brush.
        /// </summary>
        internal Brush Foreground
        {
            get
            {
                if (null != this._syntaxEditor.Foreground)
                {
                    return this._syntaxEditor.Foreground;
                }

                return Brushes.Black;
            }
        }

        /// <summary>
        /// Reads the attached value as it applies to the editor itself, matching the path watched
        /// by the last tracker.
        /// </summary>
        internal TextFormattingMode TextFormattingMode
        {
            get { return TextOptions.GetTextFormattingMode(this._syntaxEditor); }
        }

        #endregion // Internal Properties

        #region Internal Events

        internal event EventHandler AmbientPropertyChanged;

        /// <summary>
        /// The event is raised only when at least one handler is attached; the sender is this
        /// manager and the arguments are always EventArgs.Empty.
        /// </summary>
        private void OnAmbientPropertyChanged()
        {
            if (null != this.AmbientPropertyChanged)
            {
                this.AmbientPropertyChanged(this, EventArgs.Empty);
            }
        }

        #endregion // Internal Events
    }
}
