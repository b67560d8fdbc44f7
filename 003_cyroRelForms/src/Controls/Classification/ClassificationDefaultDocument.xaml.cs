/*
 * Code-behind for a user control that only loads its XAML-defined content through
 * InitializeComponent and adds no logic of its own.
 */
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// Interaction logic for ClassificationDefaultDocument.xaml
    /// </summary>
    public partial class ClassificationDefaultDocument : UserControl
    {
        public ClassificationDefaultDocument()
        {
            InitializeComponent();
        }
    }
}
