// Stand-in for Infragistics WPF DataPresenter (Infragistics.WPF.DataPresenter), not served by any registry:
// the public half of Field (the private half is the repo's fragment 071, 071_InfragisticsWindows/src/DataPresenter/Field.cs).
namespace Infragistics.Windows.DataPresenter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Infragistics.Windows.Controls;
    using Infragistics.Windows.Editors;

    public enum AlternateBindingRetentionMode { None, Retain }

    public enum FieldGroupByMode { Default, Value, Text, Date, Month, Year, Quarter, FirstCharacter, First2Characters, First3Characters, First4Characters, OutlookDate }

    public enum FixedFieldLocation { Scrollable, FixedToNearEdge, FixedToFarEdge }

    public enum SummaryUIType { Default, None, SingleSelect, MultiSelect, SingleSelectForNumericsOnly, MultiSelectForNumericsOnly }

    /// <summary>Extra bindings of a field's cells.</summary>
    public class CellBindingCollection : ObservableCollection<BindingBase>
    {
        internal void ClearAddedAndRemovedLists()
        {
        }

        internal void InitializeFrom(CellBindingCollection source)
        {
            this.Clear();
            foreach (var b in source)
                this.Add(b);
        }
    }

    /// <summary>A field whose value comes from a binding instead of a data item property.</summary>
    public class UnboundField : Field
    {
        public PropertyPath BindingPath { get; set; }
        public BindingBase Binding { get; set; }
    }

    /// <summary>A column of a data presenter (public half; the private half is fragment 071).</summary>
    public partial class Field
    {
        /// <summary>Marks a default value that was never set.</summary>
        internal sealed class DefaultValueMarker
        {
            internal static readonly DefaultValueMarker Instance = new DefaultValueMarker();
        }

        /// <summary>A field property that is handed on to the field's value editors.</summary>
        internal sealed class EditorPropertyInfo
        {
            internal DependencyProperty _fieldProperty;
            internal DependencyProperty _editorProperty;

            internal EditorPropertyInfo(DependencyProperty fieldProperty, DependencyProperty editorProperty)
            {
                this._fieldProperty = fieldProperty;
                this._editorProperty = editorProperty;
            }
        }

        private static readonly EditorPropertyInfo[] _EditorPropInfos = new EditorPropertyInfo[64];

        private FieldSettings _settings;
        private Stack<CellValuePresenter> _cachedCellValuePresenters = new Stack<CellValuePresenter>();
        private long _editorPropsSetBits;
        private CellBindingCollection _cellBindings;
        private bool _dataTypeExplicitySet;
        private FieldPosition? _cellOverallPosition;
        private Type _cachedEditAsTypeResolved;
        private Type _cachedEditAsTypeResolvedUnderlying;
        private bool _selected;
        private bool _isPrimary;
        private bool _isGroupBy;
        private bool _isBoundToRootProperty;
        private bool _isScrollTip;
        private bool _isPropertyDescriptorInitialized;
        private bool _wasEverTreeField;
        private ComparisonOperator? _lastFilterOperator;
        private bool _hasCellValuePresenterStyleSelector;
        private bool _hasEditorStyleSelector;
        private List<Field> _fieldsMappedToThisField;
        private int _cachedSupportDataErrorInfoResolved = -1;
        private NonSpecificNotificationBehavior _cachedNonSpecificNotificationBehavior;
        private object _cachedDataValueChangedScopeResolved;
        private bool? _cachedDataValueChangedNotificationsActiveResolved;
        private int? _cachedDataValueChangedHistoryLimitResolved;
        private CellContentAlignment? _cachedCellContentAlignmentResolved;
        private IGroupByEvaluator _cachedGroupByEvaluator;
        private bool? _cachedExpandGroupByRecordsByDefault;
        private object _cachedCellTextConverterInfo;
        private object _altBindingValueHolder;
        private FieldItem _mappedTreeField;
        private int _version;
        private int _layoutItemVersion;
        private bool _recordFilterCacheDirty;

        public Field()
        {
        }

        public Field(string name)
        {
            this.Name = name;
        }

        public Field(string name, object label)
        {
            this.Name = name;
            this.Label = label;
        }

        public Field(string name, Type dataType, object label)
        {
            this.Name = name;
            this.DataType = dataType;
            this.Label = label;
        }

        /// <summary>The field's own settings (created on first use).</summary>
        public FieldSettings Settings
        {
            get => this._settings ??= new FieldSettings();
            set => this._settings = value;
        }

        internal bool HasSettings => this._settings != null;

        internal override FieldSettings SettingsIfAllocated => this._settings;

        public static readonly DependencyProperty DataTypeProperty =
            DependencyProperty.Register(nameof(DataType), typeof(Type), typeof(Field), new PropertyMetadata(typeof(object)));

        public Type DataType
        {
            get => (Type)this.GetValue(DataTypeProperty);
            set
            {
                this._dataTypeExplicitySet = true;
                this.SetValue(DataTypeProperty, value);
            }
        }

        internal Type DataTypeUnderlying => Nullable.GetUnderlyingType(this.DataType ?? typeof(object)) ?? this.DataType ?? typeof(object);

        public static readonly DependencyProperty RowProperty = DependencyProperty.Register(nameof(Row), typeof(int), typeof(Field), new PropertyMetadata(0));
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register(nameof(Column), typeof(int), typeof(Field), new PropertyMetadata(0));
        public static readonly DependencyProperty AlternateBindingProperty = DependencyProperty.Register(nameof(AlternateBinding), typeof(BindingBase), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty BindingTypeProperty = DependencyProperty.Register(nameof(BindingType), typeof(BindingType), typeof(Field), new PropertyMetadata(BindingType.UseNameBinding));
        public static readonly DependencyProperty IsExpandableProperty = DependencyProperty.Register(nameof(IsExpandable), typeof(bool?), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty ConverterProperty = DependencyProperty.Register(nameof(Converter), typeof(IValueConverter), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty ConverterParameterProperty = DependencyProperty.Register(nameof(ConverterParameter), typeof(object), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty ConverterCultureProperty = DependencyProperty.Register(nameof(ConverterCulture), typeof(CultureInfo), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty AllowEditProperty = DependencyProperty.Register(nameof(AllowEdit), typeof(bool?), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty AllowGroupByProperty = DependencyProperty.Register(nameof(AllowGroupBy), typeof(bool?), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty AllowRecordFilteringProperty = DependencyProperty.Register(nameof(AllowRecordFiltering), typeof(bool?), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty CellValuePresenterStyleProperty = DependencyProperty.Register(nameof(CellValuePresenterStyle), typeof(Style), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty EditorStyleProperty = DependencyProperty.Register(nameof(EditorStyle), typeof(Style), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty EditorTypeProperty = DependencyProperty.Register(nameof(EditorType), typeof(Type), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty EditAsTypeProperty = DependencyProperty.Register(nameof(EditAsType), typeof(Type), typeof(Field), new PropertyMetadata(null));
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(Field), new PropertyMetadata(true));
        public static readonly DependencyProperty IsTabStopProperty = DependencyProperty.Register(nameof(IsTabStop), typeof(bool), typeof(Field), new PropertyMetadata(true));

        public int Row { get => (int)this.GetValue(RowProperty); set => this.SetValue(RowProperty, value); }
        public int Column { get => (int)this.GetValue(ColumnProperty); set => this.SetValue(ColumnProperty, value); }
        public BindingBase AlternateBinding { get => (BindingBase)this.GetValue(AlternateBindingProperty); set => this.SetValue(AlternateBindingProperty, value); }
        public AlternateBindingRetentionMode AlternateBindingRetentionMode { get; set; }
        public BindingType BindingType { get => (BindingType)this.GetValue(BindingTypeProperty); set => this.SetValue(BindingTypeProperty, value); }
        public bool? IsExpandable { get => (bool?)this.GetValue(IsExpandableProperty); set => this.SetValue(IsExpandableProperty, value); }
        public IValueConverter Converter { get => (IValueConverter)this.GetValue(ConverterProperty); set => this.SetValue(ConverterProperty, value); }
        public object ConverterParameter { get => this.GetValue(ConverterParameterProperty); set => this.SetValue(ConverterParameterProperty, value); }
        public CultureInfo ConverterCulture { get => (CultureInfo)this.GetValue(ConverterCultureProperty); set => this.SetValue(ConverterCultureProperty, value); }
        public bool? AllowEdit { get => (bool?)this.GetValue(AllowEditProperty); set => this.SetValue(AllowEditProperty, value); }
        public bool? AllowGroupBy { get => (bool?)this.GetValue(AllowGroupByProperty); set => this.SetValue(AllowGroupByProperty, value); }
        public bool? AllowRecordFiltering { get => (bool?)this.GetValue(AllowRecordFilteringProperty); set => this.SetValue(AllowRecordFilteringProperty, value); }
        public Style CellValuePresenterStyle { get => (Style)this.GetValue(CellValuePresenterStyleProperty); set => this.SetValue(CellValuePresenterStyleProperty, value); }
        public Style EditorStyle { get => (Style)this.GetValue(EditorStyleProperty); set => this.SetValue(EditorStyleProperty, value); }
        public Type EditorType { get => (Type)this.GetValue(EditorTypeProperty); set => this.SetValue(EditorTypeProperty, value); }
        public Type EditAsType { get => (Type)this.GetValue(EditAsTypeProperty); set => this.SetValue(EditAsTypeProperty, value); }
        public bool IsEnabled { get => (bool)this.GetValue(IsEnabledProperty); set => this.SetValue(IsEnabledProperty, value); }
        public bool? IsEnabledInAddRecord { get; set; }
        public bool IsTabStop { get => (bool)this.GetValue(IsTabStopProperty); set => this.SetValue(IsTabStopProperty, value); }
        public bool? IsTabStopInAddRecord { get; set; }
        public FieldGroupByMode GroupByMode { get; set; }
        public object SummaryStringFormats { get; set; }
        public object CalculationSettings { get; set; }
        public FixedFieldLocation FixedLocation { get; set; }
        internal bool IgnoreFieldVisibilityOverrides { get; set; }
        internal bool IsTreeField { get; set; }

        public CellBindingCollection CellBindings => this._cellBindings ??= new CellBindingCollection();

        internal bool HasCellBindings => this._cellBindings != null && this._cellBindings.Count > 0;

        /// <summary>The layout the field belongs to.</summary>
        public FieldLayout FieldLayout => this._owner;

        /// <summary>The index of the field in its layout's Fields.</summary>
        public int Index => this._owner == null ? -1 : this._owner.Fields.IndexOf(this);

        public bool IsGroupBy => this._isGroupBy;

        public bool IsPrimary
        {
            get => this._isPrimary;
            set => this.SetIsPrimaryInternal(value);
        }

        public bool IsScrollTipField
        {
            get => this._isScrollTip;
            set => this._isScrollTip = value;
        }

        public bool IsSelected
        {
            get => this._selected;
            set
            {
                this._selected = value;
                this.OnPropertyChanged(nameof(this.IsSelected));
            }
        }

        bool Selection.ISelectableItem.IsSelectable => true;

        bool Selection.ISelectableItem.IsSelected => this._selected;

        bool Selection.ISelectableItem.IsTabStop => this.IsTabStop;

        internal bool IsFieldMapped => this._mappedTreeField != null;

        internal override FieldItem MappedTreeField { get => this._mappedTreeField; set => this._mappedTreeField = value; }

        internal override FieldItem MappedTreeField_NoVerify => this._mappedTreeField;

        internal object DefaultLabel { get; private set; } = DefaultValueMarker.Instance;

        /// <summary>Sets the label shown when no Label is set: the field name.</summary>
        internal void InitializeDefaultLabel(string name)
        {
            this.DefaultLabel = name;
            if (this.Label == null)
                this.Label = name;
        }

        internal bool IsEditAsTypeNumeric => Utilities.IsNumericType(this.EditAsType ?? this.DataTypeUnderlying);

        internal bool IsTreeViewExpander => this.IsTreeField && this._owner?.IsTreeView == true;

        internal LabelClickAction LabelClickActionResolved
        {
            get
            {
                var v = this.GetResolvedValue(FieldSettings.LabelClickActionProperty, LabelClickAction.Default, LabelClickAction.Default);
                return v != LabelClickAction.Default ? v : this._owner?.GetDefaultLabelClickAction(this) ?? LabelClickAction.SortByOneFieldOnly;
            }
        }

        internal FilterOperandUIType FilterOperandUITypeResolved => this.GetResolvedValue(FieldSettings.FilterOperandUITypeProperty, FilterOperandUIType.Default, FilterOperandUIType.Combo);

        internal SummaryUIType SummaryUITypeResolved => this.GetResolvedValue(FieldSettings.SummaryUITypeProperty, SummaryUIType.Default, SummaryUIType.MultiSelectForNumericsOnly);

        internal Style FilterCellEditorStyleResolved => this.GetFieldSettingsStyleResolved(s => s.FilterCellEditorStyle);

        internal Visibility CellVisibilityWhenGroupedResolved => this.GetResolvedValue(FieldSettings.CellVisibilityWhenGroupedProperty, (Visibility?)null, Visibility.Visible) ?? Visibility.Visible;

        internal double CellWidthResolvedInternal => this.GetResolvedValue(FieldSettings.CellWidthProperty, double.NaN, double.NaN);
        internal double CellHeightResolvedInternal => this.GetResolvedValue(FieldSettings.CellHeightProperty, double.NaN, double.NaN);
        internal double CellMinWidthResolved => this.GetResolvedValue(FieldSettings.CellMinWidthProperty, double.NaN, 0d);
        internal double CellMinHeightResolved => this.GetResolvedValue(FieldSettings.CellMinHeightProperty, double.NaN, 0d);
        internal double CellMaxHeightResolved => this.GetResolvedValue(FieldSettings.CellMaxHeightProperty, double.NaN, double.PositiveInfinity);

        internal bool GetIsEditorPropSet(long flag) => (this._editorPropsSetBits & flag) != 0;

        /// <summary>Resets the editor property at bit <paramref name="flags"/> (a mask of bits) on <paramref name="editor"/>.</summary>
        internal void ClearEditorProperty(ValueEditor editor, long flags)
        {
            for (int i = 0; i < _EditorPropInfos.Length; i++)
            {
                if ((flags & (1L << i)) != 0 && _EditorPropInfos[i]?._editorProperty != null)
                    editor.ClearValue(_EditorPropInfos[i]._editorProperty);
            }
        }

        /// <summary>Copies the field's value of the editor property at <paramref name="index"/> to <paramref name="editor"/>.</summary>
        internal void SetEditorProperty(ValueEditor editor, int index)
        {
            var info = _EditorPropInfos[index];
            if (info?._editorProperty != null && info._fieldProperty != null)
                editor.SetValue(info._editorProperty, this.GetValue(info._fieldProperty));
        }

        internal void ClearUserResize()
        {
            this.ExplicitResizeInfoMember?.ClearExplicit(true, true);
            this.ExplicitResizeInfoMember?.ClearExplicit(true, false);
            this.ExplicitResizeInfoMember?.ClearExplicit(false, true);
            this.ExplicitResizeInfoMember?.ClearExplicit(false, false);
            this.ClearCachedWidth();
            this.ClearCachedHeight();
        }

        internal void DirtyRecordFilterRelatedCache(bool bumpVersion)
        {
            this._recordFilterCacheDirty = true;
            this._lastFilterOperator = null;
            if (bumpVersion)
                this.BumpVersion();
        }

        internal void BumpVersion() => this._version++;

        internal void BumpLayoutItemVersion() => this._layoutItemVersion++;

        internal void VerifyLayoutVersion()
        {
            if (this._owner != null && this._layoutItemVersion != this._owner.LayoutItemVersion)
            {
                this._layoutItemVersion = this._owner.LayoutItemVersion;
                this._cachedCellValuePresenters?.Clear();
            }
        }

        /// <summary>The value of this field in <paramref name="dataItem"/> (through its property, or the alternate binding's path).</summary>
        internal object GetValueFromDataItem(object dataItem)
        {
            if (dataItem == null)
                return null;
            string path = this.BindingType == BindingType.UseAlternateBinding && this.AlternateBinding is Binding b && b.Path != null ? b.Path.Path : this.Name;
            if (string.IsNullOrEmpty(path))
                return null;
            object current = dataItem;
            foreach (var part in path.Split('.'))
            {
                if (current == null)
                    return null;
                if (current is IDictionary<string, object> dict)
                {
                    dict.TryGetValue(part, out current);
                    continue;
                }

                var pd = TypeDescriptor.GetProperties(current)[part];
                current = pd?.GetValue(current);
            }

            return current;
        }

        public override string ToString() => this.Name ?? base.ToString();
    }
}
