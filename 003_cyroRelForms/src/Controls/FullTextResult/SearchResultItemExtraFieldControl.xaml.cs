/*
 * Code-behind for a WPF user control whose content is defined entirely in its XAML.
 */
namespace cyroRel.Forms.Controls.FullTextResult {
    using System.Windows;
    using System.Windows.Controls;

    public partial class SearchResultItemExtraFieldControl : UserControl {
        public SearchResultItemExtraFieldControl() {
            InitializeComponent();
        }
    }
}
