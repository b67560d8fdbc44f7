using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Type-equivalent (NoPIA) declaration of Outlook's ExchangeDistributionList (Guid unverified): a
    /// dispatch interface, so members without a DispId bind by name (IDispatch.GetIDsOfNames).
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("000630D9-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ExchangeDistributionList
    {
        [DispId(12289)] string Name { get; }
        string PrimarySmtpAddress { get; }
        AddressEntries Members { get; }
    }
}
