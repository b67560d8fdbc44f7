/*
 * Banner display control that only loads its XAML; BannerViewModel sets its img source.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.Banner;

public partial class BannerViewControl : UserControl
{
    public BannerViewControl()
    {
        InitializeComponent();
    }
}
