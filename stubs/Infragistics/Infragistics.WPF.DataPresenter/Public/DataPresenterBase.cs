// Stand-in for Infragistics WPF DataPresenter (Infragistics.WPF.DataPresenter), not served by any registry:
// XamDataGrid / XamDataPresenter. Builds its layouts and records from DataSource for real; it has no visual template.
namespace Infragistics.Windows.DataPresenter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Linq;
    using Infragistics.Windows.Controls;
    using Infragistics.Windows.DataPresenter.Events;

    public class GroupByArea : Control
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(GroupByArea), new PropertyMetadata(false));

        public bool IsExpanded { get => (bool)this.GetValue(IsExpandedProperty); set => this.SetValue(IsExpandedProperty, value); }
    }

    /// <summary>The selected records, fields and cells of a data presenter.</summary>
    public class SelectedItemsHolder
    {
        /// <summary>
        /// Plain ObservableCollection instances here. The library's holder exposes its own
        /// SelectedRecordCollection, SelectedFieldCollection and SelectedCellCollection types,
        /// which carry extra members such as AddRange.
        /// </summary>
        public ObservableCollection<Record> Records { get; } = new ObservableCollection<Record>();
        public ObservableCollection<Field> Fields { get; } = new ObservableCollection<Field>();
        public ObservableCollection<Cell> Cells { get; } = new ObservableCollection<Cell>();
    }

    public abstract partial class DataPresenterBase : Control
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register(nameof(DataSource), typeof(IEnumerable), typeof(DataPresenterBase), new PropertyMetadata(null, (d, e) => ((DataPresenterBase)d).OnDataSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue)));

        public static readonly DependencyProperty GroupByAreaLocationProperty =
            DependencyProperty.Register(nameof(GroupByAreaLocation), typeof(GroupByAreaLocation), typeof(DataPresenterBase), new PropertyMetadata(GroupByAreaLocation.Default));

        public static readonly DependencyProperty IsAsyncDataPendingProperty =
            DependencyProperty.Register(nameof(IsAsyncDataPending), typeof(bool), typeof(DataPresenterBase), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectedDataItemsProperty =
            DependencyProperty.Register(nameof(SelectedDataItems), typeof(object[]), typeof(DataPresenterBase), new PropertyMetadata(null, (d, e) => ((DataPresenterBase)d).OnSelectedDataItemsChanged((object[])e.NewValue)));

        public static readonly DependencyProperty ActiveDataItemProperty =
            DependencyProperty.Register(nameof(ActiveDataItem), typeof(object), typeof(DataPresenterBase), new PropertyMetadata(null));

        public static readonly DependencyProperty ActiveRecordProperty =
            DependencyProperty.Register(nameof(ActiveRecord), typeof(Record), typeof(DataPresenterBase), new PropertyMetadata(null, (d, e) => ((DataPresenterBase)d).OnActiveRecordChanged((Record)e.OldValue, (Record)e.NewValue)));

        private readonly RecordCollection records = new RecordCollection();
        private readonly List<DataRecord> allDataRecords = new List<DataRecord>();
        private FieldSettings fieldSettings;
        private FieldLayoutSettings fieldLayoutSettings;
        private INotifyCollectionChanged observedSource;
        private bool syncingSelection;

        protected DataPresenterBase()
        {
            this.FieldLayouts = new FieldLayoutCollection(this);
            this.RecordManager = new RecordManager(this);
            this.SelectedItems.Records.CollectionChanged += (s, e) => this.OnSelectedRecordsChanged();
        }

        public event EventHandler<FieldLayoutInitializedEventArgs> FieldLayoutInitialized;
        public event EventHandler<RecordActivatedEventArgs> RecordActivated;
        public event EventHandler<RecordFilterChangedEventArgs> RecordFilterChanged;
        public event EventHandler<RecordFilterDropDownPopulatingEventArgs> RecordFilterDropDownPopulating;
        public event EventHandler<FieldChooserOpeningEventArgs> FieldChooserOpening;
        public event EventHandler<SelectedItemsChangedEventArgs> SelectedItemsChanged;

        public IEnumerable DataSource { get => (IEnumerable)this.GetValue(DataSourceProperty); set => this.SetValue(DataSourceProperty, value); }
        public GroupByAreaLocation GroupByAreaLocation { get => (GroupByAreaLocation)this.GetValue(GroupByAreaLocationProperty); set => this.SetValue(GroupByAreaLocationProperty, value); }
        public bool IsAsyncDataPending { get => (bool)this.GetValue(IsAsyncDataPendingProperty); protected set => this.SetValue(IsAsyncDataPendingProperty, value); }
        public object[] SelectedDataItems { get => (object[])this.GetValue(SelectedDataItemsProperty); set => this.SetValue(SelectedDataItemsProperty, value); }
        public object ActiveDataItem { get => this.GetValue(ActiveDataItemProperty); set => this.ActiveRecord = this.allDataRecords.FirstOrDefault(r => Equals(r.DataItem, value)); }
        public Record ActiveRecord { get => (Record)this.GetValue(ActiveRecordProperty); set => this.SetValue(ActiveRecordProperty, value); }

        public FieldLayoutCollection FieldLayouts { get; }
        public FieldLayout DefaultFieldLayout => this.FieldLayouts.FirstOrDefault(fl => fl.IsDefault) ?? this.FieldLayouts.FirstOrDefault();
        public RecordCollectionBase Records => this.records;
        public RecordManager RecordManager { get; }
        public SelectedItemsHolder SelectedItems { get; } = new SelectedItemsHolder();
        public GroupByArea GroupByArea { get; } = new GroupByArea();
        public FieldSettings FieldSettings { get => this.fieldSettings ??= new FieldSettings(); set => this.fieldSettings = value; }
        internal FieldSettings FieldSettingsIfAllocated => this.fieldSettings;
        public FieldLayoutSettings FieldLayoutSettings { get => this.fieldLayoutSettings ??= new FieldLayoutSettings(); set => this.fieldLayoutSettings = value; }
        internal FieldLayoutSettings FieldLayoutSettingsIfAllocated => this.fieldLayoutSettings;
        internal IEnumerable<DataRecord> AllDataRecords => this.allDataRecords;

        /// <summary>True when the active filters of any layout hold a condition.</summary>
        public bool HasActiveFilters => this.FieldLayouts.Any(fl => fl.RecordFilters.Any(f => f.Conditions.Count > 0));

        /// <summary>The records shown (the stand-in has no viewport, so all root records).</summary>
        public Record[] GetRecordsInView(bool includeNestedRecords)
        {
            var list = new List<Record>();
            foreach (var r in this.records)
            {
                list.Add(r);
                if (includeNestedRecords && r is GroupByRecord g)
                    list.AddRange(g.ChildRecords);
            }

            return list.ToArray();
        }

        /// <summary>Removes the user's customizations of the given kinds from every layout.</summary>
        public void ClearCustomizations(CustomizationType customizations)
        {
            foreach (var fl in this.FieldLayouts)
                fl.ClearCustomizations(customizations);
            if ((customizations & CustomizationType.RecordFilters) != 0)
                this.RebuildRecords();
        }

        /// <summary>Writes the field widths, visibilities, positions, sorting and filter values as XML.</summary>
        public string SaveCustomizations(bool includeFieldLayoutKeys = true)
        {
            var root = new XElement("customizations");
            foreach (var fl in this.FieldLayouts)
            {
                var xl = new XElement("fieldLayout", new XAttribute("key", Convert.ToString(fl.Key, CultureInfo.InvariantCulture) ?? string.Empty));
                foreach (var f in fl.Fields)
                {
                    xl.Add(new XElement("field",
                        new XAttribute("name", f.Name ?? string.Empty),
                        new XAttribute("visibility", f.Visibility),
                        new XAttribute("width", f.Width?.ToString() ?? string.Empty),
                        new XAttribute("column", f.Column),
                        new XAttribute("row", f.Row)));
                }

                foreach (var s in fl.SortedFields)
                    xl.Add(new XElement("sort", new XAttribute("field", s.FieldName ?? s.Field?.Name ?? string.Empty), new XAttribute("direction", s.Direction), new XAttribute("groupBy", s.IsGroupBy)));
                root.Add(xl);
            }

            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Applies XML written by <see cref="SaveCustomizations"/>; <paramref name="errorText"/> says what could not be read.</summary>
        public void LoadCustomizations(string customizations, out string errorText, CustomizationType types = CustomizationType.All)
        {
            errorText = null;
            if (string.IsNullOrEmpty(customizations))
                return;
            XElement root;
            try
            {
                root = XElement.Parse(customizations);
            }
            catch (System.Xml.XmlException ex)
            {
                errorText = ex.Message;
                return;
            }

            foreach (var xl in root.Elements("fieldLayout"))
            {
                var fl = this.FieldLayouts.FirstOrDefault(l => (Convert.ToString(l.Key, CultureInfo.InvariantCulture) ?? string.Empty) == (string)xl.Attribute("key")) ?? this.DefaultFieldLayout;
                if (fl == null)
                    continue;
                foreach (var xf in xl.Elements("field"))
                {
                    var f = fl.Fields[(string)xf.Attribute("name")];
                    if (f == null)
                        continue;
                    if ((types & CustomizationType.FieldExtent) != 0)
                    {
                        string w = (string)xf.Attribute("width");
                        f.Width = string.IsNullOrEmpty(w) ? (FieldLength?)null : FieldLength.Parse(w);
                    }

                    if ((types & CustomizationType.FieldPosition) != 0)
                    {
                        f.Visibility = Enum.TryParse((string)xf.Attribute("visibility"), out Visibility v) ? v : f.Visibility;
                        f.Column = (int?)xf.Attribute("column") ?? f.Column;
                        f.Row = (int?)xf.Attribute("row") ?? f.Row;
                    }
                }

                if ((types & CustomizationType.GroupingAndSorting) != 0)
                {
                    fl.SortedFields.Clear();
                    foreach (var xs in xl.Elements("sort"))
                    {
                        fl.SortedFields.Add(new FieldSortDescription((string)xs.Attribute("field"),
                            Enum.TryParse((string)xs.Attribute("direction"), out ListSortDirection d) ? d : ListSortDirection.Ascending,
                            (bool?)xs.Attribute("groupBy") ?? false));
                    }
                }
            }

            this.RebuildRecords();
        }

        /// <summary>Raises FieldChooserOpening and shows the field chooser in a tool window.</summary>
        public void ShowFieldChooser()
        {
            var chooser = new FieldChooser { DataPresenter = this };
            var window = new ToolWindow { Content = chooser };
            var args = new FieldChooserOpeningEventArgs(chooser, window);
            this.FieldChooserOpening?.Invoke(this, args);
            window.Show(this);
        }

        /// <summary>Raises RecordFilterDropDownPopulating for <paramref name="field"/> and returns the items to show.</summary>
        public IList<FilterDropDownItem> PopulateRecordFilterDropDown(Field field)
        {
            var args = new RecordFilterDropDownPopulatingEventArgs(field, this.RecordManager, true);
            if (args.IncludeUniqueValues)
            {
                foreach (var v in this.allDataRecords.Select(r => field.GetValueFromDataItem(r.DataItem)).Distinct())
                    args.DropDownItems.Add(new FilterDropDownItem(new ComparisonCondition(ComparisonOperator.Equals, v), Convert.ToString(v, CultureInfo.CurrentCulture)));
            }

            this.RecordFilterDropDownPopulating?.Invoke(this, args);
            return args.DropDownItems;
        }

        /// <summary>Applies a record filter to its layout and raises RecordFilterChanged.</summary>
        public void ApplyRecordFilter(RecordFilter filter)
        {
            var fl = filter.Field?.FieldLayout ?? this.DefaultFieldLayout;
            if (fl == null)
                return;
            var existing = fl.RecordFilters[filter.FieldName];
            if (existing != null && existing != filter)
                fl.RecordFilters.Remove(existing);
            if (!fl.RecordFilters.Contains(filter))
                fl.RecordFilters.Add(filter);
            this.RebuildRecords();
            this.RecordFilterChanged?.Invoke(this, new RecordFilterChangedEventArgs(filter));
        }

        protected virtual void OnDataSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (this.observedSource != null)
                this.observedSource.CollectionChanged -= this.OnSourceCollectionChanged;
            this.observedSource = newValue as INotifyCollectionChanged;
            if (this.observedSource != null)
                this.observedSource.CollectionChanged += this.OnSourceCollectionChanged;
            this.RebuildRecords();
        }

        /// <summary>
        /// Any change notice rebuilds every record from scratch, so earlier Record objects are
        /// replaced by new ones. The library applies individual adds, removes and resets to its
        /// existing records.
        /// </summary>
        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => this.RebuildRecords();

        /// <summary>Creates the default layout from the first item (when none exists) and one record per item.</summary>
        internal void RebuildRecords()
        {
            this.records.Inner.Clear();
            this.allDataRecords.Clear();
            var source = this.DataSource;
            if (source == null)
                return;
            int index = 0;
            foreach (var item in source)
            {
                var fl = this.EnsureFieldLayout(item);
                var rec = new DataRecord(fl, null, item, index) { Index = index };
                index++;
                this.allDataRecords.Add(rec);
            }

            var visible = this.RecordManager.GetFilteredInDataRecords().ToList();
            // Only the first group-by description is used, and only for one level of grouping;
            // records are never ordered by the sort descriptions. The library sorts by every entry
            // of SortedFields and nests one group level per group-by field.
            var groupBy = this.DefaultFieldLayout?.SortedFields.FirstOrDefault(s => s.IsGroupBy);
            if (groupBy != null)
            {
                var field = this.DefaultFieldLayout.Fields[groupBy.FieldName];
                foreach (var g in visible.GroupBy(r => field?.GetValueFromDataItem(r.DataItem)))
                {
                    var gr = new GroupByRecord(this.DefaultFieldLayout, null, field, g.Key) { Index = this.records.Count };
                    foreach (var r in g)
                        gr.ChildRecords.AddRecord(r);
                    this.records.AddRecord(gr);
                }
            }
            else
            {
                foreach (var r in visible)
                    this.records.AddRecord(r);
            }
        }

        private FieldLayout EnsureFieldLayout(object item)
        {
            // One layout serves every item here: once the default layout has been initialized from
            // the first item, later items of other types reuse it. The library matches or creates
            // a separate field layout for each distinct item type.
            var fl = this.DefaultFieldLayout;
            if (fl != null && fl.IsInitialized)
                return fl;
            if (fl == null)
            {
                fl = new FieldLayout { IsDefault = true };
                this.FieldLayouts.Add(fl);
            }

            bool autoGenerate = (fl.SettingsIfAllocated?.AutoGenerateFields ?? this.fieldLayoutSettings?.AutoGenerateFields) != false;
            if (autoGenerate && fl.Fields.Count == 0 && item != null && !(item is IDictionary<string, object>))
            {
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(item))
                {
                    if (pd.IsBrowsable)
                        fl.Fields.Add(new Field(pd.Name) { DataType = pd.PropertyType });
                }
            }
            else if (autoGenerate && fl.Fields.Count == 0 && item is IDictionary<string, object> dict)
            {
                foreach (var key in dict.Keys)
                    fl.Fields.Add(new Field(key));
            }

            fl.IsInitialized = true;
            this.FieldLayoutInitialized?.Invoke(this, new FieldLayoutInitializedEventArgs(fl));
            return fl;
        }

        private void OnActiveRecordChanged(Record oldValue, Record newValue)
        {
            if (oldValue != null)
                oldValue.IsActive = false;
            if (newValue != null)
                newValue.IsActive = true;
            this.SetValue(ActiveDataItemProperty, (newValue as DataRecord)?.DataItem);
            this.RecordActivated?.Invoke(this, new RecordActivatedEventArgs(newValue));
        }

        private void OnSelectedRecordsChanged()
        {
            if (this.syncingSelection)
                return;
            this.syncingSelection = true;
            try
            {
                foreach (var r in this.allDataRecords)
                    r.SetIsSelectedSilently(this.SelectedItems.Records.Contains(r));
                this.SelectedDataItems = this.SelectedItems.Records.OfType<DataRecord>().Select(r => r.DataItem).ToArray();
            }
            finally
            {
                this.syncingSelection = false;
            }

            this.SelectedItemsChanged?.Invoke(this, new SelectedItemsChangedEventArgs(typeof(Record)));
        }

        private void OnSelectedDataItemsChanged(object[] items)
        {
            if (this.syncingSelection)
                return;
            this.syncingSelection = true;
            try
            {
                this.SelectedItems.Records.Clear();
                if (items != null)
                {
                    foreach (var r in this.allDataRecords.Where(r => items.Contains(r.DataItem)))
                        this.SelectedItems.Records.Add(r);
                }

                foreach (var r in this.allDataRecords)
                    r.SetIsSelectedSilently(this.SelectedItems.Records.Contains(r));
            }
            finally
            {
                this.syncingSelection = false;
            }
        }
    }

    public class XamDataPresenter : DataPresenterBase
    {
    }

    public class XamDataGrid : DataPresenterBase
    {
    }

    /// <summary>Lists the fields of a data presenter so the user can show or hide them.</summary>
    public class FieldChooser : Control
    {
        public DataPresenterBase DataPresenter { get; set; }
        public FieldChooserDisplayOrder FieldDisplayOrder { get; set; }
    }

    /// <summary>An entry of a record filter drop-down.</summary>
    public class FilterDropDownItem
    {
        public FilterDropDownItem(ICondition condition, string displayText)
        {
            this.Value = condition;
            this.DisplayText = displayText;
        }

        public FilterDropDownItem(object value, string displayText, bool isCellValue)
        {
            this.Value = value;
            this.DisplayText = displayText;
            this.IsCellValue = isCellValue;
        }

        public object Value { get; }
        public string DisplayText { get; }
        public bool IsCellValue { get; }
        public bool IsAction => this.Value is ICondition;
    }

    public class CellValuePresenter : ContentControl
    {
        public Field Field { get; set; }
        public DataRecord Record { get; set; }
        public object Value => this.Record?.GetCellValue(this.Field);
    }

    public class DataRecordPresenter : ContentControl
    {
        public DataRecord DataRecord { get; set; }
        public Record Record => this.DataRecord;
        public bool IsActive => this.DataRecord?.IsActive == true;
    }

    public class DataRecordCellArea : Control
    {
    }

    public class HeaderPresenter : Control
    {
    }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Infragistics.Windows.Controls;

    public class FieldLayoutInitializedEventArgs : RoutedEventArgs
    {
        public FieldLayoutInitializedEventArgs(FieldLayout fieldLayout) => this.FieldLayout = fieldLayout;

        public FieldLayout FieldLayout { get; }
    }

    public class RecordActivatedEventArgs : RoutedEventArgs
    {
        public RecordActivatedEventArgs(Record record) => this.Record = record;

        public Record Record { get; }
    }

    public class RecordFilterChangedEventArgs : RoutedEventArgs
    {
        public RecordFilterChangedEventArgs(RecordFilter recordFilter) => this.RecordFilter = recordFilter;

        public RecordFilter RecordFilter { get; }
    }

    public class RecordFilterDropDownPopulatingEventArgs : RoutedEventArgs
    {
        public RecordFilterDropDownPopulatingEventArgs(Field field, RecordManager recordManager, bool includeUniqueValues)
        {
            this.Field = field;
            this.RecordManager = recordManager;
            this.IncludeUniqueValues = includeUniqueValues;
        }

        public Field Field { get; }
        public RecordManager RecordManager { get; }
        public bool IncludeUniqueValues { get; set; }
        public List<FilterDropDownItem> DropDownItems { get; } = new List<FilterDropDownItem>();
    }

    public class FieldChooserOpeningEventArgs : RoutedEventArgs
    {
        public FieldChooserOpeningEventArgs(FieldChooser fieldChooser, ToolWindow toolWindow)
        {
            this.FieldChooser = fieldChooser;
            this.ToolWindow = toolWindow;
        }

        public FieldChooser FieldChooser { get; }
        public ToolWindow ToolWindow { get; }
    }

    public class SelectedItemsChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemsChangedEventArgs(Type type) => this.Type = type;

        public Type Type { get; }
    }
}
