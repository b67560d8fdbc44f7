/*
 * Code-behind for a user control; the constructor only loads its markup.
 */
using Infragistics.Controls.Timelines;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.Reminders
{
    public partial class ViewControl : UserControl
    {
        public ViewControl()
        {
            InitializeComponent();
        }
    }
}
