namespace cyroRel.Forms.Controls.SiteSelection
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	///     Interaction logic for SiteSelectionControl.xaml
	/// </summary>
	public partial class SiteSelectionControl : UserControl
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SiteSelectionControl()
		{
			// Loads the XAML layout; the site buttons bind to SiteSelectionViewModel through the
			// DataContext.
			this.InitializeComponent();		
		}
	}
}
