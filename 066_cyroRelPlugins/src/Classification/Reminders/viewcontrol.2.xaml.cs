/*
 * Code-behind for a WPF user control that only loads its XAML layout through InitializeComponent.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.Reminders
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
