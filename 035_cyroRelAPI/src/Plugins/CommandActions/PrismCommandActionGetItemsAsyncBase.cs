using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Prism.Events;

namespace cyroRel.API.Plugins.CommandActions
{
	/// <summary>
	/// Represents a specific command action for <see href="https://github.com/PrismLibrary/Prism">Prism</see>,
	/// implementing <see cref="ICommandAction">ICommandAction</see>, reimplementing <see cref="INotifyPropertyChanged">INotifyPropertyChanged</see>
	/// and providing additional abstract methods for MVVM architectures using the async pattern.
	/// </summary>
	public abstract class PrismCommandActionGetItemsAsyncBase : PrismCommandActionBase, ICommandActionGetItemsAsync
	{
		/// <returns>A list of items or null or an empty list.</returns>
		/// <remarks>
		/// In a C# plugin this will be invoked for action with the parameter '<c>GenerateItems</c>'.
		/// </remarks>
		public abstract Task<List<CommandActionItem>> GetItemsAsync();

		/// <summary>
		/// This implementation does nothing.
		/// Please override <see cref="GetItemsAsync"/> instead.
		/// </summary>
		public override void Execute() { }

		/// <summary>
		/// Initializes a new instance with default settings.
		/// </summary>
		protected PrismCommandActionGetItemsAsyncBase() : base() { }
	}
}
