// Stand-in for Infragistics WPF Reporting (Infragistics.Windows.Reporting), not served by any registry.
// Prints a visual through WPF's PrintDialog and exports it as XPS through System.Windows.Xps.
namespace Infragistics.Windows.Reporting
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Xps.Packaging;

    public enum HorizontalPaginationMode { Scale, Mosaic }

    public enum OutputFormat { XPS }

    public class ReportSettings
    {
        public HorizontalPaginationMode HorizontalPaginationMode { get; set; }
    }

    public abstract class ReportSection
    {
        internal abstract Visual Visual { get; }
    }

    /// <summary>A report section that shows a visual of the application.</summary>
    public class EmbeddedVisualReportSection : ReportSection
    {
        public EmbeddedVisualReportSection(Visual visual) => this.SourceVisual = visual;

        public Visual SourceVisual { get; }

        internal override Visual Visual => this.SourceVisual;
    }

    public class Report
    {
        public ReportSettings ReportSettings { get; } = new ReportSettings();

        public Collection<ReportSection> Sections { get; } = new Collection<ReportSection>();

        /// <summary>Prints every section; <paramref name="showPrintDialog"/> asks the user for the printer first.</summary>
        public void Print(bool showPrintDialog, bool showPrintProgress)
        {
            var dialog = new PrintDialog();
            if (showPrintDialog && dialog.ShowDialog() != true)
                return;
            foreach (var section in this.Sections)
                dialog.PrintVisual(section.Visual, "Report");
        }

        /// <summary>Writes every section to <paramref name="fileName"/>.</summary>
        public void Export(OutputFormat format, string fileName)
        {
            if (format != OutputFormat.XPS)
                throw new NotSupportedException(format.ToString());
            if (File.Exists(fileName))
                File.Delete(fileName);
            using var document = new XpsDocument(fileName, FileAccess.ReadWrite);
            var writer = XpsDocument.CreateXpsDocumentWriter(document);
            var collator = writer.CreateVisualsCollator();
            collator.BeginBatchWrite();
            foreach (var section in this.Sections)
                collator.Write(section.Visual);
            collator.EndBatchWrite();
        }
    }
}
