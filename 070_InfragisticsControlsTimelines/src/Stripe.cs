using System.Windows;

namespace Infragistics.Controls.Timelines
{
	/// <summary>
	/// Represents <see cref="Stripe"/> element.
	/// </summary>
	/// <remarks>A <see cref="Stripe"/> element is a rectangular element drawn on the the background as a part 
	/// of <see cref="StripesPanel"/> panel. A <see cref="Stripe"/> element is always contained in 
	/// the <see cref="XamTimeline.Stripes"/> collection.</remarks>
	public class Stripe : Infragistics.StripeBase
	{
		#region DependencyProperties
		
		#region UNIT

		/// <summary>
		/// Identifies the <see cref="Unit"/> dependency property.
		/// </summary>

		public static readonly DependencyProperty UnitProperty =
			DependencyProperty.Register("Unit", typeof(double), typeof(Stripe), null);
		#endregion UNIT

		#endregion DependencyProperties

		#region PrivateMembers
		/// <summary>
		/// Axis value where the stripe's left edge is placed.
		/// </summary>
		private double _stripeValue;
		#endregion PrivateMembers

		#region Constructor
		/// <summary>
		/// Initializes a <see cref="Stripe"/>.
		/// </summary>
		public Stripe()
		{
			// Picks the Stripe style from the theme.
			this.DefaultStyleKey = typeof(Stripe);
		} 
		#endregion Constructor

		#region Properties
		/// <summary>
		/// Indicates the unit of the <see cref="Stripe"/>.
		/// </summary>
		/// <remarks>Also available as an attached property <see cref="XamTimeline.StripesUnitProperty"/>.</remarks>
		/// <seealso cref="UnitProperty"/>
		public double Unit
		{
			get { return (double)this.GetValue(UnitProperty); }
			set { this.SetValue(UnitProperty, value); }
		}
		#endregion //Properties

		#region Internal Properties

		#region Local Settings

		#region StripeValue

		/// <summary>
		/// Start value on the axis; the stripe runs to StripeValue plus ActualUnit.
		/// </summary>
		internal double StripeValue
		{
			get { return _stripeValue; }
			set { _stripeValue = value; }
		}

		#endregion // StripeValue

		#region ActualUnit

		// We need to get the actual unit because in case of NonTimeframeAutoSettings.Mode
		// being PreserveInterval, the actual unit may be different.
		// 
		private double _actualUnit;

		/// <summary>
		/// Width in axis units used when arranging; Unit is what was asked for, and the two may
		/// differ.
		/// </summary>
		internal double ActualUnit
		{
			get { return _actualUnit; }
			set { _actualUnit = value; }
		}

		#endregion // ActualUnit

		#endregion Local Settings

		#endregion Internal Properties


	}
}
