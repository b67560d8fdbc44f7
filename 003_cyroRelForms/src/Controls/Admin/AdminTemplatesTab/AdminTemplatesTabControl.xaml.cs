/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Admin.AdminTemplatesTab
{
    public partial class AdminTemplatesTabControl : UserControl
    {
        public AdminTemplatesTabControl()
        {
            InitializeComponent();
        }
    }
}
