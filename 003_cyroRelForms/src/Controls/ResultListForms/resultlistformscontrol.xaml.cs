/*
 * Code-behind for a WPF user control whose constructor only loads the XAML defined for it.
 */
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.ResultListForms
{
    /// <summary>
    /// Interaction logic for ResultListFormsControl.xaml
    /// </summary>
    public partial class ResultListFormsControl : UserControl
    {
        public ResultListFormsControl()
        {
            InitializeComponent();
        }
    }
}
