/*
 * Base window that keeps popups named "errorPopup" aligned with the window while it moves, and
 * brings itself to the foreground once loaded.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace cyroRel.Forms
{
    public class CyroRelWindow : Window
    {
        public CyroRelWindow()
        {
            LocationChanged += (o, e) =>
            {
                // workaround to fix a bug in WPF where popup gets stuck where window opened
                // foound from https://github.com/dotnet/wpf/issues/3808
                List<Popup> allPopups = Helper.FindChild<Popup>(this, "errorPopup");
                if (allPopups != null && allPopups.Count > 0)
                {
                    foreach (Popup popup in allPopups)
                    {
                        var hOffset = popup.HorizontalOffset;
                        // Changing the offset by one pixel and then restoring it makes WPF
                        // recompute where the popup sits relative to the moved window.
                        popup.HorizontalOffset = hOffset + 1;
                        popup.HorizontalOffset = hOffset;
                    }
                }
            };

            Loaded += CyroRelWindow_Loaded;
        }

        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Once the content has loaded, this brings the window to the foreground and gives it
            // focus.
            Activate();
        }
    }
}
