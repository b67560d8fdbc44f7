/*
 * Code-behind for a XAML view; its constructor only loads the markup through InitializeComponent.
 */
namespace cyroRel.Forms.Controls.Search.SearchFormWizard {
	public partial class SearchFormAttributeDefaultValue {
		public SearchFormAttributeDefaultValue() {
			InitializeComponent();
		}
	}
}
