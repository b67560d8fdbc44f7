/*
 * Code-behind for the ImageSelector user control: the constructor loads its XAML through
 * InitializeComponent, then sets the tooltip on the PickFileButtonText element.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

/// <summary>
///     Interaktionslogik für ImageSelector.xaml
/// </summary>
public partial class ImageSelector : UserControl
{
    public ImageSelector()
    {
        InitializeComponent();
        PickFileButtonText.ToolTip = "Browse Image";
    }

    private void PickFileButton_Click(object sender, System.Windows.RoutedEventArgs e) { }
}
