/*
 * Code-behind for a list view of full-text search results that links the view to its view model,
 * loads thumbnails lazily and starts drag and drop. When the data context changes, it subscribes
 * to the view model's scroll requests. Each scroll in tile layout asks document results that still
 * lack a thumbnail to load one, for the items in view and a few past them. A left-button press
 * records a start point. A later move beyond the system drag distance builds a drag item for the
 * result under the mouse and starts the drag, with a flag that blocks nested drags.
 */
using cyroRel;
using cyroRel.Forms;
using cyroRel.Forms.Controls;
using cyroRel.Forms.Controls.SearchResultPagingFullText;
using cyroRel.Forms.Controls.SearchResult;
using cyroRel.Forms.Controls.SearchResultSAYT;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using Point = System.Windows.Point;
using Vector = System.Windows.Vector;
using Nornenia.Unify.Common.Search;
using Serilog;
using Nornenia.Unify.Common.DDE;
using Nornenia.Unify.Common;
using cyroRel.Utils;
using cyroRel.API;
using cyroRel.Forms.Controls.FullTextResult;
using cyroRel.Forms.Controls.FTDocList;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;

namespace cyroRel.Forms.Controls.SearchResultPagingFullText
{
    public partial class SearchResultFullTextControl : UserControl
    {
        private readonly static ILogger _log = Log.ForContext<SearchResultFullTextControl>();

        /// <summary>
        /// Set on left-button press and compared on mouse move; both positions are taken relative
        /// to the same root through GetPosition(null).
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Blocks a second drag from starting while one is running; the finally block resets it on
        /// every exit path, including the early returns.
        /// </summary>
        private bool _isDragging = false;
        public SearchResultFullTextControl()
        {
            InitializeComponent();

            DataContextChanged += SearchResultFullTextControl_DataContextChanged;
        }

        /// <summary>
        /// Each change of data context adds another ScrollIntoView lambda, and a null VM here
        /// is skipped. The scroll-to-top handler is removed before it is added, so it stays attached
        /// only once.
        /// </summary>
        private void SearchResultFullTextControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (VM == null)
                return;
            VM.ScrollIntoViewRequest += (visual, index) =>
            {
                SearchResultsListView.ScrollIntoView(visual);
            };
            VM.ScrollToTopRequest -= VM_ScrollToTopRequest;
            VM.ScrollToTopRequest += VM_ScrollToTopRequest;
        }

