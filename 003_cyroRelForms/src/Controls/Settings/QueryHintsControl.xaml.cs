/*
 * Edits a set of database query hints that is stored as a settings string, letting the user add
 * sort and count hint groups and table hints within each group. Setting Value decodes the Base64
 * GZip JSON into a loaded settings object and a working copy, then builds one HintVisual per hint
 * group in Hints. The command handlers change the working copy and the visuals together, then call
 * UpdateValue, which writes the re-encoded string back into Value without rebuilding the list.
 * SettingsName picks the settings class and the table type for new hints, and the server type from
 * HierarchyProviderService picks which hint kinds can be created. Export and Import move the
 * working copy through the clipboard as JSON.
 */
using cyroRel.Common.Hints;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace cyroRel.Forms.Controls.Settings
{
    /// <summary>
    /// Interaction logic for QueryHintsControl.xaml
    /// </summary>
    public partial class QueryHintsControl : SettingUIBaseControl
    {
        /// <summary>
        /// Logger for this control, used for clipboard and decoding failures and for debug output
        /// of the JSON text.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<QueryHintsControl>();

        #region Button Commands

        /// <summary>
        /// Public commands for the view; the constructor pairs each one with its Execute and
        /// CanExecute methods, and handlers call RaiseCanExecuteChanged on the commands whose
        /// availability their change affects.
        /// </summary>
        public DelegateCommand Button_AddHint { get; set; }
        public DelegateCommand Button_DeleteHint { get; set; }
        public DelegateCommand Button_AddTableHint { get; set; }
        public DelegateCommand Button_DeleteTableHint { get; set; }
        public DelegateCommand Button_AddSortDefaultASC { get; set; }        
        public DelegateCommand Button_AddSortASC { get; set; }
        public DelegateCommand Button_AddSortDefaultDESC { get; set; }
        public DelegateCommand Button_AddSortDESC { get; set; }
        public DelegateCommand Button_AddCount { get; set; }
        public DelegateCommand Button_Export { get; set; }
        public DelegateCommand Button_Import { get; set; }
        /// <summary>
        /// The generic commands take the hint kind name as a string parameter, such as "Index" or
        /// "Full", which GetNewHintBase maps to a hint object.
        /// </summary>
        public DelegateCommand<object> Button_AddMSSQLTableHint { get; set; }
        public DelegateCommand<object> Button_AddOracleTableHint { get; set; }
        #endregion

        #region DependencyProperties

        /// <summary>
        /// The Value setter reads SettingsName to choose between HintsSettings and
        /// FolderHintsSettings, so SettingsName needs to be set before Value for the matching type
        /// to be decoded.
        /// </summary>
        public static readonly DependencyProperty SettingsNameProperty = DependencyProperty.Register("SettingsName", typeof(SettingsName), typeof(QueryHintsControl));
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(QueryHintsControl));
        #endregion


        /// <summary>
        /// Settings as decoded from Value; null when Value was empty or failed to decode.
        /// </summary>
        private HintsSettingsBase _loadedHintsSettings;
        /// <summary>
        /// Working copy that every command edits and UpdateValue serializes; Hints mirrors its
        /// HintsByQueryType list with one visual per entry.
        /// </summary>
        private HintsSettingsBase _currentHintsSettings;
        /// <summary>
        /// Base64 GZip JSON form of the settings that backs Value.
        /// </summary>
        private string _value;
        private ObservableCollection<HintVisual> _hints;
        /// <summary>
        /// Selected HintVisual; the table hint commands act on this group and on its
        /// SelectedTableHintIndex.
        /// </summary>
        private HintVisual _selectedHintIndex;
        private bool _isControlExpaned;


        /// <summary>
        /// The settings fields stay null until Value is assigned, and the handlers that dereference
        /// _currentHintsSettings depend on that having happened first.
        /// </summary>
        public QueryHintsControl()
        {
            InitializeComponent();

            // Button Commands
            Button_AddHint = new DelegateCommand(Button_AddHint_Execute, Button_AddHint_CanExecute);
            Button_DeleteHint = new DelegateCommand(Button_DeleteHint_Execute, Button_DeleteHint_CanExecute);
            Button_AddTableHint = new DelegateCommand(Button_AddTableHint_Execute, Button_AddTableHint_CanExecute);
            Button_DeleteTableHint = new DelegateCommand(Button_DeleteTableHint_Execute, Button_DeleteTableHint_CanExecute);
            Button_AddSortDefaultASC = new DelegateCommand(Button_AddSortDefaultASC_Execute, Button_AddSortDefaultASC_CanExecute);            
            Button_AddSortASC = new DelegateCommand(Button_AddSortASC_Execute, Button_AddSortASC_CanExecute);
            Button_AddSortDefaultDESC = new DelegateCommand(Button_AddSortDefaultDESC_Execute, Button_AddSortDefaultDESC_CanExecute);
            Button_AddSortDESC = new DelegateCommand(Button_AddSortDESC_Execute, Button_AddSortDESC_CanExecute);
            Button_AddCount = new DelegateCommand(Button_AddCount_Execute, Button_AddCount_CanExecute);
            Button_Export = new DelegateCommand(Button_Export_Execute, Button_Export_CanExecute);
            Button_Import = new DelegateCommand(Button_Import_Execute, Button_Import_CanExecute);
            Button_AddMSSQLTableHint = new DelegateCommand<object>(Button_AddMSSQLTableHint_Execute, Button_AddMSSQLTableHint_CanExecute);
            Button_AddOracleTableHint = new DelegateCommand<object>(Button_AddOracleTableHint_Execute, Button_AddOracleTableHint_CanExecute);

            _hints = [];
        }

        #region Button Command implementations

        public void Button_AddHint_Execute()
        {
        }
        public bool Button_AddHint_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Adds a default ascending sort group with no column. CanExecute allows only one such
        /// group, so both default-sort commands are refreshed afterwards and this button disables
        /// itself.
        /// </summary>
        public void Button_AddSortDefaultASC_Execute()
        {
            HintsForSort hs = new HintsForSort();
            hs.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
            _currentHintsSettings.HintsByQueryType.Add(hs);

            Hints.Add(new HintVisual(this, hs));
            SelectedHintIndex = Hints.Last();

            Button_AddSortDefaultDESC.RaiseCanExecuteChanged();
            Button_AddSortDefaultASC.RaiseCanExecuteChanged();
            UpdateValue();
        }
        /// <summary>
        /// True when no sort group with a null SortedColumn and ascending direction exists; also
        /// true while the settings are null, because the null-conditional chain yields null.
        /// </summary>
        public bool Button_AddSortDefaultASC_CanExecute()
        {
            return _currentHintsSettings?.HintsByQueryType?.FirstOrDefault(e => e is HintsForSort s && s?.SortedColumn == null && s.SortDirection == System.ComponentModel.ListSortDirection.Ascending) == null ? true : false;
        }

        /// <summary>
        /// Descending counterpart of the default ascending sort, also limited to a single group.
        /// </summary>
        public void Button_AddSortDefaultDESC_Execute()
        {
            HintsForSort hs = new HintsForSort();
            hs.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            _currentHintsSettings.HintsByQueryType.Add(hs);

            Hints.Add(new HintVisual(this, hs));
            SelectedHintIndex = Hints.Last();

            Button_AddSortDefaultDESC.RaiseCanExecuteChanged();
            Button_AddSortDefaultASC.RaiseCanExecuteChanged();
            UpdateValue();
        }
        public bool Button_AddSortDefaultDESC_CanExecute()
        {
            return _currentHintsSettings?.HintsByQueryType?.FirstOrDefault(e => e is HintsForSort s && s?.SortedColumn == null && s.SortDirection == System.ComponentModel.ListSortDirection.Descending) == null ? true : false;
        }

        /// <summary>
        /// Adds an ascending sort group for a column named by GetUniqueName, for example "Column",
        /// or "Column1" if that name is taken; any number of these groups can be added.
        /// </summary>
        public void Button_AddSortASC_Execute()
        {
            HintsForSort hs = new HintsForSort(GetUniqueName("Column"));
            hs.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
            _currentHintsSettings.HintsByQueryType.Add(hs);

            Hints.Add(new HintVisual(this, hs));
            SelectedHintIndex = Hints.Last();

            Button_AddSortASC.RaiseCanExecuteChanged();
            Button_AddSortDESC.RaiseCanExecuteChanged();
            UpdateValue();
        }
        public bool Button_AddSortASC_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Same as the ascending case, but the direction and column name are passed to the
        /// constructor.
        /// </summary>
        public void Button_AddSortDESC_Execute()
        {
            HintsForSort hs = new HintsForSort(System.ComponentModel.ListSortDirection.Descending, GetUniqueName("Column"));            
            _currentHintsSettings.HintsByQueryType.Add(hs);

            Hints.Add(new HintVisual(this, hs));
            SelectedHintIndex = Hints.Last();

            Button_AddSortDESC.RaiseCanExecuteChanged();
            Button_AddSortASC.RaiseCanExecuteChanged();
            UpdateValue();
        }
        public bool Button_AddSortDESC_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Adds the count group; Button_AddCount_CanExecute limits the settings to one, so
        /// refreshing it afterwards disables the button.
        /// </summary>
        public void Button_AddCount_Execute()
        {
            HintsForCount hs = new HintsForCount();
            _currentHintsSettings.HintsByQueryType.Add(hs);
            
            Hints.Add(new HintVisual(this, hs));
            SelectedHintIndex = Hints.Last();

            Button_AddCount.RaiseCanExecuteChanged();
            UpdateValue();
        }
        public bool Button_AddCount_CanExecute()
        {
            // When a count group exists, Exists returns true and the result is false; a null
            // settings chain does not equal true, so the result is true.
            return _currentHintsSettings?.HintsByQueryType?.Exists(e => e is HintsForCount == true) == true ? false : true;
        }


        /// <summary>
        /// Removes the selected group from both the working copy and the visual list, then selects
        /// the first remaining visual or null. Every add command is refreshed, since deleting a
        /// default sort group or the count group can re-enable its button.
        /// </summary>
        public void Button_DeleteHint_Execute()
        {
            _currentHintsSettings.HintsByQueryType.Remove(SelectedHintIndex.Hints);
            Hints.Remove(SelectedHintIndex);            
            SelectedHintIndex = Hints.FirstOrDefault();

            UpdateValue();

            Button_AddSortASC.RaiseCanExecuteChanged();
            Button_AddSortDefaultASC.RaiseCanExecuteChanged();
            Button_AddSortDESC.RaiseCanExecuteChanged();
            Button_AddSortDefaultDESC.RaiseCanExecuteChanged();
            Button_AddCount.RaiseCanExecuteChanged();
        }
        public bool Button_DeleteHint_CanExecute()
        {
            // Deletion needs a selected group.
            return SelectedHintIndex != null ? true : false;
        }

        public void Button_AddTableHint_Execute()
        {
        }
        /// <summary>
        /// Enabled only while a group is selected.
        /// </summary>
        public bool Button_AddTableHint_CanExecute()
        {
            if (SelectedHintIndex != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Removes the selected table hint from the factory section that matches the group kind;
        /// sort groups are keyed by column and direction. It then drops the visual and selects the
        /// first remaining table hint or null.
        /// </summary>
        public void Button_DeleteTableHint_Execute()
        {
            if (SelectedHintIndex.Hints is HintsForCount)
                _currentHintsSettings.Factory.RemoveFromCount(SelectedHintIndex.SelectedTableHintIndex.Hint);
            else if (SelectedHintIndex.Hints is HintsForSort hs)
                _currentHintsSettings.Factory.RemoveFromSort(SelectedHintIndex.SelectedTableHintIndex.Hint, hs.SortedColumn, hs.SortDirection);

            // The visual is removed after the factory call, because that call reads
            // SelectedTableHintIndex.Hint.
            SelectedHintIndex.TableHints.Remove(SelectedHintIndex.SelectedTableHintIndex);
            SelectedHintIndex.SelectedTableHintIndex = SelectedHintIndex.TableHints.FirstOrDefault();

            UpdateButtonStates();
            UpdateValue();
        }
        public bool Button_DeleteTableHint_CanExecute()
        {
            if (SelectedHintIndex?.SelectedTableHintIndex != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Builds a hint for the kind named by the parameter and asks the factory to add or update
        /// it in the selected group. A TableHintVisual is added and selected only when the factory
        /// reports success, which keeps the visual list in step with the factory. A null or empty
        /// parameter does nothing.
        /// </summary>
        public void Button_AddMSSQLTableHint_Execute(object param)
        {
            string? parameter = param as string;
            if (string.IsNullOrEmpty(parameter))
                return;

            HintBase? newHintBase = GetNewHintBase(parameter);
            if (newHintBase != null)
            {
                bool result = false;

                // Count groups go to the factory's count section; sort groups are keyed by their
                // column and direction, and the default sorts use a null column.
                if (SelectedHintIndex.Hints is HintsForCount)                
                    result = _currentHintsSettings.Factory.AddOrUpdateForCount(newHintBase);
                else if (SelectedHintIndex.Hints is HintsForSort hs)
                    result = _currentHintsSettings.Factory.AddOrUpdateForSort(newHintBase, hs.SortedColumn, hs.SortDirection);

                if (result)
                {
                    SelectedHintIndex.TableHints.Add(new TableHintVisual(this, newHintBase));
                    SelectedHintIndex.SelectedTableHintIndex = SelectedHintIndex.TableHints.Last();
                    UpdateButtonStates();
                    UpdateValue();
                }
            }
        }
        /// <summary>
        /// Same flow as the MSSQL command; GetNewHintBase picks the hint classes by the current
        /// server type, not by which command runs.
        /// </summary>
        public void Button_AddOracleTableHint_Execute(object param)
        {
            string? parameter = param as string;
            if (string.IsNullOrEmpty(parameter))
                return;

            HintBase? newHintBase = GetNewHintBase(parameter);
            if (newHintBase != null)
            {
                bool result = false;

                if (SelectedHintIndex.Hints is HintsForCount)
                    result = _currentHintsSettings.Factory.AddOrUpdateForCount(newHintBase);
                else if (SelectedHintIndex.Hints is HintsForSort hs)
                    result = _currentHintsSettings.Factory.AddOrUpdateForSort(newHintBase, hs.SortedColumn, hs.SortDirection);

                if (result)
                {
                    SelectedHintIndex.TableHints.Add(new TableHintVisual(this, newHintBase));
                    SelectedHintIndex.SelectedTableHintIndex = SelectedHintIndex.TableHints.Last();
                    UpdateButtonStates();
                    UpdateValue();
                }
            }
        }

        /// <summary>
        /// Maps a hint kind name to a new hint for the current server type, filled with fixed
        /// initial values such as the index name "Index". A name that is not listed, or a server
        /// type other than MSSQL and ORACLE, gives null, which the CanExecute methods turn into
        /// false and the Execute methods ignore.
        /// </summary>
        private HintBase? GetNewHintBase(string parameter)
        {
            HintBase? newHintBase = null;
            if (HierarchyProviderService.Instance.HierarchyProvider.DatabaseType == DatabaseTypeServer.MSSQL)
            {
                switch (parameter)
                {
                    case "Index":
                        newHintBase = new cyroRel.Common.Hints.Index(GetNewQueryTableType(), "Index");
                        break;
                    case "ForceSeek":
                        newHintBase = new cyroRel.Common.Hints.ForceSeek(GetNewQueryTableType());
                        break;
                    case "ForceScan":
                        newHintBase = new cyroRel.Common.Hints.ForceScan(GetNewQueryTableType());
                        break;
                    case "OptimizeFor":
                        newHintBase = new cyroRel.Common.Hints.OptimizeFor();
                        (newHintBase as cyroRel.Common.Hints.OptimizeFor).SetColumnNames(new List<string> { "COLUMN1", "COLUMN2" });
                        break;
                    case "Recompile":
                        newHintBase = new cyroRel.Common.Hints.Recompile();
                        break;
                    default:
                        break;
                }
            }
            else if (HierarchyProviderService.Instance.HierarchyProvider.DatabaseType == DatabaseTypeServer.ORACLE)
            {
                switch (parameter)
                {
                    case "All_Rows":
                        newHintBase = new cyroRel.Common.Hints.Oracle.All_Rows(QueryBlockName.SELECT);
                        break;
                    case "First_Rows":
                        // Created for the SELECT query block with a numeric argument of 1.
                        newHintBase = new cyroRel.Common.Hints.Oracle.First_Rows(QueryBlockName.SELECT, 1);
                        break;
                    case "Full":
                        newHintBase = new cyroRel.Common.Hints.Oracle.Full(GetNewQueryTableType());
                        break;
                    case "Index":
                        newHintBase = new cyroRel.Common.Hints.Oracle.Index(GetNewQueryTableType(), "Index");
                        break;
                    case "Index_Combine":
                        newHintBase = new cyroRel.Common.Hints.Oracle.Index_Combine(GetNewQueryTableType(), new List<string>() { "Index1", "Index2" });
                        break;
                    case "Index_Ffs":
                        newHintBase = new cyroRel.Common.Hints.Oracle.Index_Ffs(GetNewQueryTableType(), new List<string>() { "Index1", "Index2" });
                        break;                    
                    case "Leading":
                        // Leading and Use_Nl take a list of tables; a new hint starts with one
                        // table of the settings' table type.
                        newHintBase = new cyroRel.Common.Hints.Oracle.Leading(new List<QueryTableType>() { GetNewQueryTableType() });
                        break;
                    case "Use_Nl":
                        newHintBase = new cyroRel.Common.Hints.Oracle.Use_Nl(new List<QueryTableType>() { GetNewQueryTableType() });
                        break;                    
                    default:
                        break;
                }
            }

            return newHintBase;
        }
        /// <summary>
        /// Table type for new table hints: HistoryTable for DBQueryHints, ArchiveTable for
        /// DBQueryFolderHints, and SimpleTable for any other name.
        /// </summary>
        private QueryTableType GetNewQueryTableType()
        {
            if (SettingsName == SettingsName.DBQueryHints)
                return QueryTableType.HistoryTable;
            else if (SettingsName == SettingsName.DBQueryFolderHints)
                return QueryTableType.ArchiveTable;
            else
                return QueryTableType.SimpleTable;
        }

        /// <summary>
        /// Evaluated on each RaiseCanExecuteChanged. It rejects an empty parameter or a missing
        /// selection, then builds a throwaway hint and asks the factory whether it may join the
        /// selected group (count, or sort by column and direction). Any other group type gives
        /// false.
        /// </summary>
        public bool Button_AddMSSQLTableHint_CanExecute(object param)
        {
            string? parameter = param as string;
            if (string.IsNullOrEmpty(parameter))
                return false;

            if (SelectedHintIndex == null)
                return false;

            HintBase? newHintBase = GetNewHintBase(parameter);
            if (newHintBase != null)
            {
                if (SelectedHintIndex?.Hints != null)
                {
                    if (SelectedHintIndex.Hints is HintsForCount)
                        return _currentHintsSettings.Factory.IsAllowedForCount(newHintBase);
                    else if (SelectedHintIndex.Hints is HintsForSort hs)
                        return _currentHintsSettings.Factory.IsAllowedForSort(newHintBase, hs.SortedColumn, hs.SortDirection);
                }
            }

            return false;
        }
        /// <summary>
        /// Same check as the MSSQL command, run for the Oracle buttons.
        /// </summary>
        public bool Button_AddOracleTableHint_CanExecute(object param)
        {
            string? parameter = param as string;
            if (string.IsNullOrEmpty(parameter))
                return false;

            if (SelectedHintIndex == null)
                return false;

            HintBase? newHintBase = GetNewHintBase(parameter);
            if (newHintBase != null)
            {
                if (SelectedHintIndex?.Hints != null)
                {
                    if (SelectedHintIndex.Hints is HintsForCount)
                        return _currentHintsSettings.Factory.IsAllowedForCount(newHintBase);
                    else if (SelectedHintIndex.Hints is HintsForSort hs)
                        return _currentHintsSettings.Factory.IsAllowedForSort(newHintBase, hs.SortedColumn, hs.SortDirection);
                }
            }

            return false;
        }

        /// <summary>
        /// Refreshes the delete command and only the add command for the current server type, so
        /// the other server's buttons keep their last state.
        /// </summary>
        public void UpdateButtonStates()
        {
            Button_DeleteTableHint.RaiseCanExecuteChanged();

            if (IsMSSQL)
                Button_AddMSSQLTableHint.RaiseCanExecuteChanged();
            else if (IsOracle)
                Button_AddOracleTableHint.RaiseCanExecuteChanged();
        }
       
        /// <summary>
        /// Serializes the working copy with the factory's ToJSON and puts the text on the
        /// clipboard. A failure is logged, and the info message after the try block is shown in
        /// either case.
        /// </summary>
        public void Button_Export_Execute()
        {
            try
            {
                string json = HintsSettingsBase.HintsSettingsFactory.ToJSON(_currentHintsSettings);
                System.Windows.Clipboard.SetText(json);

                _log.Debug("json={Json}", json);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Failed to set the _currentHintsSettings={CurrentHintsSettings} into the Clipboard!", _currentHintsSettings);
            }

            CommonService.MessageBoxHelper.ShowInfo(Localization.QueryHints_Export_Successfull);
        }
        public bool Button_Export_CanExecute()
        {
            return true;
        }
        /// <summary>
        /// Reads JSON from the clipboard and parses it into the settings type that matches
        /// SettingsName. The as cast leaves null when the JSON holds the other type, and any
        /// exception is logged; both cases end in the failure message. After the user confirms, the
        /// working copy is replaced and the list is rebuilt.
        /// </summary>
        public void Button_Import_Execute()
        {
            HintsSettingsBase? newHintsSettings = null;
            string? json = null;

            try
            {
                json = System.Windows.Clipboard.GetText();
                _log.Debug("json={Json}", json);

                if (!string.IsNullOrEmpty(json))
                {
                    if (SettingsName == SettingsName.DBQueryHints)
                        newHintsSettings = (HintsSettingsBase.HintsSettingsFactory.FromJSON(json) as HintsSettings);
                    else if (SettingsName == SettingsName.DBQueryFolderHints)
                        newHintsSettings = (HintsSettingsBase.HintsSettingsFactory.FromJSON(json) as FolderHintsSettings);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Failed to get the HintsSettings from the Clipboard! json={Json}", json);
            }

            if (newHintsSettings != null)
            {
                if (CommonService.MessageBoxHelper.QueryYesNo(Localization.QueryHints_Import_Question))
                {
                    Hints.Clear();
                    SelectedHintIndex = null;

                    // _loadedHintsSettings is left as it was, so UpdateValue sees a different
                    // reference and re-encodes the imported settings into Value.
                    _currentHintsSettings = newHintsSettings;
                    if (_currentHintsSettings?.HintsByQueryType?.Count > 0)
                    {
                        foreach (HintsBase hso in _currentHintsSettings.HintsByQueryType)
                        {
                            Hints.Add(new HintVisual(this, hso));
                            // Assigned on every pass, always to the first visual in the list.
                            SelectedHintIndex = _hints.FirstOrDefault();
                        }
                    }

                    // Only the single-instance add commands depend on the new content.
                    Button_AddSortDefaultASC.RaiseCanExecuteChanged();
                    Button_AddSortDefaultDESC.RaiseCanExecuteChanged();
                    Button_AddCount.RaiseCanExecuteChanged();

                    UpdateValue();
                    CommonService.MessageBoxHelper.ShowInfo(Localization.QueryHints_Import_Successfull);
                }
            }
            else
            {
                CommonService.MessageBoxHelper.ShowFailure(Localization.QueryHints_Import_Failed);
            }
        }
        public bool Button_Import_CanExecute()
        {
            return true;
        }

        #endregion
        /// <summary>
        /// Setting Value decodes the string again and rebuilds Hints from scratch, clearing the
        /// selection; PropertyChanged is raised before decoding. An empty string gives fresh empty
        /// settings of the SettingsName type, and a string that fails to decode is logged and also
        /// replaced by empty settings.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));

                Hints.Clear();
                SelectedHintIndex = null;

                if (!string.IsNullOrEmpty(_value))
                {
                    // A non-empty value expands the control; an empty one leaves IsControlExpaned
                    // unchanged.
                    IsControlExpaned = true;

                    try
                    {
                        if (SettingsName == SettingsName.DBQueryHints)
                        {
                            HintsSettings hso = HintsSettings.FromBase64GZipJSON(_value);
                            _loadedHintsSettings = hso;
                            // The decoded object is kept as loaded and edits go to the Clone
                            // result, so UpdateValue's reference comparison treats them as
                            // separate objects.
                            _currentHintsSettings = hso.Clone();
                        }
                        else if (SettingsName == SettingsName.DBQueryFolderHints)
                        {
                            FolderHintsSettings hso = FolderHintsSettings.FromBase64GZipJSON(_value);
                            _loadedHintsSettings = hso;
                            _currentHintsSettings = hso.Clone();
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "Failed to deserialize the value={Value' to HintsSettings!", _value);
                        _loadedHintsSettings = null;
                        if (SettingsName == SettingsName.DBQueryHints)
                            _currentHintsSettings = new cyroRel.Common.Hints.HintsSettings();
                        else if (SettingsName == SettingsName.DBQueryFolderHints)
                            _currentHintsSettings = new cyroRel.Common.Hints.FolderHintsSettings();
                    }

                    // One visual per group, in list order, with the first one selected.
                    if (_currentHintsSettings?.HintsByQueryType?.Count > 0)
                    {
                        foreach (HintsBase hso in _currentHintsSettings.HintsByQueryType)
                        {
                            Hints.Add(new HintVisual(this, hso));
                            SelectedHintIndex = _hints.FirstOrDefault();
                        }
                    }

                    Button_AddSortDefaultASC.RaiseCanExecuteChanged();
                    Button_AddSortDefaultDESC.RaiseCanExecuteChanged();
                    Button_AddCount.RaiseCanExecuteChanged();
                }
                else
                {
                    // No loaded settings exist, so the first edit always re-encodes through
                    // UpdateValue.
                    _loadedHintsSettings = null;

                    if (SettingsName == SettingsName.DBQueryHints)
                        _currentHintsSettings = new cyroRel.Common.Hints.HintsSettings();
                    else if (SettingsName == SettingsName.DBQueryFolderHints)
                        _currentHintsSettings = new cyroRel.Common.Hints.FolderHintsSettings();                    

                    Button_AddSortASC.RaiseCanExecuteChanged();
                    Button_AddSortDefaultASC.RaiseCanExecuteChanged();
                    Button_AddSortDESC.RaiseCanExecuteChanged();
                    Button_AddSortDefaultDESC.RaiseCanExecuteChanged();
                    Button_AddCount.RaiseCanExecuteChanged();
                    Button_DeleteHint.RaiseCanExecuteChanged();
                    Button_AddHint.RaiseCanExecuteChanged();

                    UpdateButtonStates();
                }
            }
        }
        /// <summary>
        /// Writes _value directly instead of through the setter, so the hint list and selection are
        /// not rebuilt, then raises PropertyChanged so bindings pick up the new string. The
        /// comparison checks references, not content.
        /// </summary>
        public void UpdateValue()
        {
            if (_loadedHintsSettings != _currentHintsSettings)
            {
                _value = _currentHintsSettings.ToBase64GZipJSON();
                RaisePropertyChanged(nameof(Value));
            }
        }
        /// <summary>
        /// Read by Value, Import, GetNewQueryTableType and AllQueryTableTypes to pick the settings
        /// class and table types.
        /// </summary>
        public SettingsName SettingsName
        {
            get { return (SettingsName)GetValue(SettingsNameProperty); }
            set { SetValue(SettingsNameProperty, value); }
        }
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        public ObservableCollection<HintVisual> Hints 
        {
            get { return _hints; }
            set { SetProperty(ref _hints, value); }
        }  
        /// <summary>
        /// The commands are refreshed only when SetProperty reports that the selection changed.
        /// </summary>
        public HintVisual SelectedHintIndex
        {
            get { return _selectedHintIndex; }
            set 
            {
                if (SetProperty(ref _selectedHintIndex, value))
                {                 
                    Button_AddTableHint.RaiseCanExecuteChanged();
                    Button_DeleteHint.RaiseCanExecuteChanged();
                    Button_AddHint.RaiseCanExecuteChanged();
                    UpdateButtonStates();
                }
            }
        }
        
        /// <summary>
        /// Table types offered for the settings kind, after skipping the first enum value:
        /// DBQueryHints drops ArchiveTable, DBQueryFolderHints drops ObjectTable and HistoryTable,
        /// and any other name keeps the rest.
        /// </summary>
        public IEnumerable<QueryTableType> AllQueryTableTypes
        {
            get 
            {
                if (SettingsName == SettingsName.DBQueryHints)
                    return Enum.GetValues(typeof(QueryTableType)).Cast<QueryTableType>().Skip(1).Where(q => q != QueryTableType.ArchiveTable);
                else if (SettingsName == SettingsName.DBQueryFolderHints)
                    return Enum.GetValues(typeof(QueryTableType)).Cast<QueryTableType>().Skip(1).Where(q => q != QueryTableType.ObjectTable).Where(q => q != QueryTableType.HistoryTable);
                else
                    return Enum.GetValues(typeof(QueryTableType)).Cast<QueryTableType>().Skip(1);
            }
        }
        public IEnumerable<QueryBlockName> AllQueryBlockNames
        {
            get { return Enum.GetValues(typeof(QueryBlockName)).Cast<QueryBlockName>().Skip(1); }// Skip the first element
        }

        /// <summary>
        /// Both read the hierarchy provider's server type on each access instead of caching it.
        /// </summary>
        public bool IsMSSQL { get => HierarchyProviderService.Instance.HierarchyProvider.DatabaseType == DatabaseTypeServer.MSSQL; }
        public bool IsOracle { get => HierarchyProviderService.Instance.HierarchyProvider.DatabaseType == DatabaseTypeServer.ORACLE; }

        public bool IsControlExpaned
        {
            get { return _isControlExpaned; }
            set { SetProperty(ref _isControlExpaned, value); }
        }




        /// <summary>
        /// Returns newName when no sort group uses it as a column; otherwise it appends 1, 2 and so
        /// on until a name is free. With "Column" and "Column1" present, it returns "Column2".
        /// Default sort groups have a null column and never collide.
        /// </summary>
        private string GetUniqueName(string newName)
        {
            IEnumerable<string> list = _currentHintsSettings?.HintsByQueryType?.OfType<HintsForSort>()?.Select(h => h.SortedColumn);
            if (list.Contains(newName) == false)
                return newName;

            int i = 1;
            while (true)
            {
                string nameIndex = $"{newName}{i}";
                if (list.Contains(nameIndex) == false)
                    return nameIndex;
                i++;
            }
        }
    }

}
