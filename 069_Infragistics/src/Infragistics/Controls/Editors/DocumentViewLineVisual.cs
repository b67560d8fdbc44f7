/*
 * Draws one document view line as a DrawingVisual and owns the part manager built from that line,
 * its culture, flow direction, tab size and default appearance. The part manager gets a reference
 * back to this visual, and the line height always comes from the manager's LineHeight, with or
 * without this visual's Margin. A default height, measured once from a single "W" in the default
 * appearance, is cached in a field.
 */
#nullable enable

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Controls.Editors
{
    internal class DocumentViewLineVisual : DrawingVisual
    {
        #region Member Variables

        private DocumentViewLinePartManager _partManager;
        /// <summary>
        /// NaN marks the default height as not yet measured; GetDefaultHeight replaces it on first
        /// call.
        /// </summary>
        private double _defaultHeight = Double.NaN;

        #endregion // Member Variables

        #region Constructor

        internal DocumentViewLineVisual(DocumentViewLine viewLine, CultureInfo cultureInfo, FlowDirection flowDirection, double tabSize, TextDocumentAppearance defaultAppearance)
        {
            _partManager = new DocumentViewLinePartManager(viewLine, cultureInfo, flowDirection, tabSize, defaultAppearance);
            // Gives the part manager a reference back to the visual that owns it.
            _partManager.DocumentViewLineVisual = this;

            // Initialize the Transform property so that we are guaranteed that 
            // it's used and so that we don't have to check for null every time 
            // we access it.
            this.Transform = new TranslateTransform(0, 0);
        }

        #endregion // Constructor

        #region Internal Methods

        internal double HeightWithoutMargins
        {
            get
            {
                return this.PartManager.LineHeight;
            }
        }

        /// <summary>
        /// Adds the top and bottom margins to the manager's line height; for example LineHeight 16
        /// with Margin top 2 and bottom 3 gives 21.
        /// </summary>
        internal double HeightWithMargins
        {
            get { return this.PartManager.LineHeight + Margin.Top + Margin.Bottom; }
        }

        internal Thickness Margin { get; set; }

        internal DocumentViewLinePartManager PartManager
        {
            get { return this._partManager; }
        }

        private double GetDefaultHeight()
        {
            // Cache the default height to avoid using FormattedText to compute it more than once.
            if (Double.IsNaN(this._defaultHeight))
            {
                DocumentViewLinePartManager ppm = this.PartManager;

                FormattedText ft = new FormattedText(
                    "W",
                    ppm.CultureInfo,
                    ppm.FlowDirection,
                    ppm.DefaultAppearance.Typeface,
                    ppm.DefaultAppearance.FontSize,
                    ppm.DefaultAppearance.Foreground);

                // Takes the larger of the line height and the ink extent so glyphs that reach
                // beyond the line box still fit in the default height.
                this._defaultHeight = Math.Max(ft.Height, ft.Extent);
            }

            return this._defaultHeight;
        }

        #endregion // Internal Methods
    }
}
