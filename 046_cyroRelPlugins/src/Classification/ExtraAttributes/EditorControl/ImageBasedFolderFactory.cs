/*
 * Shows an image-picker field: the image from ImagePath sits inside a borderless button, next to a
 * hidden zero-height TextBox bound two-way to Path. Clicking the button opens a file dialog; on OK
 * the chosen file name is written to the TextBox and pushed to the source, and the image is
 * reloaded. Load failures are reported and return null. Each successful load replaces the
 * factory's Width and Height with the size returned by GetImage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Curion.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.Plugins.Helpers;
using log4net;
using Microsoft.Win32;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class ImageBasedFolderFactory : BaseColumnFactory
    {
        /// <summary>
        /// Set by CreateControl and used by the click handler, so a click always acts on the most
        /// recently created control.
        /// </summary>
        private TextBox txt;
        private Image img;
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImageBasedFolderFactory));
        public IImageUtils ImageUtils { get; }

        public string ImagePath { get; private set; }

        /// <summary>
        /// imageUtils is required; the field starts read-only and not required.
        /// </summary>
        public ImageBasedFolderFactory(IImageUtils imageUtils,string imagePath)
        {
            this.ImageUtils = imageUtils?? throw new ArgumentNullException(nameof(imageUtils));

            ImagePath = imagePath;

            IsRequired = false;
            IsReadonly = true;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            img = new Image()
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };

            // set syle
            if (!string.IsNullOrEmpty(StyleName))
            {
                dynamic style = form.TryFindResource(StyleName);
                img.Style = style;
            }

            if (form.ShowTooltips)
                img.ToolTip = Header;

            // Loaded before the panel is built, so the panel can copy the image's MaxHeight and
            // MaxWidth.
            LoadAndShowImageSafe(img, ImagePath, Width, Height);
                var btn = new Button()
                {
                    BorderThickness = new Thickness(0),
                    Margin=new Thickness(0,0,8,0),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Content = img
                };
                btn.Click += (s, e) => Button_SelectImage_Execute();

              // When Path is empty no path is set, and the TextBox binds to the whole DataContext.
              txt = new TextBox() { Visibility=Visibility.Hidden};
                Binding b = new Binding();
                b.Mode = BindingMode.TwoWay;
                b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                if (!string.IsNullOrEmpty(Path))
                    b.Path = new PropertyPath(Path);
                txt.SetBinding(TextBox.TextProperty, b);
                txt.Height=(0);
                txt.Tag = b;

                var panel = new StackPanel()
                {

                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    MaxHeight = img.MaxHeight,
                    MaxWidth = img.MaxWidth,
                    Children = {
                        btn,
                        txt
                    }


                };

                return (panel);
        }

        private void Button_SelectImage_Execute()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png";

            if (dlg.ShowDialog() == true)
            {
                txt.Text = (dlg.FileName);
                // Pushes the chosen path to the bound source right away, before the image is
                // reloaded.
                txt.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                ImagePath = (dlg.FileName);
                LoadAndShowImageSafe(img, ImagePath, Width, Height);
            }
        }

        /// <summary>
        /// Width and height are rounded to int; a NaN or out-of-range size makes Convert.ToInt32
        /// throw, and that exception is caught and reported here like any load error.
        /// </summary>
        private Uri LoadAndShowImageSafe(Image img, string ImagePath, double width, double height)
        {

            try
            {
                return (LoadAndShowImage(img, ImagePath, Convert.ToInt32(width), Convert.ToInt32(height)));
            }
            catch (Exception ex)
            {
                Stuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex, ViewModel.GetWindow());
                return (null);
            }
        }

        private Uri LoadAndShowImage(Image img, string imagePath, int width, int height)
        {
            GetImageResult res = ImageUtils.GetImage(imagePath, width, height, true);

            var isEmpty = res.IsEmptyImage;

            // Later loads reuse these returned sizes as the requested size.
            Width = res.Width;
            Height=res.Height;

            if (res.Image!=null)
            {
                img.Source = res.Image;
                // When SizeExtensions.CurrentSize holds for a dimension, that dimension is left
                // unbounded; otherwise it is capped at the returned size.
                img.MaxHeight = (SizeExtensions.CurrentSize(res.Height)) ? double.PositiveInfinity : res.Height;
                img.MaxWidth = (SizeExtensions.CurrentSize(res.Width)) ? double.PositiveInfinity : res.Width;
                _log.DebugFunc(() => $"{Path} Loaded image: {res.Image.UriSource}");
                return (res.Image.UriSource);
            }
            return (null);
        }
    }
}
