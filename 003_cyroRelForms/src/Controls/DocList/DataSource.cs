using System;
using System.Linq.Expressions;
using System.Windows;
using Infragistics.Controls.DataSource;
using Infragistics.Windows.DataPresenter.DataSources;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

// ReSharper disable CheckNamespace
namespace cyroRel.Forms.Controls.DocList
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// A paging data source for the grid. Grouping is always off, and filtering and sorting are
    /// fixed when it is constructed.
    /// </summary>
    public sealed class DataSource : AsyncPagingDataSourceBase
    {
        public DataSource(bool canFilter, bool canSort)
        {
            CanFilter = canFilter;
            CanSort = canSort;
        }

        protected override bool CanFilter { get; }
        protected override bool CanGroup => false;
        protected override bool CanSort { get; }

        /// <summary>
        /// Create a new instance of the data source.
        /// </summary>
        /// <returns>A new object whose type matches that of the current object</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable clones are made through this, so the filter and sort flags must be passed
            // on or the copy would lose them.
            return new DataSource(CanFilter,CanSort);
        }
        /// <summary>
        /// Returns an instance of a VDSource, which is wrapped inside of the DataSource.
        /// </summary>
        protected override VirtualDataSource CreateUnderlyingDataSource()
        {
            return new VDSource();
        }

        //
        // Summary:
        //     When overridden in a derived class, ends a deferred refresh of the data view
        //     that is associated with the underlying data source object.
        protected override void OnEndDeferCollectionViewRefresh()
        {
            // Not implemented.
        }

        /// <summary>
        /// An event handler for ProviderProperty property. When the property changes, 
        /// OnProviderChanged sets the Provider property of the ActualDataProvider of the
        /// underlying VDSource.
        /// </summary>
        private void OnProviderChanged(IDocListDataProvider oldValue, IDocListDataProvider newValue)
        {
            // Each change callback writes through to the underlying provider only when it is a
            // VDSourceDataProvider. Otherwise the new value stays on this object alone.
            var actualDataProvider = UnderlyingVirtualDataSource.ActualDataProvider as VDSourceDataProvider;
            if (actualDataProvider != null)
            {
                // This reads the current property value rather than newValue. The two are the same
                // inside the change callback.
                actualDataProvider.Provider = Provider;
            }
        }

        /// <summary>
        /// A DocListDataProvider object that represents a provider through which the infragistics framework can retrieve data.
        /// </summary>
        public IDocListDataProvider Provider
        {
            get { return (IDocListDataProvider)GetValue(ProviderProperty); }
            set { SetValue(ProviderProperty, value); }
        }
        /// <summary>
        /// The backing store for the Provider property.
        /// </summary>
        public static readonly DependencyProperty ProviderProperty =
            DependencyProperty.Register("Provider", typeof (IDocListDataProvider),
                typeof (DataSource), new PropertyMetadata(null, (sender, e) => ((DataSource) sender).OnProviderChanged((IDocListDataProvider)e.OldValue, (IDocListDataProvider)e.NewValue)));


        /// <summary>
        /// An event handler for UriProperty property.When the property changes,
        /// OnUriChanged sets the Uri property of the ActualDataProvider of the
        /// underlying VDSource.
        /// </summary>
        private void OnUriChanged(object oldValue, object newValue)
        {
            var actualDataProvider = UnderlyingVirtualDataSource.ActualDataProvider as VDSourceDataProvider;
            if (actualDataProvider != null)
            {
                actualDataProvider.Uri = Uri;
            }
        }

        /// <summary>
        /// The URL of the provider through which the infragistics framework can retrieve data.
        /// </summary>
        public string Uri
        {
            get { return GetValue(UriProperty) as string; }
            set { SetValue(UriProperty, value); }
        }
        /// <summary>
        /// The backing store for the Uri property.
        /// </summary>
        public static readonly DependencyProperty UriProperty =
            DependencyProperty.Register("Uri", typeof (string),
                typeof (DataSource), new PropertyMetadata(null, (sender, e) => ((DataSource) sender).OnUriChanged(e.OldValue, e.NewValue)));

        private void OnFieldsRequested2Changed(System.Collections.Generic.List<string> oldValue, System.Collections.Generic.List<string> newValue)
        {
            var actualDataProvider = UnderlyingVirtualDataSource.ActualDataProvider as VDSourceDataProvider;
            if (actualDataProvider != null)
            {
                // FieldsRequested is kept in step as an array copy of the list, but only while a
                // VDSourceDataProvider is present. Changing the contents of the list in place
                // raises no change callback.
                FieldsRequested = FieldsRequested2 == null ? null : FieldsRequested2.ToArray();
                actualDataProvider.FieldsRequested2 = FieldsRequested2;
            }
        }
        /// <summary>
        /// The required fields which are to be obtained from the provider object.
        /// </summary>
        public System.Collections.Generic.List<string> FieldsRequested2
        {
            get { return (System.Collections.Generic.List<string>)GetValue(FieldsRequested2Property); }
            set { SetValue(FieldsRequested2Property, value); }
        }

        /// <summary>
        /// The backing store for the FieldsRequested2 property.
        /// </summary>
        public static readonly DependencyProperty FieldsRequested2Property =
            DependencyProperty.Register("FieldsRequested2", typeof(System.Collections.Generic.List<string>),
                typeof(DataSource), new PropertyMetadata(null, (sender, e) => ((DataSource)sender).OnFieldsRequested2Changed((System.Collections.Generic.List<string>)e.OldValue, (System.Collections.Generic.List<string>)e.NewValue)));


        internal void RefreshUri()
        {
            var actualDataProvider = UnderlyingVirtualDataSource.ActualDataProvider as VDSourceDataProvider;
            if (actualDataProvider != null)
            {
                // A refresh is only requested once a Uri has been set.
                if (Uri != null)
                {
                    actualDataProvider.Refresh();
                }
            }
        }


        internal void Close()
        {
            var actualDataProvider = UnderlyingVirtualDataSource.ActualDataProvider as VDSourceDataProvider;
            if (actualDataProvider != null)
            {
                actualDataProvider.Close();
            }
        }

        /// <returns>
        /// list of filters valid for the datasource
        /// </returns>
        internal System.Collections.Generic.List<DocListFilter> GetFilter()
        {
            var actualDataProvider = UnderlyingVirtualDataSource.ActualDataProvider as VDSourceDataProvider;
            // Returns null instead of an empty list when the provider is not a
            // VDSourceDataProvider, and the same holds for GetSort.
            return actualDataProvider?.GetFilter();
        }

        /// <returns>
        /// list of sort definitions valid for the datasource
        /// </returns>
        internal System.Collections.Generic.List<DocListSort> GetSort()
        {
            var actualDataProvider = UnderlyingVirtualDataSource.ActualDataProvider as VDSourceDataProvider;
            return actualDataProvider?.GetSort();
        }

        internal void ClearFilter()
        {
            var actualDataProvider = UnderlyingVirtualDataSource.ActualDataProvider as VDSourceDataProvider;
            actualDataProvider?.ClearFilter();
        }

    }
}
