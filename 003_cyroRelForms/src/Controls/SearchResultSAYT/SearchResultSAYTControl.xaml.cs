/*
 * Code-behind for a WPF user control that only loads its XAML-defined content when constructed.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace cyroRel.Forms.Controls.SearchResultSAYT
{
    public partial class SearchResultSAYTControl : UserControl
    {
        public SearchResultSAYTControl()
        {
            InitializeComponent();
        }
    }
}
