/*
 * Builds the WPF combo editor for a lookup extra attribute and keeps related lookup combos
 * consistent when its selection changes. GetFactoryControl loads the lookup rows once, optionally
 * narrowed by a keyword prefix, turns each row into a LookupValueVisual and returns a factory
 * delegate that builds the XamComboEditor bound to those items. When a selection changes,
 * selectionChanged copies mapped column values into other attribute fields, walks up the chain of
 * parent lookups adjusting their selections, then walks down from the top-most parent filtering
 * each child combo by ParentSeqId. _attributeDefinition and _otherLookupDefinitions are set in
 * GetFactoryControl and read by selectionChanged, so GetFactoryControl must run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.Nornenia.Unify.WPF.Editor_Control;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Melriria.WPF.Controls;
using Melriria.WPF.Controls.Form;
using Infragistics.Controls.Editors;
using LookupValueVisual = cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LookupComboEditorControl.LookupValueVisual;
using Nornenia.Unify.Common;
using Nornenia.API;
using cyroRel.Plugins.Classification.ExtraAttributes.ExtraAttributeGrid;
using cyroRel.Plugins.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Represents the lookupcombobox that is being used in the new ExtraAttribute control
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(LookupComboEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LookupComboEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Gets the control created by this instance.
        /// </summary>
        /// <param name="attributeDefinition">The attribute definition used to create the control.</param>
        /// <returns>A <see cref="CreateControl"/> building the combo editor.</returns>
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Goes through the _config property, so the config is stored on the base
            // LookupComboEditorControl; ToVisual later reads KeyColumn, DisplayColumn and
            // ColumnMappings from it.
            _config = Base.GetMyConfig(attributeDefinition);
            // The lambda only describes where the value comes from; the returned keyword decides
            // below whether a filter is sent at all.
            var keyword = Base.ParseTokens(_config.SearchValue, () => "GetFactoryControl for SearchValue of AttributeDefinition '" + attributeDefinition.Name + "'");
            // Sorting is passed with a null-conditional, so a config without Sorting sends no
            // sorted columns.
            var options = new LookupOptionsWithFilters
            {
                SearchOptions = new SearchOptions
                {
                    Page = 0,
                    PageSize = 0,
                    SortedColumns = _config.Sorting?.ToApi()
                }
            };

            // A null or empty keyword sends no filter, so every row of the repository is
            // requested.
            if (!string.IsNullOrEmpty(keyword))
            {
                // A trailing % wildcard makes this a prefix match on the VALUE column: keyword
                // "AB" is sent as "AB%".
                var keywordWithWildcard = $"{keyword}%";
                options.Filters = new Dictionary<string, List<object>> { { "VALUE", new List<object> { keywordWithWildcard } } };
            }
            // RunSync blocks the calling thread until the cached provider call finishes, because
            // the factory needs the items before it can be returned.
            var result = AsyncHelpers.RunSync(() => ModuleCache.Instance.Provider.Lookup_GetRowsFilteredCached(_config.RepositoryId, options));

            // A null result also fails this test, since null is not Success; the error is shown
            // and null is returned, so no control factory is produced for this attribute.
            if (result?.OperationResult != HierarchyProviderOperationResult.Success)
            {
                WpfStuff.Error(Localization.ExtraAttributes_Error_GetLookupValues + "\n\n"+
                    $"Extra Attribute Field: {attributeDefinition.Name}\n" +
                    $"Using repository #{_config.RepositoryId} with keyword {keyword.FormatValue()}\n" +
                    $"Error: {result?.Exception?.Message}", result?.Exception);
                return null;
            }
            // Every Lookup_Combo attribute of the base control; FindChildLookup searches these to
            // find which combo names this one as its parent.
            _otherLookupDefinitions = Base.BaseAttributes.Where(a => a.Format.Equals("Lookup_Combo")).ToArray();

            // With a successful call but null Result, the combo is created with an empty item list
            // rather than an error.
            var lookupData = new List<LookupValueVisual>();
            if (result.Result != null)
            {
                try
                {
                    // Built lazily, so the description string is only formatted when GetObject
                    // throws and needs it for its message.
                    Func<string> lookup = () => $"Lookup Repository(#{_config.RepositoryId} {_config.Repository.Value.FormatValue()} Keyword: {keyword})";
                    // A row missing the SEQID, key or display column makes GetObject throw; the
                    // catch below reports it and no control is created at all.
                    lookupData =
                     result
                    .Result.Select(a => ToVisual(a, lookup)).ToList();
                }
                catch (Exception cex)
                {
                    WpfStuff.Error(Localization.ExtraAttributes_Error_GetLookupValues + "\n\n"+
                        $"Extra Attribute Field: {attributeDefinition.Name}\n" +
                        $"Using repository #{_config.RepositoryId} with keyword {keyword.FormatValue()}\n" +
                        $"Error: {cex.Message}", cex);
                    return null;
                }
            }

            // Stored only after the items loaded, so selectionChanged locates this attribute's
            // rendered control through it.
            _attributeDefinition = attributeDefinition;
            // The delegate runs later, once per rendered control, with the bound object, default
            // header and property name; every control it builds shares the same lookupData list.
            return new CreateControl((obj, header, propName) =>
            {
                // The definition's Header wins; otherwise the property header is turned from camel
                // case into words.
                var factoryHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
                // A header that is only whitespace hides the heading. Items display Value and
                // store Key as the bound value.
                var createControlFactory = new igComboEditorFactory
                {
                    Path = mSupport.GetPath(obj, propName),
                    SuppressHeading = string.IsNullOrEmpty(factoryHeader.Trim()),
                    Header = factoryHeader,
                    ItemsSource = lookupData,
                    DisplayPath = "Value",
                    ValuePath = "Key",
                    Height = 24,
                    Stretch = true,
                    MaxWidth = double.NaN,
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
                    IsMultiple = _config.IsMultiple,
                    UseContains = _config.UseContains,
                    SelectionChanged = selectionChanged,
                    ControlCreated = ControlCreated,
                };

                return createControlFactory;
            });
        }

            /// <summary>
            /// SEQID must exist as a key but a null or empty value gives -1; PARENTSEQID may be
            /// missing entirely and then also gives -1, which marks a row with no parent.
            /// </summary>
            LookupValueVisual ToVisual(Dictionary<string, object> a, Func<string> lookup) =>
                new LookupValueVisual
                {
                    SeqId = GetInt(a, SEQID, lookup, -1),
                    ParentSeqId = a.ContainsKey(PARENTSEQID) ? GetInt(a, PARENTSEQID, lookup, -1) : -1,
                    Key = GetString(a, _config.KeyColumn, lookup)?.ToString(),
                    Value = GetString(a, _config.DisplayColumn, lookup)?.ToString(),
                    Others = GetColumnMappingsValues(a, _config.ColumnMappings)
                };
            /// <summary>
            /// Three failures are reported: a null map and an empty map throw
            /// ArgumentNullException, and a missing key throws ArgumentException listing the keys
            /// that do exist. The mapName delegate is invoked only while building these messages.
            /// </summary>
            object GetObject(Dictionary<string, object> map, string key, Func<string> mapName)
            {
                if (map == null)
                {
                    var paramName = nameof(map);
                    throw new ArgumentNullException(paramName, $"The given key {key.FormatValue()} was not present in the dictionary {mapName?.Invoke()}. The dictionary is is null.");
                }
                if (!map.Any())
                {
                    var paramName = nameof(map);
                    throw new ArgumentNullException(paramName, $"The given key {key.FormatValue()} was not present in the dictionary {mapName?.Invoke()}. The dictionary is empty.");
                }
                if (map.TryGetValue(key, out var objValue))
                {
                    return objValue;
                }
            
                var paramName2 = nameof(map);
                throw new ArgumentException($"The given key {key.FormatValue()} was not present in the dictionary {mapName?.Invoke()}. Existing keys are: {map.Keys.JoinNotNull(", ")}", paramName2);
            }
            /// <summary>
            /// The key must be present; a present key with a null value yields null.
            /// </summary>
            string GetString(Dictionary<string, object> map, string key, Func<string> mapName)
            {
                var value = GetObject(map, key, mapName);
                return ToString(value);
            }

            /// <summary>
            /// The key must be present; only its value may be null or empty to get the default,
            /// e.g. "" with default -1 returns -1.
            /// </summary>
            int GetInt(Dictionary<string, object> map, string key, Func<string> mapName, int defaultIfNullOrEmptyString)
            {
                var objectValue = GetObject(map, key, mapName);
                var ret = ToInt(objectValue, defaultIfNullOrEmptyString);

                return ret;
            }

            /// <summary>
            /// Copies the configured lookup columns of one row, keyed by the target attribute's
            /// common name, for FillOthers to write later. A mapping whose column is absent from
            /// the row is logged and skipped; two mappings with the same AttributeCommonName make
            /// Add throw, which GetFactoryControl's catch reports.
            /// </summary>
            Dictionary<string, string> GetColumnMappingsValues(Dictionary<string, object> all, ColumnMappingsCollection columnMappings)
            {
                var dict = new Dictionary<string, string>();

                foreach (var colMapping in columnMappings)
                {
                    if (!all.ContainsKey(colMapping.LookupColumnName))
                    {
                        _log.WarnFunc(() => "LookupComboEditor configured to use RepositoryLookup Column called '" + colMapping.LookupColumnName + "' (but it does not exist)");
                        continue;
                    }

                    var lookupColumnValue = ToString(all[colMapping.LookupColumnName]);
                    dict.Add(colMapping.AttributeCommonName, lookupColumnValue);
                }

                return dict;
            }


            /// <summary>
            /// Strings pass through unchanged; everything else, including int and DateTime, is
            /// formatted by interpolation, which uses the current culture, so a DateTime becomes
            /// its culture-dependent default text.
            /// </summary>
            string ToString(object value)
            {
                if (value == null) return null;

                if (value is string str) return str;
                if (value is int num) return Format(num);
                if (value is DateTime dt) return Format(dt);

                return Format(value);
            }

            string Format(object value)
            {
                return $"{value}";
            }
            /// <summary>
            /// Ints are returned as is, strings are parsed with Convert.ToInt32, and other types go
            /// through Convert: "12" gives 12, "abc" throws FormatException and a long beyond the
            /// int range throws OverflowException.
            /// </summary>
            static int ToInt(object value, int defaultIfNullOrEmptyString)
            {
                if (value == null) return defaultIfNullOrEmptyString;
                if (value is int num)
                {
                    return num;
                }

                if (value is string str)
                {
                    if (string.IsNullOrEmpty(str))
                    {
                        return defaultIfNullOrEmptyString;
                    }

                    return Convert.ToInt32(str);
                }

                return Convert.ToInt32(value);
            }
        
        /// <summary>
        /// On the construction of the XamComboEditor, subscribe for GotFocus.
        /// </summary>
        /// <param name="ctl">The create by GetFactoryControl()</param>
        private void ControlCreated(XamComboEditor ctl)
        {
            // Marks the next selection change as coming from a freshly created control;
            // selectionChanged clears it after one call.
            _isNewControl = true;
            // Once the user has focused the combo, _gotFirstFocus stays true; nothing in this
            // class resets it, so later selection changes never count as new.
            ctl.GotFocus += (s, e) =>
                {
                    _gotFirstFocus = true;
                };
        }

        /// <summary>
        /// Set in ControlCreated
        /// </summary>
        private bool _isNewControl
        {
            get;
            set;
        }

        /// <summary>
        /// Set by the GotFocus handler registered in ControlCreated
        /// </summary>
        private bool _gotFirstFocus
        {
            get;
            set;
        }



        /// <summary>
        /// Registered in GetFactoryControl
        /// </summary>
        /// <param name="sender"></param>
        protected void selectionChanged(object sender)
        {
            // _working is static, so while any instance is evaluating, every other selection
            // change is ignored, including those caused by SetParentItems and SetChildItems
            // setting selections themselves.
            if (_working) return;

            try
            {
                // True only for the first selection change after ControlCreated, and only if the
                // combo has not been focused yet, which is typically the value being set while the
                // form loads.
                bool isNewControl = _isNewControl;
                var modelMode = ViewModel.Mode;

                // Cleared before the work so the next call is never treated as new, even if this
                // one throws.
                _isNewControl = false;
                if (_gotFirstFocus) isNewControl = false;

                _working = true;

                // A fresh locator each time; its config and rendered control are resolved on first
                // access.
                dbg_me = new LookupLocator(_attributeDefinition);
                FillOthers(dbg_me, isNewControl, modelMode);
                // Parents are fixed first because SetChildItems starts from the top-most ancestor:
                // ancestors are inserted at the front, so FirstOrDefault is the highest one, or
                // this combo when it has no parent.
                var parentInfo = SetParentItems(dbg_me);
                // The dbg fields only keep the last evaluation for inspection; nothing in this
                // class reads them.
                dbg_parents = parentInfo.Item2;
                var locator = parentInfo.Item2.FirstOrDefault() ?? dbg_me;
                dbg_childs = SetChildItems(locator);

                return;
            }
            catch (Exception ex)
            {
                // Errors are shown rather than rethrown; the finally block releases _working in
                // every case so later changes are handled again.
                WpfStuff.Error("An error occurred while evaluating Related Lookup", ex);
            }
            finally
            {
                _working = false;
            }
        }


        /// <summary>
        /// A combo can specify other output targets
        /// The selected item gets written to another extra attribute field
        /// </summary>
        /// <param name="lookupLocator"></param>
        /// <param name="isNewControl">When true DP.None will run too, otherwise it will not</param>
        private void FillOthers(ILookupLocator lookupLocator, bool isNewControl, ModelMode modelMode)
        {

            // Writes the selected row's mapped column values into other extra attribute fields.
            // Multi-select combos and combos without a rendered control or selected item write
            // nothing.
            var config = lookupLocator.Config;

            if (config?.IsMultiple == true) return;

            var combo = lookupLocator.Control;
            if (combo == null) return;

            var item = combo.SelectedItem as LookupValueVisual;

            if (item == null) return;

            foreach (string otherCommonName in item.Others.Keys)
            {
                ExtraAttributeDefinition otherAttribute = Base.BaseAttributes.GetByName(otherCommonName);
                if (otherAttribute == null)
                {
                    _log.WarnFunc(() => "SelectionChanged on '" + otherCommonName + "': Configured to fill a non existent ExtraAttribute!");
                    continue;
                }

                // The target attribute needs a data source in the current config and a matching
                // provider plugin; a missing link is logged and that target is skipped.
                ExtraAttributeDataProviderSource dataProviderSource = ViewModel.CurrentConfig.DataProviderSources.FirstOrDefault(a => a.SourceName == otherAttribute.DataSourceName);
                if (dataProviderSource == null)
                {
                    _log.WarnFunc(() => $"SelectionChanged on '{otherCommonName}': DataSourceName '{otherAttribute.DataSourceName}' of ExtraAttribute '{otherCommonName}' not found.");
                    continue;
                }
                
                var plugin = Base.BaseUiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginByName(dataProviderSource.SourceName);

                if (plugin == null)
                {
                    _log.WarnFunc(() => $"SelectionChanged on '{otherCommonName}': DP of DataSourceName '{dataProviderSource.SourceName}' not found.");
                    continue;
                }

                // A value is written if input is manual, the target's provider is
                // NoneDataProvider, or the change is not from a new control. Example: new control,
                // mode without ManualInput and a non-None provider gives false, false, false, so
                // the field keeps its existing value.
                var isNoneDp = plugin is NoneDataProvider;
                var isManual = modelMode.HasFlag(ModelMode.ManualInput);
                var notNewControl = !isNewControl;
                var shouldUpdate = isManual || isNoneDp || notNewControl;

                _log.DebugFunc(() =>
                    $"SelectionChanged on '{otherCommonName}', DP '{dataProviderSource.SourceName} of type {typeof(NoneDataProvider).Name}," +
                    $" isNewControl={isNewControl}, Mode={modelMode}: {(shouldUpdate ? "Updating..." : "NOT Updating!")}");
                if(shouldUpdate) ViewModel.formDict[otherCommonName] = item.Others[otherCommonName];
            }
        }

        /// <summary>
        /// Recursively adjusts ancestor selections to match this combo. Returns the top-most
        /// definition reached and the ancestor locators ordered top-most first; with no parent it
        /// returns this definition and an empty list.
        /// </summary>
        private (ExtraAttributeDefinition, List<ILookupLocator>) SetParentItems(ILookupLocator lookupLocator, List<int> parentSeqIds = null)
        {
            var config = lookupLocator.Config;

            if (string.IsNullOrEmpty(config?.ParentLookupCommonName))
            {
                //No parent attribute, nothing to be done
                return (lookupLocator.Definition, new List<ILookupLocator>());
            }

            // GetByName may find nothing, which leaves Definition null and is reported below; the
            // locator is still returned in the list.
            var parentLocator = new LookupLocator(Base.BaseAttributes.GetByName(config.ParentLookupCommonName));
            var locators = new List<ILookupLocator> { parentLocator };

            var isMultipleParent = false;

            if (parentLocator.Definition == null)
            {
                WpfStuff.Error($"Attribute {lookupLocator.Definition.Name} has ParentLookup {config.ParentLookupCommonName} which cannot be found!");
                return (lookupLocator.Definition, locators);
            }
            // A parent that is not rendered as a XamComboEditor ends the walk at this level.
            if (parentLocator.Control == null)
            {
                return (lookupLocator.Definition, locators);
            }

            // Multi-select is recognised by visible checkboxes on the combo.
            isMultipleParent = parentLocator.Control.CheckBoxVisibility == Visibility.Visible;

            // For parent level on first run, get the seqId of the parent to filter the available parents
            if (parentSeqIds == null)
            {
                // Only the first call reads this combo's selection: a selected item with
                // ParentSeqId 7 gives [7]. With nothing selected the result is null and every
                // parent item's SeqId is used instead.
                parentSeqIds = FindSelectedSeqIds(lookupLocator, PARENTSEQID);
                if (parentSeqIds == null)
                {
                    parentSeqIds = parentLocator.Control.Items.Select(a => (a.Data as LookupValueVisual).SeqId).ToList();
                }
            }

            if (isMultipleParent)
            {
                // Matching items are unioned with the existing selection, so this never deselects
                // a parent.
                var updateEmit = new ObservableCollection<object>(parentLocator.Control.SelectedItems.Union(parentLocator.Control.Items.Where(i => parentSeqIds.Contains((i.Data as LookupValueVisual).SeqId)).Select(i => i.Data)));
                parentLocator.Control.SelectedItems = updateEmit;
            }
            else if (parentSeqIds.Any())
            {
                // Single select: if the current parent selection is not among the matching items,
                // the first match is selected, or null when none match. An empty id list leaves
                // the selection untouched.
                var available = parentLocator.Control.Items.Where(i => parentSeqIds.Contains((i.Data as LookupValueVisual).SeqId)).Select(i => i.Data).ToArray();
                if (!available.Contains(parentLocator.Control.SelectedItem))
                {
                    parentLocator.Control.SelectedItem = available.FirstOrDefault();
                }
            }

            if (string.IsNullOrEmpty(parentLocator.Config?.ParentLookupCommonName))
            {
                //No parent attribute, nothing to be done
                return (parentLocator.Definition, locators);
            }

            // Stays empty when the parent has no selection; the recursive call then neither
            // recomputes ids nor changes the grandparent's selection.
            var parentOfParentSeqIds = new List<int>();

            if (isMultipleParent)
            {
                parentOfParentSeqIds = parentLocator.Control.SelectedItems.Cast<LookupValueVisual>().Select(i => i.ParentSeqId).ToList();
            } else if (parentLocator.Control.SelectedItem != null)
            {
                parentOfParentSeqIds = new List<int> { (parentLocator.Control.SelectedItem as LookupValueVisual).ParentSeqId };
            }


            var up = SetParentItems(parentLocator, parentOfParentSeqIds);
            // Higher ancestors go before this parent, giving the order grandparent, parent.
            locators.InsertRange(0, up.Item2);

            return (up.Item1, locators);
        }

        /// <summary>
        /// Finds the combo whose parent is this one, filters its items to the given parent SeqIds,
        /// then recurses with the child's selected SeqIds. Returns the descendant locators
        /// top-down; only the first matching child per level is followed.
        /// </summary>
        private List<ILookupLocator> SetChildItems( ILookupLocator locator, List<int> parentSeqIds = null)
        {
            ExtraAttributeDefinition childDefinition = FindChildLookup(locator.Definition);

            if (childDefinition == null)
            {
                return new List<ILookupLocator>();
            }

            var childLocator = new LookupLocator(childDefinition);

            var down = new List<ILookupLocator> { childLocator };

            if (parentSeqIds == null)
            {
                // For parent level on first run, get the seqId of the parent to filter the available parents
                parentSeqIds = FindSelectedSeqIds(locator);
                
            }
            if (childLocator.Control == null)
            {
                return down;
            }

            var isMultipleChild = childLocator.Control.CheckBoxVisibility == Visibility.Visible;

            // Filter first, so a child with no selection passes on only the SeqIds still visible.
            var filteredChildLookup = UpdateItemSourceFilter(childLocator.Control, parentSeqIds);

            var selectedChildSeqIds = new List<int>();
            var selectedCount = childLocator.Control.SelectedItems.Count;
            // Example: the child has no selection and the filter leaves rows with SeqIds 3 and 4,
            // so the grandchild is filtered to ParentSeqId 3 or 4. A single-select child with no
            // SelectedItem passes an empty list, which clears the grandchild's filter.
            if (selectedCount == 0)
            {
                selectedChildSeqIds = filteredChildLookup.Cast<LookupValueVisual>().Select(i => i.SeqId).ToList();
            } else if (isMultipleChild)
            {
                selectedChildSeqIds = childLocator.Control.SelectedItems.Cast<LookupValueVisual>().Select(i => i.SeqId).ToList();
            } else if(childLocator.Control.SelectedItem != null)
            {
                selectedChildSeqIds = new List<int> { (childLocator.Control.SelectedItem as LookupValueVisual).SeqId };
            }

            down.AddRange(SetChildItems(childLocator, selectedChildSeqIds));
            return down;
        }


        /// <summary>
        /// Returns the first Lookup_Combo in _otherLookupDefinitions whose ParentLookupCommonName
        /// equals this attribute's name, using an exact, case-sensitive comparison; null ends the
        /// downward walk.
        /// </summary>
        private ExtraAttributeDefinition FindChildLookup(ExtraAttributeDefinition lookupAttribute)
        {
            foreach (var definition in _otherLookupDefinitions)
            {
                var config = Base.GetMyConfig(definition);
                if (config != null && string.Equals(config.ParentLookupCommonName, lookupAttribute.Name))
                {
                    return definition;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns an empty list when there is no rendered combo but null when a combo exists with
        /// nothing selected; SetParentItems relies on that null to fall back to all parent items.
        /// Any idName other than SEQID reads ParentSeqId.
        /// </summary>
        private List<int> FindSelectedSeqIds(ILookupLocator locator, string idName = SEQID)
        {
            var combo = locator.Control;
            if (combo == null)
            {
                return new List<int>();
            }

            var isMultiple = combo.CheckBoxVisibility == Visibility.Visible;

            if (isMultiple)
            {
                if (combo.SelectedItems is {Count: > 0})
                {
                    return (combo.SelectedItems?.Cast<LookupValueVisual>().Select(i => idName == SEQID ? i.SeqId : i.ParentSeqId)).ToList();
                }
            }
            else
            {
                if (combo.SelectedItem is LookupValueVisual seqId)
                {
                    return new List<int> { idName == SEQID ? seqId.SeqId : seqId.ParentSeqId };
                }
            }

            return null;
        }


        /// <summary>
        /// Filters the child combo to rows whose ParentSeqId is in the list; null or empty shows
        /// every row. After the first call ItemsSource is the view itself, and GetDefaultView
        /// returns an ICollectionView source as is, so later calls replace the filter on the same
        /// view.
        /// </summary>
        private ICollectionView UpdateItemSourceFilter(XamComboEditor childCombo, List<int> parentSeqIds = null)
        {
            var filteredLookup = CollectionViewSource.GetDefaultView(childCombo.ItemsSource);
            if (parentSeqIds == null || parentSeqIds.Count == 0)
            {
                filteredLookup.Filter = item => true; //don't filter at all
            }
            else
            {
                filteredLookup.Filter = item => parentSeqIds.Contains((item as LookupValueVisual).ParentSeqId);
            }

            childCombo.ItemsSource = filteredLookup;
            return filteredLookup;
        }

        /// <summary>
        /// Both are set in GetFactoryControl and read during selection changes.
        /// </summary>
        ExtraAttributeDefinition[] _otherLookupDefinitions;
        ExtraAttributeDefinition _attributeDefinition;

        ILookupLocator dbg_me;
        List<ILookupLocator> dbg_parents;
        List<ILookupLocator> dbg_childs;

        /// <summary>
        /// Guards selectionchanged against recursion
        /// </summary>
        static bool _working = false;

        /// <summary>
        /// Column names in the lookup rows; they also select which id FindSelectedSeqIds returns.
        /// </summary>
        const string PARENTSEQID = "PARENTSEQID";
        const string SEQID = "SEQID";

        /// <summary>
        /// Null when the base control is not a LookupComboEditorControl.
        /// </summary>
        LookupComboEditorControl Base => base.Base as LookupComboEditorControl;

        /// <summary>
        /// Reads and writes go straight to the base control's config, so this class keeps no copy
        /// of its own.
        /// </summary>
        LookupComboEditorControl.LookupComboEditorControlConfig _config
        {
            get => Base._config;
            set => Base._config = value;
        }

        /// <summary>
        /// Allow a lookup to be queried by converting an attributeDefinition to a lookupObject on the ui
        /// </summary>
        public class LookupLocator: ILookupLocator
        {
            /// <summary>
            /// Config and control are resolved on first access and cached, so Control is the
            /// control rendered at that moment. A null definition makes both null.
            /// </summary>
            public LookupLocator(ExtraAttributeDefinition definition = null)
            {
                Definition = definition;
                _config = new Lazy<LookupComboEditorControl.LookupComboEditorControlConfig>(LoadConfig);
                _control = new Lazy<XamComboEditor>(LoadControl);
            }
            readonly Lazy<LookupComboEditorControl.LookupComboEditorControlConfig> _config;
            public ExtraAttributeDefinition Definition { get; }
            public LookupComboEditorControl.LookupComboEditorControlConfig Config => _config.Value;
            LookupComboEditorControl.LookupComboEditorControlConfig LoadConfig()
            {
                if (Definition == null) return null;
                return GetConfig(Definition);
            }

            LookupComboEditorControl.LookupComboEditorControlConfig GetConfig(ExtraAttributeDefinition attributeDefinition)
            {
                // Without a typed config a default is built with RepositoryId -1, replaced when
                // FormatParam parses as an int, e.g. "12" gives 12.
                if (attributeDefinition.Config is LookupComboEditorControl.LookupComboEditorControlConfig config) return config;

                var ret = new LookupComboEditorControl.LookupComboEditorControlConfig { RepositoryId = -1 };
                if (!string.IsNullOrEmpty(attributeDefinition.FormatParam) && int.TryParse(attributeDefinition.FormatParam, out int repoId))
                {
                    ret.RepositoryId = repoId;
                }

                return ret;
            }
            readonly Lazy<XamComboEditor> _control;

            public XamComboEditor Control => _control.Value;
            XamComboEditor LoadControl()
            {
                if (Definition == null) return null;
                // A rendered control of another type yields null, which callers treat as "not
                // rendered".
                return ViewModelWPF.GetRenderedControl(Definition) as XamComboEditor;
            }
        }
        /// <summary>
        /// Exposes an attribute's definition, lookup config and rendered combo for the parent and
        /// child walks.
        /// </summary>
        public interface ILookupLocator
        {
            ExtraAttributeDefinition Definition { get; }
            LookupComboEditorControl.LookupComboEditorControlConfig Config { get; }
            XamComboEditor Control { get; }
        }
    }
}
