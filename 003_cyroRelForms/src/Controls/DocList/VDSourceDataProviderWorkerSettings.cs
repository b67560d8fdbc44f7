/*
 * Carries what a VDSourceDataProviderWorker needs beyond the inherited async worker settings: the
 * doc list provider, the Uri to query, the shared sort and filter collections, and the column
 * names.
 */
using cyroRel.API.Plugins;
using Infragistics.Controls.DataSource;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace cyroRel.Forms.Controls.DocList
{
    class VDSourceDataProviderWorkerSettings : AsyncVirtualDataSourceDataProviderWorkerSettings
    {
        public IDocListDataProvider Provider { get; set; }
        public string Uri { get; set; }
        public SortDescriptionCollection SortDescriptions { get; set; }
        public FilterExpressionCollection FilterExpressions { get; set; }
        public List<string> PropertiesRequested { get; set; }
    }
}
