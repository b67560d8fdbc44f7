using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of Outlook's application object (the coclass interface
    /// over _Application), for 066's callers.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063001-0000-0000-C000-000000000046")]
    public interface Application : _Application
    {
    }
}
