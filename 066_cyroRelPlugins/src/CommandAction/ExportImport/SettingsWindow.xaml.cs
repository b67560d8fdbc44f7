/*
 * Builds the import or export settings dialog around a SettingsViewModelBase subclass. Each
 * factory creates its view model and passes it to CreateSettingsWindow. That method gives the
 * model callbacks that close the window with DialogResult true or false, a reference to the
 * window, and a Loaded handler.
 */
namespace cyroRel.Plugins.CommandAction.ExportImport
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : System.Windows.Window
    {
        /// <summary>
        /// Private, so every instance comes from a factory and has its model wired.
        /// </summary>
        private SettingsWindow()
        {
            InitializeComponent();
        }

        public static SettingsWindow CreateImport(cyroRel.API.IHierarchyProvider provider, cyroRel.API.IUIStateService uiStateInstance, string fileName)
        {
            return CreateSettingsWindow(new ImportSettingsViewModel(provider, uiStateInstance, fileName));
        }

        public static SettingsWindow CreateExport(cyroRel.API.IHierarchyProvider provider, cyroRel.API.IUIStateService uiStateInstance)
        {
            return CreateSettingsWindow(new ExportSettingsViewModel(provider, uiStateInstance));
        }

        private static SettingsWindow CreateSettingsWindow(SettingsViewModelBase model)
        {
            var win = new SettingsWindow();

            model.CloseOK = () =>
            {
                win.DialogResult = true;
                win.Close();
            };

            model.Close = () =>
            {
                win.DialogResult = false;
                win.Close();
            };
            model.Window = win;
            // Set after the callbacks, since the view's Cancel binding builds its command from Close.
            win.DataContext = model;
            // OnLoaded runs once the window is loaded, and by then the model is already the
            // DataContext.
            win.Loaded += model.OnLoaded;

            return win;
        }
    }
}
