/*
 * Links a hierarchy element to one row of an external SQL table and shows that row's data as a
 * read-only form. Settings come from the element format's plugin config and are turned into a
 * SqlTable by setupSql. The create control lists every row's text and key for a combo box. The
 * view and edit controls build a generated form for the row whose key matches the element's id
 * field, and SaveClassification writes the chosen key back into that field. CurrentConfig,
 * CurrentElementFormat, CurrentHierarchyItem, sql and the control fields hold only the last
 * control built, so saving and SelectedItemValue read whatever the latest Get…Control call left
 * there.
 */
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Common.WPF;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using Curion.WPF.Data;
using Curion.WPF.Data.Sql;
using Curion.WPF.Data.List;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using Infragistics.Controls.Editors;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static Nornenia.Unify.Common.ErrorHandling;
using Serilog;
using ILogger = Serilog.ILogger;

namespace cyroRel.Plugins.Classification.ExternalSource
{
    [ ExportClassification("ExternalSourceAttributes", "Plugin that retrieves attributes from an external source.") ]
    public class ViewModel : BindableBase, IClassification
    {
        /// <summary>
        /// These three are replaced on every successful GetCreateNewControl or createViewControl
        /// call and are read later by SelectedItemValue and SaveClassification, which act on the
        /// most recently prepared item.
        /// </summary>
        public ElementFormat CurrentElementFormat;
        public HierarchyItem CurrentHierarchyItem;
        public Config CurrentConfig;
        /// <summary>
        /// Rebuilt by setupSql for each control. Its Filters are shared, so FillItemsList and
        /// GetRow both clear them before listing.
        /// </summary>
        public SqlTable sql;
        /// <summary>
        /// Holds the result of the latest List call, from either FillItemsList or GetRow, and is
        /// overwritten by each.
        /// </summary>
        public DataList list;
        private ExternalSourceConfigWindow _cfgWindow;
        private ExternalSourceNewControl _newControl;
        /// <summary>
        /// The item the create control was built for. SaveClassification compares against it by
        /// reference to decide which control to read.
        /// </summary>
        private HierarchyItem _newControlItem;
        private ExternalSourceViewControl _viewControl;

        /// <summary>
        /// Assigned only in Initialize. The date column factory in createViewControl receives it,
        /// so it stays null if controls are built before Initialize runs.
        /// </summary>
        private IValidationRulesLoader ValidationRulesLoader { get; set; }

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, Prism.Events.IEventAggregator EventAggregator)
        {
            ValidationRulesLoader = new ExtraAttributes.EAValidation.ValidationRulesLoader(provider, UIStateInstance, EventAggregator);
        }

        protected void setupSql()
        {
            sql = new SqlTable(CurrentConfig.SqlTableName, CurrentConfig.SqlConnectionString, CurrentConfig.SqlTextColumn, CurrentConfig.SqlKeyColumn);
            sql.ColumnsToSave = "language";
        }

        public System.Windows.Input.ICommand btnSaveConfig
        {
            // A fresh command is built on every read and can always execute.
            get { return new DelegateCommand(Save, () => true); }
        }

        private void Save()
        {
            // WPF accepts DialogResult only on a window opened with ShowDialog, and the value
            // becomes the ShowDialog return.
            _cfgWindow.DialogResult = true;
            _cfgWindow.Close();
        }

        public System.Windows.Input.ICommand btnCancelConfig
        {
            get { return new DelegateCommand(Cancel); }
        }

        private void Cancel()
        {
            _cfgWindow.DialogResult = false;
            _cfgWindow.Close();
        }

