/*
 * WPF user control whose view model lives in the grid's DataContext rather than the control's own.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates;

public partial class TemplateIconControl : UserControl
{
    /// <summary>
    /// Getter returns null when the DataContext holds anything other than a TemplateIconViewModel.
    /// </summary>
    internal TemplateIconViewModel? ViewModel { get => grid.DataContext as TemplateIconViewModel; set => grid.DataContext = value; }
    /// <summary>
    /// Builds the XAML content, so grid exists before ViewModel is used.
    /// </summary>
    public TemplateIconControl() => InitializeComponent();
}
