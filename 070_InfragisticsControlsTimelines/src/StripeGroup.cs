using System.Windows;

namespace Infragistics.Controls.Timelines
{
	/// <summary>
	/// StripeGroup
	/// </summary>
	public class StripeGroup : Infragistics.StripeGroupBase
	{
		#region Constructors
		/// <summary>
		/// Initializes an instance of StripeGroup
		/// </summary>
		public StripeGroup()
		{

		}
		#endregion Constructors

		#region DependencyProperties

		#region UnitOffset

		/// <summary>
		/// The Identifier for the <see cref="UnitOffset"/> dependency property 
		/// </summary>
		public static readonly DependencyProperty UnitOffsetProperty = DependencyProperty.Register("UnitOffset",
		typeof(double), typeof(StripeGroup),
			new PropertyMetadata(0.0, new PropertyChangedCallback(StripeGroupBase.OnPropertyChanged)));

		#endregion UnitOffset

		#endregion DependencyProperties

		#region PublicProperties

		#region UnitOffset

		/// <summary>
		/// Returns or sets the value of the <see cref="UnitOffset"/> dependency property.
		/// </summary>
		public double UnitOffset
		{
			// Any change goes through StripeGroupBase.OnPropertyChanged, which may redraw the
			// stripes.
			get { return (double)this.GetValue(UnitOffsetProperty); }
			set { this.SetValue(UnitOffsetProperty, value); }
		}

		#endregion UnitOffset

		#endregion PublicProperties

		#region InternalProperties

		#region Axis

		private TimelineAxis _axis;

		/// <summary>
		/// Stays null until assigned, and changes are ignored while it is null.
		/// </summary>
		internal TimelineAxis Axis
		{
			get
			{
				return _axis;
			}

			set
			{
				_axis = value;
			}
		}

		#endregion // Axis


		#endregion InternalProperties

		#region Methods

		#region OnPropertyChange

		/// <summary>
		/// Handles the DependencyProperty change on several DependencyProperty to redraw the XamTimeline
		/// </summary>
		/// <param name="e">XamTimeline Arguments.</param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// Skips the redraw while there is no axis or timeline, while updates are suspended, or
			// before the timeline is initialized, so batched or early changes do not redraw each
			// time.
			if (null == this.Axis || true == this.Axis.SuspendPropertyUpdates || null == this.Axis.Timeline || false == this.Axis.Timeline.Initialized)
				return;

			// Redraws the stripes from the current group settings, since the group's stripes
			// depend on them.
			this.Axis.DrawStripes();
		}

		#endregion OnPropertyChange

		#endregion Methods
	}
}
