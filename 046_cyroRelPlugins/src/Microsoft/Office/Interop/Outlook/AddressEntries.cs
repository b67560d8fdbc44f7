using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of Outlook's AddressEntries: a dispatch interface, so calls go
    /// through IDispatch by DispId; members without a DispId bind by name.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("0006304A-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface AddressEntries : IEnumerable
    {
        [DispId(80)] int Count { get; }
        [DispId(-4)] new IEnumerator GetEnumerator();
    }
}
