using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier]
    [ComImport]
    [Guid("0006300A-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Explorers : IEnumerable
    {
        int Count { get; }
    }
}
