using System.Windows;

namespace Infragistics.Controls.Timelines
{
	/// <summary>
	/// Represents <see cref="Mark"/> element.
	/// </summary>
	/// <remarks>A <see cref="Mark"/> element is a line drawn on the background of the timeline. Currently, instances of this class
	/// are also <see cref="GridLinesPanel"/> panel's data items.</remarks>
	public class Mark : Infragistics.MarkBase
	{
		#region DependencyProperties

		#region UNIT
		/// <summary>
		/// Identifies the <see cref="Unit"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty UnitProperty =
			DependencyProperty.Register("Unit", typeof(double), typeof(Mark), new PropertyMetadata(0.0));
		#endregion UNIT
		#endregion DependencyProperties

		#region PrivateMembers
		/// <summary>
		/// Plain field, not a dependency property, so setting it does not start a new layout.
		/// </summary>
		private double _markValue;
		#endregion PrivateMembers

		#region Constructor
		/// <summary>
		/// Initializes a <see cref="Mark"/>
		/// </summary>
		public Mark()
		{
			// Picks the Mark style from the theme.
			this.DefaultStyleKey = typeof(Mark);
		}
		#endregion Constructor

		#region Properties
		/// <summary>
		/// Indicates the unit of the <see cref="Mark"/>.
		/// </summary>
		/// <remarks>Also available as an attached property <see cref="XamTimeline.MarksUnitProperty"/>.</remarks>
		/// <seealso cref="UnitProperty"/>
		public double Unit
		{
			get { return (double)this.GetValue(UnitProperty); }
			set { this.SetValue(UnitProperty, value); }
		} 
		#endregion //Properties

		#region Internal Properties

		#region MarkValue

		/// <summary>
		/// Axis value where GridLinesPanel centres this mark.
		/// </summary>
		internal double MarkValue
		{
			get { return _markValue; }
			set { _markValue = value; }
		}

		#endregion // MarkValue

		#endregion // Internal Properties
		
	}
}
