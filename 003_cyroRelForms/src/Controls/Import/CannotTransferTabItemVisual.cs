/*
 * View model for one tab that lists CannotTransferElementVisual rows, with a header and an
 * optional details text formatted from the row count. Refresh recomputes the header, the details,
 * their visibility and the visibility of the tab itself. It runs on construction, whenever
 * Elements is replaced, and on every change to the current collection through a subscribed
 * CollectionChanged handler. Add creates the collection on first use, so a tab started without
 * elements stays collapsed until a row arrives. Dispose unsubscribes from the collection it holds
 * and clears it.
 */
using cyroRel.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Controls.Import
{
    public class CannotTransferTabItemVisual : ViewModelBase, IDisposable
    {
        private string _header;
        private string _details;
        private Visibility _detailsVisibility;
        private bool _isSelected;
        private Visibility _visibility;
        private ObservableCollection<CannotTransferElementVisual> _elements;

        public string Name { get; }
        private string HeaderFormat { get; }
        private string DetailsFormat { get; }

        /// <summary>
        /// A null name falls back to a fixed default. Elements is set only when at least one
        /// element is given, so an empty call leaves it null. Refresh is then called directly,
        /// because the setter, which would otherwise run it, was skipped.
        /// </summary>
        public CannotTransferTabItemVisual(string name, string headerFormat, string detailsFormat = null, params CannotTransferElementVisual[] elements)
        {
            Name = name ?? "CannotTransferTabItemVisual";
            HeaderFormat = headerFormat;
            DetailsFormat = detailsFormat;
            if (elements?.Any() == true)
            {
                Elements = elements.ToObservableOrDefault();
            }
            Refresh();
        }

        private void Refresh()
        {
            // The element count is the single format argument. For example, HeaderFormat "Errors
            // ({0})" with three rows gives "Errors (3)", and a null collection counts as 0.
            Header = string.IsNullOrEmpty(HeaderFormat) ? null : string.Format(HeaderFormat, Elements?.Count ?? 0);
            Details = string.IsNullOrEmpty(DetailsFormat) ? null : string.Format(DetailsFormat, Elements?.Count ?? 0);
            DetailsVisibility = string.IsNullOrEmpty(Details) ? Visibility.Collapsed : Visibility.Visible;
            // The tab hides itself whenever it has no rows, whether the collection is null or
            // empty.
            Visibility = Elements?.Any() == true ? Visibility.Visible : Visibility.Collapsed;
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public string Details
        {
            get => _details;
            set => SetProperty(ref _details, value);
        }

        public Visibility DetailsVisibility
        {
            get => _detailsVisibility;
            set => SetProperty(ref _detailsVisibility, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public Visibility Visibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public ObservableCollection<CannotTransferElementVisual> Elements
        {
            get => _elements;
            set
            {
                // The old collection is kept so its handler can be detached once the swap
                // succeeds. Subscriptions are only touched when SetProperty reports a change,
                // which avoids attaching the handler twice to the same collection.
                var oldValue = _elements;
                if (SetProperty(ref _elements, value))
                {
                    Refresh();
                    if (value != null)
                    {
                        value.CollectionChanged += Value_CollectionChanged;
                    }
                    if (oldValue != null)
                    {
                        oldValue.CollectionChanged -= Value_CollectionChanged;
                    }
                }
            }
        }

        void Value_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        public void Add(CannotTransferElementVisual element)
        {
            // Null elements are ignored.
            if (element == null)
            {
                return;
            }

            if (Elements == null)
            {
                // Creating the collection through the setter subscribes it, so the Add below
                // triggers Refresh and makes the tab visible.
                Elements = new ObservableCollection<CannotTransferElementVisual>();
            }
            Elements.Add(element);
        }

        #region IDisposable

        private bool isDisposed;

        /// <summary>
        /// Only the first call does any work. The handler is detached before Clear, so clearing
        /// does not run Refresh. Elements keeps pointing at the now-empty collection.
        /// </summary>
        internal virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    var old = _elements;
                    if (old != null)
                    {
                        old.CollectionChanged -= Value_CollectionChanged;
                        old.Clear();
                    }
                }

                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable
    }
}
