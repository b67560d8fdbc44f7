/*
 * Edits an extra-attribute plugin configuration in a WPF dialog: field definitions, data-provider
 * sources, an XML layout text and per-culture localizations of field names. The PluginConfig
 * setter builds a Config and hands it to the ConfigData setter, which loads the layout into
 * layoutEditor, passes the config to the view model and sorts the sources. The ConfigData getter
 * copies the editor text back into Layout before returning, so every read through ConfigData or
 * PluginConfig sees the current layout. Buttons bind to command properties through DataContext =
 * this, and the property-grid handlers attach plugin-specific Config objects and show or hide grid
 * rows by rewriting BrowsableAttribute. The translate command fills missing target-culture
 * localizations under a progress dialog.
 */
#pragma warning disable IDE0019 // Use pattern matching
#pragma warning disable S3267 // Loops should be simplified with "LINQ" expressions
#pragma warning disable IDE0090 // Use 'new(...)'
#pragma warning disable S125 // Sections of code should not be commented out
#pragma warning disable S1135 // Track uses of "TODO" tags

using GTranslate.Results;
using GTranslate.Translators;

using IGSyntaxParsingEngine.Samples.Languages;

using Infragistics.Controls.Editors;
using Infragistics.Documents;
using Infragistics.Windows.DataPresenter.Events;

using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation.ValidationRules;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;

using log4net;

using Microsoft.Win32;

