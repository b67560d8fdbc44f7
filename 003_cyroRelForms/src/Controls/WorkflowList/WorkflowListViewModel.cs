/*
 * View model for a window that lists the current user's workflow tasks and opens a selected one in
 * a browser window. The constructor creates the Close and Open commands and starts an asynchronous
 * fetch of the tasks. The results are wrapped in item view models and exposed through a collection
 * view. Moving that view's current item sets SelectedTask, which decides whether Open is enabled.
 * Opening turns the portal setting plus the task's request path into a URL, then points any open
 * WorkflowStartNew window at it or creates a new one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.WorkflowList
{
    public class WorkflowListViewModel : ViewModelBase
    {
        #region Properties

        private ICollectionView _taskView;
        private List<WorkflowListItemViewModel> _wfTasks;
        private WorkflowListItemViewModel _selectedTask;
        private static readonly ILogger _log = Log.ForContext<WorkflowListViewModel>();
        private bool _isLoading;

        public delegate void FilterAddRequiredHandler(RecordFilter filter);

        public Action CloseWindow { get; set; }

        public ICommand WindowLoaded { get; set; }

        public DelegateCommand Button_Close { get; set; }

        public DelegateCommand Button_Open { get; set; }

        // Reference to the view
        public WorkflowStartNew curWindow { get; set; }

        /// <summary>
        /// Cached base address for start links; while it is empty, WorkflowStartNewWF reads it
        /// again from the settings.
        /// </summary>
        private string serverName = string.Empty;

        #endregion Properties

        #region Ctors

        /// <summary>
        /// Both commands and _wfTasks must exist before retrieveTasks starts, because the fetch can
        /// finish at any time: TasksReceived clears _wfTasks, and the SelectedTask setter calls
        /// Button_Open.RaiseCanExecuteChanged.
        /// </summary>
        public WorkflowListViewModel(ItemURI filteredByItemURI = null)
        {
            Button_Close = new DelegateCommand(Button_Close_Execute, Button_Close_CanExecute);

            Button_Open = new DelegateCommand(Button_Open_Execute, Button_Open_CanExecute);

            _wfTasks = new List<WorkflowListItemViewModel>();
            retrieveTasks();
        }

        #endregion Ctors

        #region Methods

        private void retrieveTasks()
        {
            // Loading ends in one of two places: the failure branch below, or the last line of
            // TasksReceived.
            IsLoading = true;

            // The continuation can run off the UI thread, so TasksReceived moves the list changes
            // onto the dispatcher. A faulted or cancelled fetch is logged and ends the loading state.
            _hierarchyProvider.Workflow_GetUserTasksAsync().ContinueWith((resTask) =>
            {
                if (resTask.IsFaulted || resTask.IsCanceled)
                {
                    _log.Error(resTask.Exception, "wcf call not successful");
                    IsLoading = false;
                    return;
                }
                TasksReceived(resTask.Result);
            });
        }


        /// <summary>
        /// Rebuilds the task list on the dispatcher and keeps the previous selection when possible.
        /// For example, if the task with TaskID 42 was current and the new result still contains
        /// 42, that item becomes current again; otherwise the first item does. The value -1 marks
        /// that nothing was selected before.
        /// </summary>
        private void TasksReceived(HierarchyProviderResult<List<WorkflowTask>> result)
        {
            if (result.IsSuccess)
            {

                Helper.CurrentDispatcher.Invoke(new Action(delegate
                {
                    long oldSelectedId = -1;
                    if (TaskView != null && TaskView.CurrentItem != null)
                        oldSelectedId = ((WorkflowListItemViewModel)TaskView.CurrentItem).TaskID.Value;

                    _wfTasks.Clear();

                    foreach (var doc in result.Result)
                    {
                        WorkflowListItemViewModel item = new WorkflowListItemViewModel(doc);
                        _wfTasks.Add(item);
                    }

                    // The view wraps the plain list _wfTasks, which raises no change
                    // notifications, so the Refresh call at the end is what makes bound controls
                    // see the cleared and refilled contents.
                    TaskView = CollectionViewSource.GetDefaultView(_wfTasks);
                    TaskView.CurrentChanged += new EventHandler(TaskView_CurrentChanged);
                    var selectedTask = _wfTasks.FirstOrDefault(x => x.TaskID.Value == oldSelectedId);
                    if (oldSelectedId != -1 && selectedTask != null)
                    {
                        TaskView.MoveCurrentTo(selectedTask);
                    }
                    else
                    {
                        TaskView.MoveCurrentToFirst();
                    }
                    TaskView.Refresh();
                }));
            }
            else
            {
                _log.Error("wcf call not successful");
            }

            // Invoke is synchronous, so this runs only after the list has been rebuilt; it also
            // runs when the result reports failure.
            IsLoading = false;
        }

        public event FilterAddRequiredHandler FilterAddRequired;

        // This method is called when Button_Close is clicked
        public void Button_Close_Execute()
        {
            CloseWindow();
        }

        /// <summary>
        /// For now every user can close the window
        /// </summary>
        /// <returns></returns>
        public bool Button_Close_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// If there is nothing selected no one can press open button
        /// </summary>
        /// <returns></returns>
        private bool Button_Open_CanExecute()
        {
            // Open is enabled exactly when a task is selected; the SelectedTask setter asks for
            // this to be re-evaluated after each change.
            if (_selectedTask != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Every WorkflowStartNew window that is already open gets the new address and is brought
        /// forward, and a hidden one is shown. A new window is created and stored in curWindow only
        /// when none is open.
        /// </summary>
        public void callWFWindow(string workflowPath, string docItemURI = null)
        {
            string startLink = WorkflowStartNewWF(workflowPath, docItemURI);

            // Check for an already opened workflow window and bring it to focus
            bool isActive = false;
            foreach (WorkflowStartNew win in Application.Current.Windows.OfType<WorkflowStartNew>())
            {
                isActive = true;
                win.WorkflowStartNewWebBrowser.Source = new Uri(startLink);
                if (win.IsVisible)
                    win.Activate();
                else
                    win.Show();
            }

            // If window is not active display new window
            if (!isActive)
            {
                curWindow = new WorkflowStartNew();
                curWindow.WorkflowStartNewWebBrowser.Source = new Uri(startLink);
                Helper.SetWindowCloseHandler(curWindow);
                curWindow.Show();
            }

        }

        private string WorkflowStartNewWF(string workflowPath, string docItemURI = null)
        {
            string startLink = string.Empty;

            // Get SkyBoxServer Address
            if (string.IsNullOrEmpty(serverName))
            {
                serverName = MainViewModel.MainSettingsProvider[SettingsName.SkyBoxWFPortalURL];
                serverName = serverName.Substring(0, serverName.LastIndexOf(':'));
            }

            if (!string.IsNullOrEmpty(serverName))
            {
                startLink = serverName + workflowPath;

                if (docItemURI != null)
                {
                    // The document URI is URL-encoded so that its reserved characters survive as a
                    // single query value.
                    startLink = startLink + "?" + "ItemURI=" + HttpUtility.UrlEncode(docItemURI);
                }
                return startLink;
            }
            return string.Empty;
        }

        // This method is called when Button_Open is clicked
        public void Button_Open_Execute()
        {
            // This repeats the CanExecute check, because the method is public and can be called
            // without going through the command.
            if (_selectedTask != null)
            {
                callWFWindow(_selectedTask.FullRequestPath, null);
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// Turns moves of the view's current item into SelectedTask. A current item that is not a
        /// task view model gives null, which disables Open.
        /// </summary>
        private void TaskView_CurrentChanged(object sender, EventArgs e)
        {
            ListCollectionView collectionView = sender as ListCollectionView;
            if (collectionView != null)
            {
                SelectedTask = collectionView.CurrentItem as WorkflowListItemViewModel;
            }
        }

        public WorkflowListItemViewModel SelectedTask
        {
            get => _selectedTask;
            set
            {
                SetProperty(ref _selectedTask, value);
                // This is raised after every assignment, even an unchanged one, so the Open
                // button's enabled state always follows the selection.
                Button_Open.RaiseCanExecuteChanged();
            }
        }

        public ICollectionView TaskView
        {
            get => _taskView;
            set => SetProperty(ref _taskView, value);
        }

        public void ShowDetails(WorkflowListItemViewModel rmndrVisual)
        {

        }
        #endregion Methods
    }
}
