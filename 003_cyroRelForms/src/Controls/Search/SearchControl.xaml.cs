namespace cyroRel.Forms.Controls.Search
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SearchControl.xaml
    /// </summary>
    public partial class SearchControl : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first so that the named parts from the XAML exist before
        /// anything touches them.
        /// </summary>
        public SearchControl()
        {
            this.InitializeComponent();
        }
    }
}
