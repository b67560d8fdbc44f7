/*
 * Holds one shared customizer that SR asks first for string overrides before reading resources.
 */
namespace Infragistics
{
    internal static class ResourceCustomizerLocator
    {
		internal static readonly Infragistics.Documents.Excel.ExcelResourceCustomizer Customizer = new Infragistics.Documents.Excel.ExcelResourceCustomizer();
    }
}
