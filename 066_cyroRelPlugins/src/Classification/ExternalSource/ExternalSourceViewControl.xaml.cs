/*
 * Code-behind for a second WPF user control that just loads its XAML layout and keeps no state.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.ExternalSource
{
    /// <summary>
    /// Interaction logic for ExternalSourceViewControl.xaml
    /// </summary>
    public partial class ExternalSourceViewControl : UserControl
    {

        public ExternalSourceViewControl()
        {
            InitializeComponent();
        }
    }
}
