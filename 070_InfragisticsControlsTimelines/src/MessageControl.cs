using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Timelines
{
	/// <summary>
	/// The infrastructure element of the timeline.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class MessageControl : ContentControl
	{
		/// <summary>
		/// Creates a new <see cref="MessageControl"/>.
		/// </summary>
		public MessageControl()
		{
			// Picks the MessageControl style from the theme.
			this.DefaultStyleKey = typeof(MessageControl);
		}
	}
}
