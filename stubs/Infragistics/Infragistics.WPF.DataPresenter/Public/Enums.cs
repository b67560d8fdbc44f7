// Stand-in for Infragistics WPF DataPresenter (Infragistics.WPF.DataPresenter), not served by any registry: enums and small value types.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml/wpf", "Infragistics.Windows.DataPresenter")]
[assembly: XmlnsPrefix("http://infragistics.com/DataPresenter", "igDP")]

namespace Infragistics.Windows.DataPresenter
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    public enum FieldLengthUnitType { Auto, InitialAuto, Pixel, Star }

    /// <summary>The width or height of a field.</summary>
    [TypeConverter(typeof(FieldLengthConverter))]
    public struct FieldLength : IEquatable<FieldLength>
    {
        public FieldLength(double pixels) : this(pixels, FieldLengthUnitType.Pixel) { }

        public FieldLength(FieldLength other) : this(other.Value, other.UnitType) { }

        public FieldLength(double value, FieldLengthUnitType unitType)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || value < 0)
                throw new ArgumentOutOfRangeException(nameof(value));
            this.Value = unitType == FieldLengthUnitType.Auto || unitType == FieldLengthUnitType.InitialAuto ? 1 : value;
            this.UnitType = unitType;
        }

        public static FieldLength Auto => new FieldLength(1, FieldLengthUnitType.Auto);
        public static FieldLength InitialAuto => new FieldLength(1, FieldLengthUnitType.InitialAuto);
        public double Value { get; }
        public FieldLengthUnitType UnitType { get; }
        public bool IsAuto => this.UnitType == FieldLengthUnitType.Auto;
        public bool IsInitialAuto => this.UnitType == FieldLengthUnitType.InitialAuto;
        public bool IsStar => this.UnitType == FieldLengthUnitType.Star;
        public bool IsAbsolute => this.UnitType == FieldLengthUnitType.Pixel;
        public bool Equals(FieldLength other) => this.UnitType == other.UnitType && this.Value == other.Value;
        public override bool Equals(object obj) => obj is FieldLength f && this.Equals(f);
        public override int GetHashCode() => this.Value.GetHashCode() ^ (int)this.UnitType;
        public static bool operator ==(FieldLength a, FieldLength b) => a.Equals(b);
        public static bool operator !=(FieldLength a, FieldLength b) => !a.Equals(b);

        public override string ToString()
        {
            switch (this.UnitType)
            {
                case FieldLengthUnitType.Auto: return "Auto";
                case FieldLengthUnitType.InitialAuto: return "InitialAuto";
                case FieldLengthUnitType.Star: return this.Value == 1 ? "*" : this.Value.ToString(CultureInfo.InvariantCulture) + "*";
                default: return this.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public static FieldLength Parse(string s)
        {
            s = (s ?? string.Empty).Trim();
            if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return Auto;
            if (s.Equals("InitialAuto", StringComparison.OrdinalIgnoreCase)) return InitialAuto;
            if (s.EndsWith("*", StringComparison.Ordinal))
                return new FieldLength(s.Length == 1 ? 1 : double.Parse(s.Substring(0, s.Length - 1), CultureInfo.InvariantCulture), FieldLengthUnitType.Star);
            return new FieldLength(double.Parse(s, CultureInfo.InvariantCulture), FieldLengthUnitType.Pixel);
        }
    }

    public class FieldLengthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            => value is string s ? FieldLength.Parse(s) : base.ConvertFrom(context, culture, value);
    }

    public enum LabelClickAction { Default, Nothing, SelectField, SortByOneFieldOnly, SortByMultipleFields, SortByOneFieldOnlyTriState, SortByMultipleFieldsTriState }

    public enum AllowFieldHiding { Default, Never, ViaFieldChooserOnly, Always }

    public enum AllowFieldFixing { Default, No, Near, Far, NearOrFar }

    [Flags]
    public enum CustomizationType
    {
        None = 0, FieldExtent = 1, FieldPosition = 2, GroupingAndSorting = 4, RecordFilters = 8, Summaries = 16,
        FixedRecordOrder = 32, CustomSize = 64, Settings = 128, CrossFieldFiltering = 256,
        GroupBy = GroupingAndSorting, RecordFilter = RecordFilters, Sorting = GroupingAndSorting, Filtering = RecordFilters, FieldLayout = FieldPosition,
        All = FieldExtent | FieldPosition | GroupingAndSorting | RecordFilters | Summaries | FixedRecordOrder | CustomSize | Settings | CrossFieldFiltering,
    }

    public enum GroupByAreaLocation { Default, AboveDataArea, BelowDataArea, None, Top = AboveDataArea }

    public enum FilterEvaluationMode { Default, Auto, Manual, UseCollectionView }

    public enum SortEvaluationMode { Default, Auto, Manual, UseCollectionView, SortAll = Auto, SortNested }

    public enum SummaryEvaluationMode { Default, Auto, Manual, UseLinq }

    public enum FilterOperandUIType { Default, None, Disabled, TextBox, Combo, DropDownList, ExcelStyle, UseFieldEditor, ComboBox = Combo }

    public enum FieldChooserDisplayOrder { Alphabetical, SameAsDataPresenter, SameAsFieldLayout }

    public enum BindingType { Unbound, UseAlternateBinding, UseNameBinding }

    public enum CellClickAction { Default, EnterEditModeIfAllowed, SelectCell, SelectRecord }

    public enum CellContentAlignment { Default, LabelAboveValueAlignLeft, LabelAboveValueStretch, LabelOnly, ValueOnly }

    public enum LabelLocation { Default, InCells, SeparateHeader, Hidden }

    public enum ExpandableFieldRecordExpansionMode { Default, ExpandAlways, ShowExpansionIndicator, ShowExpansionIndicatorIfSiblingsExist }

    public enum ExpandableFieldRecordHeaderDisplayMode { Default, AlwaysDisplayHeader, DisplayHeaderOnlyWhenCollapsed, DisplayHeaderOnlyWhenExpanded, NeverDisplayHeader }

    public enum SupportDataErrorInfo { Default, None, RecordsOnly, CellsOnly, RecordsAndCells }

    public enum NonSpecificNotificationBehavior { Default, BypassIfNecessary, RefreshValue }

    public enum RecordType { DataRecord, GroupByField, GroupByFieldLayout, ExpandableFieldRecord, FilterRecord, SummaryRecord }

    /// <summary>The cell position of a field inside its layout.</summary>
    public struct FieldPosition : IEquatable<FieldPosition>
    {
        public FieldPosition(int column, int row, int columnSpan, int rowSpan)
        {
            this.Column = column;
            this.Row = row;
            this.ColumnSpan = columnSpan;
            this.RowSpan = rowSpan;
        }

        public int Column { get; }
        public int Row { get; }
        public int ColumnSpan { get; }
        public int RowSpan { get; }
        public bool Equals(FieldPosition o) => o.Column == this.Column && o.Row == this.Row && o.ColumnSpan == this.ColumnSpan && o.RowSpan == this.RowSpan;
        public override bool Equals(object obj) => obj is FieldPosition p && this.Equals(p);
        public override int GetHashCode() => (this.Column * 397) ^ this.Row;
    }
}
