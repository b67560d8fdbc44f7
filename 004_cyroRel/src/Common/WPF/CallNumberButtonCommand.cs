/*
 * Wraps a text delegate as a command that dials the number it returns: the command is enabled
 * while the text is not blank, and executing it builds a tel: URI from the trimmed text and hands
 * it to ProcessHelper.StartURL. It also supplies a button icon by converting a GDI bitmap resource
 * into a WPF BitmapImage.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GdiPoint = System.Drawing.Point;
using GdiRectangle = System.Drawing.Rectangle;
using GdiSize = System.Drawing.Size;

namespace cyroRel.Common.WPF
{
	public class CallNumberButtonCommand : DelegateCommandBase
	{
		public Func<string> GetText { get; }

		public CallNumberButtonCommand(Func<string> getText)
		{
			GetText = getText ?? throw new ArgumentNullException(nameof(getText));
		}

		public override bool CanExecute(object p)
		{
			string tel = GetText();
			if (IsEmptyTelephoneNumber(tel))
			{
				return false;
			}

			if (IsValidTelephoneNumber(tel))
			{
				return true;
			}

			return false;
		}

		public override void Execute(object p)
		{
			// GetText is called again after this check, so the text that was checked and the text
			// that is dialled come from two separate calls to the delegate.
			if (!CanExecute(p))
			{
				return;
			}

            // Trimming drops surrounding whitespace before the URI is built, and text that new Uri
            // cannot parse throws UriFormatException.
            var tel = GetText()?.Trim();
			ProcessHelper.StartURL(new Uri("tel:" + tel).ToString());
		}

		public bool IsEmptyTelephoneNumber(string tel)
		{
#pragma warning disable CA1062 // Validate arguments of public methods
			return string.IsNullOrWhiteSpace(tel);
#pragma warning restore CA1062 // Validate arguments of public methods
		}

		public bool IsValidTelephoneNumber(string telephoneNumber)
		{
            return true;
		}

        public System.Windows.Controls.Image GetButtonImage() => new System.Windows.Controls.Image() { Source = ButtonBitmap };

        public static BitmapImage ButtonBitmap => _buttonBitmap.Value;

        private static Lazy<BitmapImage> _buttonBitmap => new Lazy<BitmapImage>(() =>
        {
            return BitmapToImageSource(
                Resources.Icons.Call_16x
                );
        });

        private static BitmapImage BitmapToImageSource(Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                // The bitmap is written as PNG, then the stream is rewound to position 0 so the
                // BitmapImage reads it from the start.
                bitmap.Save(memory, ImageFormat.Png);
                memory.Position = 0;
                var bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                // OnLoad makes EndInit read the whole stream at once, so the image stays usable
                // after the using block disposes the MemoryStream.
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }
    }
}