        public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            try
            {
                using (new ContextDefaults())
                {
                    // With no stored settings, a default Config is converted and written back into
                    // pluginInfo, so the window always gets a non-null PluginConfig.
                    if (pluginInfo.PluginConfig == null)
                    {
                        pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
                    }
                    _cfgWindow = new ExternalSourceConfigWindow()
                    {
                        DataContext = this,
                    };
                    _cfgWindow.PluginConfig = pluginInfo.PluginConfig;
                    // This replaces the DataContext set in the initializer. The window's bindings
                    // use the ConfigViewModel, which gets this class's save and cancel commands so
                    // they can close _cfgWindow. PluginConfig is assigned first, before ConfigData
                    // is read.
                    _cfgWindow.DataContext = new ConfigViewModel(_cfgWindow.ConfigData, btnSaveConfig, btnCancelConfig);
                    return _cfgWindow;
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and shown, and the host gets null instead of
                // a window.
                LogExceptionMessage(ex, false);
                MessageBox.Show(ex.Message, WPF.Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }

        /// <summary>
        /// Maps each row's display text to its key as strings, filled by FillItemsList. It stays
        /// null until the first fill.
        /// </summary>
        public Dictionary<string, string> Items { get; set; }
        private Visibility _showItemsList = Visibility.Collapsed;

        /// <summary>
        /// Visible in edit mode and Collapsed in view mode. createViewControl reads it to decide
        /// whether the combo's Items must be loaded.
        /// </summary>
        public Visibility ShowItemsList
        {
            get
            {
                return _showItemsList;
            }
            set
            {
                _showItemsList = value;
                base.RaisePropertyChanged("ShowItemsList");
            }
        }

        public string SelectedItemValue
        {
            get
            {
                // Yields null when the id field holds a non-string value or when no view setting
                // matches IdFieldName, in which case GetFieldValue also shows an error box. Needs
                // CurrentConfig to be set already.
                return GetFieldValue(CurrentElementFormat, CurrentHierarchyItem as HierarchyElement, CurrentConfig.IdFieldName) as string;
            }
            set
            {
                setFieldValue(CurrentElementFormat, CurrentHierarchyItem as HierarchyElement, CurrentConfig.IdFieldName, value);
                RaisePropertyChanged("SelectedItemValue");
            }
        }


        public object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // Must be set before createViewControl runs, because that method fills Items only when
            // this is Visible.
            ShowItemsList = Visibility.Visible;
            return createViewControl(elementFormat, hierarchyItem);
        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            ShowItemsList = Visibility.Collapsed;
            return createViewControl(elementFormat, hierarchyItem);
        }

        /// <summary>
        /// Clears all filters so every row is read, then keeps rows whose key and text columns both
        /// exist and are non-null. The text becomes the dictionary key, so rows (1,"A") and (2,"A")
        /// give {"A":"1"}, with the second rejected and logged. Keys pass through ToString, so a
        /// numeric 42 becomes "42".
        /// </summary>
        private void FillItemsList()
        {
            _log.Debug("FillItemsList: Fetching all rows from table {SqlTableName}...", CurrentConfig.SqlTableName);
            sql.Filters.Clear();
            list = sql.List();
            Items = new Dictionary<string, string>();
            _log.Debug("FillItemsList: Found {NumRows} rows", list.Rows.Count);
            foreach (var row in list.Rows.Rows)
            {
                String KeyColumn = CurrentConfig.SqlKeyColumn;
                object key;
                try
                {
                    // A failed lookup, such as a column missing from the row, or a null value
                    // skips only this row rather than stopping the fill.
                    key = row.CurrentValue[KeyColumn];
                    if (key == null)
                    {
                        _log.Debug("FillItemsList: Fetched key {KeyColumn}=null -> skipping!", KeyColumn);
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "FillItemsList: Failed fetch key {KeyColumn}", KeyColumn);
                    continue;
                }

                String ValueColumn = CurrentConfig.SqlTextColumn;
                object val;
                try
                {
                    val = row.CurrentValue[ValueColumn];
                    if (val == null)
                    {
                        _log.Debug("FillItemsList: Fetched value {ValueColumn}=null -> skipping!", ValueColumn);
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "FillItemsList: Failed fetch value {ValueColumn}", ValueColumn);
                    continue;
                }

                try
                {
                    // Dictionary.Add throws ArgumentException on a repeated text. The catch turns
                    // that into a logged skip, so the first row with a given text wins.
                    Items.Add(val.ToString(), key.ToString());
                    _log.Debug("FillItemsList: Added {Value}={Key}", val, key);
                }
                catch (ArgumentException ex)
                {
                    _log.Error(ex, "FillItemsList: Failed to add {Value}={Key} -> skipping!", val, key);
                }
            }
        }

        /// <summary>
        /// Documents get no create control. Unlike createViewControl, no check is made for empty
        /// SQL settings here, so a missing table or connection surfaces through the catch.
        /// </summary>
        public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is HierarchyDocument)
            {
                return null;
            }

