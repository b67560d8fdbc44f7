/*
 * The window shows one DocPreviewViewModel at a time and subscribes to its next, previous and
 * close events. It moves those subscriptions to each new view model it switches to. With a
 * DocPreviewCache, the cache supplies the neighbouring view models and is told which one is
 * current. With a null cache, the window shows a fresh view model and next and previous do
 * nothing. The static DocPreviewViewModel.Window points at this window while it is open.
 */
using System.Windows;
using System.Windows.Controls;
using cyroRel.Configuration;
using cyroRel.Forms.Services.Settings;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.DocPreview
{
    /// <summary>
    /// The HTML preview window of a document list (DocumentGridcyroRelViewModel.ShowDocumentViewer opens it): it
    /// follows the view model's next/previous document and close requests, reports the document it moves to through
    /// DocumentChanged and keeps its place and size under the DocPreviewWindowKey window setting.
    /// </summary>
    public partial class DocPreviewWindow : CyroRelWindow
    {
        public delegate void DocumentChangedHandler(ItemURI itemURI);

        /// <summary>Raised when the window moves to another document of the list.</summary>
        public event DocumentChangedHandler DocumentChanged;

        private DocPreviewCache _cache;
        private DocPreviewViewModel _viewModel;
        private WindowSettings _windowSettings;

        public DocPreviewWindow(DocPreviewCache cache, ItemURI itemUri)
        {
            _cache = cache;
            InitializeComponent();
            _windowSettings = new WindowSettings(this, SettingService.Instance.Settings.DocPreviewWindowKey);
            // A later window overwrites this static reference. The check on close clears it only
            // while it still points at this window, so closing an older window leaves a newer
            // one's reference in place.
            DocPreviewViewModel.Window = this;
            Closed += DocPreviewWindow_Closed;

            // If the cache has no view model for the URI, or there is no cache, a new view model
            // is created for it.
            ShowDocument(_cache?.GetViewModelByItemURI(itemUri) ?? new DocPreviewViewModel(itemUri));
        }

        /// <summary>Shows <paramref name="viewModel"/>'s document and its navigation state in the list of the cache.</summary>
        private void ShowDocument(DocPreviewViewModel viewModel)
        {
            // The old view model's handlers are removed so it can no longer move or close this
            // window. This is skipped on the first call, when _viewModel is still null.
            if (_viewModel != null)
            {
                _viewModel.NextDocumentRequested -= ViewModel_NextDocumentRequested;
                _viewModel.PreviousDocumentRequested -= ViewModel_PreviousDocumentRequested;
                _viewModel.WindowCloseRequested -= ViewModel_WindowCloseRequested;
            }

            _viewModel = viewModel;
            _viewModel.NextDocumentRequested += ViewModel_NextDocumentRequested;
            _viewModel.PreviousDocumentRequested += ViewModel_PreviousDocumentRequested;
            _viewModel.WindowCloseRequested += ViewModel_WindowCloseRequested;

            // Without a cache, ExistsNext and ExistsPrevious stay as the view model holds them.
            if (_cache != null)
            {
                _viewModel.ExistsNext = _cache.ExistsNextViewModelByCurrentItemURI(_viewModel.ItemURI);
                _viewModel.ExistsPrevious = _cache.ExistsPreviousViewModelByCurrentItemURI(_viewModel.ItemURI);
                _cache.SetCurrentViewModel(_viewModel.ItemURI);
            }

            _viewModel.BeginLoad();
            DataContext = _viewModel;
        }

        private void ViewModel_NextDocumentRequested(ItemURI itemURI)
        {
            // A null cache or a missing neighbour yields null, which MoveTo ignores.
            MoveTo(_cache?.GetNextViewModelByCurrentItemURI(itemURI));
        }

        private void ViewModel_PreviousDocumentRequested(ItemURI itemURI)
        {
            MoveTo(_cache?.GetPreviousViewModelByCurrentItemURI(itemURI));
        }

        private void MoveTo(DocPreviewViewModel viewModel)
        {
            if (viewModel == null)
                return;
            ShowDocument(viewModel);
            // DocumentChanged is raised only after the switch has actually happened, never for the
            // first document.
            DocumentChanged?.Invoke(viewModel.ItemURI);
        }

        private void ViewModel_WindowCloseRequested(object sender, System.EventArgs e)
        {
            Close();
        }

        private void PagesList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The view model receives the viewport height and offset on every scroll.
            _viewModel.ViewportHeight = e.ViewportHeight;
            _viewModel.VerticalOffset = e.VerticalOffset;
        }

        private void DocPreviewWindow_Closed(object sender, System.EventArgs e)
        {
            DetachViewModel();
            // The cache's current view model is cleared so the closed window no longer counts as
            // showing a document.
            _cache?.SetCurrentViewModel(null);
            if (DocPreviewViewModel.Window == this)
                DocPreviewViewModel.Window = null;
        }

        private void DetachViewModel()
        {
            if (_viewModel == null)
                return;
            _viewModel.NextDocumentRequested -= ViewModel_NextDocumentRequested;
            _viewModel.PreviousDocumentRequested -= ViewModel_PreviousDocumentRequested;
            _viewModel.WindowCloseRequested -= ViewModel_WindowCloseRequested;
            DataContext = null;
        }
    }
}
