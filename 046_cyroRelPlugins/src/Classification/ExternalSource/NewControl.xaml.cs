/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout; it adds no
 * logic.
 */
namespace cyroRel.Plugins.Classification.ExternalSource
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for NewControl.xaml
	/// </summary>
	public partial class NewControl : UserControl
	{
		#region Constructors

		public NewControl()
		{
			InitializeComponent();
		}

		#endregion
	}
}
