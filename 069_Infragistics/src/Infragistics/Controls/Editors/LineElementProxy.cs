/*
 * Creates a line visual at construction and forwards line building to that visual's PartManager.
 * Callers add runs with AddText, paint with FinalizeContent, and then read the size with
 * GetElementSize. The visual is exposed as Element for hosting.
 */
using System.Globalization;
using System.Windows;

namespace Infragistics.Controls.Editors
{
    internal class LineElementProxy
    {
        #region Private Members
        private DocumentViewLineVisual _element;
        private CultureInfo _cultureInfo;
        private FlowDirection _flowDirection;
        private double _tabExtent;
        private TextDocumentAppearance _defaultAppearance;
        private DocumentViewLine _viewLine;
        #endregion //Private Members

        #region Constructor

        internal LineElementProxy(DocumentViewLine viewLine, CultureInfo cultureInfo, FlowDirection flowDirection, double tabExtent, TextDocumentAppearance defaultAppearance)
        {
            _viewLine = viewLine;
            _cultureInfo = cultureInfo;
            _flowDirection = flowDirection;
            _tabExtent = tabExtent;
            _defaultAppearance = defaultAppearance;
            this.Init();
        }

        #endregion //Constructor		

        #region Internal Properties

        /// <summary>
        /// Same instance as LineVisual, typed as DependencyObject for callers.
        /// </summary>
        internal DependencyObject Element
        {
            get { return _element; }
        }

        #region LineVisual

        private DocumentViewLineVisual LineVisual
        {
            get { return _element; }
        }
        #endregion //LineVisual

        #endregion //Internal Properties

        #region Internal Methods

        #region AddText
        internal void AddText(string text, TextDocumentAppearance appearance)
        {
            this.LineVisual.PartManager.AddText(text, appearance);
        }
        #endregion //AddText
    
        #region FinalizeContent
        internal void FinalizeContent()
        {
            this.LineVisual.PartManager.FinalizeContent();
        }
        #endregion //FinalizeContent
	
        #region GetElementSize
        internal Size GetElementSize(Size availableSize)
        {
            // availableSize is ignored: the width is the part manager's measured line width, and
            // the height includes the visual's margins.
            return new Size(this.LineVisual.PartManager.LineWidth, this.LineVisual.HeightWithMargins);
        }
        #endregion //GetElementSize
        #endregion //Internal Methods

        #region Private Methods

        #region Init
        private void Init()
        {
			_element = new DocumentViewLineVisual(_viewLine, _cultureInfo, _flowDirection, _tabExtent, _defaultAppearance);
            // 1 px above and 2 px below; these margins count toward HeightWithMargins, which
            // GetElementSize reports.
            _element.Margin = new Thickness(0, 1, 0, 2);
        }	
        #endregion //Init
        #endregion //Private Methods
    }
}
