/*
 * Collects files or selected Outlook mail items for import and either imports them straight into a
 * configured target or shows a window where the user picks a target. DoShow makes that choice.
 * Every file list, whether it comes from the constructor, drag and drop, or clipboard paste, goes
 * through CheckOutlook and then into the view model's Initialize. The view model closes, minimizes
 * and restores the window through actions that the constructor binds to window methods. The
 * code-behind also opens listed items on double-click, removes items with Delete, jumps through
 * the folder tree as the user types, and clamps grid row heights while suggest/search is checked.
 */
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Configuration;
using cyroRel.Forms.ViewModel;
using cyroRel.Forms.View;
using cyroRel.Utils;
using Infragistics.Controls.Menus;
using Microsoft.Office.Interop.Outlook;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.Controls.Tree;
using cyroRel.Resources;
using CommonServices = cyroRel.Common.WPF.CommonServices;
using Localization = cyroRel.Resources.Localization;
using Exception = System.Exception;

namespace cyroRel.Forms.Controls.Archive
{
    public partial class AssignmentWindow : CyroRelWindow
    {
        /// <summary>
        /// Created in the constructor and disposed in OnClosed; the file list and all three trees
        /// take their data and selection logic from it.
        /// </summary>
        private readonly AssignmentViewModel _vm;
        private readonly WindowSettings _settings;

        /// <summary>
        /// A second printable key pressed within this many milliseconds of the previous one opens
        /// the JumpToWindow instead of selecting by a single character.
        /// </summary>
        public const double JumpToOpenTimeSpanInMilliSec = 1000;

        /// <summary>
        /// Time and character of the last printable key in the folder tree. The default
        /// DateTime.MinValue makes the first key always fall outside the window, so it selects by
        /// one character.
        /// </summary>
        private DateTime jumpToFirstTime;
        private string jumpToFirstChar;

		/// <summary>
		/// The direct import runs only when HasNoARCHIVEPARAMS(files) is true, IMPORT_TARGET is
		/// non-empty, and either the app runs inside Outlook or files were passed. It then returns
		/// what ExecuteImport returns, or null when the target is invalid. Otherwise it returns the
		/// new AssignmentWindow.
		/// </summary>
		public static Window DoShow(object[] files = null, bool waitUntilClosed = false, bool deleteFilesAfterwards = false)
        {
            var targetUri = MainViewModel.MainSettingsProvider[SettingsName.IMPORT_TARGET];
            if (AssignmentViewModel.HasNoARCHIVEPARAMS(files) && !String.IsNullOrEmpty(targetUri) &&
                (MainViewModel.Instance.IsInOutlook || files?.Length > 0))
            {
                // An unparsable target shows a failure and opens no window at all, so the user
                // gets no chance to pick a target by hand.
                if (!checkTargetUri(targetUri, $"{SettingsName.IMPORT_TARGET}"))
                {
                    CommonServices.CommonService.MessageBoxHelper.ShowFailure(
                        $"The specified targetUri '{targetUri}' in setting {SettingsName.IMPORT_TARGET} is invalid!");
                    return null;
                }

                var paths = new List<string>();
                // Passing null here makes CheckOutlook read the current Outlook selection. Null
                // entries are skipped. Mail items are first written out as files, and every other
                // entry is added as a path string.
                foreach (var file in CheckOutlook(files))
                {
                    if (file == null)
                    {
                        continue;
                    }

                    // Errors are caught per item, so one failing mail or path is logged and the
                    // remaining items still import.
                    try
                    {
                        if (file is MailItem mailItem)
                        {
                            var mailItemFiles = OutlookFunctions.CreateMailItemFiles(new[] { mailItem });
                            paths.AddRange(mailItemFiles);
                        }
                        else
                        {
                            paths.Add(file as string);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, $@"DoShow.Files error");
                    }
                }
                ImportValues importValues = new ImportValues(targetUri);
                importValues.SetPaths(paths);
                return MainViewModel.ExecuteImport(importValues);
            }

            var window = new AssignmentWindow(files, deleteFilesAfterwards);
            Helper.SetWindowOwner(window);
            // ShowDialog blocks the caller until the window closes; Show returns at once.
            if (waitUntilClosed)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }

