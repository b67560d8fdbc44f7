/*
 * Dialog for an item's security settings. It gives its SecurityViewModel callbacks for closing and
 * for switching between a narrow basic layout and a wide advanced layout, and it starts in basic
 * mode.
 */
namespace cyroRel.Forms.View;
using Nornenia.Unify.Common;
using cyroRel.Forms.ViewModel;


public partial class SecurityWindow
{
    SecurityViewModel vm;

    public SecurityWindow(string itemUri, string name, WindowType windowType, ElementFormat elementFormat, HierarchyElement element)
    {
        InitializeComponent();
        vm = new SecurityViewModel(this, itemUri, name, windowType, elementFormat, element);
        DataContext = vm;
        // Defaults are supplied only where the view model has not already set an action: cancel
        // closes with DialogResult false, and OK closes with true.
        if (vm.CloseWindowAction == null)
        {
            vm.CloseWindowAction = () =>
            {
                DialogResult = false;
                Close();
            };
        }

        if (vm.CloseWindowActionOK == null)
        {
            vm.CloseWindowActionOK = () =>
            {
                DialogResult = true;
                Close();
            };
        }

        if (vm.SetAdvancedMode == null)
        {
            vm.SetAdvancedMode = () =>
            {
                SetAdvancedMode(true);
            };
        }

        if (vm.SetBasicMode == null)
        {
            vm.SetBasicMode = () =>
            {
                SetAdvancedMode(false);
            };
        }

        SetAdvancedMode(false);
    }

    void CyroRelWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        Activate();
    }

    private void SetAdvancedMode(bool advancedMode)
    {
        // The width is fixed by pinning MinWidth, MaxWidth and Width to one value, 740 in advanced
        // mode and 395 in basic mode.
        ResizeMode = System.Windows.ResizeMode.CanMinimize;
        if (advancedMode)
        {
            // Growing sets MaxWidth before MinWidth, and shrinking lowers MinWidth first, so
            // MinWidth stays at or below MaxWidth at each step.
            MaxWidth = 740;
            MinWidth = 740;
            Width = 740;
        }
        else
        {
            MinWidth = 395;
            MaxWidth = 395;
            Width = 395;
        }
        ResizeMode = System.Windows.ResizeMode.NoResize;
    }
}
