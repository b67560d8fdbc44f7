/*
 * Code-behind for the default classification element control; its constructor only loads the
 * layout defined in XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;


namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// Interaction logic for ClassificationDefaultElement.xaml
    /// </summary>
    public partial class ClassificationDefaultElement : UserControl
    {
        public ClassificationDefaultElement()
        {
            InitializeComponent();
        }
    }
}