            return window;
        }


        /// <summary>
        /// A URI counts as valid when the ItemURI constructor does not throw. settingsName is used
        /// only in the log message.
        /// </summary>
        private static bool checkTargetUri(string targetUri, string settingsName)
        {
            try
            {
                var _ = new ItemURI(targetUri);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"The specified targetUri '{targetUri}' in setting {settingsName} is invalid!");
                return false;
            }
        }

        /// <summary>
        /// InitializeComponent must run before mainGrid is reachable for its DataContext.
        /// Initialize runs only after the DataContext is set, and WindowSettings is created last,
        /// once the view model and layout exist.
        /// </summary>
        private AssignmentWindow(object[] files = null, bool deleteFilesAfterwards = false)
        {
            using (new PerfLogScope(_log))
            {
                _vm = new AssignmentViewModel(this, deleteFilesAfterwards);

                // ??= keeps any action the view model has already assigned and only fills in the
                // missing ones.
                _vm.CloseWindowAction ??= CloseWindow;
                _vm.MinimizeWindowAction ??= MinimizeWindow;
                _vm.RestoreWindowAction ??= RestoreWindow;

                // Keeps the window 50 px inside the primary screen; on a 1920×1080 screen that
                // caps it at 1870×1030.
                MaxHeight = SystemParameters.PrimaryScreenHeight - 50;
                MaxWidth = SystemParameters.PrimaryScreenWidth - 50;

                InitializeComponent();

                mainGrid.DataContext = _vm;
                DataContext = _vm;

                object[] actualFiles = CheckOutlook(files);
                _vm.Initialize(actualFiles);

                // Activate on Loaded brings the newly shown window to the front.
                Loaded += (s, e) => Activate();

                _settings = new WindowSettings(this, GetType().Name, _vm);
            }
        }

        private void MinimizeWindow()
        {
            DispatcherHelper.InvokeUi(() => WindowState = WindowState.Minimized);
        }

        private void RestoreWindow()
        {
            DispatcherHelper.InvokeUi(() => WindowState = WindowState.Normal);
        }

        /// <summary>
        /// Settings are saved before the state reset and the close. Both UI changes are marshalled
        /// through DispatcherHelper.InvokeUi.
        /// </summary>
        private void CloseWindow()
        {
            _vm.SaveSettings();
            DispatcherHelper.InvokeUi(() => WindowState = WindowState.Normal);
            DispatcherHelper.InvokeUi(Close);
        }

        /// <summary>
        /// Runs on every close path, including the title-bar close button, so the view model is
        /// disposed even when CloseWindow is never called.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            _vm.Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// Never returns null. A non-null array, even an empty one, comes back unchanged. Null
        /// becomes the Outlook selection, or an empty array when Outlook is closed or reading the
        /// selection fails.
        /// </summary>
        private static object[] CheckOutlook(object[] files)
        {
	        if (files == null)
	        {
		        if (Helper.IsOutlookOpen())
		        {
			        try
			        {
				        object[] objects = OutlookFunctions.GetSelectedMailItems().ToArray();
                        files = objects;
			        }
			        catch (Exception ex)
			        {
                        _log.Error(ex, "OutlookFunctions.GetSelectedMailItems");
				        files = Array.Empty<object>();
			        }
		        }
		        else
		        {
			        files = Array.Empty<object>();
		        }
	        }
            return files;
        }

        private void lstFiles_DragEnter(object sender, DragEventArgs e)
        {
            DataObjectEx dataObject = DataObjectEx.CreateDataObject(e.Data);
            // Folders, mixed folder and file drops, and items coming from cyroRel itself are
            // refused. Everything else is accepted as a copy.
            if (dataObject.IsOSFolderOnly || dataObject.IsOSFolderAndFile || dataObject.IsCyroRel)
                e.Effects = DragDropEffects.None;
            else
                e.Effects = DragDropEffects.Copy;

            e.Handled = true;
        }

        /// <summary>
        /// Must apply the same rule as DragEnter, or the cursor would flip between allowed and
        /// refused while the drag moves.
        /// </summary>
        private void lstFiles_DragOver(object sender, DragEventArgs e)
        {
            DataObjectEx dataObject = DataObjectEx.CreateDataObject(e.Data);
            if (dataObject.IsOSFolderOnly || dataObject.IsOSFolderAndFile || dataObject.IsCyroRel)
                e.Effects = DragDropEffects.None;
            else
                e.Effects = DragDropEffects.Copy;

            e.Handled = true;
        }

        /// <summary>
        /// Drop does not check the refusal rule again and relies on the effect set during DragEnter
        /// and DragOver.
        /// </summary>
        private void lstFiles_Drop(object sender, DragEventArgs e)
        {
            DataObjectEx dataObject = DataObjectEx.CreateDataObject(e.Data);

            importDataObject(dataObject);
        }

        private void PasteFromClipboard(object sender, ExecutedRoutedEventArgs e)
        {
            DataObjectEx dataObject = DataObjectEx.CreateDataObject(Clipboard.GetDataObject());

            importDataObject(dataObject);
        }

        /// <summary>
        /// For an Outlook message drop, the dropped data only triggers the import: the items come
        /// from re-reading the current Outlook selection. An empty drop leaves the list untouched.
        /// TransferToTempFileManager runs in every case.
        /// </summary>
        private void importDataObject(DataObjectEx dataObject)
        {
            if (dataObject.IsMsgFromOutlook)
            {
                OutlookData data = dataObject.GetOutlookData();
                if (data?.Items.Length > 0)
                {
                    object[] actualFiles = CheckOutlook(null);
                    _vm.Initialize(actualFiles);
                }
            }
            else
            {
                var files = dataObject.GetFiles();
                if (files?.Count > 0)
                {
                    _vm.Initialize(files.ToArray());
                }
            }
            dataObject.TransferToTempFileManager();
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element until it reaches a ListBoxItem or the
        /// list itself. A mail item opens in Outlook and an existing file opens through
        /// ProcessHelper. Anything else does nothing.
        /// </summary>
        private void lstFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject? dep = (DependencyObject?)e.OriginalSource;
            while (dep != null && dep != lstFiles)
            {
                if (dep is not ListBoxItem item)
                {
                    dep = VisualTreeHelper.GetParent(dep);
                    continue;
                }

                if (item.DataContext is not FileInfoVisual fi)
                {
                    break;
                }

                // doubleclicked on file
                if (fi.Ref is MailItem mailItem)
                {
                    mailItem.Display();
                    return;
                }
                if (fi.Ref is string fileName && !string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    ProcessHelper.Start(fileName, true);
                    return;
                }
                break;
            }
        }

        private void lstFiles_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // SelectedIndex is passed as-is, which is -1 when nothing is selected.
                _vm.RemoveFileAt(lstFiles.SelectedIndex);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Any TargetView other than these three, or a control that does not exist, is ignored.
        /// </summary>
        public void ScrollSelectedNodeIntoView(TargetView view)
        {
            switch (view)
            {
                case TargetView.Auto:
                    suggestionsResultTreeControl?.ScrollSelectedNodeIntoView();
                    break;
                case TargetView.Search:
                    searchResultTreeControl?.ScrollSelectedNodeIntoView();
                    break;
                case TargetView.Folders:
                    folderBrowseTreeControl?.ScrollSelectedNodeIntoView();
                    break;
            }
        }

        public void ScrollSelectedFolderItemIntoView()
        {
	        folderBrowseTreeControl.ScrollSelectedNodeIntoView();
        } 

        private void suggestionsTreeControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _vm.SuggestionsMouseDoubleClick(e);
        }

        private void searchesTreeControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _vm.SearchesMouseDoubleClick(e);
        }

        private void folderBrowseTreeControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _vm.FoldersMouseDoubleClick(e);
        }

        /// <summary>
        /// Type-to-jump runs first; Right arrow then expands whichever node is active after it.
        /// </summary>
        private void folderBrowseTreeControl_KeyDown(object sender, KeyEventArgs e)
        {
            SelectNodeForKey(e.Key);
            XamDataTreeNode activeNode = folderBrowseTreeControl.ActiveNode;
            if (e.Key == Key.Right && activeNode != null)
            {
                activeNode.IsExpanded = true;
            }
        }

        /// <summary>
        /// Example: pressing 'a' selects by "a". Pressing 'b' 300 ms later opens the JumpToWindow
        /// seeded with "a", the earlier character, not "b", and then records 'b'. Space, control
        /// characters and failed key conversions, where c stays ' ', return early and do not move
        /// the timer.
        /// </summary>
        private void SelectNodeForKey(Key k)
        {
            char c = ' ';
            try
            {
                c = KeyEventUtility.GetCharFromKey(k);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error convertion on Key to char={Key}", k);
            }

            if (c == ' ' || char.IsControl(c))
                return;

            string s = c.ToString();
            TimeSpan elapsed = new(DateTime.Now.Ticks - jumpToFirstTime.Ticks);
            if (elapsed.TotalMilliseconds < JumpToOpenTimeSpanInMilliSec)
            {
                _ = EventAggregatorService.Instance.EventAggregator;
                JumpToWindow jtp = new JumpToWindow(
                    jumpToFirstChar, string.Format(Localization.JumpTo_Title, Localization.WindowType_Element),
                    _vm.TrySelectFoldersNodeByName, folderBrowseTreeControl.ScrollSelectedNodeIntoView) { Owner = this };
                // Returns keyboard focus to this window when the jump dialog closes.
                jtp.Closing += (s, e) => this.Focus();
                jtp.Show();
            }
            else
            {
                _vm.TrySelectFoldersNodeByName(s);
            }

            jumpToFirstTime = DateTime.Now;
            jumpToFirstChar = s;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateGridSplitterWidths();
        }

        private void ResizeGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateGridSplitterWidths();
        }

        private void GridSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            UpdateGridSplitterWidths();
        }

        /// <summary>
        /// When checked, rows 0 and 2 are frozen at their current heights, and rows 1 and 3 are
        /// capped by the height that remains of min(ResizeGrid, window). Example: height 600, row 0
        /// = 100, splitter = 5, result min = 20. Row 1 max = 475 and result max = 600−100−35−5 =
        /// 460. A row 1 taller than 475−15 = 460 is shrunk to 460.
        /// </summary>
        private void UpdateGridSplitterWidths()
        {
            if (suggestSearch.IsChecked == true)
            {
                double height0, height2;
                Col0DockPanel.MaxHeight = Col0DockPanel.MinHeight = Col0DockPanel.ActualHeight;
                height0 = Col0DockPanel.ActualHeight;

                Col2Splitter.MaxHeight = Col2Splitter.MinHeight = Col2Splitter.ActualHeight;
                height2 = Col2Splitter.ActualHeight;

                double height = Math.Min(ResizeGrid.ActualHeight, ActualHeight);
                Col1FormAndSelection.MinHeight = 35;
                Col1FormAndSelection.MaxHeight = Math.Max(0, height - height0 - height2 - Col3Result.MinHeight);
                Col3Result.MinHeight = 20;
                Col3Result.MaxHeight = Math.Max(0, height - height0 - Col1FormAndSelection.MinHeight - height2);

                if (Col1FormAndSelection.ActualHeight > height - height0 - height2 - Col3Result.MinHeight - 10 - 5)
                {
                    Col1FormAndSelection.Height = new GridLength(Math.Max(0, height - height0 - height2 - Col3Result.MinHeight - 10 - 5));
                }
            }
            else
            {
                // When unchecked, the rows are not clamped and row 1 sizes to its content.
                Col1FormAndSelection.Height = GridLength.Auto;
            }
        }

        private void searchContentControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Marking Enter handled stops it routing further to parent handlers from the search
            // box.
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
            }
        }

        private static readonly ILogger _log = Log.ForContext<AssignmentWindow>();
    }
}
