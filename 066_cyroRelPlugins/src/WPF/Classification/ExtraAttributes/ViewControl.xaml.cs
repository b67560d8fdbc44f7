/*
 * Code-behind for the view, which only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes;

public partial class ViewControl : UserControl
{
    public ViewControl()
    {
        InitializeComponent();
    }
}
