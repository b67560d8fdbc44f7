using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of the mail item's own interface, for Display: a dispatch
    /// interface; Display carries no DispId, so the runtime binds it by name (IDispatch.GetIDsOfNames).
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063034-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _MailItem
    {
        void Display([In][Optional] object Modal);
    }
}
