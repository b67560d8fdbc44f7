using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using cyroRel.API.Plugins.CommandHelpers;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.API.Plugins.CommandActions
{
	/// <summary>
	/// Represents a command action, providing additional abstract methods for the execution of the command action with an additional argument.
	/// </summary>
	public abstract class CommandActionWithArgumentBase : CommandActionBase, ICommandActionWithArgument
	{
		/// <summary>
		/// Provides an additional argument for the execution of command actions.
		/// </summary>
		/// <param name="argument">An argument or a list of arguments that customizes the execution of command actions.</param>
		public abstract void Execute(Object argument);

		/// <summary>
		/// This implementation is fow legacy support and redirects the call to the
		/// new signature that provides a null argument.
		/// Please override <see cref="Execute(Object)"/> instead.
		/// </summary>
		public override void Execute() { Execute(null); }

		/// <summary>
		/// This implementation is fow legacy support and redirects the call to the
		/// new signature that provides a null argument.
		/// Please override <see cref="CanExecute(Object)"/> instead.
		/// </summary>
		public override Boolean CanExecute() { return CanExecute(null); }

		/// <summary>
		/// This implementation is fow legacy support and redirects the call to the
		/// new signature that provides a null argument.
		/// Please override <see cref="ShouldBeVisible(Object)"/> instead.
		/// </summary>
		public override Boolean ShouldBeVisible() { return ShouldBeVisible(null); }

		/// <summary>
		/// This implementation is fow legacy support and redirects the call to the
		/// new signature that provides a null argument.
		/// Please override <see cref="GetItems(Object)"/> instead.
		/// </summary>
		public override List<CommandActionItem> GetItems() { return GetItems(null); }

		/// <summary>
		/// Determines whether the action can be executed in a specific context.
		/// </summary>
		/// <param name="argument">An argument or a list of arguments that customizes the execution of command actions.</param>
		/// <returns>True if it can be executed otherwise false.</returns>
		/// <remarks>The default implementation returns always true.</remarks>
		public virtual Boolean CanExecute(Object argument) { return true; }

		/// <summary>
		/// Determines whether the action should be shown in the menu.
		/// </summary>
		/// <param name="argument">An argument or a list of arguments that customizes the execution of command actions.</param>
		/// <returns>True if it should be shown in the menu otherwise false.</returns>
		public virtual Boolean ShouldBeVisible(Object argument) { return true; }

		/// <param name="argument">An argument or a list of arguments that customizes the execution of command actions.</param>
		/// <returns>A list of items or null or an empty list</returns>
		/// <remarks>
		/// In a C# plugin this will be invoked for action with the parameter '<c>GenerateItems</c>'.
		/// </remarks>
		public virtual List<CommandActionItem> GetItems(Object argument) { return null; }

		/// <summary>
		/// Initializes a new instance with default settings.
		/// </summary>
		protected CommandActionWithArgumentBase() : base()
		{
			// The base constructor has already set its own helper. This property hides it, so
			// inside this hierarchy CommandHelper means the argument-aware helper. Both helpers
			// wrap this same instance and share its services.
			CommandHelper = new CommandHelperWithArgument(this);
		}

		/// <summary>
		/// Hides CommandActionBase.CommandHelper by name and type. The parameterless overloads pass
		/// null, which this helper treats as the single selection.
		/// </summary>
		[Obsolete("WIP: Not ready to use!")]
		protected ICommandHelperWithArgument CommandHelper
		{
			get;
		}
	}
}
