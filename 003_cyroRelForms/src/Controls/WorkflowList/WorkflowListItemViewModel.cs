/*
 * Serves two roles. It can wrap a WorkflowTask to expose its fields for a task list. When built
 * from a start link and an application name, it instead acts as a start-workflow button that
 * renders its own button markup and starts the workflow with the currently selected document.
 */
using System.Net;
using System.Windows.Input;
using cyroRel.Common.WPF;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.WorkflowList
{
    public class WorkflowListItemViewModel : ViewModelBase
    {
        readonly static string recentRibbonButtonPrefix = "UnRibbonButtonWFNew";
        private int _id = 0;
        /// <summary>
        /// Shared counter that only the start-link constructor draws from, so the first such item
        /// gets id 0 and the next gets 1, while items from the other constructors keep 0.
        /// </summary>
        private static int _idCount = 0;

        public WorkflowListViewModel curWindow;

        #region Ctors

        public WorkflowListItemViewModel()
        {
            _workflow = new Nornenia.Unify.Common.WorkflowTask();
        }

        public WorkflowListItemViewModel(Nornenia.Unify.Common.WorkflowTask task)
        {
            _workflow = task;
        }

        /// <summary>
        /// Leaves _workflow null, so the task-backed properties below are only usable on items
        /// built by the other constructors; only this constructor sets the two commands.
        /// </summary>
        public WorkflowListItemViewModel(string startLink, string applicationName)
        {
            WorkFlowPath = startLink;
            WorkFlowName = applicationName;
            WFNewClick_Execute = new DelegateCommand(WFNewClick_Executed);
            WFNewOutlookClick_Execute = new DelegateCommand(WFNewOutlookClick_Executed);
            _id = _idCount++;
        }

        #endregion Ctors

        #region Properties

        public string Name { get; set; }

        public string WorkFlowName { get; set; }

        public string WorkFlowPath { get; set; }

        public string DisplayText { get; set; }

        public string ToolTip { get; set; }

        private Nornenia.Unify.Common.WorkflowTask _workflow;
        public long? TaskID => _workflow.Id;
        public long? CaseId => _workflow.CaseId;
        public string TaskName => _workflow.Name;
        public string CaseCreatorName => _workflow.CaseCreatorUserName;
        public System.DateTime CaseStartTimestamp => _workflow.CaseStartTimestamp;
        public string Description => _workflow.Description;
        public string State => _workflow.State;
        public string WorkerUserName => _workflow.WorkerUserName;
        public string FullRequestPath => _workflow.FullRequestPath;

        private string _priorityDescription;
        public string PriorityDescription
        {
            // Falls back to the task's Priority on the first read when nothing was set; assigning
            // null re-enables that fallback.
            get { return _priorityDescription ?? (_priorityDescription = _workflow.Priority); }
            set { _priorityDescription = value; }
        }
        public ICommand WFNewClick_Execute { get; set; }
        public ICommand WFNewOutlookClick_Execute { get; set; }

        #endregion Properties

        #region Methods

        public void WFNewClick_Executed()
        {
            string docItemURI = string.Empty;
            var singleton = UIStateService.Instance;

            // A document URI is passed only when exactly one document is selected in a site,
            // document or email context; otherwise the list carries a single empty string, not an
            // empty list.
            if (singleton.SelectedDocuments != null && singleton.SelectedDocuments.Count == 1
                && (singleton.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Site
                || singleton.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Document
                || singleton.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Email))
            {
                docItemURI = singleton.SelectedDocuments[0].ItemUri;
            }

            MainViewModel.ExecuteStartWF(new Workflow
            {
                StartLink = WorkFlowPath
            }, new System.Collections.Generic.List<string> { docItemURI });
        }

        public void WFNewOutlookClick_Executed()
        {
            // For now Outlook Start WF Executes the same as Start WF in Unify
            WFNewClick_Executed();
        }

        public string XMLID
        {
            // For example, the item with _id 2 yields UnRibbonButtonWFNew2.
            get { return recentRibbonButtonPrefix + _id.ToString(); }
        }

        public string GetXML()
        {
            // Overwrites DisplayText and ToolTip with the workflow name, which is HTML-encoded so
            // that a name like A & B becomes A &amp; B inside the attributes.
            DisplayText = WorkFlowName;
            ToolTip = WorkFlowName;
            return $@"<button id=""{XMLID}"" label=""{WebUtility.HtmlEncode(DisplayText)}"" onAction=""OnActionWFNew"" supertip=""{WebUtility.HtmlEncode(ToolTip)}"" screentip="" ""></button>";
        }

        #endregion Methods
    }
}
