/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.ExternalSource
{
    /// <summary>
    /// Interaction logic for ExternalSourceNewControl.xaml
    /// </summary>
    public partial class ExternalSourceNewControl : UserControl
    {
        public ExternalSourceNewControl()
        {
            InitializeComponent();
        }
    }
}
