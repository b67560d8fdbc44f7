using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
#if !SILVERLIGHT
using Infragistics.AutomationPeers;
#endif
namespace Infragistics.Controls.Editors.Primitives
{
	/// <summary>
	/// A presenter that displays a <see cref="LineNumberMarginPresenter"/> in the proper visual state and owns the associated left side panel of a <see cref="EditorDocumentView"/>.
	/// </summary>
	[TemplatePart(Name = LineNumberGridName, Type = typeof(Grid))]
	public class LineNumberMarginPresenter : MarginPresenterBase
	{
		#region Member Variables

		private const string LineNumberGridName = "LineNumberGrid";

		private Grid _lineNumberGrid;

		private List<UIElement> _elementCache;

		#endregion //Member Variables

		#region Constructor

		static LineNumberMarginPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LineNumberMarginPresenter), new FrameworkPropertyMetadata(typeof(LineNumberMarginPresenter)));
		}

		internal LineNumberMarginPresenter(DocumentViewBase documentView, MarginBase Margin)
			: base(documentView, Margin)
		{
            this.DocumentView.LayoutChanged += new EventHandler<DocumentViewLayoutChangedEventArgs>(DocumentView_LayoutChanged);
		}

		#endregion Constructor

        #region Base Class Overrides

        #region OnApplyTemplate

        /// <summary>
        /// Called when the template part is created for a specific instance of a control.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _lineNumberGrid = this.GetTemplateChild(LineNumberGridName) as Grid;

            if (null == _lineNumberGrid)
            {
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString("LE_MissingTemplatePart",
                    LineNumberGridName, typeof(Grid).Name, typeof(LineNumberMarginPresenter).Name));
            }
        }

        #endregion //OnApplyTemplate

        #region OnMouseDown

        /// <summary>
		/// Handles the case where the mouse is pressed.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			EditorDocumentView documentView = this.DocumentView as EditorDocumentView;

			if (documentView != null)
			{
				// Propagate the double click back to the mouse handler. We'll forward it on to the editor.
				if (e.ClickCount == 2)
				{
					documentView.MouseHandler.OnMouseDoubleClick(e);
					return;
				}
			
				documentView.Activate();
				documentView.Presenter.Focus();
				Keyboard.Focus(documentView.Presenter);

				documentView.MouseHandler.OnMouseLeftButtonDown(e, true);

				// mark it as handled so that the text view presenter doesn't re-focus itself and change the selection
				e.Handled = true;
			}
		}

        #endregion //OnMouseDown

		#region OnUnloaded

		/// <summary>
		/// Callback invoked when the presenter is being recycled as a result of the associated margin being removed from the presenter list.
		/// </summary>
        protected internal override void OnUnloaded()
		{
			this.DocumentView.LayoutChanged -= new EventHandler<DocumentViewLayoutChangedEventArgs>(DocumentView_LayoutChanged);
		}

		#endregion //OnUnloaded

		#endregion //Base Class Overrides	
    
		#region Properties

		#region Private

		private List<UIElement> ElementCache
		{
			get
			{
				if (_elementCache == null)
					_elementCache = new List<UIElement>(30);

				return _elementCache;
			}
		}

		#endregion Private

		#endregion Properties

        #region Methods

        #region Private

		#region DocumentView_LayoutChanged

		private void DocumentView_LayoutChanged(object sender, DocumentViewLayoutChangedEventArgs e)
        {
			if (this.Visibility != Visibility.Visible || _lineNumberGrid == null)
				return;

			var documentView = this.DocumentView;

			var visibleLines = documentView.VisibleLines;
			var elementCache = this.ElementCache;

			var children = _lineNumberGrid.Children;

			var editor = this.DocumentView.SyntaxEditor;
			_lineNumberGrid.MinWidth = editor.LineNumberMarginAppearance.GetStringSize("9999999").Width;
			_lineNumberGrid.Background = editor.LineNumberMarginBackground;
			
			foreach (DocumentViewLine line in visibleLines)
			{
				TextBlock element;

				if (elementCache.Count > 0)
				{
					element = elementCache[0] as TextBlock;
					elementCache.RemoveAt(0);
				}
				else
				{
					element = new TextBlock();										
					element.RenderTransform = new TranslateTransform();
					element.VerticalAlignment = VerticalAlignment.Top;
					element.Margin = new Thickness(0, 1, 3, 2);
				}

				element.TextAlignment = TextAlignment.Right;

				element.FontFamily = editor.LineNumberMarginFontFamily ?? editor.FontFamily;
				element.FontSize = editor.FontSize;
				element.FontStyle = editor.LineNumberMarginFontStyle;
				element.FontWeight = editor.LineNumberMarginFontWeight;

				element.Foreground = editor.LineNumberMarginForeground;
				

				element.Text = line.SnapshotLineInfo.LineNumber.ToString();
				((TranslateTransform)element.RenderTransform).Y = line.Bounds.Top;

				if (!children.Contains(element))
					children.Add(element);
			}

			foreach (TextBlock cachedElement in elementCache)
			{
				if (children.Contains(cachedElement))
					children.Remove(cachedElement);
			}

			// cache the last ones used
			this.ElementCache.Clear();

			// order is CRITICAL
			foreach (UIElement element in children)
				this.ElementCache.Add(element);
		}

        #endregion //DocumentView_LayoutChanged			
    
		#endregion Private

		#endregion Methods
	}
}
