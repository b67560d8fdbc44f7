/*
 * Window for a value range whose ValueRangeModel is built from the search view model and closes
 * the window through its CloseWindow callback.
 */
namespace cyroRel.Forms.View;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using cyroRel.Forms.ViewModel;

/// <summary>
/// Interaction logic for ValueRangeWindow.xaml
/// </summary>
public partial class ValueRangeWindow : Window
{
    public ValueRangeWindow(SearchViewModel searchViewModel)
    {
        var viewModel = new ValueRangeModel(searchViewModel);
        // Here the DataContext and the close callback are set before InitializeComponent runs.
        DataContext = viewModel;
        if (viewModel.CloseWindow == null)
        {
            viewModel.CloseWindow = () =>
            {
                this.Close();
            };
        }
        InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        Activate();
    }
}
