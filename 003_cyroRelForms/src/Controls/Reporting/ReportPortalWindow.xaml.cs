/*
 * Hosts a report portal page in a web view window. Both constructors run Initialize, which loads
 * the XAML and hooks Closing so that the web view is disposed and its field cleared when the
 * window shuts; the url constructor then navigates right away. When the web view raises
 * RecreateWebViewEvent, the handler swaps in a fresh control with the same name and stretch layout
 * inside ReportPortalGrid and restores the last Source.
 */
using System.ComponentModel;
using System.Windows;
using Serilog;
using Microsoft.Extensions.Caching.Memory;
using System;
using cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.Controls.Reporting
{
    /// <summary>
    /// Interaction logic for ReportPortalWindow.xaml
    /// </summary>
    public partial class ReportPortalWindow : CyroRelWindow
    {
        private static readonly ILogger _log = Serilog.Log.ForContext<ReportPortalWindow>();

        #region Constructors

        /// <summary>
        /// Create Reportportal
        /// </summary>
        public ReportPortalWindow()
        {
            Initialize();
        }

        /// <summary>
        /// Create ReportViewerWindow and load URL.
        /// </summary>
        /// <param name="url">url to display</param>
        public ReportPortalWindow(string url)
        {
            Initialize();
            Navigate(url);
        }

        private void Initialize()
        {
            InitializeComponent();

            // Hooked in code so that both constructors get the disposal on close.
            Closing += new CancelEventHandler(ReportPortalWindow_Closing);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Navigate to given URL
        /// </summary>
        /// <param name="url">URL</param>
        public void Navigate(string url)
        {
            _log.Debug("Navigate to url={Url}", url);
            // After the window has closed the field is null, so a late Navigate call does nothing.
            if(ReportPortalWebBrowser != null)
            {
                // The Uri constructor throws UriFormatException for a relative or malformed
                // string.
                ReportPortalWebBrowser.Source = new System.Uri(url);
            }
        }

        #endregion


        #region Events

        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }

        private void ReportPortalWindow_Closing(object sender, CancelEventArgs e)
        {
            if (ReportPortalWebBrowser != null)
                ReportPortalWebBrowser.Dispose();

            // Clearing the field makes later Navigate calls skip the disposed control.
            ReportPortalWebBrowser = null;
        }

        private void ReportPortalWebBrowser_RecreateWebViewEvent(object sender, EventArgs e)
        {
            // Unsubscribing first stops the old instance from calling this handler again once it
            // is discarded.
            ReportPortalWebBrowser.RecreateWebViewEvent -= ReportPortalWebBrowser_RecreateWebViewEvent;
            ReportPortalGrid.Children.Remove(ReportPortalWebBrowser);
            // The address is captured before Dispose so the new control can reopen the same page.
            var temp_URI = ReportPortalWebBrowser.Source;
            ReportPortalWebBrowser.Dispose();
            ReportPortalWebBrowser = null;
            ReportPortalWebBrowser = new Common.WPF.Controls.CyroRelWebView2()
            {
                Name = "ReportPortalWebBrowser",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            // The new instance gets the same handler, so the control can be recreated again later.
            ReportPortalWebBrowser.RecreateWebViewEvent += ReportPortalWebBrowser_RecreateWebViewEvent;
            ReportPortalGrid.Children.Add(ReportPortalWebBrowser);
            // Source is set after the control joins the grid, so navigation starts on the control
            // that is actually displayed.
            ReportPortalWebBrowser.Source = temp_URI;
        }
        #endregion
    }
}
