using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace cyroRel.Configuration
{
    /// <summary>
    /// Keeps a window's place, size and state, plus the custom string of an ICustomSettingAccessor, under a key,
    /// through WindowSettingDTO (its stored shape). It lives here, not in cyroRel.Configuration, because it needs WPF
    /// and WindowSettingDTO, which are in this assembly.
    /// </summary>
    public class WindowSettings
    {
        private readonly Window _window;
        private readonly string _key;
        private readonly ICustomSettingAccessor _customSettingAccessor;
        private WindowSettingDTO _dto;

        /// <summary>
        /// The stored values are applied when the window gets its handle (SourceInitialized); a window
        /// that is already shown calls InitializeFromOnLoaded instead. They are written when it closes.
        /// </summary>
        public WindowSettings(Window window, string key, ICustomSettingAccessor customSettingAccessor = null)
        {
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _key = key;
            _customSettingAccessor = customSettingAccessor;
            _window.SourceInitialized += (s, e) => Apply();
            _window.Closing += Window_Closing;
        }

        /// <summary>For a window that is already loaded: applies the stored values now.</summary>
        public void InitializeFromOnLoaded() => Apply();

        private void Apply()
        {
            if (_dto != null) return;
            _dto = new WindowSettingDTO(_key);

            if (_dto.widthSetting is double width && _dto.heightSetting is double height && width > 0 && height > 0)
            {
                _window.SizeToContent = SizeToContent.Manual;
                _window.Width = width;
                _window.Height = height;
            }

            // A stored place is used only while it still lies on one of the screens (a monitor may be gone).
            if (_dto.leftSetting is double left && _dto.topSetting is double top)
            {
                var bounds = new Rect(left, top, double.IsNaN(_window.Width) ? 1 : Math.Max(_window.Width, 1), double.IsNaN(_window.Height) ? 1 : Math.Max(_window.Height, 1));
                if (WpfScreen.AllScreens().Any(screen => screen.WorkingArea.IntersectsWith(bounds)))
                {
                    _window.WindowStartupLocation = WindowStartupLocation.Manual;
                    _window.Left = left;
                    _window.Top = top;
                }
            }

            // A minimized window opens normal.
            if (_dto.stateSetting == WindowState.Maximized)
                _window.WindowState = WindowState.Maximized;

            _customSettingAccessor?.OnApplyCustomSetting(_dto.customSetting);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (e.Cancel) return;
            _dto ??= new WindowSettingDTO(_key);

            // RestoreBounds holds the normal place and size of a maximized or minimized window.
            var bounds = _window.WindowState == WindowState.Normal
                ? new Rect(_window.Left, _window.Top, _window.ActualWidth, _window.ActualHeight)
                : _window.RestoreBounds;
            if (!bounds.IsEmpty)
            {
                _dto.leftSetting = bounds.Left;
                _dto.topSetting = bounds.Top;
                _dto.widthSetting = bounds.Width;
                _dto.heightSetting = bounds.Height;
            }
            _dto.stateSetting = _window.WindowState == WindowState.Minimized ? WindowState.Normal : _window.WindowState;
            if (_customSettingAccessor != null)
                _dto.customSetting = _customSettingAccessor.OnSaveCustomSetting();
            _dto.Save();
        }
    }
}
