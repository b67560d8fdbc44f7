using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Controls.DataSource;

// ReSharper disable CheckNamespace
namespace cyroRel.Forms.Controls.DocList
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Represents data items for a page retrieved from a data source.
    /// </summary>
    public class DataSourcePage : IDataSourcePage
    {
        /// <summary>
        /// Every row is copied into a new dictionary that holds exactly the schema's properties.
        /// Properties missing from a row become null and extra keys are dropped. A null sourceData
        /// gives an empty page with Count 0.
        /// </summary>
        public DataSourcePage( IEnumerable<IDictionary<string, object>> sourceData, IDataSourceSchema schema, int pageIndex )
        {
            if ( sourceData == null )
            {
                _actualData = null;
            }
            else
            {
                // build local list of dictionaries and add elements to the dictionaries as 
                // required by the schema.
                var dictionaryList = new List<Dictionary<string, object>>( sourceData.Count() );

                foreach ( var row in sourceData )
                {
                    // schema must not be null when sourceData is given, because its property names
                    // are read for every row.
                    var localRow = new Dictionary<string, object>( schema.PropertyNames.Count() );
                    foreach ( var property in schema.PropertyNames )
                    {
                        object value = null;
                        row.TryGetValue( property, out value );
                        localRow[property] = value;
                    }
                    dictionaryList.Add( localRow );
                }

                _actualData = dictionaryList.ToArray();
            }

            _schema = schema;

            _pageIndex = pageIndex;
        }

        /// <summary>
        /// Gets the number of data items in this page.
        /// </summary>
        public int Count()
        {
            return _actualData == null ? 0 : _actualData.Length;
        }

        /// <summary>
        /// Gets information about the grouping applied to this data source page.
        /// </summary>
        public ISectionInformation[] GetGroupInformation()
        {
            return null;
        }

        /// <summary>
        /// Retrieves an item from this page at the specified index.
        /// </summary>
        public object GetItemAtIndex( int index )
        {
            // There is no bounds or null check. Indexing a page built from null sourceData throws
            // a NullReferenceException.
            return _actualData[index];
        }

        /// <summary>
        /// Retrieves a property value from the specified data item in this page.
        /// </summary>
        public object GetItemValueAtIndex(int index, string valueName)
        {
            var o = _actualData[index];
            // A name outside the schema gives null rather than throwing.
            return o.ContainsKey(valueName) ? o[valueName] : null;
        }

        /// <summary>
        /// Determines the median and average values of the specified property value for
        /// the data items in this page.
        /// </summary>
        public ISummaryResult[] GetSummaryInformation()
        {
            return null;
        }

        /// <summary>
        /// Gets this page's index number within the parent data source.
        /// </summary>
        public int PageIndex()
        {
            return _pageIndex;
        }

        /// <summary>
        /// Gets the data schema for this page.
        /// </summary>
        public IDataSourceSchema Schema()
        {
            return _schema;
        }


        private readonly IDictionary<string, object>[] _actualData;
        private readonly IDataSourceSchema _schema;
        private readonly int _pageIndex;

    }
}
