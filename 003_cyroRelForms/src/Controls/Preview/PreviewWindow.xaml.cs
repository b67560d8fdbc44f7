/*
 * Shows a preview of one file at a time, hosting either an image viewer or a web view in column 0
 * of MainAreaGrid. LoadFile picks the viewer by matching the file's extension against a
 * comma-separated setting, creates each viewer once on first need, and swaps it into the grid in
 * place of the other; the two loaded flags record which one is in the grid. Arrow keys and the
 * view model decide which file is shown. Closing saves settings and notes, cancelling the close
 * when the notes cannot be saved and otherwise disposing both viewers.
 */
using cyroRel.API;
using cyroRel.Common.WPF.Controls;
using cyroRel.Forms.ViewModel;
using cyroRel.WPF.ImageViewer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Nornenia.Unify.Common;
using EventArgs = System.EventArgs;

namespace cyroRel.Forms.Controls.Preview
{
    /// <summary>
    /// Interaction logic for PreviewWindow.xaml
    /// </summary>
    public partial class PreviewWindow : CyroRelWindow
    {
        public delegate void DocumentChangedHandler(string itemUri);

        public event DocumentChangedHandler DocumentChanged;

        /// <summary>
        /// Set once a close has been accepted; after that LoadFile does nothing and CloseWindow no
        /// longer saves or closes.
        /// </summary>
        bool _wasClosePressed = false;

        PreviewViewModel _viewModel = null;

        PreviewType _previewType = PreviewType.WebBrowser;

        private CyroRelWebView2 _webBrowser = null;
        private ImageViewerControl _imageViewer = null;
        private List<string> _imageViewerFileTypes = null;

        private bool _isImageViewerLoaded = false;
        private bool _isWebBrowserLoaded = false;
        private bool _isImageViewerInitialized = false;
        private bool _isPDFViewerInitialized = false;

        public PreviewWindow()
        {
            _viewModel = new PreviewViewModel(this);

            Init();
        }

        public PreviewWindow(PreviewCache cache, string itemUritoShow)
        {
            _viewModel = new PreviewViewModel(this, cache, itemUritoShow);

            Init();
        }

        public PreviewWindow(string itemUri)
        {
            _viewModel = new PreviewViewModel(this, itemUri);

            Init();
        }

        void Init()
        {
            // The preview type and the DataContext are set before InitializeComponent, so the view
            // model is already in place when the markup loads.
            _previewType = _viewModel.HierarchyProvider.Configuration.PreviewType;

            this.DataContext = _viewModel;

            _imageViewerFileTypes = MainViewModel.MainSettingsProvider[SettingsName.PreviewFileTypesOpenInImageViewer].ExtractFromCommaSeparated();

            InitializeComponent();
        }

        public void DocumentWasChangedTo(string itemUri)
        {
            // Listeners receive the item URI given here; nothing is raised when no handler is
            // attached.
            DocumentChanged?.Invoke(itemUri);
        }

