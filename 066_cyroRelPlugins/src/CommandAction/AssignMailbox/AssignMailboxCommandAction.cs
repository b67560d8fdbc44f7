using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.Converters;
using cyroRel.Plugins.WPF;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using Serilog;

namespace cyroRel.Plugins.CommandAction.AssignMailbox
{
    /// <summary>
    /// Command that opens the dialog for assigning a mailbox.
    /// </summary>
    [Export(typeof(ICommandAction)),
     ExportMetadata("Name", "AssignMailboxCommandAction"),
     ExportMetadata("Description", "Assign Mailbox plugin")]
    public class AssignMailboxCommandAction : BindableBase, ICommandAction
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AssignMailboxCommandAction()
        {
        }
        public const string VERB = "AssignMailbox";

        /// <summary>
        /// Interface to application UI (selected project, templates)
        /// </summary>
        private IUIStateService _uiStateInstance;
        private IHierarchyProvider _provider;
        private IEventAggregator _eventAggregator;
        private static readonly ILogger _log = Serilog.Log.ForContext<AssignMailboxCommandAction>();

        protected IHierarchyProvider _hierarchyProvider => _provider;

        /// <summary>
        /// Initializing all initial data
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="UIStateInstance"></param>
        /// <param name="EventAggregator"></param>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator )
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
            // This static URL is shared process-wide, so the provider initialized last decides it.
            UserToImageConverter.CurrentCoreUrl = provider.Configuration.CurrentEnvironment.CoreUrl;
        }

        /// <summary>
        /// Verb to be used by scripts
        /// </summary>
        public string CommandVerb => VERB;

        public string CommandOption { get; set; }

        public object CommandParam { get; set; }

        /// <summary>
        /// Opens the assign mailbox dialog for the selected element
        /// </summary>
        public void Execute()
        {
            try
            {
                // The host must set CommandParam to a Func<object>. Any other type throws on the
                // cast below, which is logged and shown as an error.
                if(CommandParam != null)
                {
                    var win = new AssignMailboxView((string)_uiStateInstance.SelectedHierarchyElementItemURI, "name of object", _provider, (Func<object>)CommandParam);
                    win.ShowDialog();
                }
                else
                {
                    _log.Error("AssignMailboxCommandAction not initialized correctly, CommandParam not set!");
                }
            }
            catch (Exception e)
            {
                _log.Error(e, "AssignMailboxCommandAction");
                MessageBox.Show("Error during assign mailbox, see log for details", "cyroRel", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Tests if the command can be executed from the current application state
        /// </summary>
        /// <returns></returns>
        public bool CanExecute()
        {
            // This is always true, because all gating is done in ShouldBeVisible.
            return true;
        }


        public bool ShouldBeVisible()
        {
            // Shown only when the selected item's hierarchy parent is a root tree, and only to
            // tenant or mailbox admins.
            var tree = _uiStateInstance.SelectedHierarchyElementItemURI?.Hierarchy?.Parent;
            if (tree == null)
                return false;

            // The synchronous mailbox-admin check is skipped for tenant admins and when there is
            // no parent.
            if (!_hierarchyProvider.IsTenantAdmin && !_hierarchyProvider.IsMailboxAdminSync())
                return false;

            return tree.IsRoot;
        }

        public List<CommandActionItem> GetItems()
        {
            return null;
        }
    }
}
