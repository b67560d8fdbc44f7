// Added for the build: NoPIA ([TypeIdentifier]) declarations of the Outlook windows 060 names that the one copy in 046/066 lacks
// (no Outlook interop assembly is served). Dispatch interfaces; Guids of the Outlook type library as far as known (no Outlook here
// to check); members without DispId are bound by name through IDispatch.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>A folder window.</summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063003-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Explorer
    {
        string Caption { get; }
    }

    [TypeIdentifier]
    [ComImport]
    [Guid("0006300A-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Explorers : IEnumerable
    {
        int Count { get; }
    }

    [TypeIdentifier]
    [ComImport]
    [Guid("00063008-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Inspectors : IEnumerable
    {
        int Count { get; }
    }
}
