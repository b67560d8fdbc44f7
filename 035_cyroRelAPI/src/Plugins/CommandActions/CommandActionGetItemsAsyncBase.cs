using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Events;

namespace cyroRel.API.Plugins.CommandActions
{
	/// <summary>
	/// Represents a command action, providing additional abstract methods for the execution of the command action asynchronously.
	/// </summary>
	public abstract class CommandActionGetItemsAsyncBase : CommandActionBase, ICommandActionGetItemsAsync
	{
		/// <returns>A list of items or null or an empty list.</returns>
		/// <remarks>
		/// In a C# plugin this will be invoked for action with the parameter '<c>GenerateItems</c>'.
		/// </remarks>
		public abstract Task<List<CommandActionItem>> GetItemsAsync();

		/// <summary>
		/// This implementation does nothing.
		/// Please override <see cref="CommandActionGetItemsAsyncBase.GetItemsAsync"/> instead.
		/// </summary>
		public override void Execute() { }

		/// <summary>
		/// Initializes a new instance with default settings.
		/// </summary>
		protected CommandActionGetItemsAsyncBase() : base() { }
	}
}
