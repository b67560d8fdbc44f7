using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Timelines
{
	/// <summary>
	/// Individual item for use in a <see cref="XamTimeline"/> Legend.
	/// </summary>
	public class LegendItem : ContentControl
	{
		/// <summary>
		/// Creates an instance of a LegendItem.
		/// </summary>
		public LegendItem()
		{
            // Lets the theme supply a template keyed to LegendItem, not to ContentControl.
            this.DefaultStyleKey = typeof(LegendItem);
		}

		#region Public Properties

        #region Fill

        /// <summary>
        /// Identifies the <see cref="Fill"/> dependency property
        /// </summary>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill",
                  typeof(Brush), typeof(LegendItem), null);

        /// <summary>
        /// Indicates the interior color of the LegendItem.
        /// </summary>
        public Brush Fill
        {
            // Has no default metadata, so this is null until a style or caller sets it.
            get { return (Brush)this.GetValue(FillProperty); }
            set { this.SetValue(FillProperty, value); }
        } 

        #endregion // Fill

        #region Stroke

        /// <summary>
        /// Identifies the <see cref="Stroke"/> dependency property
        /// </summary>
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke",
                  typeof(Brush), typeof(LegendItem), null);

        /// <summary>
        /// Indicate the outline color of the LegendItem.
        /// </summary>
        public Brush Stroke
        {
            // Like Fill, this is null unless set.
            get { return (Brush)this.GetValue(StrokeProperty); }
            set { this.SetValue(StrokeProperty, value); }
        } 

        #endregion // Stroke

        #endregion Public Properties
	}
}
