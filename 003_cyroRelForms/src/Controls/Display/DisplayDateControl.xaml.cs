using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Display
{
	/// <summary>
	/// Interaction logic for DisplayDateControl.xaml
	/// </summary>
	public partial class DisplayDateControl : UserControl
	{
		/// <summary>
		/// Code-behind only loads the XAML; all behaviour sits in the date view models.
		/// </summary>
		public DisplayDateControl()
		{
			InitializeComponent();
		}
	}
}
