/*
 * A virtual data source that builds its data provider from two dependency properties, Provider and
 * Uri, and keeps an already-built provider in step with them. Each property change copies the new
 * value into the live provider when it is a VDSourceDataProvider, then queues an auto refresh so
 * the data reloads.
 */
using cyroRel.API.Plugins;
using Infragistics.Controls.DataSource;
using System;
using System.Windows;

namespace cyroRel.Forms.Controls.DocList
{
    public class VDSource : VirtualDataSource
    {
        protected override IDataSourceVirtualDataProvider ResolveDataProviderOverride()
        {
            // Copies the property values current at creation; later changes reach this instance
            // through the change callbacks.
            return new VDSourceDataProvider { Provider = Provider, Uri = Uri };
        }
        #region Properties
        public static readonly DependencyProperty ProviderProperty = DependencyProperty.Register("Provider", typeof(IDocListDataProvider), typeof(VDSource),
            new PropertyMetadata(default(IDocListDataProvider),
                (sender, e) => ((VDSource)sender).OnProviderChanged((IDocListDataProvider)e.OldValue, (IDocListDataProvider)e.NewValue)));

        private void OnProviderChanged(IDocListDataProvider oldValue, IDocListDataProvider newValue)
        {
            // The pattern match skips a null or differently typed provider; a provider built later
            // reads the value here in ResolveDataProviderOverride.
            if (ActualDataProvider is VDSourceDataProvider vdSrc)
            {
                vdSrc.Provider = Provider;
            }

            QueueAutoRefresh();
        }

        public IDocListDataProvider Provider
        {
            get => (IDocListDataProvider)GetValue(ProviderProperty);
            set => SetValue(ProviderProperty, value);
        }
        public static readonly DependencyProperty UriProperty = DependencyProperty.Register("Uri", typeof(string), typeof(VDSource),
            new PropertyMetadata(null, (sender, e) => ((VDSource)sender).OnItemUriChanged(e.OldValue, e.NewValue)));

        private void OnItemUriChanged(object oldValue, object newValue)
        {
            if (ActualDataProvider is VDSourceDataProvider vdSrc)
            {
                vdSrc.Uri = Uri;
            }
            // The refresh is queued even when no live provider was updated.
            QueueAutoRefresh();
        }

        public string Uri
        {
            get => GetValue(UriProperty) as string;
            set => SetValue(UriProperty, value);
        }
        #endregion
    }
}
