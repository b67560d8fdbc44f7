/*
 * A thin control whose template supplies a Thumb. When the user starts dragging that Thumb, the
 * drag is handed to the editor's layout panel. The panel is reached by walking from this element
 * to its document view, then to the syntax editor, then to that editor's layout panel. The
 * document view and the syntax editor are looked up on the first drag and cached in fields. The
 * Orientation dependency property only picks the "Vertical" or "Horizontal" visual state, and
 * OnApplyTemplate both wires the drag handler and reapplies that state once the template exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Infragistics.Controls.Editors.Primitives
{
	/// <summary>
	/// A control used to help implement mini-splitter functionality.
	/// </summary>
	[TemplatePart(Name = ThumbName, Type = typeof(Thumb))]
	public class EditorDocumentViewMiniSplitter : Control
	{
		#region Fields

		#region Orientation

		/// <summary>
		/// Identifies the <see cref="Orientation"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty = DependencyPropertyUtilities.Register("Orientation",
			typeof(Orientation), typeof(EditorDocumentViewMiniSplitter),
			DependencyPropertyUtilities.CreateMetadata(Infragistics.KnownBoxes.OrientationVerticalBox,
				new PropertyChangedCallback(OnOrientationPropertyChanged)));

		#endregion //Orientation

		#region TemplatePartNames

		/// <summary>
		/// Must match the name of the Thumb in the control template; a template without it leaves
		/// the control with no drag handling and raises no error.
		/// </summary>
		private const string ThumbName = "Thumb";

		#endregion //TemplatePartNames

		private Thumb _thumb = null;

		private DocumentViewBase _documentView = null;
		private XamSyntaxEditor _syntaxEditor = null;


		#endregion //Fields

		#region Constructor

		static EditorDocumentViewMiniSplitter()
		{
			// Makes the control pick up the style keyed to this type, so its template, and the
			// Thumb inside it, comes from that style.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
				typeof(EditorDocumentViewMiniSplitter), new FrameworkPropertyMetadata(typeof(EditorDocumentViewMiniSplitter)));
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
			this._thumb = this.GetTemplateChild(EditorDocumentViewMiniSplitter.ThumbName) as Thumb;


			// Connect to the events.
			if (this._thumb != null)
			{
				this._thumb.DragStarted += new DragStartedEventHandler(OnThumbDragStarted);
			}

			// Run again here because a state chosen before the template existed had no visual
			// states to go to.
			this.EnsureVisualStates();
		}

		#endregion //OnApplyTemplate



		#endregion //Base class overrides

		#region Properties

		#region Orientation


		// Added an Orientation dependency property.
		private static void OnOrientationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			EditorDocumentViewMiniSplitter me = obj as EditorDocumentViewMiniSplitter;
			me.EnsureVisualStates();
		}

		/// <summary>
		/// Gets or sets the orientation of the SplitterBar object.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return (Orientation)this.GetValue(EditorDocumentViewMiniSplitter.OrientationProperty);
			}
			set
			{
				this.SetValue(EditorDocumentViewMiniSplitter.OrientationProperty, value);
			}
		}
		#endregion Orientation

		internal Thumb Thumb
		{
			get { return this._thumb; }
		}

		private DocumentViewBase DocumentView
		{
			get
			{
				// Resolved from this element on first use and then cached, so later reads reuse
				// the same view without walking the tree again.
				if (this._documentView == null)
					this._documentView = SyntaxEditorUtilities.GetDocumentViewForElement(this);

				return this._documentView;
			}
		}

		private EditorViewLayoutPanel LayoutPanel
		{
			get { return this.SyntaxEditor.EditorViewLayoutPanel; }
		}

		private XamSyntaxEditor SyntaxEditor
		{
			get
			{
				if (this._syntaxEditor == null)
					this._syntaxEditor = this.DocumentView.SyntaxEditor;

				return this._syntaxEditor;
			}
		}

		#endregion //Properties

		#region Methods

		private void EnsureVisualStates()
		{
			if (this.Orientation == Orientation.Vertical)
				VisualStateManager.GoToState(this, "Vertical", false);
			else
				VisualStateManager.GoToState(this, "Horizontal", false);
		}

		#region OnThumbDragStarted

		private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
		{
			try
			{
				// Any exception thrown while the layout panel starts the drag is caught and
				// discarded, so it never propagates out of the Thumb's DragStarted event.
				this.LayoutPanel.OnMiniSplitterDragStarted(this, e);
			}
			catch
			{
			}
		}

		#endregion //OnThumbDragStarted

		#endregion //Methods
	}
}
