/*
 * Hosts a web view that shows a portal page. Navigate normalises a URL and assigns it as the
 * browser's Source. Closing the window disposes the browser and clears the field, after which
 * Navigate does nothing. When the browser raises RecreateWebViewEvent, the window swaps it for a
 * fresh control in the same grid and reloads the page it was showing.
 */
using System;
using System.Windows;
using cyroRel.Common.WPF.Controls;
using Serilog;
using Microsoft.Web.WebView2.Core;

namespace cyroRel.Forms.Controls.WorkflowList
{
    /// <summary>
    /// Interaction logic for WFPortalWindow.xaml
    /// </summary>
    public partial class WFPortalWindow : CyroRelWindow
    {
        static readonly ILogger _log = Log.ForContext<WFPortalWindow>();

        public WFPortalWindow()
        {
            Initialize();
        }

        public WFPortalWindow(string url)
        {
            Initialize();
            Navigate(url);
        }

        private void Initialize()
        {
            InitializeComponent();

            this.Closing += new System.ComponentModel.CancelEventHandler(WFPortalWebBrowser_Closing);
        }

        public void Navigate(string url)
        {
            // Empty input and about:blank are ignored, leaving the current page in place.
            if (string.IsNullOrEmpty(url) || url.Equals("about:blank"))
                return;

            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                url = "http://" + url;

            _log.Debug("Navigate to url={Url}", url);
            // The browser field is null once the window has closed.
            if (WFPortalWebBrowser != null)
                WFPortalWebBrowser.Source = new Uri(url);
        }

        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
        }

        private void WFPortalWebBrowser_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (WFPortalWebBrowser != null)
                WFPortalWebBrowser.Dispose();
            WFPortalWebBrowser = null;
        }

        /// <summary>
        /// Unhooks and removes the old control before disposing it, reads its Source first so the
        /// replacement reopens the same page, and hooks the new control so it can be recreated
        /// again.
        /// </summary>
        private void WFPortalWebBrowser_RecreateWebViewEvent(object sender, System.EventArgs e)
        {
            WFPortalWebBrowser.RecreateWebViewEvent -= this.WFPortalWebBrowser_RecreateWebViewEvent;
            this.WFPortalGrid.Children.Remove(WFPortalWebBrowser);
            Uri sourceURL = WFPortalWebBrowser.Source;
            WFPortalWebBrowser.Dispose();
            WFPortalWebBrowser = null;

            WFPortalWebBrowser = new CyroRelWebView2()
            {
                Name = "WFPortalWebBrowser",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };
            WFPortalWebBrowser.RecreateWebViewEvent += this.WFPortalWebBrowser_RecreateWebViewEvent;
            this.WFPortalGrid.Children.Add(WFPortalWebBrowser);

            WFPortalWebBrowser.Source = sourceURL;
        }
    }
}
