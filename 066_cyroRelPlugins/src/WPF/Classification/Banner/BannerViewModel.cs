/*
 * WPF side of the banner classification plugin. GetViewControl reads the element format's banner
 * settings and, when an image name is set, shows that image from the plugin core folder in a
 * BannerViewControl. GetConfigWindow opens a self-bound BannerConfigWindow on the stored config,
 * creating a default config first if there is none.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.Banner;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.Banner
{
    [ExportClassificationWpf(typeof(cyroRel.Plugins.Classification.Banner.ViewModel))]
    public class BannerViewModel : ClassificationWpfBase
    {
        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            var c = new Plugins.Classification.Banner.Config(elementFormat.GetPluginInfo<Plugins.Classification.Banner.ViewModel>().PluginConfig);
            if (!string.IsNullOrEmpty(c.ImageName))
            {
                // Path.Combine returns ImageName alone if it is rooted; otherwise the name is
                // resolved under the plugin core path, and the result must form an absolute Uri or
                // the Uri constructor throws.
                var UriString = Path.Combine(Stuff.GetPluginCorePath(Provider), c.ImageName);
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(UriString, UriKind.Absolute);
                // OnLoad reads the whole file at EndInit, so the file is not held open afterwards.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.EndInit();
                return new BannerViewControl() {img = {Source = bi}};
            }

            // Without an image name, no banner control is produced.
            return null;
        }

        private BannerConfigWindow cfgWindow;

        public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            cfgWindow = new BannerConfigWindow();
            cfgWindow.DataContext = cfgWindow;
            // Writing the default back into pluginInfo leaves the stored config non-null from here
            // on.
            if (pluginInfo.PluginConfig == null)
                pluginInfo.PluginConfig = new Plugins.Classification.Banner.Config().ConvertToPluginConfig();
            cfgWindow.PluginConfig = pluginInfo.PluginConfig;
            return cfgWindow;
        }
    }
}
