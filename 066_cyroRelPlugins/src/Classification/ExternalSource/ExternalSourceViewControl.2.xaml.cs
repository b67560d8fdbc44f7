/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout.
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
