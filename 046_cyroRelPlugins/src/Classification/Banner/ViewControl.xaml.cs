/*
 * Code-behind for the banner view control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.Banner
{
    public partial class ViewControl : UserControl
    {
        public ViewControl()
        {
            InitializeComponent();
        }
    }
}
