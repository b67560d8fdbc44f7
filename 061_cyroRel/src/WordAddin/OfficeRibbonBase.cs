using System.Runtime.InteropServices;

namespace cyroRel.WordAddin
{
    /// <summary>Base of the ribbon objects the loader hands to Office.</summary>
    [ComVisible(true)]
    public abstract class OfficeRibbonBase
    {
    }
}
