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
}
