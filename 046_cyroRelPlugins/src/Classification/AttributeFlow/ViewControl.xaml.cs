using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    /// <summary>
    /// Interaction logic for ViewControl.xaml
    /// </summary>
    public partial class ViewControl : UserControl
    {
        /// <summary>
        /// Layout only; the data context is set by ViewModel.createViewControl.
        /// </summary>
        public ViewControl()
        {
            InitializeComponent();
        }
    }
}
