// Added for the build (issue 18): NoPIA (type-equivalent) declarations of the two Office interop types
// cyroRel.Forms names that the copies kept in 046 do not hold. With embedded interop types these lived in
// cyroRel.Forms itself; the runtime unifies them with the Office type library by Guid + name.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>The Outlook Application coclass interface (MainViewModel.SetOutlookApp receives the host's instance).</summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063001-0000-0000-C000-000000000046")]
    public interface Application : _Application
    {
    }
}
