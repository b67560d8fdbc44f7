/*
 * Code-behind for a WPF user control; its constructor only loads the XAML layout and it adds no
 * logic of its own.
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
