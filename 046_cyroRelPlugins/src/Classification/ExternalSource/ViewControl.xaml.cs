/*
 * Code-behind for a user control whose constructor only loads the XAML-defined layout; its
 * properties and methods regions are empty.
 */
namespace cyroRel.Plugins.Classification.ExternalSource
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ViewControl.xaml
	/// </summary>
	public partial class ViewControl : UserControl
	{
		#region Properties

		#endregion

		#region Methods

		#endregion

		#region Constructors

		public ViewControl()
		{
			InitializeComponent();
		}

		#endregion
	}
}
