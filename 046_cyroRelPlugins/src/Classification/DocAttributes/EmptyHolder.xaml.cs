/*
 * Code-behind that only loads the EmptyHolder control's XAML.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    public partial class EmptyHolder : UserControl
    {
        public EmptyHolder()
        {
            InitializeComponent();
        }
    }
}
