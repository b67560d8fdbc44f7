// Stand-in for the Infragistics DataPresenter Excel exporter (Infragistics.Windows.DataPresenter.ExcelExporter), not served by any registry.
// Writes the visible fields and the filtered-in records of a data presenter to a workbook.
namespace Infragistics.Windows.DataPresenter.ExcelExporter
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using Infragistics.Documents.Excel;

    /// <summary>Cell formatting used for the export.</summary>
    public class FormatSettings
    {
        public Color? FontColor { get; set; }
        public FontWeight? FontWeight { get; set; }
    }

    public class DataPresenterExcelExporter
    {
        public static readonly DependencyProperty ExcelLabelFormatSettingsProperty =
            DependencyProperty.RegisterAttached("ExcelLabelFormatSettings", typeof(FormatSettings), typeof(DataPresenterExcelExporter), new PropertyMetadata(null));

        public static FormatSettings GetExcelLabelFormatSettings(DependencyObject d) => (FormatSettings)d.GetValue(ExcelLabelFormatSettingsProperty);

        public static void SetExcelLabelFormatSettings(DependencyObject d, FormatSettings value) => d.SetValue(ExcelLabelFormatSettingsProperty, value);

        /// <summary>Writes <paramref name="dataPresenter"/> to <paramref name="fileName"/>: one header row of labels, then one row per record.</summary>
        public void Export(DataPresenterBase dataPresenter, string fileName, WorkbookFormat workbookFormat)
        {
            var workbook = new Workbook();
            workbook.SetCurrentFormat(workbookFormat);
            var sheet = workbook.Worksheets.Add("Sheet1");
            // Only the filtered-in data records are written, as flat rows under the first record's
            // layout (or the default layout when there are none). The Infragistics exporter also
            // writes group-by rows, child records and summaries; this stub writes none of them.
            var records = dataPresenter.RecordManager.GetFilteredInDataRecords().ToList();
            var layout = records.FirstOrDefault()?.FieldLayout ?? dataPresenter.DefaultFieldLayout;
            if (layout != null)
            {
                var fields = layout.Fields.Where(f => f.Visibility == Visibility.Visible).ToList();
                for (int c = 0; c < fields.Count; c++)
                {
                    var cell = sheet.Rows[0].Cells[c];
                    cell.Value = fields[c].Label?.ToString() ?? fields[c].Name;
                    var format = fields[c].GetSettingsChain().Prepend(fields[c].SettingsIfAllocated).Where(s => s != null)
                        .Select(GetExcelLabelFormatSettings).FirstOrDefault(s => s != null);
                    if (format != null)
                    {
                        cell.CellFormat.Font.Color = format.FontColor;
                        if (format.FontWeight.HasValue)
                            cell.CellFormat.Font.Bold = format.FontWeight.Value.ToOpenTypeWeight() >= FontWeights.Bold.ToOpenTypeWeight() ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False;
                    }
                }

                for (int r = 0; r < records.Count; r++)
                {
                    for (int c = 0; c < fields.Count; c++)
                        sheet.Rows[r + 1].Cells[c].Value = records[r].GetCellValue(fields[c]);
                }
            }

            workbook.Save(fileName);
        }
    }
}
