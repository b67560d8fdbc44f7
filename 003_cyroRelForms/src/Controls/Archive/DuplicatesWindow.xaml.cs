/*
 * Shows a window where the user decides what to do with items found as duplicates, and lets async
 * callers await that decision. DoShow builds the window on the UI thread, sets its owner, shows it
 * without blocking, and waits on a semaphore that the window's Closed event releases. It then
 * returns the Result held by the view model. The constructor takes the view model from the XAML
 * DataContext, initializes it with the inputs, and supplies a close action if the view model has
 * none. Loaded and Unloaded are forwarded to the view model, and closing disposes it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using cyroRel.Common;
using cyroRel.Configuration;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Archive
{
    public partial class DuplicatesWindow : CyroRelWindow
    {
        public static async Task<Result> DoShow(string currentDocument, BreadcrumbData target, params SearchResultItem[] duplicateItems)
        {
            DuplicatesWindow w = null;
            // Starts at zero with a maximum of one, so WaitAsync waits until the single release
            // from the Closed handler.
            var signal = new SemaphoreSlim(0, 1);
            try
            {
                w = DispatcherHelper.InvokeUi(() => new DuplicatesWindow(currentDocument, target, duplicateItems));
                DispatcherHelper.InvokeUi(() => Helper.SetWindowOwner(w));
                // Subscribed before Show so the release cannot be missed if the window closes
                // quickly.
                w.Closed += (s, e) => signal.Release();
                DispatcherHelper.InvokeUi(() => w.Show());
                await signal.WaitAsync();
            }
            finally
            {
                signal.Dispose();
            }

            return w._vm.Result;
        }

        public enum Result
        {
            Archive,
            Skip,
            Abort
        }

        private readonly DuplicatesViewModel _vm;
        private readonly WindowSettings _settings;

        private DuplicatesWindow(string currentDocument, BreadcrumbData target, SearchResultItem[] duplicateItems)
        {
            InitializeComponent();
            _vm = (DuplicatesViewModel)DataContext;
            _vm.WindowReference = this;
            _vm.Initialize(currentDocument, target, duplicateItems);

            // Keeps any close action the view model already set during Initialize.
            if (_vm.CloseWindowAction == null)
                _vm.CloseWindowAction = () =>
                {
                    WindowState = WindowState.Normal;
                    Close();
                };

            // Leaves a 50 pixel margin, so a primary screen 1080 pixels high gives a MaxHeight of
            // 1030.
            MaxHeight = SystemParameters.PrimaryScreenHeight - 50;
            MaxWidth = SystemParameters.PrimaryScreenWidth - 50;

            //settings
            _settings = new WindowSettings(this, GetType().Name);
            Loaded += DuplicatesWindow_Loaded;
            Unloaded += DuplicatesWindow_Unloaded;

            var searchBoxDataContext = duplicatesBrowseTreeControl.DataContext;
        }

        private void DuplicatesWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
            _vm.OnLoaded(sender, e);

            // Sometimes the window would be behind the main window, this is a workaround to get it to the front.
            Topmost = true;
            // The delay runs off the UI thread and the task is discarded, so the handler returns
            // at once; Topmost is cleared on the UI thread 250 ms later.
            var _ = Task.Run(async () =>
            {
                await Task.Delay(250).ConfigureAwait(false);

                DispatcherHelper.InvokeUi(() => Topmost = false);
            }).ConfigureAwait(false);
        }

        private void DuplicatesWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            _vm.OnUnloaded(sender, e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // The base call raises Closed, which releases DoShow's wait, before the view model is
            // disposed.
            base.OnClosed(e);
            _vm.Dispose();
        }

        private void DuplicatesBrowseTreeControl_KeyDown(object sender, KeyEventArgs e) { }

        private void DuplicatesBrowseTreeControl_MouseDoubleClick(object sender, MouseButtonEventArgs e) { }
    }
}
