namespace cyroRel.Plugins.WPF.Classification.DocAttributes;

/// <summary>
/// Interaction logic for EmptyHolder.xaml
/// </summary>
public partial class EmptyHolder : System.Windows.Controls.UserControl
{
    /// <summary>
    /// Empty placeholder control. Its Unloaded event is used to end the field-change subscription.
    /// </summary>
    public EmptyHolder() => InitializeComponent();
}
