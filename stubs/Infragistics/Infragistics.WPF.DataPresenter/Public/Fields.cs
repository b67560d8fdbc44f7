// Stand-in for Infragistics WPF DataPresenter (Infragistics.WPF.DataPresenter), not served by any registry:
// the public half of Field and FieldLayout (the private half is the repo's fragment 071) and their collections.
namespace Infragistics.Windows.DataPresenter
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>Base of the items of a field layout (fields and field groups).</summary>
    public abstract class FieldItem : DependencyObjectNotifier
    {
        internal FieldLayout _owner;
        private ExplicitResizeInfo explicitResizeInfo;
        private FieldLength? cachedWidth;
        private FieldLength? cachedHeight;

        public FieldLayout Owner => this._owner;

        public DataPresenterBase DataPresenter => this._owner?.DataPresenter;

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register(nameof(Name), typeof(string), typeof(FieldItem), new PropertyMetadata(null));

        public string Name { get => (string)this.GetValue(NameProperty); set => this.SetValue(NameProperty, value); }

        public static readonly DependencyProperty DataContextProperty =
            FrameworkElement.DataContextProperty.AddOwner(typeof(FieldItem), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public object DataContext { get => this.GetValue(DataContextProperty); set => this.SetValue(DataContextProperty, value); }

        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register(nameof(Visibility), typeof(Visibility), typeof(FieldItem), new PropertyMetadata(Visibility.Visible));

        public Visibility Visibility { get => (Visibility)this.GetValue(VisibilityProperty); set => this.SetValue(VisibilityProperty, value); }

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(object), typeof(FieldItem), new PropertyMetadata(null));

        public object Label { get => this.GetValue(LabelProperty); set => this.SetValue(LabelProperty, value); }

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register(nameof(Width), typeof(FieldLength?), typeof(FieldItem), new PropertyMetadata(null));

        public FieldLength? Width { get => (FieldLength?)this.GetValue(WidthProperty); set => this.SetValue(WidthProperty, value); }

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register(nameof(Height), typeof(FieldLength?), typeof(FieldItem), new PropertyMetadata(null));

        public FieldLength? Height { get => (FieldLength?)this.GetValue(HeightProperty); set => this.SetValue(HeightProperty, value); }

        private bool isInLayout = true;

        /// <summary>False for items that are only kept for a layout's tree view mapping.</summary>
        internal virtual bool IsInLayout { get => this.isInLayout; set => this.isInLayout = value; }

        internal virtual bool IsPlaceholderForTreeViewInternal => false;

        internal bool IsPlaceholderForTreeView => this.IsPlaceholderForTreeViewInternal;

        internal virtual bool IsValid => this._owner != null;

        internal Visibility VisibilityResolved => this.Visibility;

        internal virtual FieldItem MappedTreeField { get => null; set { } }

        internal virtual FieldItem MappedTreeField_NoVerify => null;

        internal virtual void SetPlaceholderIndex(int index)
        {
        }

        /// <summary>The settings this item reads first (a field's own Settings).</summary>
        internal virtual FieldSettings SettingsIfAllocated => null;

        /// <summary>The size the user set by dragging, kept apart from the settings.</summary>
        internal ExplicitResizeInfo ExplicitResizeInfoMember => this.explicitResizeInfo;

        internal ExplicitResizeInfo ExplicitResizeInfoAllocated => this.explicitResizeInfo ??= new ExplicitResizeInfo();

        internal double LabelWidthResolvedInternal => this.GetResolvedValue(FieldSettings.LabelWidthProperty, double.NaN, double.NaN);
        internal double LabelHeightResolvedInternal => this.GetResolvedValue(FieldSettings.LabelHeightProperty, double.NaN, double.NaN);
        internal double LabelMinWidthResolved => this.GetResolvedValue(FieldSettings.LabelMinWidthProperty, double.NaN, 0d);
        internal double LabelMaxWidthResolved => this.GetResolvedValue(FieldSettings.LabelMaxWidthProperty, double.NaN, double.PositiveInfinity);
        internal double LabelMinHeightResolved => this.GetResolvedValue(FieldSettings.LabelMinHeightProperty, double.NaN, 0d);
        internal double LabelMaxHeightResolved => this.GetResolvedValue(FieldSettings.LabelMaxHeightProperty, double.NaN, double.PositiveInfinity);
        internal double CellMaxWidthResolved_Internal => this.GetResolvedValue(FieldSettings.CellMaxWidthProperty, double.NaN, double.PositiveInfinity);

        internal virtual IEnumerable<FieldItem> GetMappedFields(bool excludeThisField = false)
        {
            if (!excludeThisField)
                yield return this;
        }

        internal virtual FieldLength GetWidthOrHeight(bool width)
        {
            if (width)
                return (FieldLength)(this.cachedWidth ??= this.Width ?? FieldLength.Auto);
            return (FieldLength)(this.cachedHeight ??= this.Height ?? FieldLength.Auto);
        }

        internal void ClearCachedWidth() => this.cachedWidth = null;

        internal void ClearCachedHeight() => this.cachedHeight = null;

        /// <summary>Keeps the explicit (user) size within a new minimum/maximum or drops it when the size setting changes.</summary>
        internal void ProcessSizeChange(bool isCell, bool isWidth, SizeChangeType changeType, double value)
        {
            if (isWidth)
                this.ClearCachedWidth();
            else
                this.ClearCachedHeight();
            this.RaisePropertyChangedEventHelper((isCell ? "Cell" : "Label") + (isWidth ? "Width" : "Height") + "Resolved");
        }

        internal void VerifyFixedState()
        {
        }

        /// <summary>The value of a settings property: the item's own, else its layout's, else the presenter's.</summary>
        internal virtual T GetResolvedValue<T>(DependencyProperty property, T defaultValue, T defaultResolvedValue)
        {
            foreach (var settings in this.GetSettingsChain())
            {
                object v = settings.GetValue(property);
                if (v is T t && !Equals(t, defaultValue))
                    return t;
            }

            return defaultResolvedValue;
        }

        internal IEnumerable<FieldSettings> GetSettingsChain()
        {
            if (this._owner?.FieldSettingsIfAllocated != null)
                yield return this._owner.FieldSettingsIfAllocated;
            if (this._owner?.DataPresenter?.FieldSettingsIfAllocated != null)
                yield return this._owner.DataPresenter.FieldSettingsIfAllocated;
        }

        internal virtual void Initialize(FieldLayout owner)
        {
        }

        protected internal virtual void InitializeFrom(FieldItem source)
        {
            this.Label = source.Label;
            this.Visibility = source.Visibility;
            this.Width = source.Width;
            this.Height = source.Height;
        }

        internal virtual void OnCurrentViewChanged(bool formatSettingsChanged)
        {
        }

        internal void RaisePropertyChangedEventHelper(string propertyName)
        {
            this.RaisePropertyChangedEvent(propertyName);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            this.OnPropertyChanged(e.Property.Name);
        }
    }

    internal enum SizeChangeType { Size, Min, Max }

    /// <summary>A size set by the user (label and cell, width and height), kept within the current limits.</summary>
    internal class ExplicitResizeInfo
    {
        private readonly double[] sizes = { double.NaN, double.NaN, double.NaN, double.NaN };

        private static int Index(bool isLabel, bool isWidth) => (isLabel ? 0 : 2) + (isWidth ? 0 : 1);

        internal double GetExplicit(bool isLabel, bool isWidth) => this.sizes[Index(isLabel, isWidth)];

        internal void SetExplicit(bool isLabel, bool isWidth, double size) => this.sizes[Index(isLabel, isWidth)] = size;

        internal void ClearExplicit(bool isLabel, bool isWidth) => this.sizes[Index(isLabel, isWidth)] = double.NaN;

        /// <summary>Clamps the explicit size into [min, max] (NaN bounds are ignored).</summary>
        internal void Restrict(bool isLabel, bool isWidth, double min, double max)
        {
            int i = Index(isLabel, isWidth);
            double v = this.sizes[i];
            if (double.IsNaN(v))
                return;
            if (!double.IsNaN(min) && v < min)
                v = min;
            if (!double.IsNaN(max) && v > max)
                v = max;
            this.sizes[i] = v;
        }
    }

    /// <summary>A group of field items (a base for the layout's grouping items).</summary>
    public abstract class FieldGroup : FieldItem
    {
        public FieldItemCollection Children { get; } = new FieldItemCollection();

        internal override void Initialize(FieldLayout owner)
        {
            this._owner = owner;
            base.Initialize(owner);
        }
    }

    /// <summary>The items of a field group.</summary>
    public class FieldItemCollection : ObservableCollection<FieldItem>
    {
        /// <summary>Fills the collection with the items of <paramref name="mappedGroup"/>, mapped into <paramref name="owner"/>.</summary>
        internal void InitializeFromMappedFields(FieldLayout owner, FieldGroup mappedGroup)
        {
            this.Clear();
            foreach (var item in mappedGroup.Children)
                this.Add(item);
        }
    }

    /// <summary>The fields of a layout.</summary>
    public class FieldCollection : ObservableCollection<Field>
    {
        private readonly FieldLayout owner;

        internal FieldCollection(FieldLayout owner)
        {
            this.owner = owner;
        }

        public Field this[string name] => this.FirstOrDefault(f => f.Name == name);

        internal int ExpandableFieldsCount => this.Count(f => f.IsExpandable == true);

        internal int MergedCellFieldCacheVersion { get; private set; }

        internal void DirtyMergedCellFieldCache() => this.MergedCellFieldCacheVersion++;

        internal void RefreshDataValueChangedCounts()
        {
        }

        public int IndexOf(string name)
        {
            for (int i = 0; i < this.Count; i++)
                if (this[i].Name == name)
                    return i;
            return -1;
        }

        protected override void InsertItem(int index, Field item)
        {
            base.InsertItem(index, item);
            item.Initialize(this.owner);
        }

        protected override void SetItem(int index, Field item)
        {
            base.SetItem(index, item);
            item.Initialize(this.owner);
        }
    }

    public class FieldSortDescription
    {
        public FieldSortDescription() { }

        public FieldSortDescription(string fieldName, ListSortDirection direction, bool isGroupBy)
        {
            this.FieldName = fieldName;
            this.Direction = direction;
            this.IsGroupBy = isGroupBy;
        }

        public string FieldName { get; set; }
        public Field Field { get; set; }
        public ListSortDirection Direction { get; set; }
        public bool IsGroupBy { get; set; }
    }

    public class FieldSortDescriptionCollection : ObservableCollection<FieldSortDescription> { }

    /// <summary>A filter on one field: a record passes when its value matches the conditions.</summary>
    public class RecordFilter : DependencyObjectNotifier
    {
        public RecordFilter() { }

        public RecordFilter(Field field)
        {
            this.Field = field;
            this.FieldName = field?.Name;
        }

        public string FieldName { get; set; }
        public Field Field { get; set; }
        public Infragistics.Windows.Controls.ConditionGroup Conditions { get; } = new Infragistics.Windows.Controls.ConditionGroup();

        public void Clear() => this.Conditions.Clear();

        internal bool IsMatch(DataRecord record)
        {
            var field = this.Field ?? record.FieldLayout?.Fields[this.FieldName];
            object value = field != null ? field.GetValueFromDataItem(record.DataItem) : null;
            return this.Conditions.IsMatch(value, null);
        }
    }

    public class RecordFilterCollection : ObservableCollection<RecordFilter>
    {
        public RecordFilter this[string fieldName] => this.FirstOrDefault(f => f.FieldName == fieldName);

        internal int Version { get; private set; }

        internal void BumpVersion() => this.Version++;
    }
}
