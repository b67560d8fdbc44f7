/*
 * Recipient roles 0 to 3; Recipient.Type's int is cast to this, then mapped to AddressType.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlMailRecipientType")]
    public enum OlMailRecipientType
    {
        olOriginator,
        olTo,
        olCC,
        olBCC
    }
}
