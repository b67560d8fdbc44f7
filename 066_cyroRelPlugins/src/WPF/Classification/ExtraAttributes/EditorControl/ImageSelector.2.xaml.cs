/*
 * Code-behind for the ImageSelector user control: loads its XAML layout and sets the tooltip of
 * the PickFileButtonText element.
 */
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Interaction logic for ImageSelector.xaml
    /// </summary>
    public partial class ImageSelector : UserControl
    {
        public ImageSelector()
        {
            InitializeComponent();

            // Assigned in code, after InitializeComponent has created the named element.
            PickFileButtonText.ToolTip = "Browse Image";
        }

        private void PickFileButton_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
