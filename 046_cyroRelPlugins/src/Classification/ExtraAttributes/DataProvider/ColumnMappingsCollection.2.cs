/*
 * Keeps every ColumnMapping it holds pointed at the collection's own Parent configuration, and
 * translates names between lookup columns and attribute common names. Setting Parent pushes it
 * down to the items already held. Add, remove and replace notifications keep items added later
 * attached and detach those removed. Both lookups compare names case-insensitively, use the first
 * match, and fall back to the name they were given.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using HierarchyCommon;
using cyroRel.API;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    public class ColumnMappingsCollection : ObservableCollection<ColumnMapping>
    {
        private IRepositoryIdConfiguration _parent = null;

        [XmlIgnore]
        [Browsable(false)]
        public IRepositoryIdConfiguration Parent
        {
            get => this._parent;
            set
            {
                this._parent = value;
                // Null entries are skipped, so a collection holding nulls can still take a Parent.
                foreach (var item in this)
                {
                    if (item != null)
                        item.Parent = this._parent;
                }
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Old items are cleared before new items are set. A Move carries the same item in both
            // lists, so it ends up attached rather than cleared.
            foreach (var mapping in e?.OldItems?.OfType<ColumnMapping>() ?? Array.Empty<ColumnMapping>())
                mapping.Parent = null;

            foreach (var mapping in e?.NewItems?.OfType<ColumnMapping>() ?? Array.Empty<ColumnMapping>())
                mapping.Parent = this.Parent;

            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Returns fixed text whatever mappings the collection holds.
        /// </summary>
        public override string ToString()
        {
            return "...";
        }

        /// <summary>
        /// Example: with a mapping of LookupColumnName "COL_A" to AttributeCommonName "Width",
        /// "col_a" returns "Width" and "other" returns "other".
        /// </summary>
        public string GetAttributeName(string lookupColumnName)
        {
            if (String.IsNullOrEmpty(lookupColumnName))
                return lookupColumnName;

            var assetColumnName = this.FirstOrDefault(c => String.Equals(c.LookupColumnName, lookupColumnName, StringComparison.InvariantCultureIgnoreCase))?.AttributeCommonName;

            // A matching mapping with an empty AttributeCommonName also falls back to the input
            // name.
            if (String.IsNullOrEmpty(assetColumnName))
                assetColumnName = lookupColumnName;

            return assetColumnName;
        }

        /// <summary>
        /// This is the reverse of GetAttributeName. Example: "width" returns "COL_A" under the
        /// mapping above, and an unmapped name comes back unchanged.
        /// </summary>
        public string GetLookupColumnName(string attributeCommonName)
        {
            if (String.IsNullOrEmpty(attributeCommonName))
                return attributeCommonName;

            var columnName = this.FirstOrDefault(c => String.Equals(c.AttributeCommonName, attributeCommonName, StringComparison.InvariantCultureIgnoreCase))?.LookupColumnName;

            if (String.IsNullOrEmpty(columnName))
                columnName = attributeCommonName;
            return columnName;
        }
    }
}
