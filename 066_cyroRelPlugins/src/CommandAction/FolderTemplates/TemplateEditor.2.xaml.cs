/*
 * Dialog window for creating or editing a folder template. The constructor wires the view model's
 * CreateOrSave and Cancel delegates to methods that set DialogResult and close the window, which
 * is how callers of ShowDialog learn the outcome. It also chooses the title and OK button text by
 * mode. When the window loads, the view model's maximum lengths and users are fetched in the
 * background, one after the other.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

using cyroRel.Configuration;
using cyroRel.Plugins.WPF;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
  /// <summary>
  /// Interaction logic for TemplateEditor.xaml
  /// </summary>
  public partial class TemplateEditor : Window
  {
    private readonly WindowSettings _settings;
    private TemplateEditorViewModelBase ViewModel { get; }

    public TemplateEditor(bool forCreate, TemplateEditorViewModelBase viewModel)
    {
      ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
      ViewModel.CreateOrSave = CreateOrSave;
      ViewModel.Cancel = Cancel;
      // The DataContext is assigned before InitializeComponent, so the bindings declared in the
      // XAML resolve against this view model.
      DataContext = ViewModel;
      InitializeComponent();
      _settings = new WindowSettings(this, GetType().Name);

      Title = forCreate ? Localization.FolderTemplates_New_Title : Localization.FolderTemplates_Edit_Title;
      okButtonText.Text = forCreate ? Localization.Button_Create : Localization.Button_Save;
      
      if(!FolderTemplateHelper.NewFolderTemplateApi) 
      {
        Title += " [ Using old FolderTemplate API ]";
      }
    }
   
    private void uc_Loaded(object sender, RoutedEventArgs e)
    {
      // The loads run on a pool thread so the window shows at once; their task is not awaited
      // here.
      Task.Run(LoadAsync);
    }

    private async Task LoadAsync()
    {
      await ViewModel.LoadMaxLengths().ConfigureAwait(false);
      await ViewModel.LoadUsers().ConfigureAwait(false);
    }

    private void CreateOrSave()
    {
      // On a window shown with ShowDialog, setting DialogResult makes ShowDialog return that value
      // to the caller.
      DialogResult = true;
      Close();
    }

    private void Cancel()
    {
      DialogResult = false;
      Close();
    }

    private void ExtendedOptions_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.IsExtendedVisible = !ViewModel.IsExtendedVisible;
    }
  }
}
