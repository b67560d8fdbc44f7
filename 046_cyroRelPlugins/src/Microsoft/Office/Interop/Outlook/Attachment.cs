using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of Outlook's Attachment: a dispatch interface, so calls go
    /// through IDispatch by DispId; members without a DispId bind by name.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063007-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Attachment
    {
        [DispId(12289)] string DisplayName { get; set; }
        [DispId(14084)] string FileName { get; }
        [DispId(104)] void SaveAsFile([In] string Path);
    }
}
