using System;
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
	/// and providing additional abstract methods for MVVM architectures with an additional argument using the async pattern.
	/// </summary>
	public abstract class PrismCommandActionWithArgumentGetItemsAsyncBase : PrismCommandActionWithArgumentBase, ICommandActionWithArgumentGetItemsAsync
	{
		/// <summary>
		/// Asynchronously gets all menu action items for the action.
		/// </summary>
		/// <param name="argument">An argument or a list of arguments that customizes the execution of command actions.</param>
		/// <returns>A list of menu action items for the action.</returns>
		public abstract Task<List<CommandActionItemWithArguments>> GetItemsAsync(Object argument);

		/// <summary>
		/// This implementation does nothing.
		/// Please override <see cref="PrismCommandActionWithArgumentGetItemsAsyncBase.GetItemsAsync"/> instead.
		/// </summary>
		public override void Execute() { }

		/// <summary>
		/// Initializes a new instance with default settings.
		/// </summary>
		protected PrismCommandActionWithArgumentGetItemsAsyncBase() : base() { }
	}
}
