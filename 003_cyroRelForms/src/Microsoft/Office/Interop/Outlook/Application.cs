// NoPIA (type-equivalent) declaration of an Outlook interop type cyroRel.Forms names that the copies kept in 046
// do not hold. The runtime unifies it with the Office type library by Guid + name.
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
