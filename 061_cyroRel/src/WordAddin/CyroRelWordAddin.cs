// Types of the Office COM loader contract ("Mandatory Ole Hooks"): the loader creates the add-in (a CyroRelWordAddin),
// calls its CreateRibbonExtensibilityObject(Application) and hands the returned OfficeRibbonBase (also an IRibbonExtensibility)
// to Word, which then calls the ribbon callbacks named in the ribbon XML by name (IDispatch), so the ribbon object is COM-visible.
using System.Runtime.InteropServices;

namespace cyroRel.WordAddin
{
    /// <summary>Base of the Word plug-ins the loader creates.</summary>
    [ComVisible(true)]
    public abstract class CyroRelWordAddin
    {
    }
}