            try
            {
                ElementFormatPluginInfo pluginInfo = elementFormat.GetPluginInfo(this);

                CurrentConfig = new Config(pluginInfo.PluginConfig);
                setupSql();
                // Items must be filled before the control is built, since the new control binds to
                // this instance and its list.
                FillItemsList();

                CurrentElementFormat = elementFormat;
                CurrentHierarchyItem = hierarchyItem;
                // Remembered separately because CurrentHierarchyItem is overwritten when a view
                // control is built later.
                _newControlItem = hierarchyItem;

                _newControl = new ExternalSourceNewControl()
                {
                    DataContext = this
                };
                _newControl.GotFocus += ((object s, RoutedEventArgs e) =>
                {
                    // actually a UI hack to get the app to update the dirty state indicator and allow saving
                    RaisePropertyChanged("IsDirty");
                    RaisePropertyChanged("IsValid");
                });
                return _newControl;
            }
            catch (Exception ex)
            {
                LogExceptionMessage(ex, false);
                MessageBox.Show(ex.Message, WPF.Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }

        public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            // Non-element items skip all writing and come back unchanged.
            if (hierarchyItem is HierarchyElement)
            {
                try
                {
                    // The create control is read for the item it was made for; any other item is
                    // read from the view control. With no control, or nothing selected in the
                    // combo, the item is returned with nothing written.
                    UserControl ctrl = (_newControl != null && ReferenceEquals(hierarchyItem, _newControlItem)) || _viewControl == null ? (UserControl)_newControl : _viewControl;
                    if (ctrl != null && ctrl.Dispatcher != null)
                    {
                        // Invoke is synchronous, so the field writes have finished on the
                        // control's UI thread before the item is returned.
                        ctrl.Dispatcher.Invoke(new Action(() =>
                        {
                            var c = ctrl.FindName("itemsCombo") as XamComboEditor;
                            if (c != null && c.SelectedItem != null)
                            {
                                // Combo entries are Items pairs: Key is the display text and Value
                                // is the SQL key.
                                KeyValuePair<string, string> i = (KeyValuePair<string, string>)c.SelectedItem;
                                // With SetFolderName on, the element's WebDavName takes the
                                // display text, so choosing "Alpha"→"17" names it "Alpha" and
                                // stores "17" in the id field.
                                if (CurrentConfig.SetFolderName)
                                {
                                    ((HierarchyElement)hierarchyItem).WebDavName = i.Key;
                                }
                                setFieldValue(CurrentElementFormat, hierarchyItem as HierarchyElement, CurrentConfig.IdFieldName, i.Value);
                            }
                        }));
                    }
                }
                catch (Exception ex)
                {
                    LogExceptionMessage(ex, false);
                    MessageBox.Show(ex.Message, WPF.Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    // On failure null is returned instead of the item.
                    return null;
                }
            }
            return hierarchyItem;
        }

        protected object createViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is HierarchyDocument)
            {
                return null;
            }

