namespace cyroRel.Plugins.WPF.Classification.Banner
{
    /// <summary>
    /// Interaction logic for BannerViewControl.xaml
    /// </summary>
    public partial class BannerViewControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Shows the banner; BannerViewModel sets the Source of img.
        /// </summary>
        public BannerViewControl()
        {
            InitializeComponent();
        }
    }
}
