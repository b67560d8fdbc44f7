// Stand-in for Infragistics WPF DataPresenter (Infragistics.WPF.DataPresenter), not served by any registry: records and cells.
namespace Infragistics.Windows.DataPresenter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    /// <summary>A row of a data presenter.</summary>
    public abstract class Record : DependencyObjectNotifier
    {
        private bool isActive;
        private bool isSelected;

        internal Record(FieldLayout fieldLayout, Record parent)
        {
            this.FieldLayout = fieldLayout;
            this.ParentRecord = parent;
        }

        public FieldLayout FieldLayout { get; }
        public Record ParentRecord { get; }
        internal RecordCollectionBase ParentCollection { get; set; }
        public DataPresenterBase DataPresenter => this.FieldLayout?.DataPresenter;
        public abstract RecordType RecordType { get; }
        public int Index { get; internal set; }
        public object Description { get; set; }

        public bool IsActive
        {
            get => this.isActive;
            set
            {
                if (this.isActive == value)
                    return;
                this.isActive = value;
                if (value && this.DataPresenter != null)
                    this.DataPresenter.ActiveRecord = this;
                this.OnPropertyChanged(nameof(this.IsActive));
            }
        }

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                if (this.isSelected == value)
                    return;
                this.isSelected = value;
                var sel = this.DataPresenter?.SelectedItems.Records;
                if (sel != null)
                {
                    if (value && !sel.Contains(this))
                        sel.Add(this);
                    else if (!value)
                        sel.Remove(this);
                }

                this.OnPropertyChanged(nameof(this.IsSelected));
            }
        }

        internal void SetIsSelectedSilently(bool value) => this.isSelected = value;
    }

    /// <summary>A record of one data item.</summary>
    public class DataRecord : Record
    {
        internal DataRecord(FieldLayout fieldLayout, Record parent, object dataItem, int dataItemIndex) : base(fieldLayout, parent)
        {
            this.DataItem = dataItem;
            this.DataItemIndex = dataItemIndex;
            this.Cells = new CellCollection(this);
        }

        /// <summary>Creates the (itemless) record a layout measures its cells with.</summary>
        internal static void CreateTemplateDataRecord(FieldLayout fieldLayout, out DataRecord record)
        {
            record = new DataRecord(fieldLayout, null, null, -1);
        }

        /// <summary>True when the cells of <paramref name="field"/> in this record may be edited.</summary>
        internal bool GetIsEditingAllowed(Field field)
        {
            if (this.DataItem == null || field == null || !field.IsEnabled)
                return false;
            bool? allow = field.AllowEdit ?? field.GetResolvedValue(FieldSettings.AllowEditProperty, (bool?)null, (bool?)null);
            if (allow == false)
                return false;
            var pd = System.ComponentModel.TypeDescriptor.GetProperties(this.DataItem)[field.Name];
            return pd == null || !pd.IsReadOnly;
        }

        public object DataItem { get; }
        public int DataItemIndex { get; }
        public CellCollection Cells { get; }
        public override RecordType RecordType => RecordType.DataRecord;

        public object GetCellValue(Field field) => field?.GetValueFromDataItem(this.DataItem);
    }

    /// <summary>A record heading a group of records with one group-by value.</summary>
    public class GroupByRecord : Record
    {
        internal GroupByRecord(FieldLayout fieldLayout, Record parent, Field groupByField, object value) : base(fieldLayout, parent)
        {
            this.GroupByField = groupByField;
            this.Value = value;
            this.Description = value;
        }

        internal GroupByRecord(FieldLayout fieldLayout, RecordCollectionBase parentCollection) : base(fieldLayout, null)
        {
            this.ParentCollection = parentCollection;
        }

        public Field GroupByField { get; }
        public object Value { get; }
        /// <summary>
        /// IsExpanded is read-only outside this class here: it changes only through SetIsExpanded,
        /// which ignores its context argument and raises the change every time, even when the value
        /// stays the same. In the library, IsExpanded is a settable public property of Record, so
        /// code that assigns it directly does not compile against this stub.
        /// </summary>
        public bool IsExpanded { get; private set; }

        internal void SetIsExpanded(bool value, object context)
        {
            this.IsExpanded = value;
            this.OnPropertyChanged(nameof(this.IsExpanded));
        }
        public RecordCollectionBase ChildRecords { get; } = new RecordCollection();
        public override RecordType RecordType => RecordType.GroupByField;
    }

    /// <summary>The filter row of a layout.</summary>
    public class FilterRecord : Record
    {
        internal FilterRecord(FieldLayout fieldLayout) : base(fieldLayout, null) { }

        public override RecordType RecordType => RecordType.FilterRecord;
    }

    public abstract class RecordCollectionBase : ReadOnlyObservableCollection<Record>
    {
        protected RecordCollectionBase(ObservableCollection<Record> list) : base(list)
        {
            this.Inner = list;
        }

        internal ObservableCollection<Record> Inner { get; }

        private int updateCount;

        internal void BeginUpdate() => this.updateCount++;

        internal void EndUpdate(bool raiseNotifications)
        {
            if (this.updateCount > 0)
                this.updateCount--;
        }

        /// <summary>Sorts the records again by their layout's sorted fields.</summary>
        public void RefreshSort()
        {
            var layout = this.Inner.FirstOrDefault()?.FieldLayout;
            var sorts = layout?.SortedFields.Where(s => !s.IsGroupBy).ToList();
            if (sorts == null || sorts.Count == 0)
                return;
            IOrderedEnumerable<Record> ordered = null;
            foreach (var s in sorts)
            {
                var field = layout.Fields[s.FieldName];
                Func<Record, object> key = r => r is DataRecord d ? d.GetCellValue(field) : (r as GroupByRecord)?.Value;
                var cmp = Comparer<object>.Create((a, b) => a == null ? (b == null ? 0 : -1) : b == null ? 1 : a is IComparable c && a.GetType() == b.GetType() ? c.CompareTo(b) : string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture));
                ordered = ordered == null
                    ? (s.Direction == System.ComponentModel.ListSortDirection.Ascending ? this.Inner.OrderBy(key, cmp) : this.Inner.OrderByDescending(key, cmp))
                    : (s.Direction == System.ComponentModel.ListSortDirection.Ascending ? ordered.ThenBy(key, cmp) : ordered.ThenByDescending(key, cmp));
            }

            var list = ordered.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                int old = this.Inner.IndexOf(list[i]);
                if (old != i)
                    this.Inner.Move(old, i);
            }
        }

        internal void AddRecord(Record record)
        {
            record.ParentCollection = this;
            this.Inner.Add(record);
        }
    }

    public class RecordCollection : RecordCollectionBase
    {
        public RecordCollection() : base(new ObservableCollection<Record>()) { }
    }

    public class ViewableRecordCollection : RecordCollection
    {
        internal RecordCollectionBase RecordCollection => this;
    }

    /// <summary>A cell: the value of one field in one data record.</summary>
    public class Cell : DependencyObjectNotifier
    {
        internal Cell(DataRecord record, Field field)
        {
            this.Record = record;
            this.Field = field;
        }

        public DataRecord Record { get; }
        public Field Field { get; }

        public object Value
        {
            get => this.Field.GetValueFromDataItem(this.Record.DataItem);
            set
            {
                var pd = System.ComponentModel.TypeDescriptor.GetProperties(this.Record.DataItem)[this.Field.Name];
                pd?.SetValue(this.Record.DataItem, value);
                this.OnPropertyChanged(nameof(this.Value));
            }
        }
    }

    public class CellCollection : IEnumerable<Cell>
    {
        private readonly DataRecord record;
        private readonly Dictionary<Field, Cell> cells = new Dictionary<Field, Cell>();

        internal CellCollection(DataRecord record)
        {
            this.record = record;
        }

        public int Count => this.record.FieldLayout?.Fields.Count ?? 0;

        public Cell this[Field field]
        {
            get
            {
                if (!this.cells.TryGetValue(field, out var cell))
                    this.cells[field] = cell = new Cell(this.record, field);
                return cell;
            }
        }

        public Cell this[int index] => this[this.record.FieldLayout.Fields[index]];

        public Cell this[string fieldName] => this[this.record.FieldLayout.Fields[fieldName]];

        public IEnumerator<Cell> GetEnumerator() => (this.record.FieldLayout?.Fields ?? Enumerable.Empty<Field>()).Select(f => this[f]).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    /// <summary>Groups records by a field's value.</summary>
    public interface IGroupByEvaluator
    {
        IComparer SortComparer { get; }
        bool DoesGroupContainRecord(GroupByRecord groupByRecord, DataRecord record);
        object GetGroupByValue(GroupByRecord groupByRecord, DataRecord record);
    }

    /// <summary>The records of a data presenter's root level.</summary>
    public class RecordManager
    {
        private readonly DataPresenterBase presenter;

        internal RecordManager(DataPresenterBase presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>The data source's items.</summary>
        public IEnumerable SourceItems => this.presenter.DataSource;

        /// <summary>The root records (data records, or group-by records when grouped).</summary>
        public RecordCollectionBase Current => this.presenter.Records;

        public IEnumerable<DataRecord> Unsorted => this.presenter.AllDataRecords;

        /// <summary>The data records that pass the record filters of their layout.</summary>
        public IEnumerable<DataRecord> GetFilteredInDataRecords()
        {
            return this.presenter.AllDataRecords.Where(r => r.FieldLayout == null || r.FieldLayout.RecordFilters.All(f => f.IsMatch(r)));
        }
    }
}
