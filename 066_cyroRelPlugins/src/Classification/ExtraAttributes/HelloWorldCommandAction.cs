using cyroRel.API;
using cyroRel.API.Plugins;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;


namespace cyroRel.Plugins.Classification.ExtraAttributes
{
	/// <summary>
	/// Sample of a CommandAction shipped with the NORNENIA Server
	/// </summary>
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "HelloWorldCommandAction")]
	[ExportMetadata("Description", "A simle commmand action that tells: Hello World!")]
	public class HelloWorldCommandAction : BindableBase, ICommandAction
	{
		/// <summary>
		/// Protected member for read access to <see cref="IUIStateService"/>
		/// </summary>
		protected IUIStateService _uiStateInstance;

		/// <summary>
		/// Read only access to the hierarchy provider
		/// </summary>
		protected IHierarchyProvider _hierarchyProvider { get { return _provider; } }

		/// <summary>
		/// Protected member for read access to <see cref="IHierarchyProvider"/>
		/// </summary>
		protected IHierarchyProvider _provider;

		/// <summary>
		/// Protected readonly member for <see cref="IEventAggregator"/>
		/// </summary>
		protected IEventAggregator _eventAggregator;

		/// <summary>
		/// Initialize the command
		/// </summary>
		/// <param name="provider">Hierarchy provider</param>
		/// <param name="UIStateInstance">UI state service</param>
		/// <param name="EventAggregator">Event aggregator service</param>
		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
			// The services are stored as given, with no null checks, for later use by the command.
			_uiStateInstance = UIStateInstance;
			_provider = provider;
			_eventAggregator = EventAggregator;
		}

		/// <summary>
		/// Stores the internal value to indentify this certain command action by a name.
		/// This name has to be unique (case-sensitive) within all tasks.
		/// </summary>
		public string CommandVerb { get { return "HelloWorld"; } }

		/// <summary>
		/// Stores the internal value 
		/// </summary>
		private string _commandOption = string.Empty;

		/// <summary>
		/// Predefined option container commit from the task definiton
		/// </summary>
		public string CommandOption
		{
			// Starts as an empty string and stores whatever it is set to, without validation.
			get { return _commandOption; }
			set { _commandOption = value; }
		}

		#region Deprecated
		/// <summary>
		/// Stores the command param value.
		/// </summary>
		private object _commandParam;

		/// <summary>
		/// Gets or sets the Command Param value
		/// </summary>
		public object CommandParam
		{
			// Nothing in this class reads this value.
			get { return _commandParam; }
			set { _commandParam = value; }
		}
		#endregion

		/// <summary>
		/// This method will be called to perform the task. This method is called
		/// parallel to other tasks and is called at the same time!
		/// </summary>
		public void Execute()
		{
			// Blocks the calling thread until the user closes the message box.
			MessageBox.Show("Hello World!");
		}

		public bool CanExecute()
		{
			// No precondition applies, so the command can always run.
			return true;
		}

		/// <summary>
		/// Should this item be visible in the User Interface?
		/// </summary>
		/// <returns>A <see cref="bool"/> value indicating whether this component should be visible</returns>
		public bool ShouldBeVisible()
		{
			// Always shown, regardless of state.
			return true;
		}

		public List<CommandActionItem> GetItems()
		{
			// Returns null rather than an empty list, so callers must check for null before
			// iterating.
			return null;
		}

	}
}
