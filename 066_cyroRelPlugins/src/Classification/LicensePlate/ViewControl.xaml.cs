/*
 * Code-behind for a user control; the constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.LicensePlate
{
    public partial class ViewControl : UserControl
    {
        public ViewControl()
        {
            InitializeComponent();
        }
    }
}
