using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of an Outlook folder (the coclass interface over
    /// MAPIFolder), for 066's callers.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063006-0000-0000-C000-000000000046")]
    public interface Folder : MAPIFolder
    {
    }
}
