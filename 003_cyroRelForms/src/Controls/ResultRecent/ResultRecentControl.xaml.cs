/*
 * Code-behind for a WPF user control that only loads its XAML-defined content on construction.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace cyroRel.Forms.Controls.ResultRecent
{
    public partial class ResultRecentControl : UserControl
    {
        public ResultRecentControl()
        {
            InitializeComponent();
        }
    }
}
