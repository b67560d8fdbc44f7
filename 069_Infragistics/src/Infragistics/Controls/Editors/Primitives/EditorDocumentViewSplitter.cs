/*
 * A splitter bar created in code by the layout panel it belongs to; that panel is required and
 * kept for the control's lifetime. Its template supplies a Thumb, and the start of a drag on that
 * Thumb is passed straight to the panel's OnSplitterDragStarted, with this splitter as the sender.
 * The Orientation dependency property only picks the "Vertical" or "Horizontal" visual state,
 * which is reapplied after the template loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Infragistics.Controls.Editors.Primitives
{
	/// <summary>
	/// A control used to help implement splitting behavior.
	/// </summary>
	[TemplatePart(Name = EditorDocumentViewSplitter.ThumbName, Type = typeof(Thumb))]
	public class EditorDocumentViewSplitter : Control
	{
		#region Fields

		#region Orientation

		/// <summary>
		/// Identifies the <see cref="Orientation"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty = DependencyPropertyUtilities.Register("Orientation",
			typeof(Orientation), typeof(EditorDocumentViewSplitter),
			DependencyPropertyUtilities.CreateMetadata(Infragistics.KnownBoxes.OrientationVerticalBox,
				new PropertyChangedCallback(OnOrientationPropertyChanged)));

		#endregion //Orientation

		private const string ThumbName = "Thumb";

		private Thumb _thumb = null;

		private EditorViewLayoutPanel _layoutPanel = null;



		#endregion //Fields

		#region Constructor

		static EditorDocumentViewSplitter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
				typeof(EditorDocumentViewSplitter), new FrameworkPropertyMetadata(typeof(EditorDocumentViewSplitter)));
		}

		/// <summary>
		/// Internal, so only code in this assembly creates splitters. The panel is validated as not
		/// null before it is stored, which lets the drag handler use the field without a check.
		/// </summary>
		internal EditorDocumentViewSplitter(EditorViewLayoutPanel layoutPanel)
		{
			CoreUtilities.ValidateNotNull(layoutPanel, "layoutPanel");
			this._layoutPanel = layoutPanel;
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
			// A template without a Thumb part is allowed and leaves the splitter with no drag
			// handling.
			this._thumb = this.GetTemplateChild(EditorDocumentViewSplitter.ThumbName) as Thumb;


			// Connect to the events.
			if (this._thumb != null)
			{
				this._thumb.DragStarted += new DragStartedEventHandler(OnThumbDragStarted);
			}

			this.EnsureVisualStates();
		}

		#endregion //OnApplyTemplate



		#endregion //Base class overrides

		#region Properties

		#region Orientation


		// Added an Orientation dependency property.
		private static void OnOrientationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			EditorDocumentViewSplitter me = obj as EditorDocumentViewSplitter;
			// The callback is registered only for this type, so the cast matches. Before a
			// template exists the state change has nothing to apply to, which is why
			// OnApplyTemplate calls EnsureVisualStates again.
			me.EnsureVisualStates();
		}

		/// <summary>
		/// Gets or sets the orientation of the SplitterBar object.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return (Orientation)this.GetValue(EditorDocumentViewSplitter.OrientationProperty);
			}
			set
			{
				this.SetValue(EditorDocumentViewSplitter.OrientationProperty, value);
			}
		}

		#endregion //Orientation

		internal Thumb Thumb
		{
			get { return this._thumb; }
		}

		#endregion //Properties

		#region Methods



		#region EnsureVisualStates

		private void EnsureVisualStates()
		{
			if (this.Orientation == Orientation.Vertical)
				VisualStateManager.GoToState(this, "Vertical", false);
			else
				VisualStateManager.GoToState(this, "Horizontal", false);
		}

		#endregion //EnsureVisualStates

		#region OnThumbDragStarted

		private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
		{
			// Unlike the mini splitter's handler, exceptions from the panel are not caught here,
			// so they propagate out of the DragStarted event.
			this._layoutPanel.OnSplitterDragStarted(this, e);
		}

		#endregion //OnThumbDragStarted


		#endregion //Methods
	}
}
