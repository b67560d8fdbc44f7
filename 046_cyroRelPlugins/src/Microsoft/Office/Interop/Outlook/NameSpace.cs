using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of Outlook's NameSpace: a dispatch interface, so calls go
    /// through IDispatch by DispId; members without a DispId bind by name.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063002-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface NameSpace
    {
        [DispId(8449)] Recipient CurrentUser { get; }
        [DispId(8459)] MAPIFolder GetDefaultFolder([In] OlDefaultFolders FolderType);
    }
}
