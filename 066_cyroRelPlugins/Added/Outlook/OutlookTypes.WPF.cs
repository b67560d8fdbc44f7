// NoPIA (type-equivalent, [TypeIdentifier]) declarations of the Outlook object model types that 066's code names
// (no Outlook interop assembly is served; 046's OutlookTypes.cs holds the others). Only members that 066's callers
// use are declared. Dispatch interfaces (InterfaceIsIDispatch); members carry no DispId where it could not be
// checked here, so the runtime binds them by name through IDispatch.GetIDsOfNames.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>The application object (the coclass interface over _Application).</summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063001-0000-0000-C000-000000000046")]
    public interface Application : _Application
    {
    }

    /// <summary>A folder (the coclass interface over MAPIFolder).</summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063006-0000-0000-C000-000000000046")]
    public interface Folder : MAPIFolder
    {
    }

    /// <summary>The mail item's own interface, for Display.</summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063034-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _MailItem
    {
        void Display([In][Optional] object Modal);
    }
}
