// Stand-in for the Infragistics DataPresenter async paging plumbing (Infragistics.WPF.DataPresenter), not served by any registry.
// Written minimally for the repo's fragment 058 (AsyncPagingDataSourceBase).
namespace Infragistics.Windows.DataSources
{
    using System;
    using System.Collections.Generic;
    using Infragistics.Windows.Controls;

    public enum AsyncPagingDataSourceStatus { Loading, Ready }

    /// <summary>A data presenter that shows an async paging data source.</summary>
    public interface IAsyncPagingDataSourceConsumer
    {
        void OnDataSourceStatusChanged(AsyncPagingDataSourceStatus status);
        IList<Tuple<string, Type>> GetRequestedFieldNamesAndTypes();
        int GetFirstVisibleIndex();
    }

    /// <summary>A data source that loads its items in pages.</summary>
    public interface IAsyncPagingDataSource
    {
        AsyncPagingDataSourceStatus Status { get; }
        bool IsDistinctValuesSupported { get; }
        bool RegisterConsumer(IAsyncPagingDataSourceConsumer consumer);
        bool UnregisterConsumer(IAsyncPagingDataSourceConsumer consumer);
        void OnFilterCriteriaChanged(IEnumerable<Tuple<string, Type, ConditionGroup>> filterCriteria, LogicalOperator overallLogicalOperator);
        bool GetIsSpecialFilterOperandSupported(SpecialFilterOperandBase specialFilterOperand);
        ComparisonOperatorFlags GetSupportedComparisonOperators();
    }
}

