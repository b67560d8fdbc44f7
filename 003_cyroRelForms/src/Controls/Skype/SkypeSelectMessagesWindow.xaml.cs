namespace cyroRel.Forms.Controls.Skype;

using System.Windows;

/// <summary>
/// Interaction logic for SkypeSelectMessagesWindow.xaml
/// </summary>
public partial class SkypeSelectMessagesWindow : Window
{
    public SkypeSelectMessagesWindow()
    {
    }
}
