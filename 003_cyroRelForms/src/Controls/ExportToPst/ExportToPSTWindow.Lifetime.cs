/*
 * Ties a window's lifetime to its view model: the provider constructor builds the view model,
 * binds it as DataContext and gives it a close callback, and unloading disposes it.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using cyroRel.API;
using cyroRel.Utils;

namespace cyroRel.Forms.Controls.ExportToPst
{
    [Obsolete("Not used anymore?", error: true)]
    public partial class ExportToPSTWindow
    {
        /// <summary>
        /// Set only by the provider constructor; the designer constructor leaves it null.
        /// </summary>
        public readonly ExportToPSTViewModel vm;

        /// <summary>
        /// For designer
        /// </summary>
        [Obsolete("ctor for design")]
        public ExportToPSTWindow()
        {
            InitializeComponent();
        }

        public ExportToPSTWindow(IHierarchyProvider provider)
        {
            vm = new ExportToPSTViewModel(provider, null);
            DataContext = vm;

            // Keeps any close callback the view model already has.
            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = () => closeWindow();
            }

            InitializeComponent();
        }

        private void closeWindow()
        {
            // Close must run on the window's dispatcher thread, so calls from other threads are
            // marshalled there and wait for it.
            if (Dispatcher.CheckAccess())
            {
                Close();
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(Close));
            }
        }

        private void ExportWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }

        private void ExportWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // The view model's lifetime ends when the window unloads.
            vm.Dispose();
        }
    }
}
