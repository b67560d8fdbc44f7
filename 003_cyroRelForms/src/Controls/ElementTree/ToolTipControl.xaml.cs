/*
 * Hosts a ToolTipViewModel through a dependency property. Each time the control becomes visible,
 * it starts the view model's data load on a thread-pool task, so the UI thread is not blocked.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.ElementTree
{
    /// <summary>
    /// Interaction logic for ToolTipControl.xaml
    /// </summary>
    public partial class ToolTipControl : UserControl
    {
        /// <summary>
        /// The default value is a single ToolTipViewModel instance, shared by every control that
        /// never sets ViewModel.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ToolTipViewModel), typeof(ToolTipControl),
                new PropertyMetadata(new ToolTipViewModel()));

        public ToolTipViewModel ViewModel
        {
            get => (ToolTipViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public ToolTipControl()
        {
            InitializeComponent();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The dependency property is read here on the UI thread, and only this captured
            // reference is handed to the background task.
            var model = ViewModel;
            // Only the change to visible triggers a load; hiding the control does nothing.
            if (model != null && Equals(e.NewValue, true))
            {
                Task.Run(() => model.Show(true));
            }
        }
    }
}
