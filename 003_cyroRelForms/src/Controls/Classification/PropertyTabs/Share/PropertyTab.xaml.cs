using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.Share
{
	/// <summary>
	/// Interaction logic for PropertyTab.xaml
	/// </summary>
	public partial class PropertyTab : UserControl
	{
		/// <summary>
		/// Hosts ShareControl, which is exposed as swc so the ViewModel can set its data context.
		/// </summary>
		public PropertyTab()
		{
			InitializeComponent();
		}
	}
}
