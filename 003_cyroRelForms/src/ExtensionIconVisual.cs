/*
 * Holds the bitmap shown as an extension icon. It starts with an image loaded from a pack URI
 * resource and can be replaced through SetIconBitmapSource.
 */
using cyroRel.Forms.ViewModel;
using System;
using System.Windows.Media.Imaging;

namespace cyroRel.Forms
{
    public class ExtensionIconVisual : ViewModelBase
    {
        private BitmapSource _iconBitmap;

        public BitmapSource IconBitmap
        {
            get
            {
                return _iconBitmap;
            }
            set
            {
                _iconBitmap = value;
                // A bitmap that has a Dispatcher is frozen on that dispatcher's thread, which
                // makes it read-only and usable from other threads; null is stored without
                // freezing.
                if (value != null && ((System.Windows.Threading.DispatcherObject)(object)value).Dispatcher != null)
                {
                    ((System.Windows.Threading.DispatcherObject)(object)value).Dispatcher.Invoke(((System.Windows.Freezable)(object)value).Freeze);
                }
            }
        }

        public ExtensionIconVisual()
        {
            IconBitmap = new BitmapImage(new Uri("pack://application:,,,/cyroRel.Resources;Component/Icons/cyroRel_16.png", UriKind.Absolute));
        }

        public void SetIconBitmapSource(BitmapSource bitmap)
        {
            IconBitmap = bitmap;
        }
    }
}
