/*
 * Builds a single-choice combo editor for an extra attribute, filled with lookup rows that are
 * fetched synchronously for the configured repository. Rows whose SEQID is in the configuration's
 * existing list are left out. When the user picks an item, the selected SEQID finds the matching
 * cached row, and each column of that row is copied into the combo's data context dictionary.
 * GetFactoryControl fills the shared _lookupData that selectionChanged reads. If the lookup fails,
 * the error is shown and null is returned instead of a factory.
 */
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.Utils;
using Infragistics.Controls.Editors;
using Curion.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Windows.Controls;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridButtonBarAddLinkEditorControl;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridButtonBarAddLinkEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class GridButtonBarAddLinkEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Rows from the last successful lookup, shared with selectionChanged. Null until
        /// GetFactoryControl succeeds, and replaced on each later successful call.
        /// </summary>
        private List<Dictionary<string, string>> _lookupData;
        private GridButtonBarAddLinkEditorControl Base => (GridButtonBarAddLinkEditorControl)base.Base;

        /// <summary>
        /// Example: picking the item with value "7" finds the row whose SEQID is "7" and writes
        /// every column of it under the same keys, overwriting existing entries. A null or empty
        /// selection changes nothing.
        /// </summary>
        protected void selectionChanged(object sender)
        {
            XamComboEditor cmb = sender as XamComboEditor;
            string seqid = cmb?.SelectedValue as string;
            if (!string.IsNullOrEmpty(seqid))
            {
                // If the data context is not an ObservableDictionary, the values are written to a
                // new local dictionary that is not kept.
                ObservableDictionary<string, object> expando = (cmb?.DataContext as ObservableDictionary<string, object>) ?? new ObservableDictionary<string, object>();
                // With duplicate SEQIDs the first row wins. The string indexer throws
                // KeyNotFoundException for a row that has no SEQID column.
                Dictionary<string, string> lookupData = _lookupData?.FirstOrDefault(l => l["SEQID"] == seqid);
                if (lookupData != null)
                {
                    foreach (var key in lookupData.Keys)
                    {
                        expando[key] = lookupData[key];
                    }
                }
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            GridButtonBarAddLinkEditorControlConfig config = Base.GetConfig(attributeDefinition) as GridButtonBarAddLinkEditorControlConfig;
            // RunSync blocks the caller until the asynchronous lookup has finished, so this method
            // returns only after the rows are known.
            HierarchyProviderResult<List<Dictionary<string, string>>> lookupTask =
                AsyncHelpers.RunSync<HierarchyProviderResult<List<Dictionary<string, string>>>>(() => Scope.Provider.ElementFormat_GetLookupValuesAsync(config.RepositoryId, string.Empty, string.Empty));

            if (lookupTask.IsFailure)
            {
                WpfHelpers.WpfStuff.Error(Localization.ExtraAttributes_Error_GetLookupValues + "\n" + lookupTask.Exception.Message, lookupTask.Exception);
                return null;
            }
            else
            {
                _lookupData = lookupTask.Result;
            }

            // The delegate builds a fresh item list each time it runs, from the captured lookup
            // result.
            return new CreateControl((obj, header, propName) =>
            {
                List<KeyValuePair<string, string>> cb = new List<KeyValuePair<string, string>>();
                foreach (Dictionary<string, string> dataRow in lookupTask.Result)
                {
                    // Convert.ToInt32 throws on a non-numeric SEQID. Example: with ExistingSeqIds
                    // {3, 5}, rows "3" and "5" are skipped and row "4" is kept.
                    if (config.ExistingSeqIds == null || !config.ExistingSeqIds.Contains(Convert.ToInt32(dataRow["SEQID"])))
                    {
                        // Key holds the display text and Value holds the SEQID string. These match
                        // DisplayPath, ValuePath and the string comparison in selectionChanged.
                        cb.Add(new KeyValuePair<string, string>(dataRow[config.DisplayColumn].ToString(), dataRow["SEQID"].ToString()));
                    }
                }

                // A non-empty header on the definition wins. A title that is blank after trimming
                // suppresses the heading.
                string title = (string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header);

                return new igComboEditorFactory()
                {
                    Path = obj.GetPath(propName),
                    SuppressHeading = string.IsNullOrEmpty(title.Trim()),
                    Header = title,
                    ItemsSource = cb,
                    DisplayPath = "Key",
                    ValuePath = "Value",
                    Height = 24,
                    Stretch = true,
                    MaxWidth = double.NaN,
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
                    IsMultiple = false,
                    SelectionChanged = selectionChanged,
                    UseContains = true
                };
            });
        }
    }
}
