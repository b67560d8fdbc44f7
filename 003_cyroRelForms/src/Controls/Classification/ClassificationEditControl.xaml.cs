/*
 * Code-behind for the classification edit user control; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// Interaction logic for ClassificationEditControl.xaml
    /// </summary>
    public partial class ClassificationEditControl : UserControl
    {
       public ClassificationEditControl()
        {
            InitializeComponent();
        }
    }
}
