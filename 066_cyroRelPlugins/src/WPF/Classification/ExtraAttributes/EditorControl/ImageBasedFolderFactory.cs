/*
 * Builds a read-only form field that shows an image inside a button and lets the user pick a new
 * image file. Clicking the button opens a file dialog limited to JPEG and PNG extensions. The
 * chosen path is written into a hidden, zero-height TextBox that is bound two-way to the form's
 * Path property, and the new value is pushed to the source before the picture is reloaded.
 * CreateControl must run before any click, because it creates the img and txt fields that the
 * handler uses. Each load goes through LoadAndShowImageSafe, which reports errors with
 * WpfStuff.Error instead of throwing, and copies the result's size back into Width and Height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Curion.WPF.Controls.Form;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using Microsoft.Win32;
using Serilog;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class ImageBasedFolderFactory : BaseColumnFactory
    {
        private static readonly ILogger _log = Log.ForContext<ImageBasedFolderFactory>();
        /// <summary>
        /// These fields are shared by CreateControl and the click handler. Calling CreateControl
        /// again replaces them, so later clicks update only the newest control.
        /// </summary>
        private TextBox txt;
        private Image img;

        private Plugins.Classification.ExtraAttributes.IExtraAttributesScope Scope { get; }

        /// <summary>
        /// Returns null when the scope has no GetWindow delegate or the delegate's result is not a
        /// Window.
        /// </summary>
        private Window GetWindow() => Scope.GetWindow?.Invoke() as Window;

        public IImageUtilsWPF ImageUtils { get; }
        public string ImagePath { get; private set; }

        public ImageBasedFolderFactory(Plugins.Classification.ExtraAttributes.IExtraAttributesScope scope, IImageUtilsWPF imageUtils, string imagePath)
        {
            Scope = scope;
            // Only imageUtils is checked for null. Scope and imagePath are stored as given.
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            ImagePath = imagePath;
            IsRequired = false;
            IsReadonly = true;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            img = new Image
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // TryFindResource gives null for an unknown key, and the cast leaves the style unset
            // in that case.
            if (!string.IsNullOrEmpty(StyleName))
                img.Style = (Style)form.TryFindResource(StyleName);

            if (form.ShowTooltips)
                img.ToolTip = Header;

            // This first load runs before the StackPanel is built below, so the panel's MaxHeight
            // and MaxWidth are copied from the limits this load sets on img.
            LoadAndShowImageSafe(img, ImagePath, Width, Height);

            var imageSrc = new Button
            {
                BorderThickness = new Thickness(0),
                Margin = new Thickness(0, 0, 8, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                Content = img,
            };

            imageSrc.Click += (s, e) =>
            {
                Button_SelectImage_Execute();
            };

            // The collapsed TextBox only carries the binding to the form data, so the file path
            // can be written back without a visible editor.
            txt = new TextBox { Visibility = Visibility.Collapsed };
            var bind = new Binding { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            // Without a Path, the binding has no path and targets the DataContext itself.
            if (!string.IsNullOrEmpty(Path))
                bind.Path = new PropertyPath(Path);
            txt.SetBinding(TextBox.TextProperty, bind);
            txt.Height = 0;
            txt.Tag = bind;

            var ctl = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                MaxHeight = img.MaxHeight,
                MaxWidth = img.MaxWidth,
            };
            ctl.Children.Add(imageSrc);
            ctl.Children.Add(txt);

            return ctl;
        }

        void Button_SelectImage_Execute()
        {
            var dlg = new OpenFileDialog()
            {
                Filter = "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png"
            };
            if (dlg.ShowDialog() == true)
            {
                txt.Text = dlg.FileName;
                // Explicitly pushes the new path into the bound property before the image is
                // reloaded.
                txt.GetBindingExpression(TextBox.TextProperty).UpdateSource();

                ImagePath = dlg.FileName;
                // Passes the Width and Height left by the previous load, so each reload asks for
                // the size the last result reported.
                LoadAndShowImageSafe(img, ImagePath, this.Width, this.Height);
            }
        }

        private Uri LoadAndShowImageSafe(Image img, string ImagePath, double width, double height)
        {
            try
            {
                // Convert.ToInt32 rounds to the nearest integer, so 120.6 becomes 121. A NaN or
                // out-of-range size throws, and the catch below reports it.
                return LoadAndShowImage(img, ImagePath, Convert.ToInt32(width), Convert.ToInt32(height));
            }
            catch (Exception ex)
            {
                WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex, GetWindow());
                return null;
            }
        }

        private Uri LoadAndShowImage(Image img, string imagePath, int width, int height)
        {
            GetImageResult getResult = ImageUtils.GetImage(imagePath, width, height, createPlaceholder: true);

            bool isEmptyImage = getResult.IsEmptyImage;
            // The factory's size is overwritten even when no image comes back.
            this.Width = getResult.Width;
            this.Height = getResult.Height;

            if (getResult.Image != null)
            {
                img.Source = getResult.Image;
                // A height for which CurrentSize() is true leaves the image unbounded; otherwise
                // the result's height becomes the cap.
                img.MaxHeight = getResult.Height.CurrentSize() ? double.PositiveInfinity : getResult.Height;
                img.MaxWidth = getResult.Width.CurrentSize() ? double.PositiveInfinity : getResult.Width;
                _log.Debug("{Path} Loaded image: {ImageUriSource}", Path, getResult.Image.UriSource);

                return getResult.Image.UriSource;
            }
            else
                return null;
        }
    }
}
