/*
 * Acts as the OidcClient browser. It shows a WPF window hosting a WebView2 control at the start
 * URL and waits until a navigation lands on a URL beginning with the end URL; that full URL
 * becomes the response. Closing the window first yields UserCancel. The per-call state lives in
 * fields that InvokeAsync resets, so one instance serves one call at a time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IdentityModel.OidcClient.Browser;
using cyroRel.Common.WPF.Controls;

namespace cyroRel.Forms
{
    public class LoginWebView : IBrowser
    {
        private readonly Func<Window> _windowFactory;
        private CyroRelWebView2? _browser;
        /// <summary>
        /// Starts at zero and is released either by reaching the end URL or by the window closing;
        /// InvokeAsync awaits whichever comes first.
        /// </summary>
        private SemaphoreSlim _signal = null!;
        private BrowserResult _result = null!;
        private Grid? _grid;
        private BrowserOptions? _options;

        public LoginWebView(Func<Window> windowFactory)
        {
            _windowFactory = windowFactory;
        }

        /// <summary>
        /// The default factory builds the window on the dispatcher thread with the given title and
        /// size.
        /// </summary>
        public LoginWebView(string title = "Identity Login", int width = 1024, int height = 768) : this(() => Helper.CurrentDispatcher.Invoke(() => new Window
        {
            Name = "cyroRelIdentity",
            Title = title,
            Width = width,
            Height = height,
        }))
        {
        }


        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            var window = _windowFactory();

            try
            {
                _options = options;
                _browser = new CyroRelWebView2();
                _signal = new SemaphoreSlim(0, 1);
                // Preset to UserCancel, so a window closed before reaching the end URL reports a
                // cancelled login.
                _result = new BrowserResult
                {
                    ResultType = BrowserResultType.UserCancel
                };
                window.Closed += (o, e) =>
                {
                    _browser.Dispose();
                    _signal.Release();
                };
                _browser.NavigationCompleted += _browser_NavigationCompleted;
                _grid = new Grid();
                _grid.Children.Add(_browser);
                window.Content = _grid;

                _browser.RecreateWebViewEvent += _browser_RecreateWebViewEvent;

                // Cancellation is checked only once, before the window opens; the later wait does
                // not observe the token.
                cancellationToken.ThrowIfCancellationRequested();

                window.Show();

                _browser.Source = new Uri(options.StartUrl);

                await _signal.WaitAsync();
                return _result;
            }
            finally
            {
                // The window is closed on every exit path, including success and exceptions.
                window.Close();
            }
        }

        /// <summary>
        /// Replaces the WebView2 control when it asks to be recreated. It unhooks the old handlers,
        /// builds a new control and reloads the last URL, so the login flow continues in the same
        /// window.
        /// </summary>
        private void _browser_RecreateWebViewEvent(object? sender, EventArgs e)
        {
            _browser!.RecreateWebViewEvent -= _browser_RecreateWebViewEvent;
            _browser.NavigationCompleted -= _browser_NavigationCompleted;
            _grid!.Children.Remove(_browser);

            var currentUrl = _browser.Source;
            _browser.Dispose();
            _browser = null;

            _browser = new CyroRelWebView2();

            _browser.NavigationCompleted += _browser_NavigationCompleted;

            _browser.RecreateWebViewEvent += _browser_RecreateWebViewEvent;
            _grid!.Children.Add(_browser);
            _browser!.Source = currentUrl;
        }

        private void _browser_NavigationCompleted(object? sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
        {
            // A prefix match, so the end URL followed by query parameters from the identity server
            // also counts as completion.
            if (_browser!.Source.ToString().StartsWith(_options!.EndUrl))
            {
                _result.ResultType = BrowserResultType.Success;
                _result.Response = _browser.Source.ToString();
                _signal.Release();
            }
        }
    }
}
