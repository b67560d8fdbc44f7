/*
 * Hosts the preferred-client dialog. After construction, one of the two Init methods must be
 * called to create the matching view model and bind it. The view model writes the choice into
 * SelectedPreferredClient or SelectedEmailPreferredClient. WindowResult tells the caller whether
 * the dialog closed through OK.
 */
using System.Windows;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.Common.WPF;

namespace cyroRel.Forms.Controls.SelectPreferredClient;

/// <summary>
/// Interaction logic for SelectPreferredWindow.xaml
/// </summary>
public partial class SelectPreferredWindow : CyroRelWindow
{
    private SelectPreferredViewModel vm;

    public Nornenia.Unify.Common.PreferredClient SelectedPreferredClient { get; set; }
    public Nornenia.Unify.Common.EmailPreferredClient SelectedEmailPreferredClient { get; set; }
    public bool WindowResult { get; set; } = false;

    public SelectPreferredWindow()
    {
        InitializeComponent();
    }

    public void InitSelectPreferredClientVM(IHierarchyProvider provider)
    {
        vm = new SelectPreferredClientViewModel(this, provider);
        SetDataContext(vm);
    }

    public void InitSelectPreferredEmailVM(IHierarchyProvider provider)
    {
        vm = new SelectPreferredEmailViewModel(this, provider);
        SetDataContext(vm);
    }

    private void SetDataContext(SelectPreferredViewModel vm)
    {
        DataContext = vm;
        // ??= keeps a close delegate that was already assigned. Otherwise each delegate sets
        // WindowResult before closing.
        vm.CloseWindow ??= () =>
        {
            WindowResult = false;
            Close();
        };

        vm.CloseWindowOK ??= () =>
        {
            WindowResult = true;
            Close();
        };
    }
}
