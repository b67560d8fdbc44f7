/*
 * Builds a combo box column whose choices come from a full-text terms aggregation over one
 * configured field. GetFactoryControl reads the attribute's config, runs the search synchronously
 * once and turns the buckets into key/display pairs. It then returns a CreateControl delegate that
 * reuses that one list for every control it creates. A config without CommonName or FieldType
 * yields an error message and no control.
 */
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Utils;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LookupComboEditorControl;
using cyroRel.API;
using cyroRel.Plugins.WPF.WpfHelpers;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.FullTextLookupComboEditorControl;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.FullTextLookupComboEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FullTextLookupComboEditorControlWPF : BaseEditorControlWpf
    {
        private FullTextLookupComboEditorControl Base => (FullTextLookupComboEditorControl)base.Base;
        private ISearchHelper _searchHelper => Base._searchHelper;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            var config = Base.GetConfig(attributeDefinition) as FullTextLookupComboEditorControlConfig;

            // Both the field name and a non-default FieldType are needed to build the search
            // field.
            if (string.IsNullOrEmpty(config.CommonName) || config.FieldType == default(TypeEnum))
            {
                WpfStuff.Error("Attribute " + attributeDefinition.Name + " missing CommonName and FieldType definition!");
                return null;
            }

            var values = new Dictionary<string, object>();
            var fields = new List<NamedField>() { new NamedField() { Name = config.CommonName, FieldType = config.FieldType } };
            // Values is empty and only one field is requested. The scope is the configured
            // ItemUriScope or, when that is empty, the item URI of the hierarchy element selected
            // in the UI. RunSync blocks the caller until the search finishes.
            var lookupTask = cyroRel.Utils.AsyncHelpers.RunSync<List<ResultBuckets>>(() =>
                _searchHelper.RunScopedTermsAggregationSearch(
                    values,
                    fields,
                    string.IsNullOrEmpty(config.ItemUriScope) ? Scope.UiStateInstance.SelectedHierarchyElementItemURI : config.ItemUriScope));
            var lookupData = new List<LookupValueVisual>();

            // One field was requested, so exactly one result is expected. Any other count leaves
            // the list empty and the combo offers no choices.
            if (lookupTask != null && lookupTask.Count == 1)
            {
                // A bucket with value "Red" and count 3 becomes Key "Red", shown as "Red (3)". A
                // null value gives a null key.
                lookupData = lookupTask[0].Buckets.Select(
                    i => new LookupValueVisual() { Key = (i.Value?.ToString()), Value = $"{i.Value} ({i.Count})" }).ToList();
            }

            // lookupData is captured here, so every control created by this delegate shares the
            // list loaded above.
            return new CreateControl((obj, header, propName) =>
            {
              var title = string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header;

              return new igComboEditorFactory()
              {
                Path = obj.GetPath(propName),
                SuppressHeading = string.IsNullOrEmpty(title.Trim()),
                Header = title,
                StyleName = "comboEditorStyle",
                ItemsSource = lookupData,
                DisplayPath = "Value",
                ValuePath = "Key",
                MaxWidth = double.NaN,
                Height = 24,
                Stretch = true,
                IsRequired = IsRequired(attributeDefinition),
                IsReadonly = IsReadonly(attributeDefinition),
                IsMultiple = config.IsMultiple,
                UseContains = false,
              };
            });
        }
    }
}
