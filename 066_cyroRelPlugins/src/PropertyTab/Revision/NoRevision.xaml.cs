/*
 * WPF user control with no logic of its own; its content comes from XAML.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion


namespace cyroRel.Plugins.PropertyTab.Revision
{
    public partial class NoRevision : UserControl
    {
        public NoRevision()
        {
            // Builds the XAML-defined elements; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
