/*
 * Builds a read-only form field that shows an image inside a borderless button and lets the user
 * pick a new image file. CreateControl loads the starting image from ImagePath and wraps it in a
 * button. It also adds a hidden TextBox whose two-way binding carries the chosen file path into
 * the form's data. Clicking the button opens a file dialog; on OK the path is pushed through that
 * binding and the image is reloaded. The txt and img fields are set by CreateControl and read by
 * the click handler, so CreateControl must have run first on this instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.WCF.NET;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class ImageBasedFolderFactory : BaseColumnFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImageBasedFolderFactory));
        private TextBox txt;
        /// <summary>
        /// These fields are shared between CreateControl and the click handler, and each
        /// CreateControl call replaces them.
        /// </summary>
        private Image img = null;

        public IImageUtilsWPF ImageUtils { get; }
        public string ImagePath { get; private set; }

        public ImageBasedFolderFactory(IImageUtilsWPF imageUtils, string imagePath)
        {
            // A null image helper is rejected; ImagePath is stored as given and may be null.
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            ImagePath = imagePath;
            IsRequired = false;
            IsReadonly = true;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            // VALUES
            img = new Image
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            if (!string.IsNullOrEmpty(StyleName))
            {
                // Using dynamic lets the found resource be assigned to Style whatever its static
                // type; a missing key gives null, which leaves the image unstyled.
                dynamic style = form.TryFindResource(StyleName);
                img.Style = style;
            }
            if (form.ShowTooltips)
            {
                img.ToolTip = Header;
            }
            // The initial load runs before the button exists. A failure is reported and leaves the
            // image empty instead of aborting control creation. The load also overwrites Width and
            // Height with the sizes the helper returns.
            LoadAndShowImageSafe(img, ImagePath, Width, Height);

            // BUTTON
            var btn = new Button
            {
                BorderThickness = new Thickness(0),
                Margin = new Thickness(0, 0, 8, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                Content = img,
            };
            // The handler reads the txt and img fields, not locals, so it acts on whatever
            // CreateControl created last.
            btn.Click += (s, e) => Button_SelectImage_Execute();
            txt = new TextBox { Visibility = Visibility.Collapsed };

            // BINDING
            var binding = new Binding { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            // Without a Path the binding has no path, so it targets the DataContext object itself.
            if (!string.IsNullOrEmpty(Path))
            {
                binding.Path = new PropertyPath(Path);
            }
            txt.SetBinding(TextBox.TextProperty, binding);
            // Height 0 together with Collapsed keeps the text box invisible; it exists only to
            // carry the binding.
            txt.Height = 0;
            txt.Tag = binding;

            // Result
            var sp = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                MaxHeight = img.MaxHeight,
                MaxWidth = img.MaxWidth
            };
            // The panel's MaxHeight and MaxWidth were copied from the image after the initial
            // load. A later image chosen through the dialog changes only the image's limits, not
            // the panel's.
            sp.Children.Add(btn);
            sp.Children.Add(txt);
            return sp;
        }

        private void Button_SelectImage_Execute()
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png";
            var dlgResult = dialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true proceeds. Cancel or
            // null does nothing.
            if (dlgResult == true)
            {
                txt.Text = dialog.FileName;
                // Pushes the new path to the bound source at once, so the form data holds it even
                // if the image reload that follows fails.
                txt.GetBindingExpression(TextBox.TextProperty).UpdateSource();

                // The new path replaces ImagePath. Width and Height, as left by the previous load,
                // become the requested size.
                ImagePath = dialog.FileName;
                LoadAndShowImageSafe(img, ImagePath, Width, Height);
            }
        }

        private Uri LoadAndShowImageSafe(Image img, string ImagePath, double width, double height)
        {
            try
            {
                // Width and Height are rounded to int here, e.g. 120.6 becomes 121. A conversion
                // failure, like any loader error, lands in the catch.
                return LoadAndShowImage(img, ImagePath, Convert.ToInt32(width), Convert.ToInt32(height));
            }
            catch (Exception ex)
            {
                // The error is shown to the user against the current window and null is returned,
                // so callers never see the exception.
                WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex, ViewModelWPF.GetWindow());
                return null;
            }
        }

        private Uri LoadAndShowImage(Image img, string imagePath, int width, int height)
        {
            var imageResult = ImageUtils.GetImage(imagePath, width, height, true);
            var isEmptyImage = imageResult.IsEmptyImage;
            // The factory's Width and Height are overwritten with the helper's result, so each
            // load supplies the size requested by the next one.
            Width = imageResult.Width;
            Height = imageResult.Height;

            if (imageResult.Image != null)
            {
                img.Source = imageResult.Image;
                // A dimension for which CurrentSize() is true is left uncapped; any other value
                // becomes that dimension's maximum.
                img.MaxHeight = imageResult.Height.CurrentSize() ? Double.PositiveInfinity : (double)imageResult.Height;
                img.MaxWidth = imageResult.Width.CurrentSize() ? Double.PositiveInfinity : (double)imageResult.Width;
                _log.DebugFunc(() => $"{Path} Loaded image: {imageResult.Image.UriSource}");
                // Both callers in this class discard the returned URI; it is also written to the
                // debug log.
                return imageResult.Image.UriSource;
            }
            // When the helper returns no image, the control keeps whatever source it already had.
            return null;
        }
    }
}
