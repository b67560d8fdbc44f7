// The VSTO designer part (ThisAddIn.Designer.cs normally generates it): the add-in-wide globals ThisAddIn.cs and the
// form-region collections (ThisAddin.Designer.cs) use.
namespace cyroRel.OutlookAddin
{
    internal sealed partial class Globals
    {
        private Globals() { }

        /// <summary>Set in ThisAddIn.Initialize.</summary>
        internal static ThisAddIn ThisAddIn { get; set; }

        /// <summary>The VSTO factory the loader hands to the ThisAddIn constructor.</summary>
        internal static Microsoft.Office.Tools.Outlook.Factory Factory { get; set; }
    }
}
