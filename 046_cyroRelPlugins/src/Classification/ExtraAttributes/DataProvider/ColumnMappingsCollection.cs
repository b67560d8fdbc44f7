/*
 * An observable list of column mappings that keeps each mapping's Parent in step with its own
 * Parent, so every mapping can answer for the repository Id. It also translates names in both
 * directions with a case-insensitive first match, and falls back to the input name when no mapping
 * matches.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    public class ColumnMappingsCollection : ObservableCollection<ColumnMapping>
    {
        private IRepositoryIdConfiguration _parent;

        // lets make config class not really tied into UI objects
        [XmlIgnore]
        [Browsable(false)]
        public IRepositoryIdConfiguration Parent
        {
            get => _parent;
            // Setting the parent pushes it to every existing mapping; mappings added later receive
            // it in OnCollectionChanged.
            set
            {
                _parent = value;
                foreach (var mapping in this)
                {
                    if (mapping != null)
                        mapping.Parent = _parent;
                }
            }
        }

        #region Overrides of ObservableCollection<ColumnMapping>

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // disconnect old ones, connect new ones..
            foreach (var cm in e.OldItems?.OfType<ColumnMapping>() ?? System.Array.Empty<ColumnMapping>())
                cm.Parent = null;
            foreach (var cm in e.NewItems?.OfType<ColumnMapping>() ?? System.Array.Empty<ColumnMapping>())
                cm.Parent = Parent;

            base.OnCollectionChanged(e);
        }

        #endregion

        public override string ToString()
        {
            return "...";
        }

        public string GetAttributeName(string lookupColumnName)
        {
            if (string.IsNullOrEmpty(lookupColumnName))
                return lookupColumnName;

            // With a mapping "CUST_NO" => "CustomerNumber", the input "cust_no" returns
            // "CustomerNumber" and "Other" returns "Other". A match whose AttributeCommonName is
            // empty also falls back to the input.
            var res = this.FirstOrDefault(c => string.Equals(c.LookupColumnName, lookupColumnName, System.StringComparison.InvariantCultureIgnoreCase))
                          ?.AttributeCommonName;
            if (string.IsNullOrEmpty(res))
                res = lookupColumnName;

            return res;
        }

        public string GetLookupColumnName(string attributeCommonName)
        {
            if (string.IsNullOrEmpty(attributeCommonName))
                return attributeCommonName;

            // The reverse of GetAttributeName. MapLookupOptions uses it to turn sort column names
            // into lookup column names.
            var res = this.FirstOrDefault(c => string.Equals(c.AttributeCommonName, attributeCommonName, System.StringComparison.InvariantCultureIgnoreCase))
                      ?.LookupColumnName;
            if (string.IsNullOrEmpty(res))
                res = attributeCommonName;

            return res;
        }
    }
}
