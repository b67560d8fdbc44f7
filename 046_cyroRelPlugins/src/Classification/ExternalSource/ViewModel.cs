/*
 * Implements a classification plugin, exported through MEF, that shows attributes of a hierarchy
 * element taken from a row of an external SQL table. The element holds a key in the field whose
 * common name is the configured IdFieldName. createViewControl reads that key, queries the table
 * filtered on the key column, and binds the first matching row to a generated read-only form. In
 * edit and create mode, the whole table is also loaded into Items as text-to-key pairs.
 * SaveClassification then writes the selected key back to the element and, if configured, its text
 * to the WebDavName. Each entry point overwrites the shared state (config, SQL table, last query
 * result, current format and item, last created controls), so the state always reflects the most
 * recent call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.Composition;

using cyroRel.API;
using cyroRel.API.Plugins;
using System.Data;
using Prism.Events;
using Nornenia.Unify.Common;
using System.Windows.Controls;
using System.Windows;
using cyroRel.Plugins.Helpers;
using System.Windows.Input;
using cyroRel.Common.WPF;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using log4net;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Curion.WPF.Data.Sql;
using Curion.WPF.Data.List;
using Curion.WPF.Data;
using Row = Curion.WPF.Data.List.Row;
using Document = Curion.WPF.Data.List.Document;
using System.Windows.Controls.Primitives;
using Prism.Mvvm;
using Infragistics.Controls.Editors;
using cyroRel.Plugins.Classification.DocAttributes;

namespace cyroRel.Plugins.Classification.ExternalSource
{
    /// <summary>
    /// The export contract and the Name and Description metadata let the host discover this class
    /// as an IClassification plugin.
    /// </summary>
    [Export(typeof(IClassification))]
    [ExportMetadata("Name", "ExternalSourceAttributes")]
    [ExportMetadata("Description", "Plugin that retrieves attributes from an external source.")]
    public class ViewModel : BindableBase, IClassification, INotifyPropertyChanged
    {
        #region define

        /// <summary>
        /// A single static logger is shared by all instances; the debug messages go through
        /// Extensions.MyDebug with lambdas, so their text is only built when that helper evaluates
        /// them.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(ViewModel));

        /// <summary>
        /// Set by createViewControl and GetCreateNewControl. SelectedItemValue and
        /// SaveClassification read it to find the id field.
        /// </summary>
        public ElementFormat CurrentElementFormat;
        /// <summary>
        /// Holds the item of the last control built. SelectedItemValue reads and writes its id
        /// field, so it must be a HierarchyElement for that property to work.
        /// </summary>
        public HierarchyItem CurrentHierarchyItem;

        /// <summary>
        /// Rebuilt from the plugin config each time a control is created. It is null until then,
        /// and SelectedItemValue dereferences it.
        /// </summary>
        public Config CurrentConfig;

        /// <summary>
        /// Created by setupSql. FillItemsList and GetRow both clear its filters before querying, so
        /// a filter from one call does not leak into the next.
        /// </summary>
        public SqlTable sql;
        /// <summary>
        /// Holds the result of the most recent query, either all rows or the filtered lookup; each
        /// query replaces it.
        /// </summary>
        public Curion.WPF.Data.List.DataList list;

        #endregion

        #region IClassification

        /// <summary>
        /// Nothing is done here; the provider, UI state service and event aggregator are not kept.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
        }

        /// <summary>
        /// Needs CurrentConfig to be set first, because the table name, connection string, text
        /// column and key column all come from it. ColumnsToSave is set to a single fixed column
        /// name.
        /// </summary>
        protected void setupSql()
        {
            sql = new SqlTable(CurrentConfig.SqlTableName, CurrentConfig.SqlConnectionString, CurrentConfig.SqlTextColumn, CurrentConfig.SqlKeyColumn);
            sql.ColumnsToSave = "language";
        }

        #region Config

        #region btnSaveConfig

        /// <summary>
        /// A new command is built on every read; its can-execute delegate always returns true.
        /// </summary>
        public ICommand btnSaveConfig
        {
            get { return new DelegateCommand(Save, () => { return true; }); }
        }

        /// <summary>
        /// Accepts the config window by setting its DialogResult to true before closing it. The
        /// host can therefore tell Save from Cancel.
        /// </summary>
        private void Save()
        {
            _cfgWindow.DialogResult = true;
            _cfgWindow.Close();
        }

        #endregion

        #region btnCancelConfig

        /// <summary>
        /// Uses the single-argument DelegateCommand form, with no can-execute condition given.
        /// </summary>
        public ICommand btnCancelConfig
        {
            get { return new DelegateCommand(Cancel); }
        }

        /// <summary>
        /// Same as Save, but with DialogResult false, so the host treats the edit as cancelled.
        /// </summary>
        private void Cancel()
        {
            _cfgWindow.DialogResult = false;
            _cfgWindow.Close();
        }

        #endregion

        /// <summary>
        /// The last config window created; Save and Cancel act on whichever window this holds at
        /// the time they run.
        /// </summary>
        private ConfigWindow _cfgWindow;

        /// <summary>
        /// If the element format has no plugin config yet, a default Config is serialized into it
        /// first, so the window always receives a non-null PluginConfig.
        /// </summary>
        public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            try
            {
                using (new ContextDefaults())
                {
                    // A new XML element will be created so that later we can store additional configuration    
                    if (pluginInfo.PluginConfig == null)
                    {
                        pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
                    }
                    // create view
                    _cfgWindow = new ConfigWindow {
                        DataContext = this
                    };
                    _cfgWindow.PluginConfig = pluginInfo.PluginConfig;
                    // The DataContext of this from the initializer is replaced here; the window's
                    // bindings end up on a ConfigViewModel built from its ConfigData and the two
                    // commands above.
                    _cfgWindow.DataContext = new ConfigViewModel(
                        _cfgWindow.ConfigData,
                        btnSaveConfig,
                        btnCancelConfig
                        );

                    return _cfgWindow;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown to the user, and null is returned in place of a
                // window.
                ErrorHandling.LogExceptionMessage(ex);
                MessageBox.Show(ex.Message, Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }
        }

        #endregion

        #region GetEditAttributesControl

        /// <summary>
        /// Maps the display text (value of SqlTextColumn) to the stored key (value of
        /// SqlKeyColumn). FillItemsList rebuilds it, and SaveClassification reads its entries back
        /// from the combo selection.
        /// </summary>
        public Dictionary<string, string> Items { get; set; }

        /// <summary>
        /// Starts collapsed. The two public control getters set it before building the control, and
        /// createViewControl uses it to decide whether to load the full list.
        /// </summary>
        private Visibility _showItemsList = Visibility.Collapsed;
        /// <summary>
        /// Sets the visiblity of the drop-down selection list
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
                RaisePropertyChanged("ShowItemsList");
            }
        }

        /// <summary>
        /// Reads and writes the id field of CurrentHierarchyItem. A stored value that is not a
        /// string, such as a decimal unwrapped from a number field, reads as null here.
        /// </summary>
        public string SelectedItemValue
        {
            get
            {
                return GetFieldValue(CurrentElementFormat, CurrentHierarchyItem as HierarchyElement, CurrentConfig.IdFieldName) as string;
            }
            set
            {
                setFieldValue(CurrentElementFormat, CurrentHierarchyItem as HierarchyElement, CurrentConfig.IdFieldName, value);
                RaisePropertyChanged("SelectedItemValue");
            }
        }

        /// <summary>
        /// Edit mode makes the list visible, which also makes createViewControl run FillItemsList.
        /// </summary>
        public object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            ShowItemsList = Visibility.Visible;
            return createViewControl(elementFormat, hierarchyItem);
        }


        #endregion

        #region GetViewControl

        /// <summary>
        /// View mode hides the list, so createViewControl only performs the single filtered lookup.
        /// </summary>
        public object GetViewControl(ElementFormat elementFormat, Nornenia.Unify.Common.HierarchyItem hierarchyItem)
        {
            ShowItemsList = Visibility.Collapsed;
            return createViewControl(elementFormat, hierarchyItem);
        }

        /// <summary>
        /// Clears the filters so the query returns every row, then rebuilds Items from scratch. A
        /// row is skipped if its key or text is null or cannot be read. Dictionary.Add throws on a
        /// repeated text, so the first row with that text wins. For example, rows (1,"A"), (2,"A")
        /// and (3,"B") yield {"A":"1","B":"3"}.
        /// </summary>
        private void FillItemsList()
        {
            Extensions.MyDebug(_log, () => string.Format("FillItemsList: Fetching all rows from table {0}...", CurrentConfig.SqlTableName));
            sql.Filters.Clear();

            list = sql.List();

            Items = new Dictionary<string, string>();

            Extensions.MyDebug(_log, () => string.Format("FillItemsList: Found {0} rows", list.Rows.Count));

            foreach (Row row in list.Rows.Rows)
            {
                // The column names are read per row from CurrentConfig, which must already hold a
                // valid config.
                string keyColumn = CurrentConfig.SqlKeyColumn;
                object key;
                try
                {
                    key = row.get_CurrentValue(keyColumn);
                    if (key == null)
                    {
                        Extensions.MyDebug(_log, () => string.Format("FillItemsList: Fetched key {0}=null -> skipping!", keyColumn));
                        continue;
                    }
                }
                catch (Exception exc)
                {
                    _log.Error("FillItemsList: Failed fetch key " + keyColumn, exc);
                    continue;
                }

                string valueColumn = CurrentConfig.SqlTextColumn;
                object value;
                try
                {
                    value = row.get_CurrentValue(valueColumn);
                    if (value == null)
                    {
                        Extensions.MyDebug(_log, () => string.Format("FillItemsList: Fetched value {0}=null -> skipping!", valueColumn));
                        continue;
                    }
                }
                catch (Exception exc)
                {
                    _log.Error("FillItemsList: Failed fetch value " + valueColumn, exc);
                    continue;
                }

                try
                {
                    // The text is the dictionary key and the key column is the value.
                    // SaveClassification therefore uses the text for WebDavName and stores the key
                    // in the id field.
                    Items.Add(value.ToString(),key.ToString());
                    _log.Debug(string.Format("FillItemsList: Added {0}={1}", value, key));
                }
                catch (ArgumentException exc)
                {
                    _log.Error(string.Format("FillItemsList: Failed to add {0}={1} -> skipping!", value, key), exc);
                    continue;
                }

            }
        }

        #endregion

        #region GetCreateNewControl

        /// <summary>
        /// The create control most recently built, together with the item it was built for.
        /// SaveClassification compares against these to pick which control to read.
        /// </summary>
        private NewControl _newControl;
        private HierarchyItem _newControlItem;

        /// <summary>
        /// Documents get no control. The order matters: config, then the SQL table, then the list,
        /// because FillItemsList needs both sql and CurrentConfig. Failures from the connection or
        /// query are caught below.
        /// </summary>
        public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, Nornenia.Unify.Common.HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is HierarchyDocument)
            {
                return null;
            }

            try
            {
                ElementFormatPluginInfo pluginInfo = cyroRel.Plugins.Helpers.Form.GetPluginInfo(this, elementFormat);
                CurrentConfig = new Config(pluginInfo.PluginConfig);
                setupSql();

                FillItemsList();

                CurrentElementFormat = elementFormat;
                CurrentHierarchyItem = hierarchyItem;
                _newControlItem = hierarchyItem;

                //// create viewmodel for actual UI
                _newControl = new NewControl
                {
                    DataContext = this
                };
                // Every time the control gains focus, change notifications for IsDirty and IsValid
                // are raised so that bindings on those names re-read them.
                _newControl.GotFocus += (s, e) =>
                {
                    RaisePropertyChanged("IsDirty");
                    RaisePropertyChanged("IsValid");
                };

                return _newControl;
            }
            catch (Exception ex)
            {
                ErrorHandling.LogExceptionMessage(ex);
                MessageBox.Show(ex.Message, Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }
        }

        #endregion

        #region SaveClassification

        /// <summary>
        /// Only HierarchyElement items are changed; any other item is returned unchanged. On an
        /// exception, the error is logged and shown, and null is returned in place of the item.
        /// </summary>
        public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is HierarchyElement)
            {
                try
                {
                    // The create control is read for the item it was made for; any other item is
                    // read from the view control.
                    UserControl ctrl = (_newControl != null && ReferenceEquals(hierarchyItem, _newControlItem)) || _viewControl == null ? (UserControl)_newControl : _viewControl;
                    if (ctrl != null && ctrl.Dispatcher != null)
                    {
                        // Invoke runs the lambda synchronously on the control's thread. The combo
                        // is read there, and the field is written before this method returns.
                        ctrl.Dispatcher.Invoke(() =>
                        {
                            // If the named combo is not found, or nothing is selected, the item is
                            // returned without changes.
                            var comboItems = ctrl.FindName("itemsCombo") as XamComboEditor;
                            if (comboItems != null && comboItems.SelectedItem != null)
                            {
                                // The cast expects a KeyValuePair<string,string> like the Items
                                // entries; any other selected type throws and is reported by the
                                // catch below.
                                KeyValuePair<string, string> newId = (KeyValuePair<string, string>)comboItems.SelectedItem;
                                // With SetFolderName on, the display text, not the key, becomes
                                // the element's WebDavName.
                                if (CurrentConfig.SetFolderName)
                                {
                                    ((HierarchyElement)hierarchyItem).WebDavName = newId.Key;
                                }
                                // This writes to the hierarchyItem argument.
                                setFieldValue(CurrentElementFormat, hierarchyItem as HierarchyElement, CurrentConfig.IdFieldName, newId.Value);
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    ErrorHandling.LogExceptionMessage(ex);
                    MessageBox.Show(ex.Message, Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }
            }

            return hierarchyItem;
        }

        #endregion

        #endregion

        #region Usefull methods

        /// <summary>
        /// The view control most recently built; SaveClassification reads it for items other than
        /// the create control's item.
        /// </summary>
        ViewControl _viewControl;
        /// <summary>
        /// Returns null for documents and when the config lacks any of the four SQL settings.
        /// Otherwise it sets up the table, optionally loads the full list, and builds a read-only
        /// form whose DataContext is the row matching the element's stored key.
        /// </summary>
        protected object createViewControl(ElementFormat elementFormat, Nornenia.Unify.Common.HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is HierarchyDocument)
            {
                return null;
            }

            try
            {
                ElementFormatPluginInfo pluginInfo = cyroRel.Plugins.Helpers.Form.GetPluginInfo(this, elementFormat);
                CurrentConfig = new Config(pluginInfo.PluginConfig);
                // These four values are exactly what setupSql passes to SqlTable, so an incomplete
                // config yields no control at all instead of a failing query.
                if (
                    String.IsNullOrEmpty(CurrentConfig.SqlConnectionString)
                    || String.IsNullOrEmpty(CurrentConfig.SqlKeyColumn)
                    || String.IsNullOrEmpty(CurrentConfig.SqlTableName)
                    || String.IsNullOrEmpty(CurrentConfig.SqlTextColumn)
                )
                {
                    return null;
                }

                // A null Layout is replaced by an empty string before it is passed to
                // PrepareLayout.
                if (CurrentConfig.Layout == null) CurrentConfig.Layout = String.Empty;
                CurrentConfig.Layout = cyroRel.Plugins.Helpers.Form.PrepareLayout(CurrentConfig.Layout);
                CurrentElementFormat = elementFormat;
                CurrentHierarchyItem = hierarchyItem;

                setupSql();

                // Only edit mode needs every row for the selection list; view mode skips that
                // table-wide query.
                if (ShowItemsList == Visibility.Visible)
                {
                    FillItemsList();
                }

                using (new ContextDefaults())
                {
                    // These form defaults are set inside the ContextDefaults scope, together with
                    // the form built below.
                    mGlobal.Defaults["Form.ShowTooltips"] = true;
                    mGlobal.Defaults["Form.Column.SimpleHeader.Alignment"] = HorizontalAlignment.Right;
                    mGlobal.Defaults["Form.Column.SimpleHeader.Padding"] = new Thickness(0d, 3d, 10d, 0d);
                    mGlobal.Defaults["Form.Column.GroupBox.StyleName"] = "groupBoxStyle";
                    mGlobal.Defaults["Form.Column.Expander.StyleName"] = "GroupBoxExpander";
                    // Date properties get an igDateColumnFactory whose binding path comes from
                    // mSupport.GetPath and whose header is the property name turned from camel
                    // case into words.
                    mGlobal.Defaults["Form.SimpleMakeColumns.Date"] =
                        new CreateControl((object obj, string header, string propName) =>
                        {
                            return new igDateColumnFactory
                            {
                                Path = mSupport.GetPath(obj, propName),
                                Header = mSupport.CamelToName(header)
                            };
                        });

                    //// create viewmodel for actual UI
                    _viewControl = new ViewControl
                    {
                        DataContext = this
                    };

                    HierarchyElement elem = hierarchyItem as HierarchyElement;

                    MakeSimpleColumns columnmaker = new MakeSimpleColumns();
                    // A column named "deleted" is rendered as a checkbox column, not with the
                    // default column type.
                    columnmaker.ColumnMapperExceptions.Add("deleted", new CreateControl((object obj, string header, string propName) =>
                        {
                            return new BooleanCheckBoxColumnFactory
                            {
                                Path = mSupport.GetPath(obj, propName),
                                Header = mSupport.CamelToName(header)
                            };
                        }));

                    // The form maker, column maker, data row and read-only flag are all assigned
                    // while generation is suspended; MakeForm then builds the form once from the
                    // final settings.
                    using (new SuspendFormGeneration(_viewControl.ctlForm))
                    {
                        _viewControl.ctlForm.FormMaker = cyroRel.Plugins.Helpers.Form.FormMaker(CurrentConfig.Layout);
                        _viewControl.ctlForm.ColumnMaker = columnmaker;
                        // If the element lacks the id field, GetFieldValue has already shown an
                        // error and returns null, and the lookup below then filters on a null key.
                        object elementKeyValue = GetFieldValue(elementFormat, elem, CurrentConfig.IdFieldName); 
                        _viewControl.ctlForm.DataContext = GetRow(CurrentConfig.SqlKeyColumn, elementKeyValue);
                        _viewControl.ctlForm.IsReadOnly = true;

                        _viewControl.ctlForm.MakeForm(false);
                    }
                }

                return _viewControl;
            }
            catch (Exception ex)
            {
                ErrorHandling.LogExceptionMessage(ex);
                MessageBox.Show(ex.Message, Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }
        }

        /// <summary>
        /// Filters on key column = id. With one match it returns that row, with several it returns
        /// the first, and with none it returns null, which leaves the form with no data. It
        /// replaces both the filters and list.
        /// </summary>
        private object GetRow(string keycolumn, object id)
        {
            Extensions.MyDebug(_log, () => string.Format("GetRow: Fetching data row for {0}={1} ...",keycolumn,id));

            sql.Filters.Clear();
            sql.Filters.Add(new DataFilter(keycolumn,id));

            list = sql.List();

            if (list.Rows.Count==1)
            {
                object singleRow = list.Rows[0];

                Extensions.MyDebug(_log, () => string.Format("GetRow: Found single row: {0}", singleRow));

                return singleRow;
            }
            else if (list.Rows.Count > 1)
            {
                object fisrtRow = list.Rows[0];

                Extensions.MyDebug(_log, () => string.Format("GetRow: Found multiple rows - returning first: {0}", fisrtRow));

                return fisrtRow;
            }

            Extensions.MyDebug(_log, () => "GetRow: Found no rows - retuning null!");

            return null;
        }

        /// <summary>
        /// Finds the field view whose CommonName matches case-insensitively, then indexes the
        /// element by its Field. Extra-field wrappers are unwrapped through GetValue, and plain
        /// values are returned as they are.
        /// </summary>
        private object GetFieldValue(ElementFormat elementFormat, HierarchyElement hierarchyItem, string idFieldName)
        {
            ElementFieldViewSettings idFieldView = elementFormat.ElementFieldViewSettings.FirstOrDefault(f => string.Compare(f.CommonName, idFieldName, true) == 0);
            // A missing field is logged and shown with the format caption and id and the element
            // name and URI, and null is returned.
            if (idFieldView == null)
            {
                string msg = "There is no field with common name '" + idFieldName + "' in the element!" +
                        Environment.NewLine + Environment.NewLine +
                        "  Format " + string.Format("'{0}' (#{1})", elementFormat.Caption, elementFormat.Id) +
                        Environment.NewLine + Environment.NewLine +
                        "  Element '" + hierarchyItem.WebDavName + "' (" + hierarchyItem.ItemUri + ")";
                ErrorHandling.LogError(msg);
                MessageBox.Show(msg,Localization.ExternalSource_Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }

            object value = hierarchyItem[idFieldView.Field];

            HierarchyItemExtraField extraField = value as HierarchyItemExtraField;
            return extraField != null ? extraField.GetValue() : value;
        }

        /// <summary>
        /// Does nothing when no field view matches the name. When the field is empty, a wrapper is
        /// created only for the two text and two number fields listed; other empty fields stay
        /// empty.
        /// </summary>
        private void setFieldValue(ElementFormat elementFormat, HierarchyElement hierarchyItem, string name, object value)
        {
            ElementFieldViewSettings idFieldView = elementFormat.ElementFieldViewSettings.FirstOrDefault(f => string.Compare(f.CommonName, name, true) == 0);
            if (idFieldView != null)
            {
                object dataValue = hierarchyItem[idFieldView.Field];
                if (dataValue == null)
                {
                    switch (idFieldView.Field)
                    {
                        case ElementField.nornenia_f0011:
                        case ElementField.nornenia_f0012:
                            TextExtraField textMeta = new TextExtraField() { Value = value as string };
                            hierarchyItem[idFieldView.Field] = textMeta;
                            break;
                        case ElementField.nornenia_f0021:
                        case ElementField.nornenia_f0022:
                            // decimal.Parse uses the current culture. For example, "42" stores 42,
                            // while a non-numeric string throws FormatException and a null value
                            // throws ArgumentNullException, which the callers' catch blocks
                            // report.
                            NumberExtraField num32Meta = new NumberExtraField() { Value = decimal.Parse(value as string) };
                            hierarchyItem[idFieldView.Field] = num32Meta;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // A non-empty field keeps its kind: a plain string is replaced, and an
                    // existing text or number wrapper has its Value updated in place.
                    if (dataValue is string)
                    {
                        hierarchyItem[idFieldView.Field] = value as string;
                    }
                    else if (dataValue is TextExtraField)
                    {
                        (hierarchyItem[idFieldView.Field] as TextExtraField).Value = value as string;
                    }
                    else if (dataValue is NumberExtraField)
                    {
                        (hierarchyItem[idFieldView.Field] as NumberExtraField).Value = decimal.Parse(value as string);
                    }
                }
            }
        }

        /// <summary>
        /// No icon is supplied for any format or item.
        /// </summary>
        public string IconPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }
        /// <summary>
        /// No overlay icon is supplied either.
        /// </summary>
        public string IconOverlayPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }
        #endregion
    }
}
