using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Timelines
{
	/// <summary>
	/// Defines grid lines for the background of the timeline.
	/// </summary>
	/// <remarks>This panel displays instances of the classes: <see cref="Mark"/>.</remarks>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class GridLinesPanel : Panel
	{
		#region SharedProperties

		#region Timeline

		private XamTimeline _timeline;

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
		#endregion // Timeline

		#endregion // SharedProperties

		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GridLinesPanel"/> class.
		/// </summary>
		public GridLinesPanel() { }
		#endregion Constructor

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


			// Marks are measured unbounded so their DesiredSize gives their natural width, used to
			// centre them.
			Size markerSize = new Size(double.MaxValue, double.MaxValue);
			foreach (Mark child in this.Children)
			{
				child.Measure(markerSize);
			}

			// Returns the available size with infinities turned to 0, since a panel cannot ask for
			// an infinite size.
			return availableSize;
		}
		#endregion // Measure

		#region Arrange

		/// <summary>
		/// Performs the arrange layout for this panel.
		/// </summary>
		/// <param name="finalSize">The size to draw this panel</param>
		/// <returns>The final drawing size for this panel</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// Until the timeline is set, children are left unarranged.
			if (null == Timeline)
				return finalSize;

			double x = 0.0;
			double y = 0.0;
			double width = 0.0;
			double height = finalSize.Height;
			
			TimelineAxis axis = this.Timeline.Axis;
			if (null == axis || null == axis.Timeline || false == axis.IsValid)
				return finalSize;

			foreach (Mark mark in this.Children)
			{
				width = mark.DesiredSize.Width;
				// Centres the mark on its value; for example a mark 6 wide at position 50 spans 47
				// to 53.
				x = axis.GetWindowBasedPosition(mark.MarkValue) - (width / 2);

				// Every mark takes the full panel height, starting at the top.
				mark.Arrange(new Rect(x, y, width, height));
			}
			return finalSize;
		} 
		#endregion // Arrange

		#endregion // Methods
	}
}
