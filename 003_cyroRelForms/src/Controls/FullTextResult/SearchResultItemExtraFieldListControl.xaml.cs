/*
 * Code-behind for a WPF user control that only loads the layout defined in its XAML.
 */
namespace cyroRel.Forms.Controls.FullTextResult {
    using System.Windows;
    using System.Windows.Controls;

    public partial class SearchResultItemExtraFieldListControl : UserControl {
        public SearchResultItemExtraFieldListControl() {
            InitializeComponent();
        }
    }
}
