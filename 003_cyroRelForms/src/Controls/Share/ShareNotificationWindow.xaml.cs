/*
 * Shows the share notification choices in a modal window and hands back the user's choice.
 * QueryUser builds the view model and the window, shows the window as a dialog and returns the
 * view model's Result once it closes. The window supplies the view model's CloseWindow delegate,
 * which records the dialog result and closes the window. The key handler routes Enter and Escape
 * to the view model's option execution.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using cyroRel.Common.WPF.Controls.Import;
using cyroRel.Forms.Controls.Import;
using cyroRel.Resources;
using cyroRel.Utils;
using Serilog;

namespace cyroRel.Forms.Controls.Share
{
    /// <summary>
    /// Interaction logic for ShareNotificationWindow.xaml
    /// </summary>
    public partial class ShareNotificationWindow
    {
        private readonly ShareNotificationViewModel _vm;

        /// <summary>
        ///     Create a window
        /// </summary>
        public static ShareNotificationResult QueryUser(ShareNotificationArguments arguments, Window owner = null)
        {
            var vm = new ShareNotificationViewModel(arguments);
            var wind = new ShareNotificationWindow(vm);

            if (owner != null)
            {
                wind.Owner = owner;
            }

            wind.ShowDialog();
            // Read after ShowDialog returns, so it reflects whatever option was applied before
            // closing, or NotSet.
            return vm.Result;
        }

        public bool? WindowDialogResult { get; set; }

        public ShareNotificationWindow(ShareNotificationViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }
            _vm = viewModel;
            DataContext = _vm;
            
            InitializeActions();
            InitializeComponent();
        }

        private void InitializeActions()
        {
            // A delegate already set on the view model is kept, so in that case the window does
            // not close itself through this path.
            if (_vm.CloseWindow == null)
                _vm.CloseWindow = (result) =>
                {
                    _log.Debug("CloseWindow({Parameters})", FormatExtensions.FormatParameters(new {_vm.Result, result}));
                    // Failures while setting the result or closing are logged and swallowed.
                    try
                    {
                        SetDialogResult(result);
                        Close();
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Error while closing the window");
                    }
                };
        }
        
        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
            OptionsListBox.Focus();
            // Index 0 is send-to-changed for an update and send-to-all for a new share, given the
            // view model's option order.
            OptionsListBox.SelectedIndex = 0;
            var item = OptionsListBox.SelectedItem;
            if (item != null)
            {
                // Get the parent ListBoxItem, and bring it into view.
                var toBringIntoView = OptionsListBox.ItemContainerGenerator
                    .ContainerFromItem(item) as ListBoxItem;
                if (toBringIntoView != null)
                {
                    toBringIntoView.Focus();
                    Keyboard.Focus(toBringIntoView);
                }
            }
        }

        private void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    if (OptionsListBox.SelectedItem is OneOption selected)
                    {
                        _vm.OptionCommand_Execute(selected.Option, true);
                    }
                    break;
                case Key.Cancel:
                case Key.Escape:
                    if (OptionsListBox.SelectedItem is OneOption option)
                    {
                        // Escape also applies the highlighted option, only with a false result.
                        _vm.OptionCommand_Execute(option.Option, false);
                    }
                    break;
                default:
                    // Other keys leave the event unhandled.
                    return;
            }
        }

        public void SetDialogResult(bool result)
        {
            // WPF only allows DialogResult on a window shown with ShowDialog; IsThreadModal tells
            // whether a modal loop is running on this thread, and otherwise the value goes to
            // WindowDialogResult.
            if (ComponentDispatcher.IsThreadModal)
            {
                //Normal case when the window is modal
                base.DialogResult = result;
            }
            else
            {
                //Sometimes the window is not modal. We keep the result in a flag
                WindowDialogResult = result;
            }
        }
        
        private static readonly ILogger _log = Log.ForContext<ShareNotificationWindow>();
    }
}
