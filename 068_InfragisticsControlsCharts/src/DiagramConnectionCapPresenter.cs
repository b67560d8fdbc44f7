/*
 * Defines the control that draws a cap at one end of a diagram connection, with its look supplied
 * by a style keyed to its own type. LineOffset and PlacementOffset are plain double dependency
 * properties that default to 0, and UseRotation defaults to true. Connection is a read-only
 * dependency property that only this assembly can set, through ConnectionPropertyKey, so templates
 * can bind to the owning DiagramConnection. ConnectionSide records which end of the connection
 * this cap sits on.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts
{
    public class DiagramConnectionCapPresenter : Control
    {
        public DiagramConnectionCapPresenter()
        {
            // Setting DefaultStyleKey to this type makes the framework look up the theme style
            // registered for DiagramConnectionCapPresenter when no explicit style is given.
            this.DefaultStyleKey = typeof(DiagramConnectionCapPresenter);
        }

        #region Public Properties

        #region Public DependencyProperties

        #region LineOffset Property

        /// <summary>
        /// Identifies the <see cref="LineOffset"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LineOffsetProperty =
            DependencyProperty.Register("LineOffset", typeof(double), typeof(DiagramConnectionCapPresenter), new FrameworkPropertyMetadata((double)0, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the LineOffset.
        /// </summary>
        /// <value>The line offset.</value>
        public double LineOffset
        {
            get
            {
                return (double)this.GetValue(DiagramConnectionCapPresenter.LineOffsetProperty);
            }
            set
            {
                this.SetValue(DiagramConnectionCapPresenter.LineOffsetProperty, value);
            }
        }



        #endregion LineOffset Property

        /// <summary>
        /// Registered with PropertyMetadata whose default is true, so a cap uses rotation unless a
        /// style or caller sets this to false.
        /// </summary>
        public static readonly DependencyProperty UseRotationProperty =
        DependencyProperty.Register("UseRotation", typeof(bool), typeof(DiagramConnectionCapPresenter), new PropertyMetadata(true, OnPropertyChanged));

        public bool UseRotation
        {
            get { return (bool)GetValue(UseRotationProperty); }
            set { SetValue(UseRotationProperty, value); }
        }


        #region PlacementOffset Property

        /// <summary>
        /// Identifies the <see cref="PlacementOffset"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PlacementOffsetProperty =
            DependencyProperty.Register("PlacementOffset", typeof(double), typeof(DiagramConnectionCapPresenter), new FrameworkPropertyMetadata((double)0, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The placement offset.</value>
        public double PlacementOffset
        {
            get
            {
                return (double)this.GetValue(DiagramConnectionCapPresenter.PlacementOffsetProperty);
            }
            set
            {
                this.SetValue(DiagramConnectionCapPresenter.PlacementOffsetProperty, value);
            }
        }



        #endregion // Property

        #region Connection Property

        /// <summary>
        /// Kept internal so only this assembly can write Connection; the registration passes null
        /// metadata, so the default value is null until the key is used.
        /// </summary>
        internal static readonly DependencyPropertyKey ConnectionPropertyKey =
           DependencyProperty.RegisterReadOnly("Connection", typeof(DiagramConnection), typeof(DiagramConnectionCapPresenter), null);

        /// <summary>
        /// Gets conenction to which that cap belongs.
        /// </summary>
        public DiagramConnection Connection
        {
            get { return (DiagramConnection)GetValue(ConnectionPropertyKey.DependencyProperty); }
            // Writes go through the key, because the public read-only DependencyProperty cannot be
            // set directly.
            internal set { this.SetValue(ConnectionPropertyKey, value); }
        }



        #endregion // Property

        #endregion Public DependencyProperties


        #endregion //Public Properties

        #region Private Members

        #region Public Methods

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// A plain auto-property rather than a dependency property, so it raises no change
        /// notification and cannot be the target of a binding.
        /// </summary>
        internal DiagramConnectionHandleType ConnectionSide
        {
            get;
            set;
        }   

        #endregion Public Methods
        #endregion //Private Members
    }
}
