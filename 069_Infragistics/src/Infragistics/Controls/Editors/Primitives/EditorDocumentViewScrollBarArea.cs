/*
 * Hosts one scroll bar and one mini splitter for a document view, and both are required template
 * parts whose absence throws InvalidOperationException in OnApplyTemplate. On template application
 * it finds its document view and gives the mini splitter the orientation opposite to its own. It
 * then binds the splitter's Visibility one way to the matching mini-splitter visibility property
 * on the syntax editor. It also registers the scroll bar with the view's ScrollManager as either
 * the vertical or the horizontal bar. Scroll bar ranges are then refreshed through the dispatcher,
 * and Orientation also chooses the visual state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Infragistics.Controls.Editors.Primitives
{
	/// <summary>
	/// The scrollbar area for the syntax editor.
	/// </summary>
	[TemplatePart(Name = EditorDocumentViewScrollBarArea.MiniSplitterName, Type = typeof(EditorDocumentViewMiniSplitter))]
	[TemplatePart(Name = EditorDocumentViewScrollBarArea.ScrollBarName, Type = typeof(ScrollBar))]
	public class EditorDocumentViewScrollBarArea : Control
	{
		#region Fields

		#region Orientation

		/// <summary>
		/// Identifies the <see cref="Orientation"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty = DependencyPropertyUtilities.Register("Orientation",
			typeof(Orientation), typeof(EditorDocumentViewScrollBarArea),
			DependencyPropertyUtilities.CreateMetadata(Infragistics.KnownBoxes.OrientationVerticalBox,
				new PropertyChangedCallback(OnOrientationPropertyChanged)));

		#endregion //Orientation

		private const string MiniSplitterName = "MiniSplitter";
		private const string ScrollBarName = "ScrollBar";

		private EditorDocumentViewMiniSplitter _miniSplitter = null;
		private ScrollBar _scrollBar = null;

		private DocumentViewBase _documentView = null;

		#endregion //Fields

		#region Constructor

		static EditorDocumentViewScrollBarArea()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
				typeof(EditorDocumentViewScrollBarArea), new FrameworkPropertyMetadata(typeof(EditorDocumentViewScrollBarArea)));
		}

		#endregion //Constructor

		#region Base class overrides

		#region OnApplyTemplate

		/// <summary>
		/// Called after the template has been applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// Must be set before the splitter binding below, because the SyntaxEditor property,
			// and so BindMiniSplitterVisibility, reads through this field.
			this._documentView = SyntaxEditorUtilities.GetDocumentViewForElement(this);

			this._miniSplitter = this.GetTemplateChild(EditorDocumentViewScrollBarArea.MiniSplitterName) as EditorDocumentViewMiniSplitter;
			if (this._miniSplitter == null)
			{
				throw new InvalidOperationException(SyntaxEditorUtilities.GetString("LE_MissingTemplatePart",
					EditorDocumentViewScrollBarArea.MiniSplitterName, typeof(EditorDocumentViewMiniSplitter).Name,
					typeof(EditorDocumentViewScrollBarArea).Name));
			}
			// A vertical scroll bar area gets a horizontal mini splitter and the reverse; for
			// example, Vertical here yields a Horizontal splitter bound to
			// HorizontalMiniSplitterVisibilityProperty.
			this._miniSplitter.Orientation = this.Orientation == Orientation.Vertical ? Orientation.Horizontal : Orientation.Vertical;
			this.BindMiniSplitterVisibility(this._miniSplitter, (this._miniSplitter.Orientation == Orientation.Vertical) ?
				XamSyntaxEditor.VerticalMiniSplitterVisibilityProperty : XamSyntaxEditor.HorizontalMiniSplitterVisibilityProperty);

			ScrollManager scrollManager = this.DocumentView.ScrollManager;
			this._scrollBar = this.GetTemplateChild(EditorDocumentViewScrollBarArea.ScrollBarName) as ScrollBar;

			if (this._scrollBar == null)
			{
				throw new InvalidOperationException(SyntaxEditorUtilities.GetString("LE_MissingTemplatePart",
					EditorDocumentViewScrollBarArea.ScrollBarName, typeof(ScrollBar).Name,
					typeof(EditorDocumentViewScrollBarArea).Name));
			}
			// Orientation is read only at this point. Changing it later updates the visual state
			// through the property callback, but it does not move the scroll bar to the other
			// ScrollManager slot or re-orient the splitter.
			if (this.Orientation == Orientation.Vertical)
				scrollManager.VerticalScrollBar = this._scrollBar;
			else
				scrollManager.HorizontalScrollBar = this._scrollBar;
		

			// Queued on the editor's dispatcher rather than run inline, so the range update
			// happens after the current call has returned instead of in the middle of template
			// application.
			this.SyntaxEditor.Dispatcher.BeginInvoke(
				new Action(delegate()
				{
					scrollManager.UpdateScrollBarRanges();
				}));

			this.EnsureVisualStates();
		}
		#endregion //OnApplyTemplate



		#endregion //Base class overrides

		#region Properties

		#region Orientation


		// Added an Orientation dependency property.
		private static void OnOrientationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			EditorDocumentViewScrollBarArea me = obj as EditorDocumentViewScrollBarArea;
			me.EnsureVisualStates();
		}

		/// <summary>
		/// Gets or sets the orientation of the ScrollBarArea object.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return (Orientation)this.GetValue(EditorDocumentViewScrollBarArea.OrientationProperty);
			}
			set
			{
				this.SetValue(EditorDocumentViewScrollBarArea.OrientationProperty, value);
			}
		}
		#endregion Orientation

		internal DocumentViewBase DocumentView
		{
			get { return this._documentView; }
		}

		internal EditorDocumentViewMiniSplitter MiniSplitter
		{
			get { return this._miniSplitter; }
		}


		internal ScrollBar ScrollBar
		{
			get { return this._scrollBar; }
		}

		internal XamSyntaxEditor SyntaxEditor
		{
			// Reads through the field set in OnApplyTemplate, so it is only usable after the
			// template has been applied.
			get { return this._documentView.SyntaxEditor; }
		}

	

		#endregion //Properties

		#region Methods

		#region BindMiniSplitterVisibility

		private void BindMiniSplitterVisibility(EditorDocumentViewMiniSplitter splitter, DependencyProperty sourceVisibilityProperty)
		{
			// The path is the property's registered name, so the binding resolves against that
			// property on the syntax editor. OneWay means the editor drives the splitter's
			// visibility and the splitter never writes back.
			Binding binding = new Binding(DependencyPropertyUtilities.GetName(sourceVisibilityProperty));
			binding.Source = this.SyntaxEditor;
			binding.Mode = BindingMode.OneWay;
			splitter.SetBinding(UIElement.VisibilityProperty, binding);
		}

		#endregion //BindMiniSplitterVisibility

		#region EnsureVisualStates

		private void EnsureVisualStates()
		{
			if (this.Orientation == Orientation.Vertical)
				VisualStateManager.GoToState(this, "Vertical", false);
			else
				VisualStateManager.GoToState(this, "Horizontal", false);
		}

		#endregion //EnsureVisualStates


		#endregion //Methods
	}
}
