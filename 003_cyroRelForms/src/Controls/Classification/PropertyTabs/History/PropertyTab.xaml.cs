/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.History
{
    /// <summary>
    /// Interaction logic for PropertyTab.xaml
    /// </summary>
    public partial class PropertyTab : UserControl
    {
        public PropertyTab()
        {
            InitializeComponent();
        }
    }
}