namespace Infragistics.Windows.Internal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Infragistics.Controls.DataSource;

    /// <summary>A list whose slots are filled on demand with placeholders made by <see cref="CreatePlaceholderCallback"/>.</summary>
    public class AsyncPagingDataSourceSparseArray : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        public Func<object> CreatePlaceholderCallback { get; set; }

        public int Count => this.items.Count;

        public void Clear() => this.items.Clear();

        public void Insert(int index, object item) => this.items.Insert(index, item);

        public bool Contains(object item) => this.items.Contains(item);

        public int IndexOf(object item) => this.items.IndexOf(item);

        /// <summary>Grows the list to <paramref name="newCount"/> empty slots.</summary>
        public void Expand(int newCount)
        {
            while (this.items.Count < newCount)
                this.items.Add(null);
        }

        /// <summary>The item at <paramref name="index"/>, creating its placeholder when the slot is empty.</summary>
        public object GetItem(int index, object context)
        {
            if (this.items[index] == null && this.CreatePlaceholderCallback != null)
                this.items[index] = this.CreatePlaceholderCallback();
            return this.items[index];
        }

        public object this[int index] => this.GetItem(index, this);

        public IEnumerator GetEnumerator() => this.GetEnumerator(this);

        public IEnumerator GetEnumerator(object context)
        {
            for (int i = 0; i < this.items.Count; i++)
                yield return this.GetItem(i, context);
        }
    }

    public static class DataSourceSchemaPropertyTypeMapper
    {
        public static Type MapToFrameworkType(DataSourceSchemaPropertyType type)
        {
            switch (type)
            {
                case DataSourceSchemaPropertyType.StringValue: return typeof(string);
                case DataSourceSchemaPropertyType.IntValue: return typeof(int);
                case DataSourceSchemaPropertyType.ShortValue: return typeof(short);
                case DataSourceSchemaPropertyType.LongValue: return typeof(long);
                case DataSourceSchemaPropertyType.FloatValue: return typeof(float);
                case DataSourceSchemaPropertyType.SingleValue: return typeof(float);
                case DataSourceSchemaPropertyType.DoubleValue: return typeof(double);
                case DataSourceSchemaPropertyType.DecimalValue: return typeof(decimal);
                case DataSourceSchemaPropertyType.DateTimeValue: return typeof(DateTime);
                case DataSourceSchemaPropertyType.DateTimeOffsetValue: return typeof(DateTimeOffset);
                case DataSourceSchemaPropertyType.BooleanValue: return typeof(bool);
                case DataSourceSchemaPropertyType.ByteValue: return typeof(byte);
                default: return typeof(object);
            }
        }
    }

    /// <summary>The property descriptors of the dynamic items of one schema.</summary>
    public class DynamicDataItemContext
    {
        public DynamicDataItemContext(IDataSourceSchema schema, string[] propertiesRequested)
        {
            var names = propertiesRequested != null && propertiesRequested.Length > 0 ? propertiesRequested : schema?.PropertyNames ?? new string[0];
            var list = new List<PropertyDescriptor>();
            foreach (var name in names)
            {
                int i = schema == null ? -1 : Array.IndexOf(schema.PropertyNames, name);
                var type = i >= 0 && schema.PropertyTypes != null && i < schema.PropertyTypes.Length ? DataSourceSchemaPropertyTypeMapper.MapToFrameworkType(schema.PropertyTypes[i]) : typeof(object);
                list.Add(new DynamicPropertyDescriptor(name, type));
            }

            this.PropertyDescriptors = new PropertyDescriptorCollection(list.ToArray(), true);
        }

        public PropertyDescriptorCollection PropertyDescriptors { get; }

        private sealed class DynamicPropertyDescriptor : PropertyDescriptor
        {
            private readonly Type type;

            public DynamicPropertyDescriptor(string name, Type type) : base(name, null) => this.type = type;

            public override Type ComponentType => typeof(DynamicDataItem);
            public override bool IsReadOnly => false;
            public override Type PropertyType => this.type;
            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) => false;
            public override object GetValue(object component) => ((DynamicDataItem)component)[this.Name];
            public override void SetValue(object component, object value) => ((DynamicDataItem)component)[this.Name] = value;
        }
    }

    /// <summary>An item whose properties are the values of one row of the underlying data source (empty until its page arrives).</summary>
    public class DynamicDataItem : ICustomTypeDescriptor, INotifyPropertyChanged
    {
        private readonly DynamicDataItemContext context;
        private Dictionary<string, object> values;

        public DynamicDataItem(DynamicDataItemContext context, IDictionary<string, object> values)
        {
            this.context = context;
            if (values != null)
                this.InitializeOriginalPropertyValues(values);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsDataAvailable => this.values != null;

        public object this[string name]
        {
            get => this.values != null && this.values.TryGetValue(name, out var v) ? v : null;
            set
            {
                (this.values ??= new Dictionary<string, object>())[name] = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }

        public void InitializeOriginalPropertyValues(IDictionary<string, object> values)
        {
            this.values = new Dictionary<string, object>(values);
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        public void UpdatePropertyValues(IDictionary<string, object> values)
        {
            foreach (var kv in values)
                this[kv.Key] = kv.Value;
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes() => AttributeCollection.Empty;
        string ICustomTypeDescriptor.GetClassName() => nameof(DynamicDataItem);
        string ICustomTypeDescriptor.GetComponentName() => null;
        TypeConverter ICustomTypeDescriptor.GetConverter() => null;
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => null;
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => null;
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => null;
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => EventDescriptorCollection.Empty;
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => EventDescriptorCollection.Empty;
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => this.context?.PropertyDescriptors ?? PropertyDescriptorCollection.Empty;
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) => this.context?.PropertyDescriptors ?? PropertyDescriptorCollection.Empty;
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;
    }
}

namespace Infragistics.Windows.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Infragistics.Controls.DataSource;
    using Infragistics.Windows.Controls;
    using Infragistics.Windows.DataPresenter.DataSources;

    /// <summary>Hands the underlying data source's change notices on to an AsyncPagingDataSourceBase.</summary>
    internal sealed class DataSourceNotificationBridge : IDataSourceUpdateNotifier
    {
        private readonly AsyncPagingDataSourceBase target;

        public DataSourceNotificationBridge(AsyncPagingDataSourceBase target) => this.target = target;

        public void NotifySetItem(int index, object oldItem, object newItem) => this.target.OnUnderlyingDataSource_SetItem(index, oldItem, newItem);
        public void NotifyClearItems() => this.target.OnUnderlyingDataSource_ClearItems();
        public void NotifyInsertItem(int index, object newItem) => this.target.OnUnderlyingDataSource_InsertItem(index, newItem);
        public void NotifyRemoveItem(int index, object oldItem) => this.target.OnUnderlyingDataSource_RemoveItem(index, oldItem);
        public void RangeActualized(int startIndex, int endIndex) => this.target.OnUnderlyingDataSource_RangeActualized(startIndex, endIndex);
    }

    /// <summary>Turns the data presenter's record filter conditions into the virtual data source's filter expressions.</summary>
    internal static class FilterCriteriaHelper
    {
        public static void ProcessFilterCriteria(object owner, VirtualDataSource dataSource, IEnumerable<Tuple<string, Type, ConditionGroup>> criteria, LogicalOperator overallOperator)
        {
            var expressions = dataSource.FilterExpressions;
            if (expressions == null)
                return;
            expressions.Clear();
            if (criteria == null)
                return;
            FilterExpression overall = null;
            foreach (var c in criteria)
            {
                var e = FromGroup(c.Item1, c.Item3);
                if (e == null)
                    continue;
                overall = overall == null ? e : new OperationFilterExpression
                {
                    Left = overall,
                    Right = e,
                    Operator = overallOperator == LogicalOperator.Or ? FilterExpressionOperatorType.Or : FilterExpressionOperatorType.And,
                };
            }

            if (overall != null)
                expressions.Add(overall);
        }

        private static FilterExpression FromGroup(string property, ConditionGroup group)
        {
            FilterExpression result = null;
            foreach (var condition in group)
            {
                FilterExpression e = condition is ConditionGroup g ? FromGroup(property, g) : condition is ComparisonCondition cc ? FromCondition(property, cc) : null;
                if (e == null)
                    continue;
                result = result == null ? e : new OperationFilterExpression
                {
                    Left = result,
                    Right = e,
                    Operator = group.LogicalOperator == LogicalOperator.Or ? FilterExpressionOperatorType.Or : FilterExpressionOperatorType.And,
                };
            }

            return result;
        }

        private static FilterExpression FromCondition(string property, ComparisonCondition c)
        {
            FilterExpressionFunctionType function;
            switch (c.Operator)
            {
                case ComparisonOperator.Contains: function = FilterExpressionFunctionType.StringContains; break;
                case ComparisonOperator.StartsWith: function = FilterExpressionFunctionType.StringStartsWith; break;
                case ComparisonOperator.EndsWith: function = FilterExpressionFunctionType.StringEndsWith; break;
                default: function = FilterExpressionFunctionType.None; break;
            }

            if (function != FilterExpressionFunctionType.None)
            {
                var f = new FunctionFilterExpression { FunctionType = function };
                f.FunctionArguments.Add(new PropertyReferenceFilterExpression(property));
                f.FunctionArguments.Add(new LiteralFilterExpression(Convert.ToString(c.Value, CultureInfo.InvariantCulture)));
                return f;
            }

            FilterExpressionOperatorType op;
            switch (c.Operator)
            {
                case ComparisonOperator.Equals: op = FilterExpressionOperatorType.Equals; break;
                case ComparisonOperator.NotEquals: op = FilterExpressionOperatorType.DoesNotEqual; break;
                case ComparisonOperator.GreaterThan: op = FilterExpressionOperatorType.Greater; break;
                case ComparisonOperator.GreaterThanOrEqualTo: op = FilterExpressionOperatorType.GreaterEqual; break;
                case ComparisonOperator.LessThan: op = FilterExpressionOperatorType.Less; break;
                case ComparisonOperator.LessThanOrEqualTo: op = FilterExpressionOperatorType.LessEqual; break;
                default: return null;
            }

            return new OperationFilterExpression { PropertyName = property, Left = new PropertyReferenceFilterExpression(property), Operator = op, Value = c.Value };
        }
    }
}
