/*
 * Renders a combo box backed by lookup rows for one extra attribute, and keeps chained lookup
 * combos on the same form consistent with it. GetFactoryControl loads the rows once and turns each
 * into a LookupValueVisual through ToVisual and the Get/To helpers. It returns a factory whose
 * combo calls ControlCreated and selectionChanged. On a selection change, FillOthers copies mapped
 * columns into other form attributes, SetParentItems walks up the parent chain selecting matching
 * items, and SetChildItems walks down from the topmost ancestor, filtering each child's items by
 * parent SeqId. LookupLocator resolves an attribute's config and rendered combo lazily, and the
 * static _working flag guards the whole cascade across every instance.
 */
using Infragistics.Controls.Editors;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using valueMapDictionary = System.Collections.Generic.Dictionary<string, object>;
using valueMapAttributeDictionary = System.Collections.Generic.Dictionary<string, string>;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so per-instance fields such as
    /// _attributeDefinition, _isNewControl and the dbg_ locators belong to one editor, while
    /// _working is static and shared.
    /// </summary>
    [ExportExtraAttributeEditorControlWpfAttribute(typeof(LookupComboEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LookupComboEditorControlWPF : BaseEditorControlWpf
    {
        #region fields, const, properties                
        /// <summary>
        /// Column names read from lookup rows by ToVisual; also passed as idName to
        /// FindSelectedSeqIds, where SEQID picks SeqId and any other value picks ParentSeqId.
        /// </summary>
        const string PARENTSEQID = "PARENTSEQID";
        const string SEQID = "SEQID";
        /// <summary>
        /// Every Lookup_Combo attribute of the current config, filled by GetFactoryControl after a
        /// successful lookup; FindChildLookup searches it for the combo that names a given
        /// attribute as its parent.
        /// </summary>
        Nornenia.Unify.Common.ExtraAttributeDefinition[] _otherLookupDefinitions;
        /// <summary>
        /// Definition this instance rendered, stored by GetFactoryControl only once the rows were
        /// loaded; selectionChanged builds its own locator from it.
        /// </summary>
        Nornenia.Unify.Common.ExtraAttributeDefinition _attributeDefinition;
        /// <summary>
        /// Locators from the most recent selectionChanged run: this control, its ancestors (topmost
        /// first) and the child chain; they are only written here.
        /// </summary>
        ILookupLocator dbg_me;
        List<ILookupLocator> dbg_parents;
        List<ILookupLocator> dbg_childs;
        /// <summary>
        /// Static, so while one editor pushes selections into parent and child combos, any
        /// selectionChanged reached during that run, on any instance, returns at once instead of
        /// cascading again.
        /// </summary>
        static bool _working;
        private LookupComboEditorControl Base => (LookupComboEditorControl)base.Base;
        private ViewModelWPF ViewModelWPF => ((ViewModelWPF)Scope.ViewModelWPF);
        /// <summary>
        /// Forwards to Base._config, so the config loaded in GetFactoryControl is the one Base
        /// holds and ToVisual reads column names from.
        /// </summary>
        private LookupComboEditorControl.LookupComboEditorControlConfig _config { get => Base._config; set => Base._config = value; }
        #endregion

        #region initialize control

        /// <summary>
        /// Resolves, for one attribute definition, its lookup config and its rendered
        /// XamComboEditor; both are built on first access through Lazy and then cached, and a null
        /// definition makes both null.
        /// </summary>
        public class LookupLocator : ILookupLocator
        {
            private readonly Lazy<LookupComboEditorControl.LookupComboEditorControlConfig> _config;
            private readonly Lazy<Infragistics.Controls.Editors.XamComboEditor> _control;

            private ViewModelWPF ViewModelWPF { get; }

            public LookupLocator(ViewModelWPF viewModelWPF, Nornenia.Unify.Common.ExtraAttributeDefinition definition = null)
            {
                ViewModelWPF = viewModelWPF;
                Definition = definition;
                _config = new Lazy<LookupComboEditorControl.LookupComboEditorControlConfig>(LoadConfig);
                _control = new Lazy<Infragistics.Controls.Editors.XamComboEditor>(LoadControl);
            }

            public Nornenia.Unify.Common.ExtraAttributeDefinition Definition { get; }

            public LookupComboEditorControl.LookupComboEditorControlConfig Config => _config.Value;

            LookupComboEditorControl.LookupComboEditorControlConfig LoadConfig()
            {
                if (Definition != null)
                {
                    return GetConfig(Definition);
                }

                return null;
            }

            /// <summary>
            /// Uses the definition's Config when it already is a lookup config; otherwise builds
            /// one whose RepositoryId comes from FormatParam, e.g. "12" gives 12, while an empty or
            /// non-numeric value like "abc" leaves -1. It does not go through Base.GetMyConfig.
            /// </summary>
            LookupComboEditorControl.LookupComboEditorControlConfig GetConfig(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
            {
                var cfg = attributeDefinition.Config as LookupComboEditorControl.LookupComboEditorControlConfig;
                if (cfg != null) return cfg;
                var result = new LookupComboEditorControl.LookupComboEditorControlConfig() { RepositoryId = -1 };

                if (!string.IsNullOrEmpty(attributeDefinition.FormatParam) && int.TryParse(attributeDefinition.FormatParam, out int defRepositoryId))
                {
                    result.RepositoryId = defRepositoryId;
                }
                return result;
            }

            public Infragistics.Controls.Editors.XamComboEditor Control => _control.Value;

            /// <summary>
            /// Null when the view model returns no control for the definition or the control is not
            /// a XamComboEditor; the cascade treats null as nothing to update.
            /// </summary>
            Infragistics.Controls.Editors.XamComboEditor LoadControl()
            {
                if (Definition != null)
                {
                    return ViewModelWPF.GetRenderedControl(Definition) as Infragistics.Controls.Editors.XamComboEditor;
                }

                return null;
            }
        }
        public interface ILookupLocator
        {
            Nornenia.Unify.Common.ExtraAttributeDefinition Definition { get; }
            LookupComboEditorControl.LookupComboEditorControlConfig Config { get; }
            Infragistics.Controls.Editors.XamComboEditor Control { get; }
        }

        /// <summary>
        /// Loads the config, fetches the lookup rows for the configured repository and returns a
        /// form-control factory bound to those rows; returns null after showing an error when the
        /// lookup fails or a row cannot be converted.
        /// </summary>
        public override object GetFactoryControl(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
        {
            _config = Base.GetMyConfig(attributeDefinition);

            // The lambda only builds context text for reporting; the resolved keyword may be
            // empty.
            var keyword = Base.ParseTokens(_config.SearchValue, () => $"GetFactoryControl for SearchValue of AttributeDefinition '{attributeDefinition.Name}'");

            var options = new LookupOptionsWithFilters()
            {
                SearchOptions = new SearchOptions()
                {
                    Page = 0,
                    PageSize = 0,
                    SortedColumns = _config.Sorting?.ToApi()
                }
            };

            // A non-empty keyword adds a filter on the VALUE column with % appended, e.g. AB
            // becomes AB%; without one no filter is sent.
            if (!string.IsNullOrEmpty(keyword))
            {
                var filterKeyword = $"{keyword}%";
                options.Filters = new Dictionary<string, List<object>>() { { "VALUE", new List<object>() { filterKeyword } } };
            }

            // Waits for the cached lookup through AsyncHelpers.RunSync, so the method continues
            // only once the result or failure is known.
            var itemsFilteredTask = AsyncHelpers.RunSync(() => Scope.Provider.Lookup_GetRowsFilteredCached(_config.RepositoryId, options));
            if (itemsFilteredTask.IsFailure)
            {
                WpfStuff.Error($"{Localization.ExtraAttributes_Error_GetLookupValues}\n\n" +
                            $"Extra Attribute Field: {attributeDefinition.Name}\n" +
                            $"Using repository #{_config.RepositoryId} with keyword {keyword.FormatValue()}\n" +
                            $"Error: {itemsFilteredTask?.Exception?.Message}", itemsFilteredTask?.Exception);
                return null;
            }

            // All Lookup_Combo attributes of the current config are kept, not only those chained
            // to this one, so FindChildLookup can later find a child of any lookup.
            _otherLookupDefinitions = Scope.CurrentConfig.Attributes.Where(a => a.Format.Equals("Lookup_Combo")).ToArray();

            var lookupData = new List<LookupComboEditorControl.LookupValueVisual>();
            // A null result leaves lookupData empty and the combo has no items; a row missing
            // SEQID or the key or display column makes GetObject throw, which the catch turns into
            // an error and a null control.
            if (itemsFilteredTask.Result != null)
            {
                try
                {
                    // Builds the repository description only when an error message needs it.
                    Func<string> lookup = () => $"Lookup Repository(#{_config.RepositoryId} {_config.Repository.Value.FormatValue()} Keyword: {keyword})";
                    lookupData = itemsFilteredTask.Result.Select((valueMapDictionary a) => ToVisual(a, lookup)).ToList();
                }
                catch (Exception e)
                {
                    WpfStuff.Error($"{Localization.ExtraAttributes_Error_GetLookupValues}\n\n" +
                       $"Extra Attribute Field: {attributeDefinition.Name}\n" +
                       $"Using repository #{_config.RepositoryId} with keyword {keyword.FormatValue()}\n" +
                       $"Error: {e.Message}", e);
                    return null;
                }
            }

            // Stored only after both the lookup and the row conversion succeeded.
            _attributeDefinition = attributeDefinition;

            return new Curion.WPF.Controls.Form.CreateControl(
            (object obj, string header, string propName) =>
            {
                // A definition Header wins; otherwise the property name is turned from camel case
                // into a label, and a label that is blank after trimming hides the heading.
                var lblContent = string.IsNullOrEmpty(attributeDefinition.Header) ? Curion.WPF.Controls.mSupport.CamelToName(header) : attributeDefinition.Header;
                // The combo shows LookupValueVisual.Value and stores Key as the bound value;
                // ControlCreated and selectionChanged tie each created combo into the cascade
                // below.
                return new igComboEditorFactory()
                {
                    Path = Curion.WPF.Controls.mSupport.GetPath(obj, propName),
                    SuppressHeading = string.IsNullOrEmpty(lblContent.Trim()),
                    Header = lblContent,
                    ItemsSource = lookupData,
                    DisplayPath = nameof(LookupComboEditorControl.LookupValueVisual.Value),
                    ValuePath = nameof(LookupComboEditorControl.LookupValueVisual.Key),
                    Height = 24,
                    Stretch = true,
                    MaxWidth = double.NaN,
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
                    IsMultiple = _config.IsMultiple,
                    UseContains = _config.UseContains,
                    SelectionChanged = selectionChanged,
                    ControlCreated = ControlCreated
                };
            });
        }

        /// <summary>
        /// Converts one lookup row: SEQID must exist (null or empty gives -1), PARENTSEQID may be
        /// absent and then gives -1, and the configured key and display columns must exist or
        /// GetObject throws.
        /// </summary>
        LookupComboEditorControl.LookupValueVisual ToVisual(valueMapDictionary a, Func<string> lookup) => new LookupComboEditorControl.LookupValueVisual()
        {
            SeqId = GetInt(a, SEQID, lookup, -1),
            ParentSeqId = a.ContainsKey(PARENTSEQID) ? GetInt(a, PARENTSEQID, lookup, -1) : -1,
            Key = GetString(a, _config.KeyColumn, lookup)?.ToString(),
            Value = GetString(a, _config.DisplayColumn, lookup)?.ToString(),
            Others = GetColumnMappingsValues(a, _config.ColumnMappings)
        };

        /// <summary>
        /// A null or empty map throws ArgumentNullException and a missing key throws
        /// ArgumentException listing the existing keys; mapName is invoked only to build these
        /// messages.
        /// </summary>
        object GetObject(valueMapDictionary map, string key, Func<string> mapName)
        {
            if (map == null) {
                throw new ArgumentNullException(
                    nameof(map),
                    $"The given key {key.FormatValue()} was not present in the dictionary {mapName?.Invoke()}. The dictionary is is null.");
            }
            if (!map.Any()) {
                throw new ArgumentNullException(
                    nameof(map),
                    $"The given key {key.FormatValue()} was not present in the dictionary {mapName?.Invoke()}. The dictionary is empty.");
            }
            if (map.TryGetValue(key, out var value)) return value;
            throw new ArgumentException(
                $"The given key {key.FormatValue()} was not present in the dictionary {mapName?.Invoke()}. Existing keys are: {map.Keys.JoinNotNull(", ")}",
                nameof(map));
        }

        string GetString(valueMapDictionary map, string key, Func<string> mapName)
        {
            var value = GetObject(map, key, mapName);
            return ToString(value);
        }

        int GetInt(valueMapDictionary map, string key, Func<string> mapName, int defaultIfNullOrEmptyString)
        {
            var value = GetObject(map, key, mapName);
            return ToInt(value, defaultIfNullOrEmptyString);
        }

        /// <summary>
        /// Maps each configured lookup column to the attribute common name it should fill. Columns
        /// absent from the row are logged and skipped; two mappings with the same
        /// AttributeCommonName make Dictionary.Add throw, which GetFactoryControl reports as a
        /// conversion error.
        /// </summary>
        valueMapAttributeDictionary GetColumnMappingsValues(valueMapDictionary all, ColumnMappingsCollection columnMappings)
        {
            var result = new valueMapAttributeDictionary();
            foreach (var cm in columnMappings)
            {
                if (!all.ContainsKey(cm.LookupColumnName))
                {
                    _log.Warning("LookupComboEditor configured to use RepositoryLookup Column called {LookupColumnName} (but it does not exist)", cm.LookupColumnName);
                    continue;
                }

                string value = ToString(all[cm.LookupColumnName]);
                result.Add(cm.AttributeCommonName, value);
            }
            return result;
        }

        /// <summary>
        /// Null stays null and strings pass through; every other value, int and DateTime included,
        /// reaches the single Format(object), which formats through interpolation with the current
        /// culture.
        /// </summary>
        string ToString(object value)
        {
            if (value == null) return null;
            if (value is string sVal) return sVal;
            if (value is int iVal) return Format(iVal);
            if (value is DateTime dVal) return Format(dVal);
            return Format(value);
        }

        string Format(object value) => $"{value}";

        /// <summary>
        /// Null or an empty string gives the default, e.g. "" with -1 gives -1, while "42" gives
        /// 42. Other strings and non-int values go through Convert.ToInt32, which throws on
        /// non-numeric text or values outside the int range.
        /// </summary>
        static int ToInt(object value, int defaultIfNullOrEmptyString)
        {
            if (value == null) return defaultIfNullOrEmptyString;
            if (value is int iVal) return iVal;
            if (value is string sVal)
            {
                if (string.IsNullOrEmpty(sVal)) return defaultIfNullOrEmptyString;
                return Convert.ToInt32(sVal);
            }
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Marks this instance's next selection change as the first one of a new control, and
        /// records once the user has focused the combo.
        /// </summary>
        void ControlCreated(Infragistics.Controls.Editors.XamComboEditor ctl)
        {
            _isNewControl = true;
            ctl.GotFocus += (s, e) =>
            {
                _gotFirstFocus = true;
            };
        }

        bool _isNewControl { get; set; }
        bool _gotFirstFocus { get; set; }

        /// <summary>
        /// Fills mapped attributes, aligns the parent chain with the selection, then filters
        /// children starting from the topmost ancestor so each level sees its parent's final
        /// selection. Errors are shown rather than thrown, and _working is cleared in finally.
        /// </summary>
        protected void selectionChanged(object sender)
        {
            if (_working) return;
            try
            {
                // Only the first change after ControlCreated counts as new because the flag is
                // reset right away; once the combo has had focus even that first change counts as
                // not new, which lets FillOthers overwrite other attributes.
                var isNewControl = _isNewControl;
                var modelMode = Scope.Mode;
                _isNewControl = false;
                if(_gotFirstFocus)
                {
                    // by the first SelectionChanged, lookups should not be changed..
                    isNewControl = false;
                }

                _working = true;

                dbg_me = new LookupLocator(ViewModelWPF, _attributeDefinition);
                FillOthers(lookupLocator: dbg_me, isNewControl, modelMode);
                (Nornenia.Unify.Common.ExtraAttributeDefinition parentAttribute, List<ILookupLocator> parents) = SetParentItems(lookupLocator: dbg_me);
                dbg_parents = parents;
                // Parents come topmost first, so the child walk starts at the root ancestor; with
                // no parent it starts at this control.
                var parent = parents.FirstOrDefault() ?? dbg_me;
                dbg_childs = SetChildItems(locator: parent);
                return;
            }
            catch (Exception e)
            {
                WpfStuff.Error("An error occurred while evaluating Related Lookup", e);
                return;
            }
            finally
            {
                _working = false;
            }
        }
        /// <summary>
        /// Copies the selected row's Others values into Scope.FormDict for each mapped attribute
        /// that exists, has a data source and has a data-provider plugin; anything missing is
        /// logged and skipped.
        /// </summary>
        void FillOthers(ILookupLocator lookupLocator, bool isNewControl, ModelModes modelMode)
        {
            // no one will write to our Others-Cols, when we are in isMultiple, because otherwise we would have evaluated differently their items! (mainly for Hirarchies)
            var isMultiple = lookupLocator.Config?.IsMultiple;
            if (isMultiple ?? false) return;

            var combo = lookupLocator.Control;
            if (combo == null) return;

            var selectedItem = combo.SelectedItem as LookupComboEditorControl.LookupValueVisual;
            if (selectedItem == null) return;

            foreach (var otherCommonName in selectedItem.Others.Keys)
            {
                var otherAttribute = Scope.CurrentConfig.Attributes.GetByName(otherCommonName);
                if (otherAttribute == null)
                {
                    _log.Warning("SelectionChanged on {OtherCommonName}: Configured to fill a non existent ExtraAttribute!", otherCommonName);
                    continue;
                }

                var dataSource = Scope.CurrentConfig.DataProviderSources.FirstOrDefault(a => a.SourceName == otherAttribute.DataSourceName);
                if (dataSource == null)
                {
                    _log.Warning("SelectionChanged on {OtherCommonName}: DataSourceName {OtherDataSourceName} of ExtraAttribute {OtherCommonName2} not found.", otherCommonName, otherAttribute.DataSourceName, otherCommonName);
                    continue;
                }

                IExtraAttributeDataProvider dp = Scope.UiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginByName(dataSource.SourceName);
                if (dp == null)
                {
                    _log.Warning("SelectionChanged on {OtherCommonName}: DP of DataSourceName {DataProviderSource} not found.", otherCommonName, dataSource.SourceName);
                    continue;
                }

                var updatedWithUser = false; // no ModelModes value marks user input and no caller sets one
                var dpIsNone = dp is NoneDataProvider;

                // Example: on a fresh, never focused combo isNewControl is true, so only
                // attributes whose provider is NoneDataProvider are overwritten; after focus, or
                // on any later change, every mapped attribute is.
                var shouldUpdate = updatedWithUser || dpIsNone || !isNewControl;
                _log.Debug("SelectionChanged on {OtherCommonName', DP {DataProviderSource} of type {Type}, isNewControl={IsNewControl}, Mode={ModelMode}: {ShouldUpdate}", otherCommonName, dataSource.SourceName, typeof(NoneDataProvider).Name, isNewControl, modelMode, shouldUpdate ? "Updating..." : "NOT Updating!");
                if (shouldUpdate)
                {
                    Scope.FormDict[otherCommonName] = selectedItem.Others[otherCommonName];
                }
            }
        }

        (Nornenia.Unify.Common.ExtraAttributeDefinition lookupAttribute, List<ILookupLocator> lookupLocators) SetParentItems(ILookupLocator lookupLocator, List<int> parentSeqIds = null)
        {
            // Walks up the ParentLookupCommonName chain: selects parent items whose SeqId matches
            // this combo's ParentSeqIds, then recurses with the parent's selected ParentSeqIds.
            // Returns the topmost definition reached and the parent locators, topmost first;
            // parentSeqIds is null only on the first call.
            var lookupLocatorCfg = lookupLocator.Config;
            var parentLookupCommonName = lookupLocatorCfg?.ParentLookupCommonName;
            // No parent configured: this definition is the top and there are no parents.
            if (string.IsNullOrEmpty(parentLookupCommonName)) return (lookupLocator.Definition, new List<ILookupLocator>());

            var parentLocator = new LookupLocator(ViewModelWPF, Scope.CurrentConfig.Attributes.GetByName(lookupLocatorCfg.ParentLookupCommonName));

            var parents = new List<ILookupLocator>() { parentLocator };

            // An unknown parent name still leaves its locator, with a null Definition, in the
            // returned list.
            if (parentLocator.Definition == null)
            {
                WpfStuff.Error($"Attribute {lookupLocator.Definition.Name} has ParentLookup {parentLookupCommonName} which cannot be found!");
                return (lookupLocator.Definition, parents);
            }

            // A parent that has no rendered combo is left untouched and ends the walk.
            if (parentLocator.Control == null) return (lookupLocator.Definition, parents);

            // Multi-selection is read from the rendered control's visible checkboxes, not from the
            // config.
            var isMultiple = parentLocator.Control.CheckBoxVisibility == Visibility.Visible;

            // On the first call the ids come from this combo's selection; with nothing selected
            // every parent SeqId is used, so a multi parent gets all items selected and a single
            // parent whose selection is not among them gets the first item.
            if (parentSeqIds == null)
            {
                parentSeqIds = FindSelectedSeqIds(lookupLocator, PARENTSEQID);
                if (parentSeqIds == null)
                {
                    parentSeqIds = parentLocator.Control.Items.Select(a => (a.Data as LookupComboEditorControl.LookupValueVisual).SeqId).ToList();
                }
            }

            // Matching items are added to the current selection, never removed; e.g. selected {A}
            // plus matches {B} gives {A, B}.
            if (isMultiple)
            {
                var newsel = new ObservableCollection<object>(parentLocator.Control.SelectedItems.Union(parentLocator.Control.Items.Where(i => parentSeqIds.Contains((i.Data as LookupComboEditorControl.LookupValueVisual).SeqId)).Select((i) => i.Data)));
                parentLocator.Control.SelectedItems = newsel;
            }
            else if (parentSeqIds.Any())
            {
                // Single: a selection that already matches is kept; otherwise the first matching
                // item is selected, or null when none match.
                var set = parentLocator.Control.Items.Where(i => parentSeqIds.Contains((i.Data as LookupComboEditorControl.LookupValueVisual).SeqId)).Select((i) => i.Data).ToArray();
                if (!set.Contains(parentLocator.Control.SelectedItem))
                {
                    parentLocator.Control.SelectedItem = set.FirstOrDefault();
                }
            }

            // Recursion stops at a parent without its own parent, which is returned as the topmost
            // definition.
            if (string.IsNullOrEmpty(parentLocator.Config?.ParentLookupCommonName)) return (parentLocator.Definition, parents);

            // multiselect?
            var parentsParentSeqIds = new List<int>();
            // Grandparent ids come from the parent's selection after the change above; items
            // loaded without PARENTSEQID contribute -1, and no selection gives an empty list,
            // which leaves the grandparent's selection as it is.
            if (isMultiple)
            {
                parentsParentSeqIds = parentLocator.Control.SelectedItems.Cast<LookupComboEditorControl.LookupValueVisual>().Select((i) => i.ParentSeqId).ToList();
            }
            else if (parentLocator.Control.SelectedItem != null)
            {
                parentsParentSeqIds = new List<int>() { (parentLocator.Control.SelectedItem as LookupComboEditorControl.LookupValueVisual).ParentSeqId };
            }

            var r = SetParentItems(parentLocator, parentsParentSeqIds);
            // Ancestors found higher up go in front, keeping the list ordered topmost first.
            parents.InsertRange(0, r.lookupLocators);

            return (r.lookupAttribute, parents);
        }

        /// <summary>
        /// Walks down: filters the child combo to items whose ParentSeqId is among the given ids,
        /// then recurses into the child with the ids selected there. Returns the child locators
        /// top-down; only the first child found at each level is followed.
        /// </summary>
        List<ILookupLocator> SetChildItems(ILookupLocator locator, List<int> parentSeqIds = null)
        {
            var childDefinition = FindChildLookup(locator.Definition);
            if (childDefinition == null) return new List<ILookupLocator>();

            var childLocator = new LookupLocator(ViewModelWPF, childDefinition);

            var childs = new List<ILookupLocator>() { childLocator };

            // On the first call the ids are this locator's selected SeqIds; null when nothing is
            // selected, which removes the child's filter.
            if (parentSeqIds == null) parentSeqIds = FindSelectedSeqIds(locator, SEQID);

            if (childLocator.Control == null) return childs;

            var isMultiple = childLocator.Control.CheckBoxVisibility == Visibility.Visible;

            var filteredView = UpdateItemSourceFilter(childLocator.Control, parentSeqIds);

            List<int> newSeqIds = new List<int>();
            // Ids for the next level: with no selection, every item still visible after filtering,
            // so the grandchild shows children of any of them; otherwise the selected SeqIds.
            if (childLocator.Control.SelectedItems.Count == 0)
            {
                newSeqIds = filteredView.Cast<LookupComboEditorControl.LookupValueVisual>().Select((i) => i.SeqId).ToList();
            }
            else if (isMultiple)
            {
                newSeqIds = childLocator.Control.SelectedItems.Cast<LookupComboEditorControl.LookupValueVisual>().Select((i) => i.SeqId).ToList();
            }
            else if (childLocator.Control.SelectedItem != null)
            {
                newSeqIds = new List<int>() { (childLocator.Control.SelectedItem as LookupComboEditorControl.LookupValueVisual).SeqId };
            }

            childs.AddRange(SetChildItems(locator: childLocator, parentSeqIds: newSeqIds));

            return childs;
        }

        /// <summary>
        /// Returns the first Lookup_Combo attribute whose config names lookupAttribute as its
        /// parent, or null; string.Equals compares the names ordinally and case-sensitively.
        /// </summary>
        Nornenia.Unify.Common.ExtraAttributeDefinition FindChildLookup(Nornenia.Unify.Common.ExtraAttributeDefinition lookupAttribute)
        {
            foreach (var attr in _otherLookupDefinitions)
            {
                var cfg_src = Base.GetMyConfig(attr);
                if (cfg_src != null && string.Equals(cfg_src.ParentLookupCommonName, lookupAttribute.Name))
                {
                    return attr;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the selected items' SeqIds, or their ParentSeqIds for any idName other than
        /// SEQID. A combo that is not rendered gives an empty list, while a rendered one with
        /// nothing selected gives null, which callers read as no selection.
        /// </summary>
        List<int> FindSelectedSeqIds(ILookupLocator locator, string idName)
        {
            var combobox = locator.Control;
            if (combobox == null) return new List<int>();

            if (combobox.CheckBoxVisibility == Visibility.Visible)
            {
                // multi
                if (combobox.SelectedItems != null && combobox.SelectedItems.Count > 0)
                {
                    return combobox.SelectedItems?.Cast<LookupComboEditorControl.LookupValueVisual>().Select((i) => idName == SEQID ? i.SeqId : i.ParentSeqId).ToList();
                }
            }
            else
            {
                // single
                var selectedItem = combobox.SelectedItem as LookupComboEditorControl.LookupValueVisual;
                if (selectedItem != null)
                {
                    return new List<int>() { idName == SEQID ? selectedItem.SeqId : selectedItem.ParentSeqId };
                }
            }

            return null;
        }

        /// <summary>
        /// Sets a filter on the default view of the child's items: null or empty ids show every
        /// item, otherwise only items whose ParentSeqId is listed, e.g. ids {3} keeps rows with
        /// ParentSeqId 3 and hides those with -1. The view becomes ItemsSource and is returned to
        /// SetChildItems.
        /// </summary>
        ICollectionView UpdateItemSourceFilter(Infragistics.Controls.Editors.XamComboEditor childCombo, List<int> parentSeqIds = null)
        {
            // our ItemsSource is ICollectionView - will be rebuild every time we need to filer for child entries
            ICollectionView itemsView = CollectionViewSource.GetDefaultView(childCombo.ItemsSource);
            if (parentSeqIds == null || parentSeqIds.Count == 0)
            {
                itemsView.Filter = (item) => { return true; };
            }
            else
            {
                itemsView.Filter = (item) => parentSeqIds.Contains((item as LookupComboEditorControl.LookupValueVisual).ParentSeqId);
            }
            childCombo.ItemsSource = itemsView;

            return itemsView;
        }

        #endregion
    }
}
