// NoPIA (type-equivalent) declaration of an Office type cyroRel.Forms names that the copies kept in 046 do not
// hold. The runtime unifies it with the Office type library by Guid + name.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>Docking position of an Office custom task pane (office.dll, MsoCTPDockPosition).</summary>
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoCTPDockPosition")]
    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4,
    }
}
