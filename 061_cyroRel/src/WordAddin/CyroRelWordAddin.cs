using System.Runtime.InteropServices;

namespace cyroRel.WordAddin
{
    /// <summary>
    /// Base of the Word plug-ins the Office COM loader creates ("Mandatory Ole Hooks"): the loader calls its
    /// CreateRibbonExtensibilityObject(Application) and hands the returned OfficeRibbonBase (also an
    /// IRibbonExtensibility) to Word, which then calls the ribbon callbacks named in the ribbon XML by name
    /// (IDispatch), so the ribbon object is COM-visible.
    /// </summary>
    [ComVisible(true)]
    public abstract class CyroRelWordAddin
    {
    }
}
