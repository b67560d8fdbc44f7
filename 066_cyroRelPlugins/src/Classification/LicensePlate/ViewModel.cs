/*
 * A classification plugin that renders the value of a configured extra attribute onto a
 * license-plate image and shows it in a ViewControl; it also supplies the plugin's configuration
 * window. GetViewControl reads the plugin config, fetches the item's extra-attribute data
 * synchronously from the provider, and draws the text with a font and plate image loaded from the
 * plugin's core folder. The GDI+ result is then converted into a WPF BitmapImage. It returns null
 * when no attribute name is configured, the data cannot be fetched, or the value is empty or not a
 * string.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Media.Imaging;



namespace cyroRel.Plugins.Classification.LicensePlate
{
    [ExportClassificationAttribute("Name", "Plugin that generates a EU license plate based on an attribute value.")]
    #region ViewModel
    public class ViewModel : cyroRel.API.Plugins.ClassificationBase
    {
        #region Overrides
        /// <summary>
        /// Holds the window most recently created by GetConfigWindow; each call replaces it.
        /// </summary>
        private ConfigWindow cfgWindow;
        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            Config pluginConfig = new Config(Helpers.Form.GetPluginInfo(this, elementFormat).PluginConfig);

            if (string.IsNullOrEmpty(pluginConfig.LicenseAttributeName))
            {
                return null;
            }

            // RunSync blocks the calling thread until the provider's asynchronous read completes;
            // the data is looked up under a name derived from the item's URI.
            var storageDataResult = cyroRel.Utils.AsyncHelpers.RunSync(() => ((IPluginProvider)Provider).Plugin_GetDataAsync(CommonHelper.ExtraAttributesName(hierarchyItem.ItemUri)));
            if (storageDataResult.OperationResult == HierarchyProviderOperationResult.Failure || storageDataResult.Result == null)
            {
                return null;
            }

            Dictionary<string, object> extraAttributes = Helpers.Storage.FromByteList(storageDataResult.Result);
            string licenseText = string.Empty;
            if (extraAttributes?.ContainsKey(pluginConfig.LicenseAttributeName) == true)
            {
                // The as cast yields null for a non-string value, which the empty check below
                // turns into a null result.
                licenseText = extraAttributes[pluginConfig.LicenseAttributeName] as string;
            }
            if (string.IsNullOrEmpty(licenseText))
            {
                return null;
            }

            PrivateFontCollection fontCollection = new PrivateFontCollection();
            string fontPath = Path.Combine(Helpers.Stuff.GetPluginCorePath(Provider), "EuroPlate.ttf");
            try
            {
                fontCollection.AddFontFile(fontPath);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to load font " + fontPath, ex);
            }
            FontFamily fontFamily = fontCollection.Families[0];

            string imagePath = Path.Combine(Helpers.Stuff.GetPluginCorePath(Provider), "LicensePlate.png");
            Bitmap plateImage;
            try
            {
                // The bitmap loaded from file is disposed by the using block below once it has
                // been drawn.
                plateImage = (Bitmap)Image.FromFile(imagePath);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to load image " + imagePath, ex);
            }

            // Drawing onto a new bitmap of the same size leaves the loaded template untouched, and
            // it can be disposed while the result lives on.
            Bitmap resultImage = new Bitmap(plateImage.Width, plateImage.Height);
            using (plateImage)
            using (Graphics graphics = Graphics.FromImage(resultImage))
            {
                graphics.DrawImage(plateImage, 0, 0);
                using (Font font = new Font(fontFamily, 135f, FontStyle.Regular))
                {
                    // The text is drawn in black at a fixed origin and size, with no measuring or
                    // scaling.
                    graphics.DrawString(licenseText, font, Brushes.Black, new PointF(86f, 20f));
                }
            }

            ViewControl viewControl = new ViewControl();
            using (resultImage)
            using (MemoryStream stream = new MemoryStream())
            {
                resultImage.Save(stream, ImageFormat.Bmp);
                stream.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                // OnLoad makes the image decode the whole stream during EndInit, so the stream can
                // be disposed at the end of this block without losing the picture.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                viewControl.img.Source = bitmapImage;
            }

            return viewControl;
        }
        public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
             cfgWindow = new ConfigWindow();

             // The window is its own DataContext, so its bindings resolve against its own
             // properties such as PluginConfig.
             cfgWindow.DataContext = cfgWindow;
             if (pluginInfo.PluginConfig == null)
             {
                 // With no saved configuration, a default Config is converted and stored on
                 // pluginInfo, so the window edits that same object.
                 pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
             }
             cfgWindow.PluginConfig = pluginInfo.PluginConfig;

             return cfgWindow;
        }
        #endregion
    }
    #endregion
}
