/*
 * A WPF dialog that edits one plugin configuration: a list of extra attribute definitions, a list
 * of data provider sources and an XML layout text. The configuration arrives as a string
 * dictionary through PluginConfig and becomes a Config. The ConfigData setter pushes it into the
 * layout editor, the scope, the token list and both list boxes, and reading ConfigData first
 * copies the editor text back into Layout. List edits go through shared generic
 * Add/Delete/MoveUp/MoveDown helpers, each followed by a refresh that re-evaluates the button
 * commands. Other commands export or import the config as XML and machine-translate attribute
 * localizations.
 */
using GTranslate.Translators;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Controls;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Classification.LayoutEditor;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using static cyroRel.Plugins.WPF.Localization;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window, IPluginConfigWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for ConfigData. The list command handlers change its Attributes and
        /// DataProviderSources lists directly, so they skip the layout text copy that the
        /// ConfigData getter performs.
        /// </summary>
        protected Config currentConfig;
        /// <summary>
        /// One static logger shared by all instances, tagged with this window type as its source
        /// context.
        /// </summary>
        protected static readonly Serilog.ILogger log = Serilog.Log.ForContext<ConfigWindow>();

        /// <summary>
        /// Set only by the parameterized constructor, which rejects null. UpdateAvailableTokens
        /// passes it to the tokenizer, so it must be set before any config is assigned.
        /// </summary>
        public ElementFormat CurrentElementFormat { get; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling member's name when no argument is given. Callers
        /// in this class pass the name explicitly.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The getter converts the current ConfigData, including the live editor text, into a
        /// dictionary. The setter builds a new Config from the dictionary, applies
        /// Scope.ModuleCache and routes the result through the ConfigData setter, which rebuilds
        /// the whole UI. Scope must already be set when this setter runs.
        /// </summary>
        public Dictionary<string, string> PluginConfig
        {
            get => this.ConfigData.ConvertToPluginConfig();
            set => this.ConfigData = new Config(value).ApplyModuleCache(Scope.ModuleCache);
        }

        /// <summary>
        /// Every read returns the editor's current text as Layout, not the text that was loaded.
        /// The getter therefore has a side effect: it overwrites currentConfig.Layout whenever the
        /// editor holds a document.
        /// </summary>
        public Config ConfigData
        {
            get
            {
                if (this.layoutEditor?.Document != null)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Save leaves the stream position at the end, so the Seek back to the
                        // start is needed. Without it, ReadToEnd would read nothing.
                        this.layoutEditor.Document.Save(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            this.currentConfig.Layout = reader.ReadToEnd();
                        }
                    }
                }
                return this.currentConfig;
            }
            set
            {
                this.currentConfig = value;
                this.currentConfig?.Attributes?.ForEach(ea => ea.IsInConfigMode = true); // Must be called in order to remove Selectors
                // The editor must have a document with its language set before the text is loaded
                // on the next line. This line also assumes value is non-null, because the Layout
                // access there would throw on null.
                InitializeLayoutEditor();
                this.layoutEditor.Document.InitializeText(this.currentConfig.Layout);
                // A failure while handing the config to the scope is logged and swallowed, so the
                // lists and tokens below are still refreshed.
                try
                {
                    this.Scope.CurrentConfig = value; // Make any relevant data available to the calling machinery.
                }
                catch (Exception ex)
                {
                    log.Error(ex, $"Failed to assign the current config");
                }
                this.RaisePropertyChanged(nameof(this.ConfigData));
                // Tokens are recomputed from the new attributes before the lists are refreshed.
                // Each list then selects its first item, or none (-1) when it is empty. For
                // fields, a null Attributes list also gives -1.
                UpdateAvailableTokens();
                ListBoxFieldsRefresh();
                this.ListBoxFields.SelectedIndex = this.currentConfig.Attributes?.Any() ?? false ? 0 : -1;
                ListBoxSourcesRefresh();
                this.ListBoxSources.SelectedIndex = this.currentConfig.DataProviderSources.Any() ? 0 : -1;
            }
        }

        /// <summary>
        /// Assigned only in the parameterized constructor. With the parameterless constructor it
        /// stays null, and the members that use it would throw.
        /// </summary>
        private IExtraAttributesScope Scope { get; }

        /// <summary>
        /// Reuses an existing document and only replaces its language when it differs. Otherwise it
        /// creates a new TextDocument. Errors are logged and not rethrown.
        /// </summary>
        private void InitializeLayoutEditor()
        {
            try
            {
                // Initialize the TextDocument with a Language.
                var doc = this.layoutEditor.Document;
                if (doc != null)
                {
                    if (doc.Language != global::IGSyntaxParsingEngine.Samples.Languages.CustomXMLLanguage.Instance)
                        doc.Language = global::IGSyntaxParsingEngine.Samples.Languages.CustomXMLLanguage.Instance;
                }
                else
                {
                    this.layoutEditor.Document = new Infragistics.Documents.TextDocument();
                    this.layoutEditor.Document.Language = global::IGSyntaxParsingEngine.Samples.Languages.CustomXMLLanguage.Instance;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, $"Failed to initialize the TextDocument");
            }
        }

        /// <summary>
        /// Registered with a PropertyMetadata default instance, which is a single empty list shared
        /// by every window until UpdateAvailableTokens assigns a window-specific list. The callback
        /// raises PropertyChanged on each value change, including changes that do not go through
        /// the CLR setter.
        /// </summary>
        public static readonly DependencyProperty AvailableTokensProperty = DependencyProperty.Register("AvailableTokens", typeof(IList<string>), typeof(ConfigWindow), new PropertyMetadata(new List<string>(), new PropertyChangedCallback(AvailableTokensPropertyChanged)));
        /// <summary>
        /// The setter raises PropertyChanged itself, and the change callback also raises it when
        /// the value actually changes, so one assignment can notify twice.
        /// </summary>
        public IList<string> AvailableTokens
        {
            get
            {
                return (IList<string>)GetValue(AvailableTokensProperty);
            }
            set
            {
                SetValue(AvailableTokensProperty, value);
                RaisePropertyChanged(nameof(AvailableTokens));
            }
        }
        private static void AvailableTokensPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as ConfigWindow;
            if (ctl != null)
            {
                ctl.RaisePropertyChanged(nameof(AvailableTokens));
            }
        }

        /// <summary>
        /// Builds a tokenizer from the scope's provider and UI state and asks it for the tokens
        /// valid for CurrentElementFormat and the current attributes. The tokens are sorted
        /// alphabetically. Reading ConfigData here also syncs the layout text.
        /// </summary>
        private void UpdateAvailableTokens()
        {
            var tknzr = new TokenizerEx(this.Scope.Provider, this.Scope.UiStateInstance);
            this.AvailableTokens = tknzr.GetAvailableTokens(this.CurrentElementFormat, this.ConfigData?.Attributes).OrderBy(a => a).ToList();
        }

        /// <summary>
        /// Recomputes tokens whenever the name template box gains focus, so fields added or renamed
        /// since the last refresh are offered.
        /// </summary>
        private void TextItemNameTemplate_GotFocus(object sender, RoutedEventArgs e)
        {
            UpdateAvailableTokens();
        }

        /// <summary>
        /// The from and to lists each come from a separate call, and the constructor sets their
        /// first entries as the default selections.
        /// </summary>
        public List<CultureVisual> AvailableFromCultures { get; } = CultureVisual.GetAllWithoutCountry();
        public List<CultureVisual> AvailableToCultures { get; } = CultureVisual.GetAllWithoutCountry();

        /// <summary>
        /// Builds the XAML controls, makes the layout editor show identifiers in bold blue, and
        /// gives both property grids a localized property generator. The default cultures become
        /// the first list entries, or null if a list is empty. The commands are created here
        /// because the refresh methods call RaiseCanExecuteChanged on them and expect them to
        /// exist.
        /// </summary>
        public ConfigWindow()
        {
            InitializeComponent();

            var map = new Infragistics.Controls.Editors.ClassificationAppearanceMap();
            layoutEditor.ClassificationAppearanceMap = map;
            map.AddMapEntry(Infragistics.Documents.ClassificationType.Identifier,
                new Infragistics.Controls.Editors.TextDocumentAppearance { Foreground = new SolidColorBrush(Colors.Blue), FontBold = true }, true);
            PropertyGridField.PropertyGenerator = new LocalizedPropertyGenerator();
            PropertyGridSource.PropertyGenerator = new LocalizedPropertyGenerator();
            this.SelectedFromCulture = this.AvailableFromCultures.FirstOrDefault();
            this.SelectedToCulture = this.AvailableToCultures.FirstOrDefault();

            _btnAddField = new DelegateCommand(AddFieldExecute);
            _btnDelField = new DelegateCommand(DeleteFieldExecute, DeleteFieldCanExecute);
            _btnUpField = new DelegateCommand(MoveUpExecute, MoveUpCanExecute);
            _btnDownField = new DelegateCommand(MoveDownExecute, MoveDownCanExecute);
            _btnAddDataSource = new DelegateCommand(AddSourceExecute);
            _btnDelDataSource = new DelegateCommand(DeleteSourceExecute, DeleteSourceCanExecute);
            _btnUpDataSource = new DelegateCommand(MoveUpDataSourceExecute, MoveUpDataSourceCanExecute);
            _btnDownDataSource = new DelegateCommand(MoveDownDataSourceExecute, MoveDownDataSourceCanExecute);
        }

        /// <summary>
        /// The order of assignments matters. Scope and CurrentElementFormat are set before
        /// PluginConfig because the ConfigData setter uses both. DataContext is set after loading
        /// so that bindings see the loaded data. Passing null for the format or the config throws
        /// ArgumentNullException.
        /// </summary>
        public ConfigWindow(ElementFormat currentElementFormat, Dictionary<string, string> pluginConfig, IExtraAttributesScope scope) : this() // Must be public to enable AddInXPlugin to load it via reflection
        {
            this.Scope = scope;
            this.CurrentElementFormat = currentElementFormat ?? throw new ArgumentNullException(nameof(currentElementFormat));
            this.PluginConfig = pluginConfig ?? throw new ArgumentNullException(nameof(pluginConfig));
            this.DataContext = this;
            UpdateAvailableTokens();
        }

        /// <summary>
        /// A new command object is created on each access. Its CanExecute blocks saving while any
        /// attribute name is null, empty or whitespace. An empty attribute list allows saving.
        /// </summary>
        public DelegateCommand btnSaveConfig => new DelegateCommand(SaveConfigExecute, SaveConfigCanExecute);

        private bool SaveConfigCanExecute()
        {
            foreach (var ea in this.ConfigData.Attributes)
            {
                if (string.IsNullOrWhiteSpace(ea.Name))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Groups attributes by their exact Name and collects every name that occurs more than
        /// once. For example, Field1, Field2, Field1 yields "Field1". The error then lists those
        /// names and the dialog stays open. Only with all names unique does DialogResult become
        /// true and the window close.
        /// </summary>
        private void SaveConfigExecute()
        {
            // Validate uniqueness of names:
            var nonUniqueNames = this.ConfigData.Attributes.GroupBy(a => a.Name).Select(g => new { Key = g.Key, Count = g.Count() }).Where(x => x.Count > 1).Select(x => x.Key);
            if (nonUniqueNames.Any())
            {
                MessageBox.Show(this, string.Format(cyroRel.Plugins.WPF.Localization.ExtraAttributes_DuplicateCommonNames, nonUniqueNames.ToStringJoin(", ")), cyroRel.Plugins.WPF.Localization.ExtraAttributes_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Closes with DialogResult false. The edits stay in the in-memory config, and the caller
        /// sees false.
        /// </summary>
        public ICommand btnCancelConfig => new DelegateCommand(() =>
        {
            DialogResult = false;
            Close();
        });

        /// <summary>
        /// Fixed to Collapsed, so the GUI editor button stays hidden even though btnGuiEditor below
        /// is fully wired.
        /// </summary>
        public Visibility btnGuiEditorVisible => Visibility.Collapsed;

        /// <summary>
        /// The GuiEditor receives the layout and attributes. On OK, its layout is written into the
        /// config, and the config is reassigned through the ConfigData setter so the editor text,
        /// tokens and lists reload.
        /// </summary>
        public ICommand btnGuiEditor => new DelegateCommand(() => // display GUI for applying editor actions
        {
            var guiEditor = new GuiEditor();
            guiEditor.Init(this.currentConfig.Layout, this.ConfigData.Attributes);
            var dlgResult = guiEditor.ShowDialog();
            if (dlgResult == true)
            {
                var cfg = this.ConfigData;
                cfg.Layout = guiEditor.Layout;
                ConfigData = cfg;
            }
        });

        /// <summary>
        /// Serializes the current config as XML, passing the extra attribute and data source config
        /// types as known types so their derived config objects can be written. A cancelled dialog
        /// or an empty file name does nothing, and an existing file is overwritten.
        /// </summary>
        public ICommand btnExportConfig => new DelegateCommand(() =>
        {
            SaveFileDialog saveFileDialog = new()
            {
                Filter = "PluginInfo XML|*.xml",
                Title = ExtraAttributes_ExportDialogTitle,
                FileName = "ExtraAttributes_PluginConfig.xml",
            };
            if (saveFileDialog.ShowDialog() == true && !string.IsNullOrEmpty(saveFileDialog.FileName))
            {
                var cfg = this.ConfigData;
                string xml = Helpers.Storage.Serialize(this.ConfigData, true, getAllKnownTypes());
                File.WriteAllText(saveFileDialog.FileName, xml);
            }
        });

        /// <summary>
        /// Deserializes using the known types gathered from the current config, removes duplicate
        /// default data sources, and then replaces the whole config through the setter. Read or
        /// parse errors are not caught here.
        /// </summary>
        public ICommand btnImportConfig => new DelegateCommand(() =>
        {
            OpenFileDialog openFileDialog = new()
            {
                Filter = "PluginInfo XML|*.xml",
                Title = cyroRel.Plugins.Localization.ExtraAttributes_ImportDialogTitle,
            };
            if (openFileDialog.ShowDialog() == true && !string.IsNullOrEmpty(openFileDialog.FileName))
            {
                string xml = File.ReadAllText(openFileDialog.FileName);
                var cfg = Helpers.Storage.Deserialize<Config>(xml, getAllKnownTypes());
                cfg.DropDuplicateDefaultDataSources();
                this.ConfigData = cfg;
            }
        });

        /// <summary>
        /// Concatenates the extra types reported for attribute configs and for data provider source
        /// configs, in that order.
        /// </summary>
        private Type[] getAllKnownTypes()
        {
            var types = new List<Type>();
            types.AddRange(this.ConfigData.getAttributeConfigExtraTypes());
            types.AddRange(this.ConfigData.getDataProviderSourceConfigExtraTypes());
            return types.ToArray();
        }

        private List<KeyValuePair<string, string>> _availableFormats;
        /// <summary>
        /// Filled once on first access and cached for the window's lifetime. It holds (plugin
        /// metadata Name, editor DisplayName) pairs sorted by Name. When the plugin manager is
        /// unavailable, the list is empty and stays empty.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> AvailableFormats
        {
            get
            {
                if (_availableFormats == null)
                {
                    _availableFormats = new List<KeyValuePair<string, string>>();
                    var pgs = Scope.UiStateInstance?.PluginManagerInstance?.extraAttributeEditorPlugins.GetPluginsAndMetadata() ?? new Dictionary<IExtraAttributeEditorMetadata, IExtraAttributeEditor>();
                    foreach (var name in pgs.Keys.OrderBy(k => k.Name))
                    {
                        _availableFormats.Add(new KeyValuePair<string, string>(name.Name, pgs[name].DisplayName));
                    }
                }
                return _availableFormats;
            }
        }

        /// <summary>
        /// Queries the loader on every access and puts an empty string at index 0, so the first
        /// choice means no validation rule.
        /// </summary>
        public IEnumerable<string> AvailableValidationRules
        {
            get
            {
                var rules = Scope.ValidationRulesLoader.GetLoadedValidationRuleNames();
                rules.Insert(0, string.Empty);
                return rules;
            }
        }

        #region ListBoxFields
        /// <summary>
        /// Changing the selection changes which field buttons apply, so their CanExecute is
        /// re-evaluated.
        /// </summary>
        private void ListBoxFields_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxFieldButtonsRaiseCanExecuteChanged();
        }

        public string NameFilter
        {
            get => GetValue(NameFilterProperty) as string;
            set => SetValue(NameFilterProperty, value);
        }

        /// <summary>
        /// Kept in sync with SAYTSelector.NameFilter in both directions. The callback forwards
        /// changes to the selector, and the selector's PropertyChanged writes them back. The loop
        /// ends because a dependency property callback fires only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty NameFilterProperty = DependencyProperty.Register("NameFilter", typeof(string), typeof(ConfigWindow), new PropertyMetadata(null, OnNameFilterChanged));
        private static void OnNameFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as ConfigWindow;
            if (grid != null)
            {
                grid.OnNameFilterChanged(e);
            }
        }

        private SAYTSelector _sAYTSelector;
        /// <summary>
        /// Created lazily on first use. The selector receives the field list box and a function
        /// that builds (name plus a trailing space, index) pairs on each call, so it always sees
        /// the current attributes.
        /// </summary>
        private SAYTSelector SAYTSelector
        {
            get
            {
                if (_sAYTSelector == null)
                {
                    _sAYTSelector = new SAYTSelector(ListBoxFields, () => ConfigData.Attributes.Select((a, i) => (a.Name + " ", i)).ToArray());
                    _sAYTSelector.PropertyChanged += (s, e2) =>
                    {
                        if (e2.PropertyName == nameof(_sAYTSelector.NameFilter))
                        {
                            this.NameFilter = _sAYTSelector.NameFilter;
                        }
                    };
                }
                return _sAYTSelector;
            }
        }
        private void OnNameFilterChanged(DependencyPropertyChangedEventArgs e1)
        {
            this.SAYTSelector.NameFilter = e1.NewValue as string;
        }

        /// <summary>
        /// Text typed while the field list has focus is handed to the selector.
        /// </summary>
        private void ListBoxFields_TextInput(object sender, TextCompositionEventArgs e)
        {
            SAYTSelector.OnPreviewTextInput(sender, e);
        }

        /// <summary>
        /// Items.Refresh makes the list box re-read the plain List, which raises no change
        /// notifications. The grid's DataSource is cleared before the same list is assigned again,
        /// so the grid rebuilds its rows instead of treating the assignment as unchanged.
        /// </summary>
        private void ListBoxFieldsRefresh()
        {
            this.ListBoxFields.Items.Refresh();
            gridLocalizations.DataSource = null;
            gridLocalizations.DataSource = this.ConfigData.Attributes;
            ListBoxFieldButtonsRaiseCanExecuteChanged();
        }

        private void ListBoxFieldButtonsRaiseCanExecuteChanged()
        {
            _btnDelField.RaiseCanExecuteChanged();
            _btnUpField.RaiseCanExecuteChanged();
            _btnDownField.RaiseCanExecuteChanged();
        }

        private readonly DelegateCommand _btnAddField;
        public ICommand btnAddField => _btnAddField;
        /// <summary>
        /// Appends a Text-format field backed by the Blob provider and selects it. The name is
        /// Field plus count+1, so with three fields the new one is Field4. After deletions this can
        /// repeat an existing name, and uniqueness is checked only on save.
        /// </summary>
        private void AddFieldExecute()
        {
            Add(ListBoxFields, currentConfig.Attributes, ListBoxFieldsRefresh,
                new ExtraAttributeDefinition
                {
                    DataSourceName = ExtraAttributeProvider.Blob.ToString(),   // [ExtraAttributeProvider]
                    Format = ExtraAttributeFormat.Text.ToString(),  // [ExtraAttributeFormat]
                    FormatParam = string.Empty,
                    Header = string.Empty,
                    IsRequired = false,
                    Name = $"Field{currentConfig.Attributes.Count + 1}",
                    IsInConfigMode = true,
                });
        }

        private readonly DelegateCommand _btnDelField;
        public ICommand btnDelField => _btnDelField;
        /// <summary>
        /// Delete needs any selected field. Each Execute method re-checks its predicate, because a
        /// command can run without CanExecute being consulted.
        /// </summary>
        private bool DeleteFieldCanExecute()
        {
            return ListBoxFields.SelectedIndex >= 0;
        }
        private void DeleteFieldExecute()
        {
            if (DeleteFieldCanExecute())
                Delete(ListBoxFields, currentConfig.Attributes, ListBoxFieldsRefresh);
        }

        private readonly DelegateCommand _btnUpField;
        public ICommand btnUpField => _btnUpField;
        /// <summary>
        /// Move up needs a selection below the first item (index 1 or higher).
        /// </summary>
        private bool MoveUpCanExecute()
        {
            return ListBoxFields.SelectedIndex > 0;
        }
        private void MoveUpExecute()
        {
            if (MoveUpCanExecute())
                MoveUp(ListBoxFields, currentConfig.Attributes, ListBoxFieldsRefresh);
        }

        private readonly DelegateCommand _btnDownField;
        public DelegateCommand btnDownField => _btnDownField;
        /// <summary>
        /// Move down needs a selection that is not the last item. With 3 items, index 1 passes (2
        /// &lt; 3), and index 2 fails (3 &lt; 3 is false).
        /// </summary>
        private bool MoveDownCanExecute()
        {
            return ListBoxFields.SelectedIndex >= 0 && ListBoxFields.SelectedIndex + 1 < this.ListBoxFields.Items.Count;
        }
        private void MoveDownExecute()
        {
            if (MoveDownCanExecute())
                MoveDown(ListBoxFields, currentConfig.Attributes, ListBoxFieldsRefresh);
        }

        /// <summary>
        /// Reacts only to changes of Format. It drops the old Config and looks up the editor plugin
        /// named by the new format. If one is found, the plugin is initialized with the scope and
        /// supplies a fresh Config. If none is found, Config stays null, which switches the grid to
        /// FormatParam. The handler assumes the selected object is an ExtraAttributeDefinition.
        /// </summary>
        private void PropertyGridField_PropertyItemValueChanged(object sender, Infragistics.Controls.Editors.PropertyItemEventArgs e)
        {
            var pg = sender as Infragistics.Controls.Editors.XamPropertyGrid;
            var ea = pg.SelectedObject as ExtraAttributeDefinition;
            if (e.PropertyItem.PropertyName.Equals("Format")) // ExtraAttributes_Format
            {
                // Get the Editor for the selected Format:
                ea.Config = null;
                var pge = Scope.UiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginByName(e.PropertyItem.Value as string);
                if (pge != null)
                {
                    pge.Initialize(this.Scope);
                    ea.Config = pge.GetConfig(ea);
                }

                SetConfigVisibility(ea);
                pg.RegenerateProperties();
            }
        }
        /// <summary>
        /// When a field is selected, a missing Config is rebuilt from the editor plugin for its
        /// current Format, if that plugin exists. Empty readonly and required expressions are
        /// seeded from the boolean flags as lower-case text, so a true flag gives "true".
        /// Visibility is then applied, and the grid regenerates.
        /// </summary>
        private void PropertyGridField_SelectedObjectsChanged(object sender, Infragistics.Controls.Editors.SelectedObjectsChangedEventArgs e)
        {
            var pg = sender as Infragistics.Controls.Editors.XamPropertyGrid;
            var ea = pg.SelectedObject as ExtraAttributeDefinition;
            if (ea != null)
            {
                if (ea.Config == null)
                {
                    // Might be that an Editor has been removed (eg. after upgrading Modules) -> get the default PropertyGrid
                    var pge = Scope.UiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginByName(ea.Format);
                    if (pge != null)
                    {
                        pge.Initialize(this.Scope);
                        ea.Config = pge.GetConfig(ea);
                    }
                }
                if (string.IsNullOrEmpty(ea.IsReadonlyExpression?.Value))
                    ea.IsReadonlyExpression.Value = ea.IsReadonly.ToString().ToLowerInvariant();
                if (string.IsNullOrEmpty(ea.IsRequiredExpression?.Value))
                    ea.IsRequiredExpression.Value = ea.IsRequired.ToString().ToLowerInvariant();

                SetConfigVisibility(ea);
                pg.RegenerateProperties();
            }
        }
        /// <summary>
        /// Shows or hides the non-generic Config of the ExtraAttributeDefinition so that Format-specific behaviour can be defined (eg. via a CUSTOM editor).
        /// </summary>
        private void SetConfigVisibility(ExtraAttributeDefinition attrib)
        {
            // Config is shown only when it is set and is not an ExtraAttributeNOCONFIG.
            // FormatParam is shown only when Config is null. A NOCONFIG config therefore hides
            // both.
            SetPropertyItemVisibility(attrib, "Config", attrib.Config != null && !(attrib.Config is ExtraAttributeNOCONFIG));
            SetPropertyItemVisibility(attrib, "FormatParam", attrib.Config == null);
        }
        #endregion

        #region ListBoxSources
        /// <summary>
        /// Gets an ordered list of the name of available data source plugins.
        /// </summary>
        private IEnumerable<string> _availableDataProviderNames;
        /// <summary>
        /// Caches the sorted query rather than a list, so the sorting runs again each time the
        /// sequence is enumerated. The plugin name source is fetched only once.
        /// </summary>
        public IEnumerable<string> AvailableDataProviderNames
        {
            get
            {
                if (_availableDataProviderNames == null)
                {
                    _availableDataProviderNames = Scope.UiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginNames().OrderBy(p => p);
                }
                return _availableDataProviderNames;
            }
        }

        /// <summary>
        /// The cultures used by btnStartTranslate. These are plain properties without change
        /// notification.
        /// </summary>
        public CultureVisual SelectedFromCulture { get; set; }
        public CultureVisual SelectedToCulture { get; set; }

        private void ListBoxSources_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxSourcedButtonsRaiseCanExecuteChanged();
        }

        /// <summary>
        /// Re-reads the plain source list and re-evaluates the source buttons. Unlike the field
        /// refresh, it has no grid to rebind.
        /// </summary>
        private void ListBoxSourcesRefresh()
        {
            this.ListBoxSources.Items.Refresh();
            ListBoxSourcedButtonsRaiseCanExecuteChanged();
        }

        private void ListBoxSourcedButtonsRaiseCanExecuteChanged()
        {
            _btnDelDataSource.RaiseCanExecuteChanged();
            _btnUpDataSource.RaiseCanExecuteChanged();
            _btnDownDataSource.RaiseCanExecuteChanged();
        }

        private readonly DelegateCommand _btnAddDataSource;
        public ICommand btnAddDataSource => _btnAddDataSource;
        /// <summary>
        /// Appends a Repository provider source without a Config and selects it. The name uses the
        /// current count without +1, so the first source is Repository0, and with two sources the
        /// new one is Repository2.
        /// </summary>
        private void AddSourceExecute()
        {
            Add(ListBoxSources, currentConfig.DataProviderSources, ListBoxSourcesRefresh,
                new ExtraAttributeDataProviderSource
                {
                    SourceName = $"Repository{currentConfig.DataProviderSources.Count}",
                    DataProviderName = ExtraAttributeProvider.Repository.ToString(),
                    IsReadonly = false,
                    Config = null,
                });
        }

        private readonly DelegateCommand _btnDelDataSource;
        public ICommand btnDelDataSource => _btnDelDataSource;
        /// <summary>
        /// Delete needs any selected source. The Execute methods below re-check their predicates,
        /// as the field commands do.
        /// </summary>
        private bool DeleteSourceCanExecute()
        {
            return ListBoxSources.SelectedIndex >= 0;
        }
        private void DeleteSourceExecute()
        {
            if (DeleteSourceCanExecute())
                Delete(ListBoxSources, currentConfig.DataProviderSources, ListBoxSourcesRefresh);
        }

        private readonly DelegateCommand _btnUpDataSource;
        public ICommand btnUpDataSource => _btnUpDataSource;
        private bool MoveUpDataSourceCanExecute()
        {
            // Move up needs a selected source at index 1 or higher.
            return ListBoxSources.SelectedIndex > 0;
        }
        private void MoveUpDataSourceExecute()
        {
            if (MoveUpDataSourceCanExecute())
                MoveUp(ListBoxSources, currentConfig.DataProviderSources, ListBoxSourcesRefresh);
        }

        private readonly DelegateCommand _btnDownDataSource;
        public DelegateCommand btnDownDataSource => _btnDownDataSource;
        /// <summary>
        /// Move down needs a selected source that is not the last item.
        /// </summary>
        private bool MoveDownDataSourceCanExecute()
        {
            return ListBoxSources.SelectedIndex >= 0 && ListBoxSources.SelectedIndex + 1 < this.ListBoxSources.Items.Count;
        }
        private void MoveDownDataSourceExecute()
        {
            if (MoveDownDataSourceCanExecute())
                MoveDown(ListBoxSources, currentConfig.DataProviderSources, ListBoxSourcesRefresh);
        }

        /// <summary>
        /// Does nothing unless both cultures are chosen and at least one attribute exists.
        /// Translate runs inside the progress window, and its result goes into a flag captured by
        /// the lambda. The grid is rebound only when that flag reports a change after Start
        /// returns.
        /// </summary>
        public ICommand btnStartTranslate
        {
            get => new DelegateCommand(() =>
            {
                if (this.SelectedFromCulture == null || 
                    this.SelectedToCulture == null ||
                    this.ConfigData == null ||
                    this.ConfigData.Attributes == null ||
                    this.ConfigData.Attributes.Count == 0)
                {
                    return;
                }

                var wasSomethingChanged = false;
                ProgressWindow.Start((progress) =>
                {
                    wasSomethingChanged = Translate(progress, this.SelectedFromCulture, this.SelectedToCulture,
                        this.currentConfig.Attributes);
                }, new ProgressDialogSettings(canCancel: true, isIndeterminate: true,
                    disableMax: false, this/*owner*/, "Translating..."));

                if (wasSomethingChanged)
                {
                    gridLocalizations.DataSource = null;
                    gridLocalizations.DataSource = this.ConfigData.Attributes;
                }
            });
        }
        /// <summary>
        /// Translates one attribute at a time with an AggregateTranslator, blocking on each call
        /// through RunSync. Errors for one attribute are logged and reported, and the loop
        /// continues. Returns true once at least one localization has been written. Existing
        /// non-empty target texts are never overwritten.
        /// </summary>
        private bool Translate(IProgressDialogContext progress, CultureVisual fromV, CultureVisual toV, List<ExtraAttributeDefinition> attributes)
        {
            log.Information($"{nameof(Translate)} called");
            log.Debug("fromV={FromV}, toV={ToV}, attributes={Attributes}",
                fromV, toV, attributes);
            var wasSomethingChanged = false;

            var translator = new AggregateTranslator();
            var count = attributes.Count;
            progress.Report(0, count, string.Format(ExtraAttributes_Translate_Start_translation, fromV.DisplayName, toV.DisplayName));
            int i = 0;
            foreach (var ea in attributes)
            {
                log.Debug("Processing ea={Ea}", ea);
                i++;
                // TryGetValue overwrites this initial value, with null when the key is missing.
                // The text actually translated is always the from-culture localization, never the
                // Name, which appears only in the skip message.
                var sourceText = ea.Name;
                // Translates only when the source localization is non-blank and the target is
                // missing or empty. Example, from "de" to "en" with {"de":"Kunde"}: the en entry
                // is missing, so it is translated. With {"de":"Kunde","en":"Customer"}, the
                // attribute is skipped.
                if (ea.Localizations.TryGetValue(fromV.Name, out sourceText) &&
                    string.IsNullOrWhiteSpace(sourceText) == false &&
                    (ea.Localizations.ContainsKey(toV.Name) == false ||
                     (ea.Localizations.TryGetValue(toV.Name, out string temp) && string.IsNullOrEmpty(temp))))
                {
                    log.Debug("fromWord={FromWord}", sourceText);
                    try
                    {
                        // The GTranslate call takes the target language before the source
                        // language. Both are culture names.
                        var result = cyroRel.Utils.AsyncHelpers.RunSync(() => translator.TranslateAsync(sourceText, toV.Name, fromV.Name));

                        if (result != null)
                        {
                            log.Debug("result.Translation={Translation}, result.Service={Service}, " +
                            "result.Source={Source}, result.SourceLanguage={SourceLanguage}, " +
                            "result.TargetLanguage={TargetLanguage}", 
                            result.Translation, result.Service, result.Source, result.SourceLanguage, result.TargetLanguage);
                        }

                        // Only a non-empty translation is stored and counts as a change. A null or
                        // empty result is reported as an empty result.
                        if (result != null && string.IsNullOrEmpty(result.Translation) == false)
                        {
                            progress.Report(i, count, string.Format(ExtraAttributes_Translate_Translated, sourceText, result.Translation));
                            ea.Localizations[toV.Name] = result.Translation;
                            wasSomethingChanged = true;
                        }
                        else
                        {
                            log.Debug("Could not get a result or result.Translation was null or empty");
                            progress.Report(i, count, string.Format(ExtraAttributes_Translate_Empty_Result, sourceText),
                                string.Format(ExtraAttributes_Translate_Empty_Result, sourceText));
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex, "Translating fromWord={FromWord}, from={FromV}, to={ToV}", sourceText, fromV, toV);
                        progress.Report(i, count, string.Format(ExtraAttributes_Translate_Error, sourceText.ToStringEx()), ex?.Message?.ToStringEx());
                    }
                }
                else
                {
                    log.Debug("Skippped ea={Ea}", ea);
                    progress.Report(i, count, string.Format(ExtraAttributes_Translate_Skipped, ea.Name));
                }
            }
            log.Information("returning");
            log.Debug("wasSomethingChanged={WasSomethingChanged}", wasSomethingChanged);
            return wasSomethingChanged;
        }

        /// <summary>
        /// Reacts only to DataProviderName changes and does nothing for unknown provider names. For
        /// a known provider, the plugin is initialized if it exists. When metadata lists config
        /// types, a fresh instance of the first type becomes the source's Config. If no config
        /// types are listed, the previous Config is kept.
        /// </summary>
        private void PropertyGridSource_PropertyItemValueChanged(object sender, Infragistics.Controls.Editors.PropertyItemEventArgs e)
        {
            var pg = sender as Infragistics.Controls.Editors.XamPropertyGrid;
            var ea = pg.SelectedObject as ExtraAttributeDataProviderSource;
            if (e.PropertyItem.PropertyName.Equals("DataProviderName"))
            {
                var pgm = Scope.UiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginMetadata(e.PropertyItem.Value as string);
                if (pgm != null)
                {
                    var pg2 = Scope.UiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginByName(e.PropertyItem.Value as string);
                    pg2?.Initialize(this.Scope);
                    if (pgm.ConfigTypes != null)
                    {
                        ea.Config = (ExtraAttributeConfigBase)Activator.CreateInstance(pgm.ConfigTypes.First());
                    }

                    SetPropertyItemVisibility(ea, "Config", ea.Config != null);
                    pg.RegenerateProperties();
                }
            }
        }
        /// <summary>
        /// On selection, the Config row is shown only when the source has a Config, and the grid
        /// regenerates so the change takes effect.
        /// </summary>
        private void PropertyGridSource_SelectedObjectsChanged(object sender, Infragistics.Controls.Editors.SelectedObjectsChangedEventArgs e)
        {
            var pg = sender as Infragistics.Controls.Editors.XamPropertyGrid;
            if (pg != null)
            {
                var ea = pg.SelectedObject as ExtraAttributeDataProviderSource;
                if (ea != null)
                {
                    SetPropertyItemVisibility(ea, "Config", ea.Config != null);
                    pg.RegenerateProperties();
                }
            }
        }
        #endregion

        /// <summary>
        /// The BrowsableAttribute comes from the type's property descriptor, not from obj. Its
        /// private value field is overwritten by reflection, so the setting follows the type. The
        /// handlers reapply it on each selection and change, then regenerate the grid. A missing
        /// property or a missing attribute throws InvalidOperationException.
        /// </summary>
        private void SetPropertyItemVisibility(Object obj, string propertyName, bool isVisibile)
        {
            // Get the type of your object.
            Type t = obj?.GetType() ?? throw new ArgumentNullException(nameof(obj));

            // Get the PropertyDescriptor object for the property.
            PropertyDescriptor property = System.ComponentModel.TypeDescriptor.GetProperties(t)[propertyName] ?? throw new InvalidOperationException($"Object {t} has no property: {propertyName.FormatValue()}");

            // If your property's browsable attribute has been set to false via the 
            // constructor or adding an attribute, we need to fix it.
            BrowsableAttribute attrib = property.Attributes[typeof(System.ComponentModel.BrowsableAttribute)] as BrowsableAttribute;
            if (attrib != null)
            {
                FieldInfo newBrowsableAttributeField = FindBrowsableField();
                newBrowsableAttributeField.SetValue(attrib, isVisibile); // With this, your property will now be visible.
            }
            else
                throw new InvalidOperationException($"Property {property.FormatValue()} of object {t} has no attribute of type {typeof(BrowsableAttribute)}");
        }

        /// <summary>
        /// Tries the auto-property backing field name first and then a field named browsable, and
        /// throws if neither exists on BrowsableAttribute.
        /// </summary>
        private FieldInfo FindBrowsableField()
        {
            Type objectType = typeof(BrowsableAttribute);
            string propertyName = "browsable";
            string newPropertyName = "<Browsable>k__BackingField";
            return FindPrivateField(objectType, newPropertyName) ?? FindPrivateField(objectType, propertyName)
                ?? throw new InvalidOperationException($"Did not find backing field for attribute {nameof(BrowsableAttribute.Browsable)} of type {objectType}");
        }

        /// <summary>
        /// Searches only non-public instance fields. It returns null when nothing matches, which
        /// lets FindBrowsableField try the next name.
        /// </summary>
        private FieldInfo FindPrivateField(Type type, string fieldName)
        {
            return type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>
        /// Adds one grid column per supported culture, bound two-way through the indexer path. For
        /// "de", the column is labelled "de" and bound to Localizations[de], so edits write
        /// straight into each attribute's dictionary.
        /// </summary>
        private void GridLocalizations_FieldLayoutInitialized(object sender, Infragistics.Windows.DataPresenter.Events.FieldLayoutInitializedEventArgs e)
        {
            foreach (var lang in SupportedCultures.All)
            {
                Binding b = new Binding("Localizations[" + lang + "]")
                {
                    Mode = BindingMode.TwoWay
                };
                Infragistics.Windows.DataPresenter.Field f = new Infragistics.Windows.DataPresenter.Field
                {
                    Label = lang,
                    Name = lang,
                    BindingType = Infragistics.Windows.DataPresenter.BindingType.UseAlternateBinding,
                    AlternateBinding = b
                };
                e.FieldLayout.Fields.Add(f);
            }
        }

        /// <summary>
        /// Appends, refreshes so the list box contains the new item, and then selects the last
        /// index, which is the new item.
        /// </summary>
        private static void Add<T>(ListBox box, List<T> data, Action refresh, T newData)
        {
            data.Add(newData);
            refresh?.Invoke();
            box.SelectedIndex = data.Count - 1;
        }

        /// <summary>
        /// Requires a selection, which callers check first. After removal, the same position is
        /// reselected, clamped to the new last index. Deleting index 2 of 3 leaves 2 items, and
        /// Min(2, 1) selects index 1. When the list becomes empty, no index is set.
        /// </summary>
        private static void Delete<T>(ListBox box, List<T> data, Action refresh)
        {
            var old_idx = box.SelectedIndex;
            data.RemoveAt(box.SelectedIndex);
            refresh?.Invoke();
            if (data.Count > 0)
            {
                box.SelectedIndex = Math.Max(0, Math.Min(old_idx, box.Items.Count - 1));
            }
        }
        /// <summary>
        /// Requires index 1 or higher. Remove-then-insert moves the item one slot up, for example
        /// index 2 to index 1. SelectedIndex is not updated here.
        /// </summary>
        private static void MoveUp<T>(ListBox box, List<T> data, Action refresh)
        {
            var old_idx = box.SelectedIndex;
            T temp = data[old_idx];
            data.RemoveAt(old_idx);
            data.Insert(old_idx - 1, temp);
            refresh?.Invoke();
        }
        /// <summary>
        /// Requires an index below the last. [A,B,C] at index 0 becomes [B,C] after removal, and
        /// inserting at 1 gives [B,A,C]. SelectedIndex is not updated here.
        /// </summary>
        private static void MoveDown<T>(ListBox box, List<T> data, Action refresh)
        {
            var old_idx = box.SelectedIndex;
            T temp = data[old_idx];
            data.RemoveAt(old_idx);
            data.Insert(old_idx + 1, temp);
            refresh?.Invoke();
        }
    }
}
