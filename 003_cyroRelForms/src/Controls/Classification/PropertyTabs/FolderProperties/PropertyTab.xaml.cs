/*
 * Folder properties tab view; the constructor only loads the XAML layout, and callers supply the
 * data context.
 */
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.FolderProperties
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