using Nornenia.Unify.Common;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public partial class ConfigWindow : Window, IPluginConfigWindow
    {
        /// <summary>
        /// One logger per class, named after the declaring type found by reflection.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The same instance that ConfigData returns; the add and delete commands change its lists
        /// directly, and the ConfigData getter only refreshes Layout on it.
        /// </summary>
        protected Config currentConfig;
        public ElementFormat CurrentElementFormat { get; }

        /// <summary>
        /// The default is a shared empty list until UpdateAvailableTokens assigns a freshly built
        /// one.
        /// </summary>
        public static readonly DependencyProperty AvailableTokensProperty = DependencyProperty.Register("AvailableTokens", typeof(IList<string>), typeof(ConfigWindow), new PropertyMetadata(new List<string>()));

        public Config ConfigData
        {
            get
            {
                // Skipped before a document exists, so Layout then keeps whatever the config
                // already held.
                if (layoutEditor?.Document != null)
                {
                    using (var ms = new MemoryStream())
                    {
                        layoutEditor.Document.Save(ms);
                        // Save leaves the stream position at the end; without rewinding, ReadToEnd
                        // would return an empty string and wipe the layout.
                        ms.Seek(0, SeekOrigin.Begin);
                        using (var sr = new StreamReader(ms))
                        {
                            currentConfig.Layout = sr.ReadToEnd();
                        }
                    }
                }
                return currentConfig;
            }
            set
            {
                currentConfig = value;
                // Every loaded definition is put into config mode; a null config or attribute list
                // is passed over here.
                currentConfig?.Attributes?.ForEach(ea => ea.IsInConfigMode = true);

                // A new document is created on every set rather than editing the old one; the XML
                // language supplies the classification that the constructor's appearance map
                // colours.
                layoutEditor.Document = new TextDocument() { Language = CustomXMLLanguage.Instance };
                layoutEditor.Document.InitializeText(currentConfig.Layout);
                try
                {
                    // Any exception from the view model is swallowed so the rest of the setter
                    // still runs.
                    ViewModel.CurrentConfig = value;
                }
                catch { }

                // The list is replaced by a copy sorted by SourceName, so ListBoxSources indexes
                // follow alphabetical order after every load or import.
                currentConfig.DataProviderSources = currentConfig.DataProviderSources.OrderBy(ds => ds.SourceName).ToList();
            }
        }

        public Dictionary<string, string> PluginConfig
        {
            get
            {
                // Goes through the ConfigData getter, so the converted dictionary includes the
                // editor's current layout text.
                return ConfigData.ConvertToPluginConfig();
            }
            set
            {
                // Routes through the ConfigData setter, which also reloads the editor and sorts
                // the sources.
                ConfigData = new Config(value);
            }
        }

        public IList<string> AvailableTokens
        {
            get { return (IList<string>)GetValue(AvailableTokensProperty); }
            set { SetValue(AvailableTokensProperty, value); }
        }

        private void UpdateAvailableTokens()
        {
            // Tokens come from the element format plus the current attribute definitions and are
            // sorted alphabetically; reading ConfigData also syncs the layout as a side effect.
            AvailableTokens = new Tokenizer().GetAvailableTokens(CurrentElementFormat, ConfigData?.Attributes).OrderBy(a => a).ToList();
        }
        /// <summary>
        /// Recomputed on focus so fields added or renamed since the last build show up as tokens.
        /// </summary>
        private void TextItemNameTemplate_GotFocus(object sender, RoutedEventArgs e)
        {
            UpdateAvailableTokens();
        }

        /// <summary>
        /// Two separate lists of CultureVisual objects, so the source and target pickers never
        /// share instances.
        /// </summary>
        public List<CultureVisual> AvailableFromCultures { get; } = SupportedCultures.AllTwoLetterISO.Select(x => new CultureVisual(x)).ToList();
        public List<CultureVisual> AvailableToCultures { get; } = SupportedCultures.AllTwoLetterISO.Select(x => new CultureVisual(x)).ToList();

        public ConfigWindow()
        {
            // Must run first: it creates layoutEditor and the property grids used by the rest of
            // this constructor and by the ConfigData setter.
            InitializeComponent();

            var appearanceMap = new ClassificationAppearanceMap();
            layoutEditor.ClassificationAppearanceMap = appearanceMap;
            // Identifier tokens in the layout XML are drawn blue and bold; the returned entry is
            // not needed.
            _ = appearanceMap.AddMapEntry(ClassificationType.Identifier, new TextDocumentAppearance() { Foreground = new SolidColorBrush(Colors.Blue), FontBold = true }, true);

            PropertyGridField.PropertyGenerator = new LocalizedPropertyGenerator();
            PropertyGridSource.PropertyGenerator = new LocalizedPropertyGenerator();

            // Both pickers start on the first supported culture.
            SelectedFromCulture = AvailableFromCultures.FirstOrDefault();
            SelectedToCulture = AvailableToCultures.FirstOrDefault();
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the controls exist before PluginConfig is
        /// assigned.
        /// </summary>
        public ConfigWindow(ElementFormat currentElementFormat, Dictionary<string, string> pluginConfig) : this()
        {
            CurrentElementFormat = currentElementFormat ?? throw new ArgumentNullException(nameof(currentElementFormat));
            // Throws before DataContext is set if either argument is null.
            PluginConfig = pluginConfig ?? throw new ArgumentNullException(nameof(pluginConfig));

            // Set after the config is loaded, so bindings resolve against the loaded data.
            DataContext = this;

            UpdateAvailableTokens();
        }

        #region binding 

        /// <summary>
        /// Each get creates a new command; canSave blocks saving while any field name is blank.
        /// </summary>
        public DelegateCommand btnSaveConfig
        {
            get
            {
                // Example: names "A" and " " give false, because the second is whitespace only.
                Func<bool> canSave = () =>
                {
                    var result = true;
                    foreach (var a in ConfigData.Attributes)
                    {
                        if (string.IsNullOrWhiteSpace(a.Name))
                        {
                            result = false;
                        }
                    }
                    return result;
                };
                return new DelegateCommand(() =>
                {
                    // Groups definitions by Name with default case-sensitive string equality;
                    // names Field1, Field2, Field1 give Field1 with count 2, so yyy yields Field1
                    // and the message lists it, while "Field1" and "field1" count as different.
                    var xx = from xxx in ConfigData.Attributes
                             group xxx by xxx.Name into g
                             select new
                             {
                                 g.Key,
                                 Count = g.Count()
                             };
                    var yyy = from xxxx in xx
                              where xxxx.Count > 1
                              select xxxx.Key;

                    if (yyy.Any())
                    {
                        MessageBox.Show(this, string.Format(Localization.ExtraAttributes_DuplicateCommonNames, yyy.ToStringJoin(", ")), Localization.ExtraAttributes_Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    // A true result tells the caller to read PluginConfig; a duplicate name
                    // returns above and leaves the dialog open.
                    DialogResult = true;
                    Close();
                }, canSave);
            }
        }

        public ICommand btnCancelConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DialogResult = false;
                    Close();
                });
            }
        }

        public Visibility btnGuiEditorVisible
        {
            get
            {
                // Always Collapsed, so the GUI editor button below is hidden even though its
                // command exists.
                return Visibility.Collapsed;
            }
        }
        public ICommand btnGuiEditor
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    LayoutEditor.GuiEditor gui = new LayoutEditor.GuiEditor();
                    gui.Init(currentConfig.Layout, ConfigData.Attributes);
                    if (gui.ShowDialog() == true)
                    {
                        // Reading ConfigData first syncs the editor text; reassigning then runs
                        // the setter, which reloads the editor with the layout from the GUI
                        // editor.
                        var config = ConfigData;
                        config.Layout = gui.Layout;
                        ConfigData = config;
                    }
                });
            }
        }

        /// <summary>
        /// Extra types for the serializer so that config subclasses on attributes and sources
        /// survive export and import; both commands use this same list.
        /// </summary>
        private Type[] getAllKnownTypes()
        {
            var knownTypes = new List<Type>();
            knownTypes.AddRange(ConfigData.getAttributeConfigExtraTypes());
            knownTypes.AddRange(ConfigData.getDataProviderSourceConfigExtraTypes());
            return knownTypes.ToArray();
        }

        public ICommand btnExportConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    var saveFileDialog = new SaveFileDialog()
                    {
                        Filter = "PluginInfo XML|*.xml",
                        Title = Localization.ExtraAttributes_ExportDialogTitle,
                        FileName = "ExtraAttributes_PluginConfig.xml",
                    };
                    var result = saveFileDialog.ShowDialog();

                    if (result == true && !string.IsNullOrEmpty(saveFileDialog.FileName))
                    {
                        // Serializes ConfigData, so the exported XML includes the current editor
                        // text.
                        File.WriteAllText(saveFileDialog.FileName, Storage.Serialize(ConfigData, true, getAllKnownTypes()));
                    }
                });
            }
        }
        public ICommand btnImportConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    var openFileDialog = new OpenFileDialog()
                    {
                        Filter = "PluginInfo XML|*.xml",
                        Title = Localization.ExtraAttributes_ImportDialogTitle,
                    };
                    var result = openFileDialog.ShowDialog();
                    if (result == true && !string.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        var xml = File.ReadAllText(openFileDialog.FileName);
                        // Replaces the whole config through the setter; read or deserialization
                        // errors are not caught here.
                        ConfigData = Storage.Deserialize<Config>(xml, getAllKnownTypes());
                    }
                });
            }
        }

        /// <summary>
        /// Built on first read and then cached for the window's lifetime: one pair per editor
        /// plugin, its key name with its display name, ordered by key name.
        /// </summary>
        List<KeyValuePair<string, string>> _availableFormats;
        public IEnumerable<KeyValuePair<string, string>> AvailableFormats
        {
            get
            {
                if (_availableFormats == null)
                {
                    _availableFormats = new List<KeyValuePair<string, string>>();
                    var plugins = ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginsAndMetadata();
                    foreach (var key in plugins.Keys.OrderBy(k => k.Name))
                    {
                        _availableFormats.Add(new KeyValuePair<string, string>(key.Name, plugins[key].DisplayName));
                    }
                }
                return _availableFormats;
            }
        }

        public IEnumerable<string> AvailableValidationRules
        {
            get
            {
                // Rebuilt on every read; the empty string inserted first lets a field have no
                // validation rule.
                var result = ViewModel.ValidationRulesController.ValidationRules.OrderBy(r => r.Metadata.Name).Select(r => r.Metadata.Name).ToList();
                result.Insert(0, string.Empty);
                return result;
            }
        }

        private IEnumerable<string> _availableDataProviderNames;
        public IEnumerable<string> AvailableDataProviderNames
        {
            get
            {
                if (_availableDataProviderNames == null)
                {
                    // GetPluginNames runs once, but OrderBy is deferred, so the cached sequence
                    // sorts that result again each time it is enumerated.
                    _availableDataProviderNames = ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginNames().OrderBy(p => p);
                }
                return _availableDataProviderNames;
            }
        }

        public ICommand btnAddField
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Name uses Count + 1: with three fields the new one is Field4. After a
                    // deletion this can repeat an existing name, and saving then reports the
                    // duplicate.
                    currentConfig.Attributes.Add(new ExtraAttributeDefinition()
                    {
                        DataSourceName = ExtraAttributeProvider.Blob.ToString(),
                        Format = ExtraAttributeFormat.Text.ToString(),
                        FormatParam = string.Empty,
                        Header = string.Empty,
                        IsRequired = false,
                        Name = string.Format("Field{0}", currentConfig.Attributes.Count + 1),
                        IsInConfigMode = true,
                    });
                    // The list raises no change notifications, so the list box and the
                    // localization grid must be refreshed by hand.
                    ListBoxFields.Items.Refresh();
                    // Clearing DataSource before reassigning the same list makes the grid rebind
                    // to the changed contents.
                    gridLocalizations.DataSource = null;
                    gridLocalizations.DataSource = ConfigData.Attributes;
                    ListBoxFields.SelectedIndex = currentConfig.Attributes.Count - 1;
                });
            }
        }
        public ICommand btnDelField
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // SelectedIndex is -1 when nothing is selected, and nothing is removed then.
                    if (ListBoxFields.SelectedIndex < 0) return;
                    // After removal the first remaining field is selected, or nothing if the list
                    // is now empty.
                    currentConfig.Attributes.RemoveAt(ListBoxFields.SelectedIndex);
                    ListBoxFields.Items.Refresh();
                    gridLocalizations.DataSource = null;
                    gridLocalizations.DataSource = ConfigData.Attributes;
                    if (currentConfig.Attributes.Count > 0)
                    {
                        ListBoxFields.SelectedIndex = 0;
                    }
                });
            }
        }
        /// <summary>
        /// Only a change of Format is handled: the old Config is dropped, and the editor plugin
        /// named by the new value, if any, is initialized with the current attributes and supplies
        /// a fresh Config for this definition.
        /// </summary>
        private void PropertyGridField_PropertyItemValueChanged(object sender, PropertyItemEventArgs e)
        {
            var pg = (sender as XamPropertyGrid);
            var selection = (pg.SelectedObject as ExtraAttributeDefinition);
            if (e.PropertyItem.PropertyName.Equals("Format"))
            {
                // Cleared first, so a format with no plugin leaves Config null and the FormatParam
                // row is shown instead.
                selection.Config = null;
                var plugin = ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginByName(e.PropertyItem.Value as string);
                if (plugin != null)
                {
                    plugin.Initialize(ViewModel._provider, ViewModel._uiStateInstance, ViewModel._eventAggregator, currentConfig.Attributes, null);
                    selection.Config = plugin.GetConfig(selection);
                }
                setConfigVisibility(selection);
                pg.RegenerateProperties();
            }
        }
        /// <summary>
        /// Creates the plugin Config lazily on first selection, seeds empty expressions and then
        /// sets row visibility before the grid regenerates.
        /// </summary>
        private void PropertyGridField_SelectedObjectsChanged(object sender, SelectedObjectsChangedEventArgs e)
        {
            var pg = (sender as XamPropertyGrid);
            var selection = (pg.SelectedObject as ExtraAttributeDefinition);
            if (selection != null)
            {
                if (selection.Config == null)
                {
                    var plugin = ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginByName(selection.Format);
                    if (plugin != null)
                    {
                        plugin.Initialize(ViewModel._provider, ViewModel._uiStateInstance, ViewModel._eventAggregator, currentConfig.Attributes, null);
                        selection.Config = plugin.GetConfig(selection);
                    }
                }
                if (string.IsNullOrEmpty(selection.IsReadonlyExpression?.Value))
                {
                    // An empty expression is seeded from the boolean flag in lower case, e.g.
                    // IsReadonly false gives "false".
                    selection.IsReadonlyExpression.Value = selection.IsReadonly.ToString().ToLowerInvariant();
                }
                if (string.IsNullOrEmpty(selection.IsRequiredExpression?.Value))
                {
                    selection.IsRequiredExpression.Value = selection.IsRequired.ToString().ToLowerInvariant();
                }
                setConfigVisibility(selection);
                pg.RegenerateProperties();
            }
        }
        /// <summary>
        /// Cases: a real Config shows Config and hides FormatParam; ExtraAttributeNOCONFIG hides
        /// both; a null Config shows only FormatParam.
        /// </summary>
        private void setConfigVisibility(ExtraAttributeDefinition attrib)
        {
            setPropertyItemVisibility(attrib, "Config", attrib.Config != null && !(attrib.Config is ExtraAttributeNOCONFIG));
            setPropertyItemVisibility(attrib, "FormatParam", attrib.Config == null);
        }

        #endregion

        #region Translation

        /// <summary>
        /// Bound to the culture pickers; the translate command reads them.
        /// </summary>
        public CultureVisual SelectedFromCulture { get; set; }
        public CultureVisual SelectedToCulture { get; set; }

        public ICommand btnAddDataSource
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Name uses the zero-based count: with two sources the new one is Repository2.
                    currentConfig.DataProviderSources.Add(new ExtraAttributeDataProviderSource()
                    {
                        SourceName = string.Format("Repository{0}", currentConfig.DataProviderSources.Count),
                        DataProviderName = ExtraAttributeProvider.Blob.ToString(),
                        IsReadonly = false,
                        Config = null,
                    });
                    ListBoxSources.Items.Refresh();
                    gridLocalizations.DataSource = null;
                    gridLocalizations.DataSource = ConfigData.Attributes;
                    ListBoxSources.SelectedIndex = currentConfig.DataProviderSources.Count - 1;
                });
            }
        }
        public ICommand btnDelDataSource
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // SelectedIndex is -1 when nothing is selected, and nothing is removed then.
                    if (ListBoxSources.SelectedIndex < 0) return;
                    currentConfig.DataProviderSources.RemoveAt(ListBoxSources.SelectedIndex);
                    ListBoxSources.Items.Refresh();
                    gridLocalizations.DataSource = null;
                    gridLocalizations.DataSource = ConfigData.Attributes;
                    if (currentConfig.DataProviderSources.Count > 0)
                    {
                        ListBoxSources.SelectedIndex = 0;
                    }
                });
            }
        }

        public ICommand btnStartTranslate
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Returns silently when there is nothing to translate or a culture is not
                    // chosen.
                    if (SelectedFromCulture == null || SelectedToCulture == null || ConfigData == null || ConfigData.Attributes == null || ConfigData.Attributes.Count == 0)
                    {
                        return;
                    }

                    var wasSomethingChanged = false;

                    ProgressWindow.Start(p =>
                    {
                        // The lambda writes the captured flag that the check below reads.
                        wasSomethingChanged = Translate(p, SelectedFromCulture, SelectedToCulture, currentConfig.Attributes);

                    }, new ProgressDialogSettings(true, true, false, this, "Translating...", true));

                    if (wasSomethingChanged)
                    {
                        // The grid is rebound only when at least one localization was written.
                        gridLocalizations.DataSource = null;
                        gridLocalizations.DataSource = ConfigData.Attributes;
                    }
                });
            }
        }

        /// <summary>
        /// Walks the attributes in order, reporting progress as cur of max, and translates each
        /// source-culture word only where the target culture has no entry or an empty one. Failures
        /// and empty results are reported per attribute and do not stop the loop; returns true once
        /// any localization was written.
        /// </summary>
        private bool Translate(IProgressDialogContext progress, CultureVisual fromV, CultureVisual toV, List<ExtraAttributeDefinition> attributes)
        {
            log.MyInfo("called");
            log.DebugFunc(() => string.Format("{0}='{1}', {2}='{3}', {4}='{5}'", nameof(fromV), fromV.ToStringEx(), nameof(toV), toV.ToStringEx(), nameof(attributes), attributes.ToStringEx()));

            var wasSomethingChanged = false;

            var translator = new AggregateTranslator();

            var max = attributes.Count;
            progress.Report(0, max, string.Format(Localization.ExtraAttributes_Translate_Start_translation, fromV.DisplayName, toV.DisplayName));

            var cur = 0;
            foreach (var ea in attributes)
            {
                log.DebugFunc(() => string.Format("Processing {0}='{1}'", nameof(ea), ea.ToStringEx()));

                cur++;
                // The out argument overwrites this value, so an attribute without a non-blank
                // source-culture entry is skipped; its Name is never translated.
                var fromWord = ea.Name;
                if (ea.Localizations.TryGetValue(fromV.Name, out fromWord) && !string.IsNullOrWhiteSpace(fromWord))
                {
                    // Target cases: missing or "" is translated; a whitespace-only or filled entry
                    // is kept and the attribute reported as skipped.
                    if (!ea.Localizations.ContainsKey(toV.Name) || (ea.Localizations.TryGetValue(toV.Name, out var toWord) && string.IsNullOrEmpty(toWord)))
                    {
                        log.DebugFunc(() => string.Format("{0}='{1}'", nameof(fromWord), fromWord.ToStringEx()));
                        try
                        {
                            // Blocks until the async call finishes; the arguments are text, target
                            // language, then source language.
                            ITranslationResult result = AsyncHelpers.RunSync<ITranslationResult>(() => translator.TranslateAsync(fromWord, toV.Name, fromV.Name));
                            if (result != null)
                            {
                                log.DebugFunc(() => string.Format("result.Translation='{0}', result.Service='{1}', result.Source='{2}', result.SourceLanguage='{3}', result.TargetLanguage='{4}'", result.Translation.ToStringEx(), result.Service.ToStringEx(), result.Source.ToStringEx(), result.SourceLanguage.ToStringEx(), result.TargetLanguage.ToStringEx()));
                            }
                            // An empty translation is reported but not stored, so the target entry
                            // stays missing or empty.
                            if (result != null && !string.IsNullOrEmpty(result.Translation))
                            {
                                progress.Report(cur, max, string.Format(Localization.ExtraAttributes_Translate_Translated, fromWord, result.Translation));
                                ea.Localizations[toV.Name] = result.Translation;
                                wasSomethingChanged = true;
                            }
                            else
                            {
                                log.Debug("Could not get a result or result.Translation was null or empty");
                                progress.Report(cur, max, string.Format(Localization.ExtraAttributes_Translate_Empty_Result, fromWord), string.Format(Localization.ExtraAttributes_Translate_Empty_Result, fromWord));
                            }
                            // Continuing here skips the "skipped" report at the end of the loop
                            // body.
                            continue;
                        }
                        catch (Exception ex)
                        {
                            log.Exception(ex, string.Format("Translating {0}='{1}', from='{2}', to='{3}'", nameof(fromWord), fromWord.ToStringEx(), fromV.ToStringEx(), toV.ToStringEx()));
                            // The error is logged and reported, then the loop moves on to the next
                            // attribute.
                            progress.Report(cur, max, string.Format(Localization.ExtraAttributes_Translate_Error, fromWord.ToStringEx()), ex?.Message?.ToStringEx());
                            continue;
                        }
                    }
                }
                // Reached when there is no source word or the target entry is already filled.
                log.DebugFunc(() => string.Format("Skippped {0}='{1}'", nameof(ea), ea.ToStringEx()));
                progress.Report(cur, max, string.Format(Localization.ExtraAttributes_Translate_Skipped, ea.Name));
            }

            log.MyInfo("returning");
            log.DebugFunc(() => string.Format("{0}='{1}'", nameof(wasSomethingChanged), wasSomethingChanged));

            return wasSomethingChanged;
        }

        #endregion

        #region Datasource

        /// <summary>
        /// On a new DataProviderName whose metadata exists, the plugin is initialized and, if the
        /// metadata lists config types, Config becomes a new instance of the first type built with
        /// its parameterless constructor; otherwise Config keeps its old value.
        /// </summary>
        private void PropertyGridSource_PropertyItemValueChanged(object sender, PropertyItemEventArgs e)
        {
            var pg = (sender as XamPropertyGrid);
            var selection = (pg.SelectedObject as ExtraAttributeDataProviderSource);
            if (e.PropertyItem.PropertyName.Equals("DataProviderName"))
            {
                var dp = ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginMetadata(e.PropertyItem.Value as string);
                if (dp != null)
                {
                    var plugin = ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginByName(e.PropertyItem.Value as string);
                    if (plugin != null)
                    {
                        plugin.Initialize(ViewModel._provider, ViewModel._uiStateInstance, ViewModel._eventAggregator);
                    }
                    if (dp.ConfigTypes != null)
                    {
                        selection.Config = (ExtraAttributeConfigBase)Activator.CreateInstance(dp.ConfigTypes.First());
                    }
                    setPropertyItemVisibility(selection, "Config", selection.Config != null);
                    pg.RegenerateProperties();
                }
            }
        }
        private void PropertyGridSource_SelectedObjectsChanged(object sender, SelectedObjectsChangedEventArgs e)
        {
            var pg = (sender as XamPropertyGrid);
            var selection = (pg.SelectedObject as ExtraAttributeDataProviderSource);
            if (selection != null)
            {
                // Sources only toggle the Config row; there is no FormatParam counterpart here.
                setPropertyItemVisibility(selection, "Config", selection.Config != null);
                pg.RegenerateProperties();
            }
        }

        private void setPropertyItemVisibility(object obj, string propertyName, bool isVisible)
        {
            // The attribute object comes from the type's property descriptor, not from obj, so the
            // change holds for every instance of that type until set again; the handlers therefore
            // set it before each RegenerateProperties.
            var browsable = (BrowsableAttribute)TypeDescriptor.GetProperties(obj.GetType())[propertyName].Attributes[typeof(BrowsableAttribute)];
            // Writes the framework's private field by name; if that field is not found, GetField
            // returns null and SetValue throws.
            browsable.GetType().GetField("browsable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(browsable, isVisible);
        }

        #endregion Datasource

        #region GridLocalization
        private void GridLocalizations_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // One column per supported culture, e.g. culture "de" binds two-way to the path
            // Localizations[de], so grid edits write into that dictionary entry.
            foreach (var c in SupportedCultures.All)
            {
                var bindingWord = new Binding(string.Format("{0}[{1}]", nameof(ExtraAttributeDefinition.Localizations), c)) { Mode = BindingMode.TwoWay };
                var field = new Infragistics.Windows.DataPresenter.Field()
                {
                    Label = c,
                    Name = c,
                    BindingType = Infragistics.Windows.DataPresenter.BindingType.UseAlternateBinding,
                    AlternateBinding = bindingWord,
                };
                e.FieldLayout.Fields.Add(field);
            }
        }

        #endregion
    }
}