        private void VM_ScrollToTopRequest()
        {
            // The scroll is marshalled through the dispatcher's Invoke, so the request can come
            // from any thread; if the scroll viewer is not found, nothing happens.
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {
                var sv = Helper.GetScrollViewer(SearchResultsListView) as ScrollViewer;
                sv?.ScrollToTop();
            }));
        }



        public SearchResultFullTextViewModel VM
        {
            // Null when the data context is missing or is not this view model type, which is why
            // every handler checks it first.
            get { return DataContext as SearchResultFullTextViewModel; }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ShowVisibleItems(sender);
        }

        private void ShowVisibleItems(object sender)
        {
            // Lazy thumbnail loading runs only in tile layout and only when there are results.
            if (VM == null || VM.AsyncSearchResults == null || VM.AsyncSearchResults.Count == 0 || VM.Layout != Layout.Tiles)
                return;
            FrameworkElement parent = (FrameworkElement)sender;

            bool firstInViewFound = false;
            bool lastInViewFound = false;
            int issuedAnnouncementsCount = 0;

            // Results are walked in list order, so the first visible item marks the start of the
            // window, and the first non-visible item after it marks its end.
            foreach (OneSearchResultVisual visual in VM.AsyncSearchResults)
            {
                if (visual.IsElement)
                    continue;
                if (visual is OneSearchResultDocumentVisual docVisual)
                {
                    if (
                        docVisual.ThumbnailLoaded != null
                        && ((bool)docVisual.ThumbnailLoaded)
                    )
                        continue;

                    ListViewItem item = SearchResultsListView.ItemContainerGenerator.ContainerFromItem(visual) as ListViewItem;
                    // Items that have no generated container are skipped and take no part in the
                    // visibility window.
                    if (item == null)
                        continue;

                    if (!lastInViewFound && IsFullyOrPartiallyVisible(item, parent))
                        firstInViewFound = true;
                    else if (firstInViewFound)
                        lastInViewFound = true;

                    if (firstInViewFound)
                    {
                        // Visible items are never capped, but once the window has ended only four
                        // more are announced. For example, the first unloaded item after the
                        // window raises the count to 1 and is announced, counts 2 to 4 are also
                        // announced, and at count 5 the loop returns. Results with loaded
                        // thumbnails are skipped before counting.
                        if (lastInViewFound && (++issuedAnnouncementsCount > 4))
                            return;
                        else
                            ((IAnnounceImageRequired)docVisual).AnnounceImageRequired();
                    }
                }
            }
        }

        protected bool IsFullyOrPartiallyVisible(FrameworkElement child, FrameworkElement scrollViewer)
        {
            // Maps the child's own bounds into the scroll viewer's coordinate space so both
            // rectangles share an origin at the viewer's top-left corner.
            Rect bounds = child.TransformToAncestor(scrollViewer).TransformBounds(new Rect(new Point(0, 0), child.RenderSize));
            var rect = new Rect(0.0, 0.0, scrollViewer.RenderSize.Width, scrollViewer.RenderSize.Height);
            return rect.IntersectsWith(bounds);
        }

        private void ListView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(null);
        }

        private void ListView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && (!_isDragging))
            {
                Point mousePos = e.GetPosition(null);
                Vector diff = _startPoint - mousePos;

                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance
                        || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    _isDragging = true;

                    try
                    {
                        ListViewItem lvi = null;
                        // A Run is a content element, not a visual, so the ancestor search starts
                        // from its Parent.
                        if (e.OriginalSource is Run)
                            lvi = Helper.FindAnchestor<ListViewItem>(((Run)e.OriginalSource).Parent);
                        else
                            lvi = Helper.FindAnchestor<ListViewItem>((DependencyObject)e.OriginalSource);
                        if (lvi == null) return;

                        OneSearchResultDocumentVisual docVisual = (lvi.DataContext) as OneSearchResultDocumentVisual;
                        if (docVisual == null)
                            return;

                        SelectedItem drag = null;
                        // A folder path decides the branch: with one, the drag item is built from
                        // the result's extra fields; without one, the document is looked up by its
                        // URI.
                        var filename = docVisual.ExtraFields?.FirstOrDefault(ef => ef.DocumentField == DocumentField.FolderPath)?.ValueString; //Only document workspaces have a folder path
                        if (filename != null) //document worksapce
                        {
                            drag = new SelectedItem() { FileName = filename, ItemUri = docVisual.ItemURI };

                            var creationDateVisual = docVisual.ExtraFields.FirstOrDefault(ef => ef.DocumentField == DocumentField.CreationDate);
                            // The cast throws if Value is not a DateTime; the catch below logs the
                            // error, and no drag starts.
                            if (creationDateVisual != null)
                                drag.CreationDate = (DateTime)creationDateVisual.Value;

                            var modifiedDateVisual = docVisual.ExtraFields.FirstOrDefault(ef => ef.DocumentField == DocumentField.ModifiedDate);
                            if (modifiedDateVisual != null)
                                drag.ModifiedDate = (DateTime)modifiedDateVisual.Value;
                        }
                        else //document template
                        {
                            // Runs the async lookup synchronously on the mouse-move thread. A
                            // failed or empty result leaves drag null, and the method returns.
                            var result = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.Document_GetByItemUriAsync(docVisual.ItemURI));
                            if (result.IsSuccess && result.Result != null)
                                drag = new SelectedItem(result.Result);
                        }

                        if (drag == null)
                            return;

                        DataObjectEx DDE = DataObjectEx.CreateForDocument(new[] { drag }, "");
                        DDE.OperationFinished = (arg) =>
                        {
                            _log.Debug("DataObjectEx: => Finished {Arg}", arg);
                        };
                        DDE.DoDragDrop(DragDropEffects.Copy | DragDropEffects.Move, true);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "Error in ListView_PreviewMouseMove()");
                    }
                    finally
                    {
                        // Clearing the flag here lets the next move past the threshold start a new
                        // drag, even after an exception.
                        _isDragging = false;
                    }
                }
            }
        }
    }
}