        public void LoadFile(string filePath)
        {
            if (!_wasClosePressed)
            {
                string extension = Path.GetExtension(filePath);

                // The viewer is prepared outside the try block, so a failure there reaches the
                // caller instead of the log.
                CheckAndLoadControl(extension);

                try
                {
                    // Path.GetExtension keeps the leading dot, so for C:\docs\a.PNG the extension
                    // .PNG is compared case-insensitively against the configured list.
                    if (_imageViewerFileTypes.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                    {
                        _imageViewer.LoadFile(filePath);
                    }
                    else
                    {
                        // When the configured preview type is not WebBrowser, files outside the
                        // image list are not shown.
                        if (_previewType == PreviewType.WebBrowser)
                        {
                            _webBrowser.Source = new Uri(filePath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "{FilePath}", filePath);
                }
            }
        }

        private void CheckAndLoadControl(string extension)
        {
            if (_imageViewerFileTypes.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
            {
                InitializeImageViewer();

                if (!_isImageViewerLoaded)
                {
                    LoadImageViewer();
                }
            }
            else
            {
                InitializePDFViewer();

                if (_previewType == PreviewType.WebBrowser)
                {
                    if (!_isWebBrowserLoaded)
                    {
                        LoadWebBrowser();
                    }
                }
            }
        }

        #region Image Viewer

        private void InitializeImageViewer()
        {
            if (!_isImageViewerInitialized)
            {
                _imageViewer = new ImageViewerControl();

                Grid.SetColumn(_imageViewer, 0);
                _isImageViewerInitialized = true;
            }
        }

        private void LoadImageViewer()
        {
            UnLoadAllViewers();

            MainAreaGrid.Children.Add(_imageViewer);
            _isImageViewerLoaded = true;
            _isWebBrowserLoaded = false;
        }

        #endregion

        #region PDF Viewer

        private void InitializePDFViewer()
        {
            if (!_isPDFViewerInitialized)
            {
                // For other preview types no control is created, but the flag is still set so that
                // this check runs only once.
                if (_previewType == PreviewType.WebBrowser)
                {
                    _webBrowser = new CyroRelWebView2 { Name = "Browser" };
                    _webBrowser.RecreateWebViewEvent += _webBrowser_RecreateWebViewEvent;
                    // With no Source, the binding resolves BrowserVisibility against the inherited
                    // DataContext, which is the view model.
                    _webBrowser.SetBinding(System.Windows.UIElement.VisibilityProperty, new System.Windows.Data.Binding("BrowserVisibility"));

                    Grid.SetColumn(_webBrowser, 0);
                }

                _isPDFViewerInitialized = true;
            }
        }

        private void LoadWebBrowser()
        {
            UnLoadAllViewers();

            MainAreaGrid.Children.Add(_webBrowser);

            _isImageViewerLoaded = false;
            _isWebBrowserLoaded = true;
        }

        #endregion

        private void UnLoadAllViewers()
        {
            // At most one viewer is in the grid, since each load method sets exactly one of the
            // two flags.
            if (_isWebBrowserLoaded)
            {
                MainAreaGrid.Children.Remove(_webBrowser);
            }
            else if (_isImageViewerLoaded)
            {
                MainAreaGrid.Children.Remove(_imageViewer);
            }
        }

        private void _webBrowser_RecreateWebViewEvent(object sender, EventArgs e)
        {
            // The old control is unsubscribed and disposed, and a new one is built with the same
            // name, binding and column, then put back in the grid with the source it was showing.
            _webBrowser.RecreateWebViewEvent -= _webBrowser_RecreateWebViewEvent;
            MainAreaGrid.Children.Remove(_webBrowser);
            Uri currentSource = _webBrowser.Source;
            _webBrowser.Dispose();
            _webBrowser = null;

            _webBrowser = new CyroRelWebView2 { Name = "Browser" };
            _webBrowser.RecreateWebViewEvent += _webBrowser_RecreateWebViewEvent;
            _webBrowser.SetBinding(System.Windows.UIElement.VisibilityProperty, new System.Windows.Data.Binding("BrowserVisibility"));

            Grid.SetColumn(_webBrowser, 0);

            MainAreaGrid.Children.Add(_webBrowser);
            _webBrowser.Source = currentSource;
        }

        /// <summary>
        /// Closing through code skips SaveNotes; the Closing handler below still runs on Close,
        /// saves again, and disposes the viewers only once the close is certain.
        /// </summary>
        public void CloseWindow()
        {
            if (!_wasClosePressed)
            {
                _viewModel.SaveSettings();
                this.Close();
            }
        }

        private void PreviewWnd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown runs before child controls see the key, and because Handled is left
            // false they still receive the arrows.
            if (e.Key == Key.Left)
            {
                if (_viewModel.Button_Previous_Document_CanExecute())
                {
                    _viewModel.Button_Previous_Document_Execute();
                }
            }
            else if (e.Key == Key.Right)
            {
                if (_viewModel.Button_Next_Document_CanExecute())
                {
                    _viewModel.Button_Next_Document_Execute();
                }
            }
        }

        private void PreviewWnd_Closing(object sender, CancelEventArgs e)
        {
            _viewModel.SaveSettings();
            // A false result cancels the close, keeping both viewers alive and the window usable.
            if (!_viewModel.SaveNotes())
            {
                e.Cancel = true;
                return;
            }
            // This is marked only after the close is certain, so a cancelled close leaves LoadFile
            // working.
            _wasClosePressed = true;

            _webBrowser?.Dispose();
            _imageViewer?.Dispose();
        }

        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<PreviewWindow>();
    }
}
