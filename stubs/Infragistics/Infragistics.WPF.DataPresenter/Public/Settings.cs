// Stand-in for Infragistics WPF DataPresenter (Infragistics.WPF.DataPresenter), not served by any registry: field and layout settings.
namespace Infragistics.Windows.DataPresenter
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using Infragistics.Windows.Controls;

    /// <summary>Settings of a field; null values fall back to the layout's, then the presenter's settings.</summary>
    public class FieldSettings : DependencyObjectNotifier
    {
        public static readonly DependencyProperty AllowGroupByProperty = Register<bool?>(nameof(AllowGroupBy));
        public static readonly DependencyProperty AllowRecordFilteringProperty = Register<bool?>(nameof(AllowRecordFiltering));
        public static readonly DependencyProperty AllowEditProperty = Register<bool?>(nameof(AllowEdit));
        public static readonly DependencyProperty AllowHidingProperty = Register<AllowFieldHiding>(nameof(AllowHiding));
        public static readonly DependencyProperty AllowSortingProperty = Register<bool?>(nameof(AllowSorting));
        public static readonly DependencyProperty LabelClickActionProperty = Register<LabelClickAction>(nameof(LabelClickAction));
        public static readonly DependencyProperty CellValuePresenterStyleProperty = Register<Style>(nameof(CellValuePresenterStyle));
        public static readonly DependencyProperty CellValuePresenterStyleSelectorProperty = Register<StyleSelector>(nameof(CellValuePresenterStyleSelector));
        public static readonly DependencyProperty EditorStyleProperty = Register<Style>(nameof(EditorStyle));
        public static readonly DependencyProperty EditorStyleSelectorProperty = Register<StyleSelector>(nameof(EditorStyleSelector));
        public static readonly DependencyProperty FilterOperandUITypeProperty = Register<FilterOperandUIType>(nameof(FilterOperandUIType));
        public static readonly DependencyProperty FilterOperatorDefaultValueProperty = Register<ComparisonOperator?>(nameof(FilterOperatorDefaultValue));
        public static readonly DependencyProperty FilterOperatorDropDownItemsProperty = Register<ComparisonOperatorFlags?>(nameof(FilterOperatorDropDownItems));
        public static readonly DependencyProperty CellWidthProperty = Register<double>(nameof(CellWidth), double.NaN);
        public static readonly DependencyProperty CellMinWidthProperty = Register<double>(nameof(CellMinWidth), double.NaN);
        public static readonly DependencyProperty CellMaxWidthProperty = Register<double>(nameof(CellMaxWidth), double.NaN);
        public static readonly DependencyProperty LabelTextAlignmentProperty = Register<TextAlignment?>(nameof(LabelTextAlignment));
        public static readonly DependencyProperty LabelTextTrimmingProperty = Register<TextTrimming?>(nameof(LabelTextTrimming));
        public static readonly DependencyProperty LabelTextWrappingProperty = Register<TextWrapping?>(nameof(LabelTextWrapping));
        public static readonly DependencyProperty CellClickActionProperty = Register<CellClickAction>(nameof(CellClickAction));
        public static readonly DependencyProperty SupportDataErrorInfoProperty = Register<SupportDataErrorInfo>(nameof(SupportDataErrorInfo));
        public static readonly DependencyProperty CellHeightProperty = Register<double>(nameof(CellHeight), double.NaN);
        public static readonly DependencyProperty CellMinHeightProperty = Register<double>(nameof(CellMinHeight), double.NaN);
        public static readonly DependencyProperty CellMaxHeightProperty = Register<double>(nameof(CellMaxHeight), double.NaN);
        public static readonly DependencyProperty LabelWidthProperty = Register<double>(nameof(LabelWidth), double.NaN);
        public static readonly DependencyProperty LabelHeightProperty = Register<double>(nameof(LabelHeight), double.NaN);
        public static readonly DependencyProperty LabelMinWidthProperty = Register<double>(nameof(LabelMinWidth), double.NaN);
        public static readonly DependencyProperty LabelMaxWidthProperty = Register<double>(nameof(LabelMaxWidth), double.NaN);
        public static readonly DependencyProperty LabelMinHeightProperty = Register<double>(nameof(LabelMinHeight), double.NaN);
        public static readonly DependencyProperty LabelMaxHeightProperty = Register<double>(nameof(LabelMaxHeight), double.NaN);
        public static readonly DependencyProperty SummaryUITypeProperty = Register<SummaryUIType>(nameof(SummaryUIType));
        public static readonly DependencyProperty CellVisibilityWhenGroupedProperty = Register<Visibility?>(nameof(CellVisibilityWhenGrouped));
        public static readonly DependencyProperty FilterCellEditorStyleProperty = Register<Style>(nameof(FilterCellEditorStyle));
        public static readonly DependencyProperty AllowFixingProperty = Register<AllowFieldFixing>(nameof(AllowFixing));
        public static readonly DependencyProperty AllowSummariesProperty = Register<bool?>(nameof(AllowSummaries));
        public static readonly DependencyProperty AllowResizeProperty = Register<bool?>(nameof(AllowResize));
        public static readonly DependencyProperty CellContentAlignmentProperty = Register<CellContentAlignment>(nameof(CellContentAlignment));
        public static readonly DependencyProperty ExpandableFieldRecordExpansionModeProperty = Register<ExpandableFieldRecordExpansionMode>(nameof(ExpandableFieldRecordExpansionMode));
        public static readonly DependencyProperty ExpandableFieldRecordHeaderDisplayModeProperty = Register<ExpandableFieldRecordHeaderDisplayMode>(nameof(ExpandableFieldRecordHeaderDisplayMode));
        public static readonly DependencyProperty SortComparerProperty = Register<System.Collections.IComparer>(nameof(SortComparer));

        public double CellHeight { get => (double)this.GetValue(CellHeightProperty); set => this.SetValue(CellHeightProperty, value); }
        public double CellMinHeight { get => (double)this.GetValue(CellMinHeightProperty); set => this.SetValue(CellMinHeightProperty, value); }
        public double CellMaxHeight { get => (double)this.GetValue(CellMaxHeightProperty); set => this.SetValue(CellMaxHeightProperty, value); }
        public double LabelWidth { get => (double)this.GetValue(LabelWidthProperty); set => this.SetValue(LabelWidthProperty, value); }
        public double LabelHeight { get => (double)this.GetValue(LabelHeightProperty); set => this.SetValue(LabelHeightProperty, value); }
        public double LabelMinWidth { get => (double)this.GetValue(LabelMinWidthProperty); set => this.SetValue(LabelMinWidthProperty, value); }
        public double LabelMaxWidth { get => (double)this.GetValue(LabelMaxWidthProperty); set => this.SetValue(LabelMaxWidthProperty, value); }
        public double LabelMinHeight { get => (double)this.GetValue(LabelMinHeightProperty); set => this.SetValue(LabelMinHeightProperty, value); }
        public double LabelMaxHeight { get => (double)this.GetValue(LabelMaxHeightProperty); set => this.SetValue(LabelMaxHeightProperty, value); }
        public SummaryUIType SummaryUIType { get => (SummaryUIType)this.GetValue(SummaryUITypeProperty); set => this.SetValue(SummaryUITypeProperty, value); }
        public Visibility? CellVisibilityWhenGrouped { get => (Visibility?)this.GetValue(CellVisibilityWhenGroupedProperty); set => this.SetValue(CellVisibilityWhenGroupedProperty, value); }
        public Style FilterCellEditorStyle { get => (Style)this.GetValue(FilterCellEditorStyleProperty); set => this.SetValue(FilterCellEditorStyleProperty, value); }
        public AllowFieldFixing AllowFixing { get => (AllowFieldFixing)this.GetValue(AllowFixingProperty); set => this.SetValue(AllowFixingProperty, value); }
        public bool? AllowSummaries { get => (bool?)this.GetValue(AllowSummariesProperty); set => this.SetValue(AllowSummariesProperty, value); }
        public bool? AllowResize { get => (bool?)this.GetValue(AllowResizeProperty); set => this.SetValue(AllowResizeProperty, value); }
        public CellContentAlignment CellContentAlignment { get => (CellContentAlignment)this.GetValue(CellContentAlignmentProperty); set => this.SetValue(CellContentAlignmentProperty, value); }
        public ExpandableFieldRecordExpansionMode ExpandableFieldRecordExpansionMode { get => (ExpandableFieldRecordExpansionMode)this.GetValue(ExpandableFieldRecordExpansionModeProperty); set => this.SetValue(ExpandableFieldRecordExpansionModeProperty, value); }
        public ExpandableFieldRecordHeaderDisplayMode ExpandableFieldRecordHeaderDisplayMode { get => (ExpandableFieldRecordHeaderDisplayMode)this.GetValue(ExpandableFieldRecordHeaderDisplayModeProperty); set => this.SetValue(ExpandableFieldRecordHeaderDisplayModeProperty, value); }
        public System.Collections.IComparer SortComparer { get => (System.Collections.IComparer)this.GetValue(SortComparerProperty); set => this.SetValue(SortComparerProperty, value); }

        /// <summary>True when a setting of this object is bound (its DataContext must then follow the field's).</summary>
        internal bool HasFieldBinding
        {
            get
            {
                var e = this.GetLocalValueEnumerator();
                while (e.MoveNext())
                {
                    if (e.Current.Value is System.Windows.Data.BindingExpressionBase)
                        return true;
                }

                return false;
            }
        }

        public bool? AllowGroupBy { get => (bool?)this.GetValue(AllowGroupByProperty); set => this.SetValue(AllowGroupByProperty, value); }
        public bool? AllowRecordFiltering { get => (bool?)this.GetValue(AllowRecordFilteringProperty); set => this.SetValue(AllowRecordFilteringProperty, value); }
        public bool? AllowEdit { get => (bool?)this.GetValue(AllowEditProperty); set => this.SetValue(AllowEditProperty, value); }
        public AllowFieldHiding AllowHiding { get => (AllowFieldHiding)this.GetValue(AllowHidingProperty); set => this.SetValue(AllowHidingProperty, value); }
        public bool? AllowSorting { get => (bool?)this.GetValue(AllowSortingProperty); set => this.SetValue(AllowSortingProperty, value); }
        public LabelClickAction LabelClickAction { get => (LabelClickAction)this.GetValue(LabelClickActionProperty); set => this.SetValue(LabelClickActionProperty, value); }
        public Style CellValuePresenterStyle { get => (Style)this.GetValue(CellValuePresenterStyleProperty); set => this.SetValue(CellValuePresenterStyleProperty, value); }
        public StyleSelector CellValuePresenterStyleSelector { get => (StyleSelector)this.GetValue(CellValuePresenterStyleSelectorProperty); set => this.SetValue(CellValuePresenterStyleSelectorProperty, value); }
        public Style EditorStyle { get => (Style)this.GetValue(EditorStyleProperty); set => this.SetValue(EditorStyleProperty, value); }
        public StyleSelector EditorStyleSelector { get => (StyleSelector)this.GetValue(EditorStyleSelectorProperty); set => this.SetValue(EditorStyleSelectorProperty, value); }
        public FilterOperandUIType FilterOperandUIType { get => (FilterOperandUIType)this.GetValue(FilterOperandUITypeProperty); set => this.SetValue(FilterOperandUITypeProperty, value); }
        public ComparisonOperator? FilterOperatorDefaultValue { get => (ComparisonOperator?)this.GetValue(FilterOperatorDefaultValueProperty); set => this.SetValue(FilterOperatorDefaultValueProperty, value); }
        public ComparisonOperatorFlags? FilterOperatorDropDownItems { get => (ComparisonOperatorFlags?)this.GetValue(FilterOperatorDropDownItemsProperty); set => this.SetValue(FilterOperatorDropDownItemsProperty, value); }
        public double CellWidth { get => (double)this.GetValue(CellWidthProperty); set => this.SetValue(CellWidthProperty, value); }
        public double CellMinWidth { get => (double)this.GetValue(CellMinWidthProperty); set => this.SetValue(CellMinWidthProperty, value); }
        public double CellMaxWidth { get => (double)this.GetValue(CellMaxWidthProperty); set => this.SetValue(CellMaxWidthProperty, value); }
        public TextAlignment? LabelTextAlignment { get => (TextAlignment?)this.GetValue(LabelTextAlignmentProperty); set => this.SetValue(LabelTextAlignmentProperty, value); }
        public TextTrimming? LabelTextTrimming { get => (TextTrimming?)this.GetValue(LabelTextTrimmingProperty); set => this.SetValue(LabelTextTrimmingProperty, value); }
        public TextWrapping? LabelTextWrapping { get => (TextWrapping?)this.GetValue(LabelTextWrappingProperty); set => this.SetValue(LabelTextWrappingProperty, value); }
        public CellClickAction CellClickAction { get => (CellClickAction)this.GetValue(CellClickActionProperty); set => this.SetValue(CellClickActionProperty, value); }
        public SupportDataErrorInfo SupportDataErrorInfo { get => (SupportDataErrorInfo)this.GetValue(SupportDataErrorInfoProperty); set => this.SetValue(SupportDataErrorInfoProperty, value); }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            this.OnPropertyChanged(e.Property.Name);
        }

        private static DependencyProperty Register<T>(string name, T defaultValue = default)
        {
            return DependencyProperty.Register(name, typeof(T), typeof(FieldSettings), new PropertyMetadata(defaultValue));
        }
    }

    public class FieldSettingsCollection : ObservableCollection<FieldSettings> { }

    /// <summary>Settings of a field layout.</summary>
    public class FieldLayoutSettings : DependencyObjectNotifier
    {
        public static readonly DependencyProperty AutoGenerateFieldsProperty =
            DependencyProperty.Register(nameof(AutoGenerateFields), typeof(bool?), typeof(FieldLayoutSettings), new PropertyMetadata(null));

        public static readonly DependencyProperty FilterEvaluationModeProperty =
            DependencyProperty.Register(nameof(FilterEvaluationMode), typeof(FilterEvaluationMode), typeof(FieldLayoutSettings), new PropertyMetadata(FilterEvaluationMode.Default));

        public bool? AutoGenerateFields { get => (bool?)this.GetValue(AutoGenerateFieldsProperty); set => this.SetValue(AutoGenerateFieldsProperty, value); }
        public FilterEvaluationMode FilterEvaluationMode { get => (FilterEvaluationMode)this.GetValue(FilterEvaluationModeProperty); set => this.SetValue(FilterEvaluationModeProperty, value); }
        public static readonly DependencyProperty SortEvaluationModeProperty =
            DependencyProperty.Register(nameof(SortEvaluationMode), typeof(SortEvaluationMode), typeof(FieldLayoutSettings), new PropertyMetadata(SortEvaluationMode.Default));

        public static readonly DependencyProperty SummaryEvaluationModeProperty =
            DependencyProperty.Register(nameof(SummaryEvaluationMode), typeof(SummaryEvaluationMode), typeof(FieldLayoutSettings), new PropertyMetadata(SummaryEvaluationMode.Default));

        public static readonly DependencyProperty SupportDataErrorInfoProperty =
            DependencyProperty.Register(nameof(SupportDataErrorInfo), typeof(SupportDataErrorInfo), typeof(FieldLayoutSettings), new PropertyMetadata(SupportDataErrorInfo.Default));

        public SortEvaluationMode SortEvaluationMode { get => (SortEvaluationMode)this.GetValue(SortEvaluationModeProperty); set => this.SetValue(SortEvaluationModeProperty, value); }
        public SummaryEvaluationMode SummaryEvaluationMode { get => (SummaryEvaluationMode)this.GetValue(SummaryEvaluationModeProperty); set => this.SetValue(SummaryEvaluationModeProperty, value); }
        public SupportDataErrorInfo SupportDataErrorInfo { get => (SupportDataErrorInfo)this.GetValue(SupportDataErrorInfoProperty); set => this.SetValue(SupportDataErrorInfoProperty, value); }
        /// <summary>
        /// These four settings are plain properties rather than dependency properties, so a Binding
        /// or Style setter cannot target them, and setting them raises no PropertyChanged through
        /// the override below. In the Infragistics class, settings such as LabelLocation are
        /// dependency properties.
        /// </summary>
        public Visibility? SummaryDescriptionVisibility { get; set; }
        public LabelLocation LabelLocation { get; set; }
        public ExpandableFieldRecordExpansionMode ExpandableFieldRecordExpansionMode { get; set; }
        public ExpandableFieldRecordHeaderDisplayMode ExpandableFieldRecordHeaderDisplayMode { get; set; }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            this.OnPropertyChanged(e.Property.Name);
        }
    }
}
