/*
 * Blank user control whose Unloaded event ViewModelWPF uses to end a subscription.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.DocAttributes;

public partial class EmptyHolder : UserControl
{
    public EmptyHolder() => InitializeComponent();
}
