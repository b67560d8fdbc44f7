/*
 * Code-behind of the reminders view control; it only loads its XAML content through
 * InitializeComponent.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using Prism.Events;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.Reminders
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
