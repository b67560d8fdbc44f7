/*
 * Code-behind of the license plate view control; it only loads its XAML content through
 * InitializeComponent and adds no logic.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.LicensePlate
{
    /// <summary>
    ///     Interaction logic for ViewControl.xaml
    /// </summary>
    public partial class ViewControl : UserControl
    {
        public ViewControl()
        {
            InitializeComponent();            
        }
    }
}
