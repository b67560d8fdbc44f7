/*
 * Declares public enums for the document view: margin sides, a center, upper or lower location, a
 * layout style, and insert or overwrite text updates. It also holds string keys naming the
 * horizontal and vertical ruler margins.
 */
namespace Infragistics.Controls.Editors
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Infragistics.Controls.Primitives;
    using Infragistics.Documents.RichText;
    using Infragistics.Windows.Ime;

    #endregion // Using Directives

    #region Enum -- RichDocumentViewMarginLocation

    public enum RichDocumentViewMarginLocation
    {
        Left,
        Top,
        Right,
        Bottom
    }

    #endregion //Enum -- RichDocumentViewMarginLocation

    #region Enum -- RichDocumentViewLocation

    public enum RichDocumentViewLocation
    {
        Center,
        Upper,
        Lower
    }

    #endregion //Enum -- RichDocumentViewLocation

    #region Enum -- RichDocumentViewLayoutStyle

    public enum RichDocumentViewLayoutStyle
    {
        /// <summary>
        /// With one member, WebLayout is the only named value and also the zero default of this
        /// enum.
        /// </summary>
        WebLayout,
    }

    #endregion //Enum -- RichDocumentViewLayoutStyle

    #region Enum -- RichDocumentViewTextUpdateMode

    public enum RichDocumentViewTextUpdateMode
    {
        /// <summary>
        /// As the first member, Insert is the zero default of this enum.
        /// </summary>
        Insert,
        Overwrite,
    }

    #endregion //RichDocumentViewTextUpdateMode

    #region MarginKeys

    public static class MarginKeys
    {
        #region Public Constants

        public const string HorizontalRulerMargin = "###HorizontalRulerMargin";
        public const string VerticalRulerMargin = "###VerticalRulerMargin";

        #endregion // Public Constants
    }

    #endregion //MarginKeys
}
