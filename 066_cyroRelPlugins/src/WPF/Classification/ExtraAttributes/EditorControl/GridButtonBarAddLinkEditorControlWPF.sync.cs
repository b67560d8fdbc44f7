/*
 * Serves as the WPF editor for grid "add link" attributes. GetFactoryControl synchronously loads
 * the lookup records of the configured repository and keeps them in _lookupData, where
 * selectionChanged reads them. Each control made by the returned delegate is a single-select combo
 * listing the records that are not yet linked, and selecting one fires selectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportExtraAttributeEditorControlWpf(typeof(GridButtonBarAddLinkEditorControl))]
    public partial class GridButtonBarAddLinkEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Lookup records as column-name-to-value maps; every GetFactoryControl call that succeeds
        /// replaces them.
        /// </summary>
        private List<Dictionary<string,string>> _lookupData;
    
        #region Private Properties

        private GridButtonBarAddLinkEditorControl Base
        {
            get
            {
                return base.Base as GridButtonBarAddLinkEditorControl;
            }
        }
        #endregion
        #region Overrides

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            var config = Base.GetConfig(attributeDefinition) as GridButtonBarAddLinkEditorControl.GridButtonBarAddLinkEditorControlConfig;
            // Both filter arguments are passed as empty strings, and RunSync blocks until the
            // provider answers.
            var lookupTask = AsyncHelpers.RunSync(() => ModuleCache.Instance.Provider.ElementFormat_GetLookupValuesAsync(config.RepositoryId, string.Empty, string.Empty));
            // On a provider error the localized message and the exception are reported and null is
            // returned, and _lookupData keeps its previous content.
            if (lookupTask.OperationResult == HierarchyProviderOperationResult.Error)
            {
                WpfStuff.Error($"{Localization.ExtraAttributes_Error_GetLookupValues}\n{lookupTask.Exception.Message}", lookupTask.Exception);
                return null;
            }
            _lookupData = lookupTask.Result;

            return new CreateControl((obj, header, propName) =>
            {
                // The list is rebuilt each time a control is created, so ExistingSeqIds is read at
                // creation time. Example: with ExistingSeqIds {5} and records of SEQID "5" and
                // "7", only record 7 is offered.
                var valueList = new List<KeyValuePair<string, string>>();
                foreach (var rec in lookupTask.Result)
                {
                    if (config.ExistingSeqIds == null || !config.ExistingSeqIds.Contains(Convert.ToInt32(rec["SEQID"])))
                    {
                        // The pair's Key is the text from DisplayColumn and its Value is the
                        // SEQID.
                        valueList.Add(new KeyValuePair<string, string>(rec[config.DisplayColumn].ToString(), rec["SEQID"].ToString()));
                    }
                }

                string headerText = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
                // The names look swapped but match the pairs above: DisplayPath "Key" shows the
                // text and ValuePath "Value" stores the SEQID that selectionChanged looks up.
                // UseContains is on.
                var control = new igComboEditorFactory()
                {
                    Path = mSupport.GetPath(obj, propName),
                    SuppressHeading = string.IsNullOrEmpty(headerText.Trim()),
                    Header = headerText,
                    ItemsSource = valueList,
                    DisplayPath = "Key",
                    ValuePath = "Value",
                    Height = 24, //Given row height :(
                    Stretch = true,
                    MaxWidth = double.NaN,
					IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
					IsMultiple = false,
                    SelectionChanged=selectionChanged,
                    UseContains = true
                };
                return control;
            });
        }
        #endregion
    }
}
