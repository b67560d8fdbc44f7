/*
 * View model for one ribbon button that starts a given workflow. Each instance takes a number from
 * a static counter, and that number forms its ribbon id: the prefix plus the number, so the third
 * instance created gets 2. GetXML renders the button markup with an HTML-encoded label and
 * tooltip. The command asks UIStateService what had focus last. The element routes to the folder
 * quick-start action, one or several documents route to the document action, and anything else
 * does nothing and disables the command.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Controls;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using cyroRel.Forms.ViewModel;
using cyroRel.Forms.Services;
using System.Windows;
using cyroRel.Forms.CommandAction;

namespace cyroRel.Forms.Controls.WorkflowList
{
    public class WorkflowVisual : ViewModelBase
    {
        Workflow _workflow;
        const string workflowRibbonButtonPrefix = "UnRibbonButtonWFNew";
        int _id = 0;
        /// <summary>
        /// Shared by all instances and raised once per construction, so ids differ between buttons
        /// created in the same process.
        /// </summary>
        static int _idCount = 0;

        public System.Windows.Input.ICommand WFNewClickCommand { get; set; }

        public WorkflowVisual(Workflow workflow)
        {
            _workflow = workflow;

            _id = _idCount++;

            DisplayText = _workflow.Name;
            ToolTip = _workflow.Description;       
            
            // An empty name or description becomes a single space, which GetXML then writes as the
            // label or supertip.
            if (String.IsNullOrEmpty(DisplayText))
                DisplayText = " ";
            if (String.IsNullOrEmpty(ToolTip))
                ToolTip = " ";
            
            WFNewClickCommand = new DelegateCommand(() => { WFNewClickCommand_Execute(); }, () => { return WFNewClickCommand_CanExecute(); });
        }

        public string DisplayText { get; set; }

        public string ToolTip { get; set; }

        private void WFNewClickCommand_Execute()
        {
            switch (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused)
            {
                case LastFocused.Element:
                    {
                        // The folder action receives null as its first argument along with the
                        // workflow.
                        CommandActionRetriever.FolderStartWFQuick?.ExecuteWF(null, _workflow);
                    }
                    break;
                case LastFocused.OneDocument:
                case LastFocused.MultipleDocuments:
                    {
                        CommandActionRetriever.DocumentStartWFQuick?.ExecuteWF(_workflow);
                    }
                    break;
                default:
                    break;
            }
        }
        private bool WFNewClickCommand_CanExecute()
        {
            switch (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused)
            {
                case LastFocused.Element:
                    // A missing action gives false, so the button is disabled instead of failing.
                    return CommandActionRetriever.FolderStartWFQuick?.CanExecuteWF(null, _workflow) ?? false;
                case LastFocused.OneDocument:
                case LastFocused.MultipleDocuments:
                    return CommandActionRetriever.DocumentStartWFQuick?.CanExecuteWF(_workflow) ?? false;
                default:
                    return false;
            }
        }

        public string XMLID => workflowRibbonButtonPrefix + _id.ToString();
        public string GetXML()
        {
            // Encoding keeps quotes or angle brackets in the name and description from breaking
            // the attribute values. onAction names OnActionWFNew as the callback.
            return "<button id=\"" + XMLID + "\" label=\"" + System.Net.WebUtility.HtmlEncode(DisplayText) + 
                   "\" onAction=\"OnActionWFNew\" supertip=\"" + System.Net.WebUtility.HtmlEncode(ToolTip) + "\" screentip=\" \"></button>";
        }
    }
}
