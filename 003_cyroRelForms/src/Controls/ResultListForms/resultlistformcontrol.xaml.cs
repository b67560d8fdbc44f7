/*
 * Code-behind for a WPF user control whose constructor only loads the XAML defined for it.
 */
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.ResultListForms
{
    /// <summary>
    /// Interaction logic for ResultListFormControl.xaml
    /// </summary>
    public partial class ResultListFormControl : UserControl
    {
        public ResultListFormControl()
        {
            InitializeComponent();
        }
    }
}
