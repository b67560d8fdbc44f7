namespace cyroRel.OutlookAddin
{
    /// <summary>
    /// The add-in-wide globals that ThisAddIn and the form-region collections use: the VSTO designer part that
    /// ThisAddIn.Designer.cs normally generates.
    /// </summary>
    internal sealed partial class Globals
    {
        private Globals() { }

        /// <summary>Set in ThisAddIn.Initialize.</summary>
        internal static ThisAddIn ThisAddIn { get; set; }

        /// <summary>The VSTO factory the loader hands to the ThisAddIn constructor.</summary>
        internal static Microsoft.Office.Tools.Outlook.Factory Factory { get; set; }
    }
}
