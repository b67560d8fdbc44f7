/*
 * Links a hierarchy element to a row of an external SQL table: the element keeps the row's key in
 * a configured field, and the plugin either shows that row as a read-only form or offers a list of
 * rows to choose from. Each control request reads the plugin configuration for the element format,
 * rebuilds the shared SqlTable and stores the current format and item in public fields.
 * SelectedItemValue and SaveClassification read those fields, so a control must be requested
 * first. The edit and create paths fill Items with text-to-key pairs, and saving copies the
 * selected pair's key back into the element. A separate config window is built with save and
 * cancel commands that close it with a dialog result.
 */
namespace cyroRel.Plugins.Classification.ExternalSource
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Linq;

    using log4net;
    using cyroRel.Plugins.WPF;
    using cyroRel.Plugins.WPF.WpfHelpers;

    using Prism.Events;
    using Prism.Mvvm;

    using cyroRel.API;
    using cyroRel.API.Plugins;
    using cyroRel.Common.WPF;
    using cyroRel.Plugins;
    using cyroRel.Plugins.Helpers;

    using Curion.WPF.Data;
    using Curion.WPF.Data.Sql;
    using Curion.WPF.Data.List;

    using Infragistics.Controls.Editors;

    using Nornenia.Unify.Common;

    [ExportClassification("ExternalSourceAttributes", "Plugin that retrieves attributes from an external source.")]
    public class ViewModel : BindableBase, IClassification
    {
        /// <summary>
        /// Set by createViewControl and GetCreateNewControl from their arguments and read later by
        /// SelectedItemValue and SaveClassification; each control request that gets past its checks
        /// overwrites them.
        /// </summary>
        public ElementFormat CurrentElementFormat;
        public HierarchyItem CurrentHierarchyItem;
        /// <summary>
        /// Rebuilt from the format's plugin info on every control request, even when
        /// createViewControl then returns null because SQL settings are missing.
        /// </summary>
        public Config CurrentConfig;

        /// <summary>
        /// One SqlTable is reused for both the full list and single-row lookups, so each query
        /// clears its Filters first; list holds the result of whichever query ran last.
        /// </summary>
        public SqlTable sql;
        public DataList list;

        /// <summary>
        /// Collapsed by default; createViewControl fills Items only when this is Visible, which
        /// GetEditAttributesControl sets before calling it.
        /// </summary>
        private Visibility _showItemsList = Visibility.Collapsed;

        private static readonly ILog _log = LogManager.GetLogger(typeof(ViewModel));

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator) { }

        protected void setupSql()
        {
            // Recreated on each control request so the table, connection and column names follow
            // the configuration just read; the text column is passed before the key column.
            sql = new SqlTable(CurrentConfig.SqlTableName, CurrentConfig.SqlConnectionString, CurrentConfig.SqlTextColumn, CurrentConfig.SqlKeyColumn, "");
            sql.ColumnsToSave = "language"; // Dummy field to avoid deleting prev. value before rewriting it
        }

        public ICommand btnSaveConfig
        {
            get
            {
                // A new command is created on every read of the property, and it can always
                // execute.
                return new DelegateCommand(
                    () => this.Save(),
                    () => { return true; }
                );
            }
        }

        private void Save()
        {
            // DialogResult becomes the return value of the window's ShowDialog; the command acts
            // on the window from the latest GetConfigWindow call, as Cancel does with false.
            _cfgWindow.DialogResult = true;
            _cfgWindow.Close();
        }

        public ICommand btnCancelConfig { get { return new DelegateCommand(() => this.Cancel()); } }
        private void Cancel() { _cfgWindow.DialogResult = false; _cfgWindow.Close(); }

        private ExternalSourceConfigWindow _cfgWindow;

        public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            try
            {
                using (new Curion.WPF.Controls.ContextDefaults())
                {
                    // A missing plugin configuration is replaced with the defaults of a fresh
                    // Config, so the window always starts from a stored configuration.
                    if (pluginInfo.PluginConfig == null)
                    {
                        Config cfg = new Config(); //only used to retrieve default configuration
                        pluginInfo.PluginConfig = cfg.ConvertToPluginConfig();
                    }

                    _cfgWindow = new ExternalSourceConfigWindow
                    {
                        DataContext = this
                    };

                    _cfgWindow.PluginConfig = pluginInfo.PluginConfig;

                    // This replaces the DataContext set just above: the window ends up bound to a
                    // ConfigViewModel over its ConfigData that shares this class's save and cancel
                    // commands.
                    _cfgWindow.DataContext = new ConfigViewModel(_cfgWindow.ConfigData, btnSaveConfig, btnCancelConfig);

                    return _cfgWindow;

                } // mGlobal.DefaultsContext defaults cleared
            }
            catch (Exception exc)
            {
                // Any failure while building the window is logged and shown, and the caller
                // receives null instead of a window.
                ErrorHandling.LogExceptionMessage(exc, false);
                MessageBox.Show(exc.Message, Localization.ExternalSource_Error,
                                MessageBoxButton.OK, MessageBoxImage.Error);

                return null;
            }
        }

        // --------------------------------------------------------------------
        public Dictionary<string, string> Items { get; set; }

        public Visibility ShowItemsList
        {
            get { return _showItemsList; }
            // Raising the change lets controls bound to the list visibility update when the mode
            // switches.
            set { _showItemsList = value; RaisePropertyChanged("ShowItemsList"); }
        }

        public string SelectedItemValue
        {
            get
            {
                // The id comes from the configured id field of the current item through
                // GetFieldValue; any value that is not a string yields null here.
                string id = GetFieldValue(CurrentElementFormat, CurrentHierarchyItem as HierarchyElement, CurrentConfig.IdFieldName) as string;
                return id;
            }
            set
            {
                // setFieldValue wraps or parses the string to suit the field type, and does
                // nothing if the format has no field with that common name.
                setFieldValue(CurrentElementFormat, CurrentHierarchyItem as HierarchyElement, CurrentConfig.IdFieldName, value);
                RaisePropertyChanged("SelectedItemValue");
            }
        }
        // --------------------------------------------------------------------

        public object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // Edit mode makes createViewControl fill Items; clearing _newControl makes
            // SaveClassification read the combo from the view control built here.
            ShowItemsList = Visibility.Visible;
            _newControl = null;
            return createViewControl(elementFormat, hierarchyItem);
        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // The plain view collapses the list, so createViewControl skips the full-table query.
            ShowItemsList = Visibility.Collapsed;
            return createViewControl(elementFormat, hierarchyItem);
        }

        private void FillItemsList()
        {
            _log.MyDebug(() => $"FillItemsList: Fetching all rows from table {CurrentConfig.SqlTableName}...");
            // Filters left by an earlier GetRow call are removed so the query returns every row of
            // the table.
            sql.Filters.Clear();
            list = sql.List();

            // Items is replaced by a new dictionary mapping display text to key, both as strings;
            // a row is skipped when its key or text is null or cannot be read.
            Items = new Dictionary<string, string>();
            _log.MyDebug(() => $"FillItemsList: Found {list.Rows.Count} rows");
            foreach (Row row in list.Rows.Rows)
            {
                string keyColumn = CurrentConfig.SqlKeyColumn;
                object key;
                try
                {
                    key = row.get_CurrentValue(keyColumn);
                    if (key == null)
                    {
                        _log.MyDebug(() => $"FillItemsList: Fetched key {keyColumn}=null -> skipping!");
                        continue;
                    }
                }
                catch (Exception ex) 
                { 
                    _log.Error($"FillItemsList: Failed fetch key {keyColumn}", ex);
                    continue;
                }


                string valueColumn = CurrentConfig.SqlTextColumn;
                object value;
                try
                {
                    value = row.get_CurrentValue(valueColumn);
                    if (value == null)
                    {
                        _log.MyDebug(() => $"FillItemsList: Fetched value {valueColumn}=null -> skipping!");
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error($"FillItemsList: Failed fetch value {valueColumn}", ex);
                    continue;
                }

                try 
                {
                    // The text is the dictionary key, so rows with equal text collide: for rows
                    // (1, "A") and (2, "A") the first adds "A"="1", and the second throws
                    // ArgumentException, is logged and is skipped.
                    Items.Add(value.ToString(), key.ToString());
                    _log.Debug($"FillItemsList: Added {value}={key}");
                }
                catch (ArgumentException ex)
                {
                    _log.Error($"FillItemsList: Failed to add {value}={key} -> skipping!", ex);
                    continue;
                }
            }
        }

        private ExternalSourceNewControl _newControl;

        public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat,
                                          HierarchyItem hierarchyItem)
        {
            // A document item gets no control, and null is returned.
            if (hierarchyItem is HierarchyDocument)
                return null;

            try
            {
                // Unlike createViewControl, this path does not check the SQL settings for
                // emptiness; any failure from setupSql or the list query ends in the catch below.
                ElementFormatPluginInfo epi = Form.GetPluginInfo(this, elementFormat);
                CurrentConfig = new Config(epi.PluginConfig);

                setupSql();
                FillItemsList();

                // The current format and item are stored only after the list is filled, so a
                // failing query leaves the earlier values in place.
                CurrentElementFormat = elementFormat;
                CurrentHierarchyItem = hierarchyItem;

                _newControl = new ExternalSourceNewControl
                {
                    DataContext = this
                };

                //Make the datacontext ask for revalidation when the control is selected
                _newControl.GotFocus += (s, e) => {
                    RaisePropertyChanged("IsDirty");
                    RaisePropertyChanged("IsValid");
                };

                return _newControl;
            }
            catch (Exception exc)
            {
                ErrorHandling.LogExceptionMessage(exc, false);
                MessageBox.Show(exc.Message, Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }

        /// <summary>
        /// Holds the control most recently built by createViewControl; SaveClassification falls
        /// back to it when there is no create control.
        /// </summary>
        private ExternalSourceViewControl _viewControl;

        public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            // Only elements are written; any other item is returned unchanged.
            if (hierarchyItem is HierarchyElement)
            {
                try 
                {
                    // The create control wins over the view control whenever both exist, and
                    // _newControl is reset when an edit control is requested.
                    UserControl ctrl = (_newControl != null) ? (UserControl)_newControl : _viewControl;
                    if (ctrl != null && ctrl.Dispatcher != null)
                    {
                        // The combo is read on the control's dispatcher thread, and Invoke waits
                        // for the delegate to finish before the method continues.
                        ctrl.Dispatcher.Invoke(new Action(() =>
                        {
                            XamComboEditor cb = ctrl.FindName("itemsCombo") as XamComboEditor;
                            if (cb != null && cb.SelectedItem != null)
                            {
                                // Items entries are text-to-key pairs, so pair.Key is the row text
                                // and pair.Value the SQL key; with no selection nothing is
                                // written.
                                var pair = (KeyValuePair<string, string>)cb.SelectedItem;
                                // When SetFolderName is on, the element passed in takes the row
                                // text as its WebDavName.
                                if (CurrentConfig.SetFolderName == true)
                                {
                                    ((HierarchyElement)hierarchyItem).WebDavName = pair.Key;
                                }

                                // The key goes to CurrentHierarchyItem, the item stored by the
                                // last control request, while the folder name above goes to the
                                // hierarchyItem argument.
                                setFieldValue(CurrentElementFormat, CurrentHierarchyItem as HierarchyElement, CurrentConfig.IdFieldName, pair.Value);
                            }
                        }));
                    }
                }
                catch (Exception exc)
                {
                    ErrorHandling.LogExceptionMessage(exc, false);
                    MessageBox.Show(exc.Message, Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    // On failure the error is logged and shown, and null is returned instead of
                    // the item.
                    return null;
                }
            }
            
            return hierarchyItem;
        }

        private object GetRow(string keycolumn, object id)
        {
            _log.MyDebug(() => $"GetRow: Fetching data row for {keycolumn}={id} ...");

            // Filters are reset and one equality filter on the key column is added; the result
            // replaces list.
            sql.Filters.Clear();
            sql.Filters.Add(new DataFilter(keycolumn, id, ""));
            list = sql.List();

            if (list.Rows.Count == 1)
            {
                object row = list.Rows[0];
                _log.MyDebug(() => $"GetRow: Found single row: {row}");
                return row;
            }

            // With several matches only the first row is used, so duplicate keys in the table are
            // not reported.
            if(list.Rows.Count > 1) //More than one -> take first
            {
                object row = list.Rows[0];
                _log.MyDebug(() => $"GetRow: Found multiple rows - returning first: {row}");
                return row;
            }

            _log.MyDebug(() => "GetRow: Found no rows - retuning null!");
            // No match gives null, which becomes the form's DataContext in createViewControl.
            return null;
        }

        private object GetFieldValue(ElementFormat elementFormat, HierarchyElement hierarchyItem, string idFieldName)
        {
            // The field is looked up by its common name among the format's view settings; when it
            // is missing, a message naming the format caption and id and the element's WebDavName
            // and URI is logged and shown, and null is returned.
            ElementFieldViewSettings field = elementFormat.ElementFieldViewSettings.GetFirstFieldViewSettings(idFieldName);

            if (field == null)
            {
                string msg = "There is no field with common name '" + idFieldName + "' in the element!" + Environment.NewLine + Environment.NewLine +
                            $"  Format '{elementFormat.Caption}' (#{elementFormat.Id})" + Environment.NewLine + Environment.NewLine +
                            $"  Element '{hierarchyItem.WebDavName}' ({hierarchyItem.ItemUri})";

                ErrorHandling.LogError(msg);
                MessageBox.Show(msg, Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            // Extra-field wrappers are unwrapped through GetValue so callers get the stored value;
            // plain values pass through as they are.
            object value = hierarchyItem[field.Field];
            if (value is HierarchyItemExtraField)
            {
                return ((HierarchyItemExtraField)value).GetValue();
            }
            else
            {
                return value;
            }
        }

        private void setFieldValue(ElementFormat elementFormat, HierarchyElement hierarchyItem, string name, object value)
        {
            // A missing field is ignored silently, unlike GetFieldValue, which reports it.
            ElementFieldViewSettings field = elementFormat.ElementFieldViewSettings.GetFirstFieldViewSettings(name);

            if (field != null)
            {
                object oldValue = hierarchyItem[field.Field];
                // An empty slot gets a new wrapper that matches the field type; for any other
                // field type it stays null.
                if (oldValue == null)
                {
                    switch (field.Field)
                    {
                        case ElementField.Text:
                        case ElementField.MultiLineText:
                            hierarchyItem[field.Field] = new TextExtraField { Value = value as string };
                            break;
                        case ElementField.Number:
                        case ElementField.NumericIndex:
                            // decimal.Parse uses the current culture and throws for null or
                            // non-numeric text such as "abc".
                            hierarchyItem[field.Field] = new NumberExtraField { Value = decimal.Parse(value as string) };
                            break;
                    }
                }
                else if (oldValue is string)
                {
                    // A plain string is replaced outright; a value of any unlisted type is left
                    // unchanged.
                    hierarchyItem[field.Field] = value as string;
                }
                else if (oldValue is TextExtraField)
                {
                    (hierarchyItem[field.Field] as TextExtraField).Value = value as string;
                }
                else if (oldValue is NumberExtraField)
                {
                    // The number wrapper is updated in place, like the text branch.
                    (hierarchyItem[field.Field] as NumberExtraField).Value = decimal.Parse(value as string);
                }
            }
        }

        /// <summary>
        /// No icon and no overlay are supplied for any format or item.
        /// </summary>
        public string IconPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }

        public string IconOverlayPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }

        protected object createViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is HierarchyDocument)
                return null;

            try
            {
                ElementFormatPluginInfo epi = Form.GetPluginInfo(this, elementFormat);
                CurrentConfig = new Config(epi.PluginConfig);

                // Without a connection string, table name, key column and text column no query can
                // be built, so no control is returned; CurrentConfig has already been replaced at
                // this point.
                if (string.IsNullOrEmpty(CurrentConfig.SqlConnectionString) ||
                   string.IsNullOrEmpty(CurrentConfig.SqlKeyColumn) ||
                   string.IsNullOrEmpty(CurrentConfig.SqlTableName) ||
                   string.IsNullOrEmpty(CurrentConfig.SqlTextColumn))
                    return null;

                // A null layout becomes empty before PrepareLayout transforms it, and the prepared
                // text is stored back into CurrentConfig.
                if (CurrentConfig.Layout == null) CurrentConfig.Layout = "";
                CurrentConfig.Layout = cyroRel.Plugins.Helpers.Form.PrepareLayout(CurrentConfig.Layout);

                CurrentElementFormat = elementFormat;
                CurrentHierarchyItem = hierarchyItem;

                setupSql();
                // The full table is read only in edit mode; the view itself fetches just the one
                // row below.
                if (ShowItemsList == Visibility.Visible)
                    FillItemsList();

                // The defaults assigned next belong to this scope and are in effect while the form
                // below is generated inside it.
                using (new Curion.WPF.Controls.ContextDefaults())
                {
                    Curion.WPF.Controls.mGlobal.Defaults["Form.ShowTooltips"] = true;
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.SimpleHeader.Alignment"] = HorizontalAlignment.Right;
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.SimpleHeader.Padding"] = new Thickness(0, 3, 10, 0);
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.GroupBox.StyleName"] = "groupBoxStyle";
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Expander.StyleName"] = "GroupBoxExpander";
                    //use smalldatetimepicker for dates instead of xamdatetimeeditor
                    Curion.WPF.Controls.mGlobal.Defaults["Form.SimpleMakeColumns.Date"] = new Curion.WPF.Controls.Form.CreateControl((obj, header, propName)
                        => new cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl.igDateColumnFactory
                                        { Path = Curion.WPF.Controls.mSupport.GetPath(obj, propName), Header = Curion.WPF.Controls.mSupport.CamelToName(header) });

                    _viewControl = new ExternalSourceViewControl
                    {
                        DataContext = this
                    };

                    HierarchyElement hElement = hierarchyItem as HierarchyElement;

                    Curion.WPF.Controls.Form.MakeSimpleColumns sMaker = new Curion.WPF.Controls.Form.MakeSimpleColumns();
                    // A column named "deleted" gets a checkbox column factory instead of the
                    // default mapping.
                    sMaker.ColumnMapperExceptions.Add("deleted", new Curion.WPF.Controls.Form.CreateControl((obj, header, propName) => new Curion.WPF.Controls.Form.BooleanCheckBoxColumnFactory
                    {
                        Path = Curion.WPF.Controls.mSupport.GetPath(obj, propName),
                        Header = Curion.WPF.Controls.mSupport.CamelToName(header)
                    }));

                    // Layout maker, column maker, data row and read-only flag are all assigned
                    // while generation is suspended, and MakeForm(false) is called last within the
                    // same block.
                    using (new Curion.WPF.Controls.Form.SuspendFormGeneration(_viewControl.ctlForm))
                    {
                        _viewControl.ctlForm.FormMaker = WpfForm.FormMaker(CurrentConfig.Layout);
                        _viewControl.ctlForm.ColumnMaker = sMaker;
                        // The id stored in the element selects the row; a missing id field gives
                        // null, and GetRow then filters on null.
                        object id = GetFieldValue(elementFormat, hElement, CurrentConfig.IdFieldName);
                        _viewControl.ctlForm.DataContext = GetRow(CurrentConfig.SqlKeyColumn, id);
                        _viewControl.ctlForm.IsReadOnly = true;
                        _viewControl.ctlForm.MakeForm(false);
                    }
                } // mGlobal.DefaultsContext defaults cleared

                return _viewControl;
            }
            catch (Exception exc)
            {
                // Any failure while building the view is logged and shown, and no control is
                // returned.
                ErrorHandling.LogExceptionMessage(exc, false);
                MessageBox.Show(exc.Message, Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }
    }
}
