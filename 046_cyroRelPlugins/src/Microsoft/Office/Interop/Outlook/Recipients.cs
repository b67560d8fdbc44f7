using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of Outlook's Recipients: a dispatch interface, so calls go
    /// through IDispatch by DispId; members without a DispId bind by name.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("0006303B-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Recipients : IEnumerable
    {
        [DispId(80)] int Count { get; }
        [DispId(81)] Recipient Item([In] object Index);
        [DispId(111)] Recipient Add([In] string Name);
        [DispId(-4)] new IEnumerator GetEnumerator();
    }
}
