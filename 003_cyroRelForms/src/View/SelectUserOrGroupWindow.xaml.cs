/*
 * Dialog for choosing a user or group. Its SelectUserOrGroupViewModel receives the provider, the
 * search type, the denied user and group ids and the filter flags, and it closes the window
 * through callbacks the window supplies.
 */
namespace cyroRel.Forms.View;

using cyroRel.Forms.ViewModel;
using cyroRel.API;
using Nornenia.Unify.Common;

/// <summary>
/// Interaction logic for SelectUserOrGroupWindow.xaml
/// </summary>
public partial class SelectUserOrGroupWindow
{
    SelectUserOrGroupViewModel vm;

    public UnifyUser SelectedUser { get; set; }
    public UnifyGroup SelectedGroup { get; set; }

    public SelectUserOrGroupWindow(IHierarchyProvider hierarchyProvider, API.Service.SearchUserType searchType, int[] deniedUserIds = null, int[] deniedGroupIds = null, string itemUri = null,
        bool showCreatorOwner = false, bool includeDeleted = true)
    {
        InitializeComponent();
        vm = new SelectUserOrGroupViewModel(this, hierarchyProvider, searchType, deniedUserIds, deniedGroupIds, itemUri, showCreatorOwner, includeDeleted);
        DataContext = vm;
        // Only missing callbacks are filled in: CloseWindow ends the dialog with false, and
        // CloseWindowOK ends it with true.
        if (vm.CloseWindow == null)
        {
            vm.CloseWindow = () =>
            {
                DialogResult = false;
                Close();
            };
        }
        if (vm.CloseWindowOK == null)
        {
            vm.CloseWindowOK = () =>
            {
                DialogResult = true;
                Close();
            };
        }

        // Focus goes to the combo editor once the view model is bound, so the user can type into
        // it at once.
        UserAndGroupsComboEditor.Focus();
    }

    void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        Activate();
    }
}
