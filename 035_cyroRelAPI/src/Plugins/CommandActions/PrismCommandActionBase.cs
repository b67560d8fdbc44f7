using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using cyroRel.API.Plugins.CommandHelpers;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.API.Plugins.CommandActions
{
	/// <summary>
	/// Represents a specific command action for <see href="https://github.com/PrismLibrary/Prism">Prism</see>,
	/// implementing <see cref="ICommandAction">ICommandAction</see>, reimplementing <see cref="INotifyPropertyChanged">INotifyPropertyChanged</see>
	/// and providing additional abstract methods for MVVM architectures.
	/// </summary>
	public abstract class PrismCommandActionBase : BindableBase, ICommandAction, ICommandActionEnvironment
	{
		/// <summary>
		/// Mirrors CommandActionBase but derives from BindableBase, so property change notification
		/// comes from Prism rather than from a declared PropertyChanged event. Neither class
		/// inherits from the other, so a change to the shared logic has to be made in both. Here
		/// CommandParam is also virtual.
		/// </summary>
		private ILog __log;
		private const String hint = " Make sure to call Initialize() before accessing this property.";
		private IHierarchyProvider _hierarchyProvider;
		private IUIStateService _uiStateInstance;
		private IEventAggregator _eventAggregator;

		/// <summary>
		/// Executes the command action.
		/// </summary>
		public abstract void Execute();

		/// <summary>
		/// Gets a log4net <see cref="ILog"/> instance for this command action, which can be used for logging purposes.
		/// </summary>
		protected virtual ILog _log
		{
			get
			{
				// Resolved on first use from the runtime type, so derived commands log under their
				// own class name.
				if (__log is null)
				{
					__log = LogManager.GetLogger(GetType());
				}

				return __log;
			}
		}

		/// <summary>
		/// Initializes the command and provides it ith the necessary services to execute the command effectively.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This method should be called once for each command and the same instance should be passed to all commands
		/// that shall be executed.
		/// If needed, different instances can be passed to different commands if they require different
		/// environments to be executed effectively.
		/// </para>
		/// <para>
		/// The active instance will be passed on to <see cref="CommandHelpers.CommandHelper"/> and <see cref="CommandHelpers.CommandHelperWithArgument"/>.
		/// </para>
		/// </remarks>
		/// <param name="provider">The <see cref="IHierarchyProvider"/> instance to be used during execution of <see cref="ICommandAction"/> methods.</param>
		/// <param name="uiStateInstance">The <see cref="IUIStateService"/> instance to be used during execution of <see cref="ICommandAction"/> methods.</param>
		/// <param name="eventAggregator">The <see cref="IEventAggregator"/> instance to be used during execution of <see cref="ICommandAction"/> methods.</param>
		public virtual void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
		{
			// Only replacing an existing UI state with a different instance is logged. The first
			// call, and a call that passes the same instance again, stay silent. The three
			// services are replaced in every case.
			if (_uiStateInstance is not null && !Object.ReferenceEquals(_uiStateInstance, uiStateInstance))
			{
				_log.Warn($"Reinitializing existing command '{{CommandVerb}}' of type {{GetTyppe()}}. Old UIStateInstance type = {_uiStateInstance?.GetType()?.ToStringEx()}, new UIStateInstance type = {uiStateInstance?.GetType()?.ToStringEx()}");
			}

			// Arguments are not checked for null here. A null service only surfaces later, as an
			// InvalidOperationException from its property getter.
			_hierarchyProvider = provider;
			_uiStateInstance = uiStateInstance;
			_eventAggregator = eventAggregator;
		}

		/// <summary>
		/// Gets the name of the command action (e.g. "Add To Folder").
		/// </summary>
		public virtual String CommandVerb { get => GetType().Name; }

		/// <summary>
		/// Gets the argument of the command action (typically from the command.ini, but dynamic implementations are possible).
		/// </summary>
		public virtual Object CommandParam { get; set; }

		/// <summary>
		/// Gets the <see cref="IHierarchyProvider"/> instance contained in the <see cref="ICommandAction"/> execution environment
		/// that was <see cref="Initialize(IHierarchyProvider, IUIStateService, IEventAggregator)">injected</see>
		/// before calling <see cref="ICommandAction"/> methods.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Thrown when the <see cref="IHierarchyProvider"/> instance has not been initialized by
		/// calling <see cref="Initialize(IHierarchyProvider, IUIStateService, IEventAggregator)"/>.
		/// </exception>
		public IHierarchyProvider HierarchyProvider
		{
			// Throws instead of returning null, so a missing Initialize call fails where the
			// service is first used.
			get => _hierarchyProvider ?? throw new InvalidOperationException($"{nameof(HierarchyProvider)} is null!{hint}");
		}

		/// <summary>
		/// Gets the <see cref="IUIStateService"/> instance contained in the <see cref="ICommandAction"/> execution environment
		/// that was <see cref="Initialize(IHierarchyProvider, IUIStateService, IEventAggregator)">injected</see>
		/// before calling <see cref="ICommandAction"/> methods.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Thrown when the <see cref="IUIStateService"/> instance has not been initialized by
		/// calling <see cref="Initialize(IHierarchyProvider, IUIStateService, IEventAggregator)"/>.
		/// </exception>
		public IUIStateService UIStateInstance
		{
			get => _uiStateInstance ?? throw new InvalidOperationException($"{nameof(UIStateInstance)} is null!{hint}");
		}

		/// <summary>
		/// Gets the <see cref="IEventAggregator"/> instance contained in the <see cref="ICommandAction"/> execution environment
		/// that was <see cref="Initialize(IHierarchyProvider, IUIStateService, IEventAggregator)">injected</see>
		/// before calling <see cref="ICommandAction"/> methods.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Thrown when the <see cref="IEventAggregator"/> instance has not been initialized by
		/// calling <see cref="Initialize(IHierarchyProvider, IUIStateService, IEventAggregator)"/>.
		/// </exception>
		public IEventAggregator EventAggregator
		{
			get => _eventAggregator ?? throw new InvalidOperationException($"{nameof(EventAggregator)} is null!{hint}");
		}

		/// <summary>
		/// Determines whether the action can be executed.
		/// </summary>
		/// <returns>True if it can be executed otherwise false.</returns>
		/// <remarks>The default implementation returns always true.</remarks>
		public virtual Boolean CanExecute() { return true; }

		/// <summary>
		/// Determines whether the action should be shown in the menu.
		/// </summary>
		/// <returns>True if it should be shown in the menu otherwise false</returns>
		public virtual Boolean ShouldBeVisible() { return CanExecute(); }

		/// <returns>A list of items or null or an empty list.</returns>
		/// <remarks>
		/// In a C# plugin this will be invoked for action with the parameter '<c>GenerateItems</c>'.
		/// </remarks>
		public virtual List<CommandActionItem> GetItems() { return null; }

		/// <summary>
		/// Gets or sets the command option, which is an optional argument that can be
		/// specified on the command-line or in the Ruler.ini file with option= e.g. <c>command="CyroRelCommand(--Add A=B --option=a)" option="a"</c>
		/// The default is an empty string.
		/// </summary>
		public String CommandOption { get; set; } = String.Empty;

		/// <summary>
		/// Initializes a new instance with default settings.
		/// </summary>
		protected PrismCommandActionBase() : base()
		{
			// The helper keeps a reference to this instance and reads its services through the
			// getters on each access. It can be created before Initialize runs and still see
			// services set later; only its selected element is kept after first use.
			CommandHelper = new CommandHelper(this);
		}

		/// <summary>
		/// Hidden by a property of the same name in PrismCommandActionWithArgumentBase. Code that
		/// sees the object as PrismCommandActionBase still gets this CommandHelper.
		/// </summary>
		[Obsolete("WIP: Not ready to use!")]
		protected ICommandHelper CommandHelper
		{
			get;
		}
	}
}
