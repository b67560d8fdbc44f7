using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Infragistics;
using System.Linq;

namespace Infragistics.Controls.Timelines
{
	/// <summary>
	/// Defines a custom panel that will position the child <see cref="EventTitle"/> items.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class EventTitlesPanel : Panel
    {
		#region DependencyProperties
		/// <summary>
		/// Identifies the <see cref="Position"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(Position), typeof(EventTitlesPanel), new PropertyMetadata(Position.TopOrLeft));
		#endregion DependencyProperties

		#region Members
		private XamTimeline _timeline;
		#endregion Members

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="EventTitlesPanel"/> class.
		/// </summary>
		public EventTitlesPanel()
		{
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

		#region Position
		/// <summary>
		/// Gets or sets the <see cref="Position"/> of the panel.
		/// </summary>
		/// <value>The position relative to the axis.</value>
		/// <remarks>Also available as an attached property <see cref="XamTimeline.TitlesPositionProperty"/>.</remarks>
		/// <seealso cref="PositionProperty"/>
		public Position Position
		{
			get
			{
				return (Position)this.GetValue(PositionProperty);
			}
			set
			{
				this.SetValue(PositionProperty, value);
			}
		}
		#endregion // Position

		#endregion //Properties	
    
		#region Methods

		#region Internal Methods

		#region SwitchesElements
		/// <summary>
		/// Removing every child first means titles left out of newTitles lose their line too, and
		/// the add order below puts each line just before its own title.
		/// </summary>
		internal void SwitchElements(List<EventTitle> newTitles)
		{
			this.Children.Clear();
			foreach (EventTitle title in newTitles)
			{
				this.AddEventTitle(title);
			}
		}
		#endregion //SwitchesElements

		#endregion //Internal Methods

		#region Private Methods

		#region AddEventTitle
		/// <summary>
		/// Reuses the title's existing Line so its style and attached link survive a rebuild; a new
		/// Line is made only once per title.
		/// </summary>
		private void AddEventTitle(EventTitle eventTitle)
		{
			// Reads Timeline.Axis without a null check, so Timeline must be set before titles are
			// switched in.
			eventTitle.SetProperties(eventTitle.EventEntry, this.Timeline.Axis);

			Line line = eventTitle.Line;
			if (line == null)
			{
				line = new Line();
				if (eventTitle.LineStyle != null)
				{
					line.Style = eventTitle.LineStyle;
				}
				eventTitle.Line = line;
				// Attaches the owning title to the line, so code that holds only the line can find
				// its title.
				EventTitle.SetEventTitle(line, eventTitle);
			}

			// We need to make sure that we don't get the "visual already has a parent" exception.
			//
			if (line.Parent != null && line.Parent is Panel)
			{
				
				((Panel)line.Parent).Children.Remove(line);
			}
			// The title may still sit in another panel, and adding it here would throw the same
			// parent exception as the line.
			if(eventTitle.Parent != null && eventTitle.Parent is Panel)
				((Panel)eventTitle.Parent).Children.Remove(eventTitle);

			// Add the line before the title so that even if the line is taller than the title,
			// the line will still be visible because the title will be drawn on top of it.
			// 
			this.Children.Add(line);
			this.Children.Add(eventTitle);
		} 
		#endregion //AddEventTitle

		#region MeasureOverride

		/// <summary>
		/// Provides layout inforamtion for the panel
		/// </summary>
		/// <param name="availableSize">The total available size provided by the panel's parent</param>
		/// <returns>The desired size of the panel</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			// Only EventTitle children are measured; the lines are left to the base measure.
			foreach (EventTitle item in this.Children.OfType<EventTitle>())
			{
				// The available size could be set to infinity if the event titles panel is inside
				// a scroll viewer's content. But in that case we'll not be doing row or column based
				// layout anyways, only when it's not in a scroll viewer.
				// The row and column based layout are the cases where the available size is used.
				// 
				item.Measure(availableSize);
			}

			// The panel's own size comes from the base measure, not from the titles measured
			// above.
			return base.MeasureOverride(availableSize);
		}
		#endregion // MeasureOverride

		#region ArrangeOverride

		/// <summary>
		/// Paints the panel
		/// </summary>
		/// <param name="finalSize">The actual size of the panel calculated by the layout system</param>
		/// <returns>The final size of the panel</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// All placement is done here and the full finalSize is returned whatever the children
			// need.
			LayoutElements(finalSize);

			return finalSize;
		}
		#endregion // ArrangeOverride

