/*
 * Code-behind for the file properties tab view; the constructor only loads the layout defined in
 * XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.FileProperties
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
