/*
 * Implements a MEF-exported command action with the verb "HelloWorld". Initialize stores the
 * provider, UI state service and event aggregator in protected fields. Execute shows a message
 * box, and the action always reports itself as executable and visible.
 */
using System.Collections.Generic;
using cyroRel.API;
using cyroRel.API.Plugins;
using log4net;
using Prism.Events;
using Prism.Mvvm;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// The export lets MEF composition discover this class as an ICommandAction. Importers can read
    /// the Name and Description metadata without creating an instance.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "HelloWorldCommandAction")]
    [ExportMetadata("Description", "A simle commmand action that tells: Hello World!")]
    public class HelloWorldCommandAction : BindableBase, ICommandAction
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(HelloWorldCommandAction));
        protected IUIStateService _uiStateInstance;
        protected IHierarchyProvider _provider;
        protected IEventAggregator _eventAggregator;

        /// <summary>
        /// A read-only alias that returns the same object as _provider.
        /// </summary>
        protected IHierarchyProvider _hierarchyProvider
        {
            get { return _provider; }
        }

        private string _commandOption = string.Empty;
        public HelloWorldCommandAction()
        { }


        /// <summary>
        /// Stores the services in protected fields so that derived actions can use them after
        /// initialization.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            this._uiStateInstance = UIStateInstance;
            this._provider = provider;
            this._eventAggregator = EventAggregator;
        }

        public string CommandVerb
        {
            get { return "HelloWorld"; }
        }

        public string CommandOption
        {
            get { return _commandOption; }
            set { _commandOption = value; }
        }

        private object _commandParam;
        public object CommandParam {
            get { return _commandParam; }
            set { _commandParam = value; }
        }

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
        /// Returns null rather than an empty list, so callers must handle a null result.
        /// </summary>
        public List<CommandActionItem> GetItems()
        {
            return null;
        }
    }
}
