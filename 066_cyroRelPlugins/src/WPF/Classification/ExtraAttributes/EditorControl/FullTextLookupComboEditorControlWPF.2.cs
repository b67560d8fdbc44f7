/*
 * Builds a combo editor whose choices are the distinct values of one search field, each shown with
 * its hit count. GetFactoryControl checks the config and runs a terms aggregation search
 * synchronously. It turns the buckets into lookup items, and every control later made by the
 * returned CreateControl delegate shares that one list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;

using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportExtraAttributeEditorControlWpf(typeof(FullTextLookupComboEditorControl))]
    public class FullTextLookupComboEditorControlWPF : BaseEditorControlWpf
    {
        private FullTextLookupComboEditorControl Base
        {
            get
            {
                return base.Base as FullTextLookupComboEditorControl;
            }
        }
        /// <summary>
        /// Passes through to the search helper held by the base editor; it is only valid once Base
        /// resolves.
        /// </summary>
        private ISearchHelper _searchHelper
        {
            get
            {
                return Base._searchHelper;
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            var config = Base.GetConfig(attributeDefinition) as FullTextLookupComboEditorControl.FullTextLookupComboEditorControlConfig;

            // Both CommonName and a real FieldType are needed to name the field to aggregate;
            // without them an error is shown and no factory is returned.
            if (string.IsNullOrEmpty(config.CommonName) || config.FieldType == TypeEnum.DataTypeNone)
            {
                WpfStuff.Error($"Attribute {attributeDefinition.Name} missing CommonName and FieldType definition!");
                return null;
            }

            // Get the common name values from the search
            Dictionary<string, object> values = new Dictionary<string, object>();

            // Exactly one field is aggregated, so a usable answer is a single result set.
            List<NamedField> fields = new List<NamedField>() { new NamedField() { Name = config.CommonName, FieldType = config.FieldType } };
            // An empty values dictionary goes in, and the scope falls back to the URI of the
            // currently selected hierarchy element when ItemUriScope is blank. RunSync blocks
            // until the search completes.
            List<ResultBuckets> nameResults = AsyncHelpers.RunSync(() => _searchHelper.RunScopedTermsAggregationSearch(values, fields, string.IsNullOrEmpty(config.ItemUriScope) ? (string)Base.BaseUIStateInstance.SelectedHierarchyElementItemURI : config.ItemUriScope));

            List<LookupComboEditorControl.LookupValueVisual> lookupData = new List<LookupComboEditorControl.LookupValueVisual>();

            // Any other outcome (null, zero or several result sets) leaves lookupData empty, and
            // the combo then has no items.
            if (nameResults != null && nameResults.Count == 1)
            {
                // Example: a bucket with value "Berlin" and count 12 becomes Key "Berlin" and
                // display text "Berlin (12)"; a null value gives a null Key.
                lookupData = nameResults[0].Buckets.Select(i => new LookupComboEditorControl.LookupValueVisual() { Key = i.Value?.ToString(), Value = $"{i.Value} ({i.Count})" }).ToList();
            }

            return new CreateControl((obj, header, propName) =>
            {

                string headerText = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
                // The display text carries the count, while ValuePath "Key" makes the raw term the
                // stored value. UseContains is off for this combo.
                var control = new igComboEditorFactory()
                {
                    Path = mSupport.GetPath(obj, propName),
                    SuppressHeading = string.IsNullOrEmpty(headerText.Trim()),
                    Header = headerText,
                    StyleName = "comboEditorStyle",
                    ItemsSource = lookupData,
                    DisplayPath = "Value",
                    ValuePath = "Key",
                    MaxWidth = double.NaN,
                    Height = 24, //Given row height :(
                    Stretch = true,
					IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
					IsMultiple = config.IsMultiple,
                    UseContains = false
                };
                return control;
            });
        }
    }
}
