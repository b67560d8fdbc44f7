/*
 * Hosts the search UI and creates its SearchViewModel from the main view model and the shared
 * ribbon.
 */
namespace cyroRel.Forms.View;

using System.Windows.Controls;
using cyroRel.Forms.ViewModel;
using cyroRel.SharedRibbon;


public partial class SearchView : UserControl
{
    public SearchView(MainViewModel mainViewModel, ISharedRibbon sharedRibbon)
    {
        var viewModel = new SearchViewModel(mainViewModel, sharedRibbon);
        DataContext = viewModel;
        InitializeComponent();
    }

    internal SearchViewModel? getViewModel()
    {
        // Returns null when DataContext does not hold a SearchViewModel.
        return DataContext as SearchViewModel;
    }
}
