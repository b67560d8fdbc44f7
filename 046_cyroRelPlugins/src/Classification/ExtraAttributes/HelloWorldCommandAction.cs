/*
 * A command action that shows a "Hello World!" message box when executed. It is exported under
 * ICommandAction with Name and Description metadata, so a composition container can discover it.
 * Initialize stores the hierarchy provider, UI state service and event aggregator, but Execute
 * uses none of them. The action is always enabled and visible and offers no sub-items.
 */
using System.Collections.Generic;

using cyroRel.API;
using cyroRel.API.Plugins;

using Prism.Mvvm;
using Prism.Events;

using System.ComponentModel;
using System.ComponentModel.Composition;

using System.Windows;

using log4net;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "HelloWorldCommandAction")]
    [ExportMetadata("Description", "Hello World!.")]
    public class HelloWorldCommandAction : BindableBase, ICommandAction
    {
        protected static readonly ILog log = LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.HelloWorldCommandAction");
        protected IUIStateService _uiStateInstance;
        protected IHierarchyProvider _provider;
        protected IEventAggregator _eventAggregator;
        /// <summary>
        /// Returns the same provider stored in _provider.
        /// </summary>
        protected IHierarchyProvider _hierarchyProvider { get { return _provider; } }

        private string _commandOption = string.Empty;
        private object _commandParam;

        public HelloWorldCommandAction()
        {
        }

        /// <summary>
        /// Execute, CanExecute and ShouldBeVisible read none of these fields, so the action still
        /// works if Initialize is never called.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
        }

        /// <summary>
        /// The command name
        /// </summary>
        public string CommandVerb => "HelloWorld";

        /// <summary>
        /// Option extension for the command's name
        /// </summary>
        public string CommandOption { get { return _commandOption; } set { _commandOption = value; } }

        /// <summary>
        /// An optional parameter for the command to use.
        /// </summary>
        public object CommandParam { get { return _commandParam; } set { _commandParam = value; } }

        public void Execute()
        {
            MessageBox.Show("Hello World!");
        }

        public bool CanExecute()
        {
            return true;
        }

        public bool ShouldBeVisible()
        {
            return true;
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers must handle null.
        /// </summary>
        public List<CommandActionItem> GetItems()
        {
            return null;
        }
    }
}
