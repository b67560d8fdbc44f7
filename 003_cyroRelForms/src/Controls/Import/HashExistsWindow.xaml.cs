/*
 * Hosts the hash-match dialog. The constructor builds the view model, which already starts the
 * search, then wires its close callbacks and binds it as DataContext. The first option gets
 * keyboard focus so Enter can choose it. Callers read the outcome from HashExistsResult,
 * ApplyToAll and the dialog result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Import
{
    /// <summary>
    /// Interaction logic for HashExistsWindow.xaml
    /// </summary>
    public partial class HashExistsWindow : CyroRelWindow
    {
        private HashExistsViewModel vm;

        public HashExistsWindow(string fromPath, Nornenia.Unify.Common.HierarchyElement targetElement, HandleAction action)
        {
            vm = new HashExistsViewModel(this, fromPath, targetElement, action);
            InitializeActions();
            DataContext = vm;
            InitializeComponent();
        }

        /// <summary>
        /// Fills only the callbacks the view model left null; both set the dialog result before
        /// closing.
        /// </summary>
        private void InitializeActions()
        {
            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = new Action(() =>
                {
                    SetDialogResult(false);
                    Close();
                });
            }
            if (vm.CloseWindowOK == null)
            {
                vm.CloseWindowOK = new Action(() =>
                {
                    SetDialogResult(true);
                    Close();
                });
            }
        }

        /// <summary>
        /// Selects the first option and gives its container keyboard focus, so Enter acts at once.
        /// If the container is not generated yet, it is null and focus stays on the list.
        /// </summary>
        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
            OptionsListBox.Focus();
            OptionsListBox.SelectedIndex = 0;
            object item = OptionsListBox.SelectedItem;
            if (item != null)
            {
                ListBoxItem listBoxItem = OptionsListBox.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;

                if (listBoxItem != null)
                {
                    listBoxItem.Focus();
                    Keyboard.Focus(listBoxItem);
                }
            }
        }

        /// <summary>
        /// Holds the result when the window was not shown modally.
        /// </summary>
        public bool? WindowDialogResult { get; set; }
        public HashExistsResult HashExistsResult { get; set; }
        public bool ApplyToAll { get; set; }
        /// <summary>
        /// Enter runs the same path as choosing the selected option.
        /// </summary>
        private void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                OneOption command = OptionsListBox.SelectedItem as OneOption;
                if (command != null)
                {
                    vm.OptionCommand_Execute(command.Option);
                }
            }
        }
        /// <summary>
        /// DialogResult can only be set on a window shown with ShowDialog. IsThreadModal is true
        /// while such a dialog runs on this thread; otherwise the value goes to WindowDialogResult.
        /// </summary>
        public void SetDialogResult(bool result)
        {
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
            {
                DialogResult = result;
            }
            else
            {
                this.WindowDialogResult = result;
            }
        }
    }
}
