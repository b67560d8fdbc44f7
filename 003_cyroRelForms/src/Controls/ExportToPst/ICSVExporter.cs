/*
 * Runs a CSV export for a scope and returns a nullable bool, so callers must handle null as well
 * as true and false.
 */
namespace cyroRel.Forms.Controls.ExportToPst;

public interface ICSVExporter
{
    Task<bool?> Export(CSVExporterScope scope);
}
