/*
 * Hosts a SecurityRuleViewModel as its DataContext, points the model's CloseWindow at Close, and
 * caps its size at the primary screen size minus 50 pixels each way. Save sets DialogResult to
 * true only when the model's checks pass with no message box.
 */
using System;
using System.Windows;

namespace cyroRel.Forms.Controls.Security
{
    public partial class SecurityRuleWindow
    {
        public SecurityRuleViewModel vm;

        public SecurityRuleWindow() => Init(string.Empty, false, false);

        private void Init(string uri, bool editMode, bool isFolder)
        {
            // The model is bound before InitializeComponent so XAML bindings resolve against it;
            // in new-rule mode its Init runs once the window has loaded.
            vm = new SecurityRuleViewModel(uri, isFolder);
            DataContext = vm;

            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = new Action(() => { Close(); });
            }

            MaxHeight = SystemParameters.PrimaryScreenHeight - 50;
            MaxWidth = SystemParameters.PrimaryScreenWidth - 50;

            InitializeComponent();

            if (!editMode)
            {
                Loaded += new RoutedEventHandler((s, e) => { vm.Init(); });
            }
        }
        public SecurityRuleWindow(string uri, bool editMode, bool isFolder) => Init(uri, editMode, isFolder);

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (vm.Button_SaveRule_Enabled(false))
            {
                DialogResult = true;
            }
        }
        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
