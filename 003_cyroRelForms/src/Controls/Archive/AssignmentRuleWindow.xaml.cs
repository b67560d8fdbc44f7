/*
 * Creates the rule view model, binds it as DataContext, and makes its close action set
 * DialogResult to true, so save, delete and cancel all return true. init runs on Loaded, after the
 * opener has set vm.MatchDefinition.
 */
using System.Windows;
using cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.Controls.Archive;

/// <summary>
/// Interaction logic for AssignmentRuleWindow.xaml
/// </summary>
public partial class AssignmentRuleWindow : CyroRelWindow
{
    public readonly AssignmentRuleViewModel vm;

    public AssignmentRuleWindow()
    {
        vm = new AssignmentRuleViewModel
        {
        };
        DataContext = vm;

        if (vm.CloseWindow == null)
        {
            vm.CloseWindow = () =>
            {
                DialogResult = true;
                Close();
            };
        }

        // Keeps the window 50 pixels smaller than the primary screen in each direction.
        MaxHeight = SystemParameters.PrimaryScreenHeight - 50;
        MaxWidth = SystemParameters.PrimaryScreenWidth - 50;

        this.InitializeComponent();
        Loaded += (s, e) => { vm.init(); };
    }
}
