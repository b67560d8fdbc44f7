using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.Reminders
{
	/// <summary>
	/// Interaction logic for PropertyTab.xaml
	/// </summary>
	public partial class PropertyTab : UserControl
	{
		/// <summary>
		/// Hosts AddReminderContent. This file sets no data context or logic.
		/// </summary>
		public PropertyTab()
		{
			InitializeComponent();
		}
	}
}
