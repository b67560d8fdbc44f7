using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Prism.Events;

namespace cyroRel.API.Plugins.CommandActions
{
	/// <summary>
	/// Represents a command action, providing additional abstract methods for the execution of the command action with a an additional argument asynchronously.
	/// </summary>
	public abstract class CommandActionWithArgumentGetItemsAsyncBase : CommandActionWithArgumentBase, ICommandActionWithArgumentGetItemsAsync
	{
		/// <summary>
		/// Asynchronously gets all menu action items for the action.
		/// </summary>
		/// <param name="argument">An argument or a list of arguments that customizes the execution of command actions.</param>
		/// <returns>A list of menu action items for the action.</returns>
		public abstract Task<List<CommandActionItemWithArguments>> GetItemsAsync(Object argument);

		/// <summary>
		/// This implementation does nothing.
		/// Please override <see cref="GetItemsAsync(Object)"/> instead.
		/// </summary>
		public override void Execute() { }

		/// <summary>
		/// Initializes a new instance with default settings.
		/// </summary>
		protected CommandActionWithArgumentGetItemsAsyncBase() : base() { }
	}
}
