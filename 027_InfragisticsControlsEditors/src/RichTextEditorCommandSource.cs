using Infragistics.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors.Primitives;

namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// A <see cref="DependencyObject"/> that can invoke a behavior in <see cref="Infragistics.Controls.Editors.XamRichTextEditor"/> control.
	/// </summary>
	public class RichTextEditorCommandSource : Infragistics.Controls.CommandSource
	{
		/// <summary>
		/// Gets or sets a value indicating which behavior should be performed by the <see cref="Infragistics.Controls.Editors.XamRichTextEditor"/>.
		/// </summary>
		public RichTextEditorCommandType CommandType { get; set; }

		/// <summary>
		/// Overriden - Retrieves the command that is invoked.
		/// </summary>
		/// <returns>The command to invoke.</returns>
		protected override ICommand ResolveCommand()
		{
			// A new command is created on every resolution, carrying the CommandType current at
			// that moment.
			return new RichTextEditorCommand( this.CommandType );
		}
	}
}
