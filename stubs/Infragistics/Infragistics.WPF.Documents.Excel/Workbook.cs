// Stand-in for the Infragistics Excel engine (Infragistics.Documents.Excel), not served by any registry.
// Only the members the product uses; Save writes a real .xlsx through ClosedXML.
namespace Infragistics.Documents.Excel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Media;
    using ClosedXML.Excel;

    public enum WorkbookFormat { Excel97To2003, Excel2007, Excel2007MacroEnabled, Excel2007Template, StrictOpenXml }

    public enum ExcelDefaultableBoolean { Default, True, False }

    public enum HorizontalCellAlignment { Default, General, Left, Center, Right, Fill, Justify, CenterAcrossSelection, Distributed }

    public enum VerticalCellAlignment { Default, Top, Center, Bottom, Justify, Distributed }

    public enum CellBorderLineStyle { Default, None, Thin, Medium, Dashed, Dotted, Thick, Double }

    /// <summary>A cell fill.</summary>
    public class CellFill
    {
        private CellFill(Color color) => this.Color = color;

        public Color Color { get; }

        public static CellFill CreateSolidFill(Color color) => new CellFill(color);
    }

    /// <summary>The formatting of a cell or a row.</summary>
    public interface IWorksheetCellFormat
    {
        HorizontalCellAlignment Alignment { get; set; }
        VerticalCellAlignment VerticalAlignment { get; set; }
        ExcelDefaultableBoolean WrapText { get; set; }
        CellFill Fill { get; set; }
        CellBorderLineStyle BottomBorderStyle { get; set; }
        IWorkbookFont Font { get; }
    }

    public interface IWorkbookFont
    {
        Color? Color { get; set; }
        ExcelDefaultableBoolean Bold { get; set; }
    }

    internal sealed class WorkbookFont : IWorkbookFont
    {
        public Color? Color { get; set; }
        public ExcelDefaultableBoolean Bold { get; set; }
    }

    internal sealed class CellFormat : IWorksheetCellFormat
    {
        public HorizontalCellAlignment Alignment { get; set; }
        public VerticalCellAlignment VerticalAlignment { get; set; }
        public ExcelDefaultableBoolean WrapText { get; set; }
        public CellFill Fill { get; set; }
        public CellBorderLineStyle BottomBorderStyle { get; set; }
        public IWorkbookFont Font { get; } = new WorkbookFont();

        /// <summary>
        /// Only part of the format reaches the ClosedXML style. CenterAcrossSelection and
        /// Distributed horizontal alignment, Justify and Distributed vertical alignment, and a None
        /// bottom border are not written, and a fill carries only one solid colour. The
        /// Infragistics engine writes these settings to the file.
        /// </summary>
        internal void ApplyTo(IXLStyle style)
        {
            if (this.Font.Color is Color fc)
                style.Font.FontColor = XLColor.FromArgb(fc.A, fc.R, fc.G, fc.B);
            if (this.Font.Bold != ExcelDefaultableBoolean.Default)
                style.Font.Bold = this.Font.Bold == ExcelDefaultableBoolean.True;

            switch (this.Alignment)
            {
                case HorizontalCellAlignment.Left: style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left; break;
                case HorizontalCellAlignment.Center: style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center; break;
                case HorizontalCellAlignment.Right: style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right; break;
                case HorizontalCellAlignment.Fill: style.Alignment.Horizontal = XLAlignmentHorizontalValues.Fill; break;
                case HorizontalCellAlignment.Justify: style.Alignment.Horizontal = XLAlignmentHorizontalValues.Justify; break;
                case HorizontalCellAlignment.General: style.Alignment.Horizontal = XLAlignmentHorizontalValues.General; break;
            }

            switch (this.VerticalAlignment)
            {
                case VerticalCellAlignment.Top: style.Alignment.Vertical = XLAlignmentVerticalValues.Top; break;
                case VerticalCellAlignment.Center: style.Alignment.Vertical = XLAlignmentVerticalValues.Center; break;
                case VerticalCellAlignment.Bottom: style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom; break;
            }

            if (this.WrapText != ExcelDefaultableBoolean.Default)
                style.Alignment.WrapText = this.WrapText == ExcelDefaultableBoolean.True;
            if (this.Fill != null)
                style.Fill.BackgroundColor = XLColor.FromArgb(this.Fill.Color.A, this.Fill.Color.R, this.Fill.Color.G, this.Fill.Color.B);
            switch (this.BottomBorderStyle)
            {
                case CellBorderLineStyle.Thin: style.Border.BottomBorder = XLBorderStyleValues.Thin; break;
                case CellBorderLineStyle.Medium: style.Border.BottomBorder = XLBorderStyleValues.Medium; break;
                case CellBorderLineStyle.Thick: style.Border.BottomBorder = XLBorderStyleValues.Thick; break;
                case CellBorderLineStyle.Dashed: style.Border.BottomBorder = XLBorderStyleValues.Dashed; break;
                case CellBorderLineStyle.Dotted: style.Border.BottomBorder = XLBorderStyleValues.Dotted; break;
                case CellBorderLineStyle.Double: style.Border.BottomBorder = XLBorderStyleValues.Double; break;
            }
        }
    }

    public class WorksheetCell
    {
        internal WorksheetCell(int rowIndex, int columnIndex)
        {
            this.RowIndex = rowIndex;
            this.ColumnIndex = columnIndex;
        }

        public int RowIndex { get; }
        public int ColumnIndex { get; }
        public object Value { get; set; }
        public IWorksheetCellFormat CellFormat { get; } = new CellFormat();
    }

    public class WorksheetCellCollection : IEnumerable<WorksheetCell>
    {
        private readonly SortedDictionary<int, WorksheetCell> cells = new SortedDictionary<int, WorksheetCell>();
        private readonly int rowIndex;

        internal WorksheetCellCollection(int rowIndex) => this.rowIndex = rowIndex;

        public WorksheetCell this[int index] => this.cells.TryGetValue(index, out var c) ? c : this.cells[index] = new WorksheetCell(this.rowIndex, index);

        public IEnumerator<WorksheetCell> GetEnumerator() => this.cells.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public class WorksheetRow
    {
        internal WorksheetRow(int index)
        {
            this.Index = index;
            this.Cells = new WorksheetCellCollection(index);
        }

        public int Index { get; }
        public WorksheetCellCollection Cells { get; }
        public IWorksheetCellFormat CellFormat { get; } = new CellFormat();
    }

    public class WorksheetRowCollection : IEnumerable<WorksheetRow>
    {
        private readonly SortedDictionary<int, WorksheetRow> rows = new SortedDictionary<int, WorksheetRow>();

        public WorksheetRow this[int index] => this.rows.TryGetValue(index, out var r) ? r : this.rows[index] = new WorksheetRow(index);

        public IEnumerator<WorksheetRow> GetEnumerator() => this.rows.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public class FrozenPaneSettings
    {
        public int FrozenRows { get; set; }
        public int FrozenColumns { get; set; }
    }

    public class WorksheetDisplayOptions
    {
        public bool PanesAreFrozen { get; set; }
        public FrozenPaneSettings FrozenPaneSettings { get; } = new FrozenPaneSettings();
    }

    public class Worksheet
    {
        internal Worksheet(string name) => this.Name = name;

        public string Name { get; set; }
        public WorksheetRowCollection Rows { get; } = new WorksheetRowCollection();
        public WorksheetDisplayOptions DisplayOptions { get; } = new WorksheetDisplayOptions();

        /// <summary>The default column width in 1/256 of the width of the '0' character.</summary>
        public int DefaultColumnWidth { get; set; } = 2048;
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        public int Count => this.sheets.Count;

        public Worksheet this[int index] => this.sheets[index];

        public Worksheet Add(string name)
        {
            var ws = new Worksheet(name);
            this.sheets.Add(ws);
            return ws;
        }

        public IEnumerator<Worksheet> GetEnumerator() => this.sheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    /// <summary>A workbook; <see cref="Save(Stream)"/> writes it as an Office Open XML (.xlsx) package.</summary>
    public class Workbook
    {
        /// <summary>
        /// In this stub a parameterless Workbook starts in Excel2007 format. In Infragistics the
        /// parameterless constructor gives Excel97To2003.
        /// </summary>
        public Workbook() { }

        public Workbook(WorkbookFormat format) => this.CurrentFormat = format;

        public WorkbookFormat CurrentFormat { get; private set; } = WorkbookFormat.Excel2007;

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        /// <summary>
        /// Rejects Excel97To2003 with NotSupportedException, unlike Infragistics, which can write
        /// the binary .xls format.
        /// </summary>
        public void SetCurrentFormat(WorkbookFormat format)
        {
            if (format == WorkbookFormat.Excel97To2003)
                throw new NotSupportedException("The binary Excel 97-2003 format cannot be written.");
            this.CurrentFormat = format;
        }

        public void Save(string fileName)
        {
            using var stream = File.Create(fileName);
            this.Save(stream);
        }

        /// <summary>
        /// Always writes an .xlsx package whatever CurrentFormat holds, unlike Infragistics, which
        /// saves in the workbook's current format.
        /// </summary>
        public void Save(Stream stream)
        {
            using var wb = new XLWorkbook();
            foreach (var sheet in this.Worksheets)
            {
                var ws = wb.Worksheets.Add(string.IsNullOrEmpty(sheet.Name) ? "Sheet" + (wb.Worksheets.Count + 1) : sheet.Name);
                ws.ColumnWidth = sheet.DefaultColumnWidth / 256.0;
                foreach (var row in sheet.Rows)
                {
                    var xrow = ws.Row(row.Index + 1);
                    ((CellFormat)row.CellFormat).ApplyTo(xrow.Style);
                    foreach (var cell in row.Cells)
                    {
                        var xcell = ws.Cell(row.Index + 1, cell.ColumnIndex + 1);
                        xcell.Value = ToCellValue(cell.Value);
                        ((CellFormat)cell.CellFormat).ApplyTo(xcell.Style);
                    }
                }

                if (sheet.DisplayOptions.PanesAreFrozen)
                    ws.SheetView.Freeze(sheet.DisplayOptions.FrozenPaneSettings.FrozenRows, sheet.DisplayOptions.FrozenPaneSettings.FrozenColumns);
            }

            wb.SaveAs(stream);
        }

        private static XLCellValue ToCellValue(object value)
        {
            switch (value)
            {
                case null: return Blank.Value;
                case string s: return s;
                case bool b: return b;
                case DateTime d: return d;
                case TimeSpan t: return t;
                case double or float or decimal or int or long or short or byte or uint or ulong or ushort or sbyte:
                    return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
            }
        }
    }
}
