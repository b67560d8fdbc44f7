/*
 * A window that hosts a CyroRelWebView2 browser for a workflow-start page. Both constructors load
 * the XAML and hook Closing, and the url constructor then navigates at once. Navigate can also be
 * called later, and it does nothing once the browser has been released. On closing, the browser is
 * disposed and its field is set to null. When the browser raises RecreateWebViewEvent, the handler
 * puts a new browser into the same grid and reopens the page it was showing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Controls;
using cyroRel.Common.WPF;
using System.Windows.Threading;
using Serilog;
using cyroRel.Forms.ViewModel;
using cyroRel.Utils.WPF.Converters;
using cyroRel.Forms.CommandAction;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;

namespace cyroRel.Forms.Controls.WorkflowList
{
    /// <summary>
    /// Interaction logic for WorkflowStartNew.xaml
    /// </summary>
    public partial class WorkflowStartNew : CyroRelWindow
    {
        static readonly ILogger _log = Log.ForContext<WorkflowStartNew>();

        public WorkflowStartNew()
        {
            Initialize();
        }

        public WorkflowStartNew(string url)
        {
            Initialize();
            Navigate(url);
        }

        void Initialize()
        {
            InitializeComponent();
            this.Closing += WorkflowStartNewWebBrowser_Closing;
        }

        public void Navigate(string url)
        {
            _log.Debug("Navigate to url={Url}", url);

            // Skipped after closing has released the browser. new Uri throws for a relative or
            // malformed url.
            if (WorkflowStartNewWebBrowser != null)
                WorkflowStartNewWebBrowser.Source = new Uri(url);
        }

        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }

        private void WorkflowStartNewWebBrowser_Closing(object sender
            , CancelEventArgs e)
        {
            if (WorkflowStartNewWebBrowser != null)
                WorkflowStartNewWebBrowser.Dispose();
            // Null marks the browser as gone, so Navigate no longer touches it.
            WorkflowStartNewWebBrowser = null;
        }

        private void WorkflowStartNewWebBrowser_RecreateWebViewEvent(object sender
            , EventArgs e)
        {
            // Unhooked first so the disposed control no longer reaches this handler.
            WorkflowStartNewWebBrowser.RecreateWebViewEvent -= WorkflowStartNewWebBrowser_RecreateWebViewEvent;
            this.WorkflowStartNewGrid.Children.Remove(this.WorkflowStartNewWebBrowser);
            // Read before Dispose so the new control can reopen the same page.
            var source = WorkflowStartNewWebBrowser.Source;
            WorkflowStartNewWebBrowser.Dispose();
            WorkflowStartNewWebBrowser = null;
            WorkflowStartNewWebBrowser = new cyroRel.Common.WPF.Controls.CyroRelWebView2()
            {
                Name = "WorkflowStartNewWebBrowser",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };
            // The replacement gets the same handler, so it can be recreated again later.
            WorkflowStartNewWebBrowser.RecreateWebViewEvent += WorkflowStartNewWebBrowser_RecreateWebViewEvent;

            this.WorkflowStartNewGrid.Children.Add(this.WorkflowStartNewWebBrowser);
            WorkflowStartNewWebBrowser.Source = source;
        }
    }
}
