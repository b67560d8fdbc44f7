// NoPIA ([TypeIdentifier]) declarations of the Outlook windows the add-in names that the copy in cyroRel.Plugins
// lacks (no Outlook interop assembly is served). Dispatch interfaces with the Guids of the Outlook type library;
// members without DispId are bound by name through IDispatch.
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

        /// <summary>Brings the window to the front.</summary>
        void Activate();
    }
}
