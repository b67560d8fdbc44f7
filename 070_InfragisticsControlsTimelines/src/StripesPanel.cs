using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Timelines
{
	/// <summary>
	/// Custom Panel that lays out <see cref="Stripe"/> items.
	/// </summary>
	/// <remarks>This panel displays instances of the class: <see cref="Stripe"/>.</remarks>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class StripesPanel : Panel
	{
		private XamTimeline _timeline;
		#region Constructor

		/// <summary>
		/// Creates a new instance of a <see cref="StripesPanel"/>.
		/// </summary>
		public StripesPanel()
			: base()
		{
			// The clip is rebuilt on every resize so it always matches the panel's current size.
			this.SizeChanged += new SizeChangedEventHandler(StripesPanel_SizeChanged);
		}
		#endregion Constructor

		#region Properties

		#region Timeline
		internal XamTimeline Timeline
		{
			get
			{
				return _timeline;
			}

			set
			{
				_timeline = value;
			}
		}

		#endregion //Timeline

		#endregion //Properties

		/// <summary>
		/// Clips to the panel bounds so stripes that reach past the visible window are not drawn
		/// outside it.
		/// </summary>
		void StripesPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			RectangleGeometry rg = new RectangleGeometry();
			rg.Rect = new Rect( 0, 0, this.ActualWidth, this.ActualHeight );

			this.Clip = rg;
		}

		#region Methods
		#region Measure

		/// <summary>
		/// Performs the measure layout for this panel
		/// </summary>
		/// <param name="availableSize">The size available to be used for measuring this panel</param>
		/// <returns>The size this panel requests to use</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			// Call the base measure first. 
			// 
			base.MeasureOverride(availableSize);

			// In an ItemsControl with this being an item, we can get availableSize.Height
			// or availableSize.Width set to infinity. To overcome that we set it to 0 respectively.
			// 
			if (double.IsInfinity(availableSize.Width))
				availableSize.Width = 0;

			if (double.IsInfinity(availableSize.Height))
				availableSize.Height = 0;


			// Stripes are measured unbounded; their width here is set from axis positions, not
			// from DesiredSize.
			Size markerSize = new Size(double.MaxValue, double.MaxValue);
			foreach (Stripe stripe in this.Children)
			{
				stripe.Measure(markerSize);
			}

			// Infinities are turned to 0 because a panel cannot return an infinite desired size.
			return availableSize;
		}
		#endregion Measure

		#region Arrange

		/// <summary>
		/// Performs the arrange layout for this panel.
		/// </summary>
		/// <param name="finalSize">The size to draw this panel</param>
		/// <returns>The final drawing size for this panel</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (null == Timeline)
				return finalSize;

			double x = 0.0;
			double y = 0.0;
			double width = 0.0;
			double height = finalSize.Height;
			
			TimelineAxis axis = this.Timeline.Axis;

			// Stripes are not arranged until the axis is attached and valid.
			if (null == axis || null == axis.Timeline || false == axis.IsValid)
				return finalSize;

			foreach (Stripe stripe in this.Children)
			{
				// We need to use the actual unit because in case of NonTimeframeAutoSettings.Mode
				// being PreserveInterval, the actual unit may be different.
				// 
				x = axis.GetWindowBasedPosition(stripe.StripeValue);
				// Width comes from two converted positions rather than unit times scale, so it
				// stays correct for any mapping; for example 10 to 30 gives 20.
				width = axis.GetWindowBasedPosition(stripe.StripeValue + stripe.ActualUnit) - x;

				stripe.Arrange(new Rect(x, y, width, height));
			}
			return finalSize;
		} 
		#endregion Arrange

		#endregion Methods

	}
}
