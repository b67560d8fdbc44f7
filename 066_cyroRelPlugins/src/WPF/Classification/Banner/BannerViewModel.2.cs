/*
 * Supplies the banner plugin's WPF parts. GetViewControl loads the configured image from the
 * plugin core folder into a BannerViewControl. GetConfigWindow opens BannerConfigWindow with the
 * element format's stored settings, and seeds defaults when none exist.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Nornenia.Unify.Common;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.Banner;

namespace cyroRel.Plugins.WPF.Classification.Banner;

[ExportClassificationWpf(typeof(Plugins.Classification.Banner.ViewModel))]
public class BannerViewModel : ClassificationWpfBase
{
    private BannerConfigWindow cfgWindow;

    public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
    {
        var config = new Config(Plugins.Helpers.Form.GetPluginInfo<Plugins.Classification.Banner.ViewModel>(elementFormat).PluginConfig);
        // A null or empty ImageName means there is no banner, so the method returns null.
        if (!String.IsNullOrEmpty(config.ImageName))
        {
            var bannerPath = System.IO.Path.Combine(Plugins.Helpers.Stuff.GetPluginCorePath(Provider), config.ImageName);
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri(bannerPath, UriKind.Absolute);
            // OnLoad reads the whole file during EndInit, so the bitmap does not keep the file
            // open afterwards.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.EndInit();
            return new BannerViewControl { img = { Source = bitmapImage } };
        }
        return null;
    }

    public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
    {
        cfgWindow = new BannerConfigWindow();
        // The window is its own binding context, so its XAML binds to its own commands and
        // ConfigData.
        cfgWindow.DataContext = cfgWindow;
        // A null config is replaced by a default Config's dictionary and written back into
        // pluginInfo, so the window always receives a non-null dictionary.
        if (pluginInfo.PluginConfig == null)
            pluginInfo.PluginConfig = new Plugins.Classification.Banner.Config().ConvertToPluginConfig();
        cfgWindow.PluginConfig = pluginInfo.PluginConfig;
        return cfgWindow;
    }
}
