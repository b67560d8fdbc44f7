/*
 * Wraps a Windows Forms Screen so that WPF code can read its name, primary flag, bounds and
 * working area as WPF Rects; the static members find screens by window handle or by point, and
 * also give the primary screen and the full list. A null Screen acts as a headless display: it
 * reports itself as primary, gives the name headless and returns a fixed 1024x768 rect for both
 * areas.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using Media = System.Windows.Media;

namespace cyroRel.Configuration
{
    public class WpfScreen
    {
        private static readonly Rect HeadlessRect = new Rect(0, 0, 1024, 768);

        public static IEnumerable<WpfScreen> AllScreens()
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                yield return new WpfScreen(screen);
            }
        }
        public static WpfScreen GetScreenFrom(Window window)
        {
            // WindowInteropHelper exposes the native window handle that Screen.FromHandle needs to
            // find the screen holding the window.
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(window);
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(windowInteropHelper.Handle);
            WpfScreen wpfScreen = new WpfScreen(screen);
            return wpfScreen;
        }

        public static WpfScreen GetScreenFrom(System.Windows.Point point)
        {
            // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4 before the
            // screen lookup.
            int x = (int)Math.Round(point.X);
            int y = (int)Math.Round(point.Y);

            System.Drawing.Point drawingPoint = new System.Drawing.Point(x, y);
            Screen screen = System.Windows.Forms.Screen.FromPoint(drawingPoint);
            WpfScreen wpfScreen = new WpfScreen(screen);

            return wpfScreen;
        }

        public static WpfScreen Primary
        {
            get
            {
                // Each read builds a new wrapper, so two reads of Primary return different
                // objects.
                return new WpfScreen(System.Windows.Forms.Screen.PrimaryScreen);
            }
        }

        private readonly Screen screen;

        internal WpfScreen(System.Windows.Forms.Screen screen)
        {
            this.screen = screen;
        }

        #region headless support
        public Boolean IsPrimary
        {
            get
            {
                return screen == null ||
                    screen.Primary;
            }
        }

        public String DeviceName
        {
            get
            {
                if (screen != null) { return screen.DeviceName; }
                else return "headless";
            }
        }

        public Rect DeviceBoundsv
        {
            get
            {
                if (screen != null) { return GetRect(screen.Bounds); }
                else return HeadlessRect;
            }
        }

        public Rect WorkingArea
        {
            get
            {
                if (screen != null) { return GetRect(screen.WorkingArea); }
                else return HeadlessRect;
            }
        }
        #endregion

        /// <summary>
        /// Copies the pixel values unchanged, with no DPI scaling: a 1920x1080 bounds rectangle at
        /// 0,0 becomes Rect(0, 0, 1920, 1080).
        /// </summary>
        private Rect GetRect(Rectangle value)
        {
            return new Rect
            {
                X = value.X,
                Y = value.Y,
                Width = value.Width,
                Height = value.Height
            };
        }
    }
}
