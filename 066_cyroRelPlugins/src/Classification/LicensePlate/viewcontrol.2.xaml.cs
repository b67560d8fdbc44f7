/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout through
 * InitializeComponent and adds no state or behaviour.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using Nornenia.PointUI.Common;
using Nornenia.Unify.Common;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.LicensePlate
{
    /// <summary>
    /// Interaction logic for ViewControl.xaml
    /// </summary>
    public partial class ViewControl : UserControl
    {
        public ViewControl()
        {
            InitializeComponent();
        }
    }

}
