/*
 * Code-behind for a WPF user control that does nothing beyond loading its XAML-defined content
 * when constructed.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace cyroRel.Forms.Controls.RecentSearch
{
    public partial class RecentSearchControl : UserControl
    {
        public RecentSearchControl()
        {
            InitializeComponent();
        }
    }
}