            try
            {
                ElementFormatPluginInfo pluginInfo = elementFormat.GetPluginInfo(this);

                CurrentConfig = new Config(pluginInfo.PluginConfig);
                // Any one of the four SQL settings being empty yields no control at all.
                if (string.IsNullOrEmpty(CurrentConfig.SqlConnectionString) || string.IsNullOrEmpty(CurrentConfig.SqlKeyColumn) || string.IsNullOrEmpty(CurrentConfig.SqlTableName) || string.IsNullOrEmpty(CurrentConfig.SqlTextColumn))
                {
                    // don't show empty form
                    return null;
                }

                if (CurrentConfig.Layout == null) { CurrentConfig.Layout = string.Empty; }
                // Null is normalised to an empty string first, so PrepareLayout always gets a
                // string.
                CurrentConfig.Layout = Form.PrepareLayout(CurrentConfig.Layout);

                CurrentElementFormat = elementFormat;
                CurrentHierarchyItem = hierarchyItem;

                // The table is set up in both modes because GetRow below needs it, while the full
                // row list is fetched only in edit mode.
                setupSql();
                if (ShowItemsList == Visibility.Visible)
                {
                    FillItemsList();
                }

                using (new ContextDefaults())
                {
                    // These defaults are set while ContextDefaults is active and shape how the
                    // generated form builds headers, tooltips and group styles.
                    Curion.WPF.Controls.mGlobal.Defaults["Form.ShowTooltips"] = true;
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.SimpleHeader.Alignment"] = HorizontalAlignment.Right;
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.SimpleHeader.Padding"] = new Thickness(0, 3, 10, 0);
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.GroupBox.StyleName"] = "groupBoxStyle";
                    Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Expander.StyleName"] = "GroupBoxExpander";
                    // Date properties get an igDateColumnFactory that carries the validation
                    // loader from Initialize.
                    Curion.WPF.Controls.mGlobal.Defaults["Form.SimpleMakeColumns.Date"] = new CreateControl((obj, header, propName) =>
                    {
                        return new igDateColumnFactory(ValidationRulesLoader, null)
                        {
                            Path = mSupport.GetPath(obj, propName),
                            Header = mSupport.CamelToName(header)
                        };
                    });

                    _viewControl = new ExternalSourceViewControl()
                    {
                        DataContext = this,
                    };

                    // Null when the item is not an element. GetFieldValue then fails on its error
                    // path, and the catch below reports it.
                    var eld = hierarchyItem as HierarchyElement;
                    MakeSimpleColumns mc = new MakeSimpleColumns();
                    // A property named "deleted" is shown as a check box column instead of the
                    // default mapping.
                    mc.ColumnMapperExceptions.Add("deleted", (obj, header, propName) =>
                    {
                        return new BooleanCheckBoxColumnFactory()
                        {
                            Path = mSupport.GetPath(obj, propName),
                            Header = mSupport.CamelToName(header)
                        };
                    });

                    // Generation stays suspended while maker, mapper, data and read-only flag are
                    // set, so MakeForm builds the form once with all of them in place.
                    using (new SuspendFormGeneration(_viewControl.ctlForm))
                    {
                        _viewControl.ctlForm.FormMaker = WpfForm.FormMaker(CurrentConfig.Layout);
                        _viewControl.ctlForm.ColumnMaker = mc;
                        object idValue = GetFieldValue(elementFormat, eld, CurrentConfig.IdFieldName);
                        // The form is bound to the matching SQL row, or to null when no row has
                        // that key.
                        _viewControl.ctlForm.DataContext = GetRow(CurrentConfig.SqlKeyColumn, idValue);
                        _viewControl.ctlForm.IsReadOnly = true;
                        _viewControl.ctlForm.MakeForm(false);
                    }
                }

                return _viewControl;
            }
            catch (Exception ex)
            {
                LogExceptionMessage(ex, false);
                MessageBox.Show(ex.Message, WPF.Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }

        /// <summary>
        /// Replaces any earlier filter with keycolumn = id and returns the first row when one or
        /// more match, so three matches give the first one. No match gives null.
        /// </summary>
        private object GetRow(string keycolumn, object id)
        {
            _log.Debug("GetRow: Fetching data row for {Keycolumn}={Id} ...", keycolumn, id);
            sql.Filters.Clear();
            sql.Filters.Add(new DataFilter(keycolumn, id));
            list = sql.List();

            if (list.Rows.Count == 1)
            {
                object row = list.Rows[0];
                _log.Debug("GetRow: Found single row: {Row}" , row);
                return row;
            }
            else if (list.Rows.Count > 1)
            {
                object row = list.Rows[0];
                _log.Debug("GetRow: Found multiple rows - returning first: {Row}", row);
                return row;
            }
            _log.Debug("GetRow: Found no rows - retuning null!");
            return null;
        }

        /// <summary>
        /// Looks up the first view setting whose common name matches idFieldName. If none is found,
        /// the error is logged, shown and null is returned. Extra-field wrappers are unwrapped
        /// through GetValue so callers see the plain value.
        /// </summary>
        private object GetFieldValue(ElementFormat elementFormat, HierarchyElement hierarchyItem, string idFieldName)
        {
            ElementFieldViewSettings elementFieldViewSettings = elementFormat
                .ElementFieldViewSettings
                .GetFirstFieldViewSettings<ElementFieldViewSettings>(idFieldName);

            if (elementFieldViewSettings == null)
            {
                var error =
                    $"There is no field with common name '{idFieldName}' in the element!{Environment.NewLine}{Environment.NewLine}" +
                    $"  Format '{elementFormat.Caption}' (#{elementFormat.Id}){Environment.NewLine}{Environment.NewLine}" +
                    $"  Element '{hierarchyItem.WebDavName}' ({hierarchyItem.ItemUri})";
                LogError(error);
                MessageBox.Show(error, WPF.Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            var value = hierarchyItem[elementFieldViewSettings.Field];

            if (value is HierarchyItemExtraField)
            {
                return ((HierarchyItemExtraField)value).GetValue();
            }

            return value;
        }

        /// <summary>
        /// Does nothing when no view setting matches the name. An empty slot gets a new
        /// TextExtraField for ExtraField30/31 or a NumberExtraField for ExtraField28/29, and any
        /// other field stays empty. A plain string is replaced, and an existing wrapper is updated
        /// in place.
        /// </summary>
        private void setFieldValue(ElementFormat elementFormat, HierarchyElement hierarchyItem, string name, object value)
        {
            ElementFieldViewSettings elementFieldViewSettings = elementFormat
                .ElementFieldViewSettings
                .GetFirstFieldViewSettings<ElementFieldViewSettings>(name);

            if (elementFieldViewSettings != null)
            {
                var sql_val = hierarchyItem[elementFieldViewSettings.Field];
                if (sql_val == null)
                {
                    switch (elementFieldViewSettings.Field)
                    {
                        case ElementField.ExtraField30:
                        case ElementField.ExtraField31:
                            hierarchyItem[elementFieldViewSettings.Field] = new TextExtraField() { Value = value as string };
                            break;
                        case ElementField.ExtraField28:
                        case ElementField.ExtraField29:
                            // Decimal.Parse uses the current culture. "17" gives 17, while null or
                            // non-numeric text throws and reaches the caller's catch, if it has
                            // one.
                            hierarchyItem[elementFieldViewSettings.Field] = new NumberExtraField() { Value = Decimal.Parse(value as string) };
                            break;
                    }
                }
                else if (sql_val is string)
                {
                    hierarchyItem[elementFieldViewSettings.Field] = value as string;
                }
                else if (sql_val is TextExtraField)
                {
                    (hierarchyItem[elementFieldViewSettings.Field] as TextExtraField).Value = value as string;
                }
                else if (sql_val is NumberExtraField)
                {
                    (hierarchyItem[elementFieldViewSettings.Field] as NumberExtraField).Value = Decimal.Parse(value as string);
                }
            }
        }

        /// <summary>
        /// No icon or overlay is supplied for any format.
        /// </summary>
        public string IconPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }

        public string IconOverlayPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }

        #region Logging
        /// <summary>
        /// One logger shared by all instances, tagged with this class as the source context.
        /// </summary>
        static readonly ILogger _log = Log.ForContext<ViewModel>();

        #endregion
    }
}
