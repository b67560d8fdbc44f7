/*
 * Shows one splash window and tracks its lifetime through static flags that are shared under a
 * single lock. OpenSplash creates and shows the window, then pumps the dispatcher until Loaded
 * fires or five seconds pass. On timeout it records that fact, so a late Loaded closes the window
 * at once. After a load, later calls return the existing window, or null once it has unloaded.
 * CloseSplash closes the loaded window and clears the instance.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace cyroRel.Standalone
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window
    {
        private static object @lock = new object();
        private static bool _wasLoaded = false;
        private static bool _wasUnloaded = false;
        /// <summary>
        /// Set when OpenSplash gives up waiting, so that Window_Loaded closes a window that
        /// finishes loading late.
        /// </summary>
        private static bool _timeout = false;
        private static SplashWindow _instance = null;

        private SplashWindow()
        {
            InitializeComponent();
        }

        public static SplashWindow Instance
        {
            get { return _instance; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_timeout)
            {
                Close();
            }
            else
            {
                _wasLoaded = true;
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            _wasUnloaded = true;
        }

        public static SplashWindow OpenSplash()
        {
            lock (@lock)
            {
                if (_wasLoaded)
                {
                    if (_wasUnloaded)
                    {
                        // Once the window has unloaded it is not reopened, and callers get null.
                        return null;
                    }
                    else
                    {
                        return _instance;
                    }
                }
                else
                {
                    SplashWindow splashWindow = new SplashWindow();
                    splashWindow.Show();

                    // Waits up to 5 seconds, polling every 100 ms, for Loaded to set _wasLoaded.
                    // Queued dispatcher work is processed between sleeps, so Loaded can be raised
                    // on the calling thread and finish this early.
                    DateTime timeout = DateTime.Now.AddSeconds(5);
                    do
                    {
                        System.Threading.Thread.Sleep(100);
                        splashWindow.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));

                        if (_wasLoaded)
                        {
                            // The instance is stored only after Loaded has run, so CloseSplash
                            // never sees a window that did not load in time.
                            return _instance = splashWindow;
                        }
                    } while (DateTime.Now <= timeout);

                    _timeout = true;
                    return null;
                }
            }
        }

        public static void CloseSplash()
        {
            lock (@lock)
            {
                // There is nothing to close if the window never loaded, including after a timeout.
                if (!_wasLoaded)
                {
                    return;
                }

                if (_wasUnloaded)
                {
                    return;
                }

                var splashWindow = _instance;
                // The instance is cleared before Close, so a repeated CloseSplash finds no
                // instance and returns.
                _instance = null;

                if (splashWindow == null)
                {
                    return;
                }

                splashWindow.Close();
            }
        }
    }
}