		#region LayoutElements
		private void LayoutElements(Size finalSize)
		{
			if (Children.Count == 0) { return; }

			// With layout settings on, the row-based algorithm places titles; otherwise each title
			// sits straight at its time position.
			if (null != this.Timeline.EventTitleLayoutSettings && this.Timeline.EventTitleLayoutSettings.Enabled)
				this.PerformLayout(finalSize);
			else
			{
				foreach (EventTitle title in this.Children.OfType<EventTitle>())
				{
					// The simple path never hides titles, so any earlier hidden state from the
					// row-based layout is reset.
					title.LayoutVisible = true;

					// The title's left edge, not its centre, sits at the event time, so titles
					// hang to the right of their line.
					double x = Timeline.Axis.GetWindowBasedPosition(title.EventEntry.TimeValue);
					double y = 0; // if position is top or left the y coord will be 0
					Canvas.SetLeft(title, x);

					if (this.Position == Position.BottomOrRight)
					{
						// Notice that we use ActualHeight to set the position of elements, not the finalSize.Height. That's needed
						// because avalon layout system may layout panels larger than what they requested. ActualHeight is the size 
						// of the panel, which is what we want to use.
						//
						y = this.ActualHeight - title.DesiredSize.Height;
					}
					Canvas.SetTop(title, y);
					title.Arrange(new Rect(x, y,
						title.DesiredSize.Width, title.DesiredSize.Height));

					ArrangeLine(title, finalSize);
				}
			}
		} 
		#endregion //LayoutElements

		#region PerformLayout

		/// <summary>
		/// Titles stay where they were last placed if the axis is missing or invalid, and their
		/// lines are not rearranged.
		/// </summary>
		private void PerformLayout(Size finalSize)
		{
			TimelineAxis axis = this.Timeline.Axis;
			if (null == axis || false == axis.IsValid)
				return;

			Rect availableRect = new Rect(0, 0, finalSize.Width, finalSize.Height);
			IEnumerable<EventTitle> eventTitles = this.Children.OfType<EventTitle>();

			RowBasedLayoutAlgorithm algorithm = new RowBasedLayoutAlgorithm(this);
			algorithm.Layout(availableRect, eventTitles);

			// Lines are placed after the algorithm runs because they read the title tops that it
			// sets.
			foreach (EventTitle title in this.Children.OfType<EventTitle>())
				ArrangeLine(title, finalSize);
		}
		#endregion // PerformLayout

		#region ArrangeLine

		/// <summary>
		/// Draws a vertical connector at the event's x from the axis-side edge of the panel to the
		/// title's near edge.
		/// </summary>
		private void ArrangeLine(EventTitle title, Size size)
		{
			if (null == title || title.Visibility != Visibility.Visible)
				return;

			Line line = title.Line;
			if (null == line)
				return;

			if (false == title.LayoutVisible)
			{
				// Since expression blend designer will rely on the RenderSize and the line
				// being hidden won't have the size set to 0, collapse the line instead by
				// setting it's position outside the visible viewport.
				// 
				line.Arrange(new Rect(-1, -1, 0, 0));
				return;
			}

			double line1 = 0, line2 = 0;

			// Margins are taken off the length so a margined line ends at the panel edge rather
			// than past it.
			double lineVerticalMargins = line.Margin.Bottom + line.Margin.Top;

			// Top position.
			// 
			if ( Position.TopOrLeft == this.Position )
			{
				// Titles above the axis: the line starts at the bottom edge, for example height
				// 100 and margins 4 give 96, and runs up to the title top.
				line1 = size.Height - lineVerticalMargins;
				line2 = Canvas.GetTop( title );
			}
			// Bottom position.
			else
			{
				// Titles below the axis: the line starts at the top edge and runs down to the
				// title's bottom.
				line1 = 0;
				line2 = Canvas.GetTop(title) + title.ActualHeight - lineVerticalMargins;
			}

			double titleXposition = this.Timeline.Axis.GetWindowBasedPosition(title.EventEntry.TimeValue);
			line.X1 = titleXposition;
			line.X2 = titleXposition;
			line.Y1 = line1;
			line.Y2 = line2;

			// The line spans the whole panel because X1, Y1 and the other points are in panel
			// coordinates.
			Rect r = new Rect(new Point(0, 0), size);
			line.Arrange(r);
		} 
		#endregion // ArrangeLine

		#endregion //Private Methods

		#endregion //Methods
	}
}
