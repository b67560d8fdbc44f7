using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of Outlook's PropertyAccessor (Guid unverified): a dispatch
    /// interface, so members without a DispId bind by name (IDispatch.GetIDsOfNames).
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("0006302D-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface PropertyAccessor
    {
        object GetProperty([In] string SchemaName);
    }
}
