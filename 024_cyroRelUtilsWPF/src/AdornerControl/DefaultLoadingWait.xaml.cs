/*
 * Shows a loading indicator whose stack panel is bound to a LoadingMessagesModel and whose spinner
 * rotates while the control is visible. Setting ViewModel pushes the model into the stack panel's
 * DataContext, and the constructor does the same with a fresh model when none is set. Becoming
 * visible sets the application-wide wait cursor and starts a timer that turns the spinner.
 * Becoming hidden or unloading stops the timer and clears the cursor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using cyroRel.Utils.WPF.Loading;
using Cursors = System.Windows.Input.Cursors;
using Canvas = System.Windows.Controls.Canvas;

namespace cyroRel.Utils.WPF.AdornerControl
{
	/// <summary>
	/// Interaction logic for DefaultLoadingWait.xaml
	/// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "WPF UI control.")]
    public partial class DefaultLoadingWait
	{
		public static readonly DependencyProperty ViewModelProperty =
			DependencyProperty.Register("ViewModel", typeof(LoadingMessagesModel), typeof(DefaultLoadingWait),
										new FrameworkPropertyMetadata(default(LoadingMessagesModel), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, viewModelChanged));

		/// <summary>
		/// Only the new value is used, so a null model leaves the stack panel with a null
		/// DataContext.
		/// </summary>
		private static void viewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DefaultLoadingWait control = (DefaultLoadingWait)d;
			LoadingMessagesModel value = (LoadingMessagesModel)e.NewValue;
			control.stackPanel.DataContext = value;
		}

		public LoadingMessagesModel ViewModel
		{
			get { return (LoadingMessagesModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}


		private readonly DispatcherTimer animationTimer;

        /// <summary>Initialisiert eine neue Instanz der <see cref="DefaultLoadingWait"/> Klasse.</summary>
        public DefaultLoadingWait()
		{
            InitializeComponent();

			// The callback is run by hand because WPF does not raise it for the default value, so
			// the panel gets a model even when ViewModel is never set.
			viewModelChanged(this, new DependencyPropertyChangedEventArgs(ViewModelProperty, ViewModel, ViewModel ?? new LoadingMessagesModel()));


			animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, this.Dispatcher);
			animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 75);
		}

		private void Start()
		{
			Mouse.OverrideCursor = Cursors.Wait;
			animationTimer.Tick += this.HandleAnimationTick;
			animationTimer.Start();
		}

		private void Stop()
		{
			animationTimer.Stop();
			// Setting null gives cursor control back to the elements of the whole application.
			Mouse.OverrideCursor = null;
			animationTimer.Tick -= this.HandleAnimationTick;
		}

		private void HandleAnimationTick(object sender, EventArgs e)
		{
			// Each 75 ms tick adds 36 degrees and wraps with modulo, so 324 becomes 0 and ten
			// ticks make one full turn.
			this.SpinnerRotate.Angle = (this.SpinnerRotate.Angle + 36) % 360;
		}

		private void HandleLoaded(object sender, RoutedEventArgs e)
		{
			this.SetPosition(C0, Math.PI * 2 - Math.PI, 0, 0.6283185307179586);
			this.SetPosition(C1, Math.PI * 2 - Math.PI, 1, 0.6283185307179586);
			this.SetPosition(C2, Math.PI * 2 - Math.PI, 2, 0.6283185307179586);
			this.SetPosition(C3, Math.PI * 2 - Math.PI, 3, 0.6283185307179586);
			this.SetPosition(C4, Math.PI * 2 - Math.PI, 4, 0.6283185307179586);
			this.SetPosition(C5, Math.PI * 2 - Math.PI, 5, 0.6283185307179586);
			this.SetPosition(C6, Math.PI * 2 - Math.PI, 6, 0.6283185307179586);
			this.SetPosition(C7, Math.PI * 2 - Math.PI, 7, 0.6283185307179586);
			this.SetPosition(C8, Math.PI * 2 - Math.PI, 8, 0.6283185307179586);
		}

		private void SetPosition(System.Windows.Shapes.Ellipse ellipse, double offset, double posOffSet, double step)
		{
			// The angle is pi plus the index times the step. For C0, sin(pi) is 0 and cos(pi) is
			// -1, giving Left 50 and Top 0, so the ellipses lie on a radius-50 circle around (50,
			// 50).
			ellipse.SetValue(Canvas.LeftProperty, 50 + Math.Sin(offset + (posOffSet * step)) * 50);
			ellipse.SetValue(Canvas.TopProperty, 50 + Math.Cos(offset + (posOffSet * step)) * 50);
		}

		private void HandleUnloaded(object sender, RoutedEventArgs e)
		{
			this.Stop();
		}

		private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue == true)
			{
				this.Start();
			}
			else
			{
				this.Stop();
			}
		}
	}
}
