/*
 * Item kinds accepted by _Application.CreateItem; members count from 0, so olDistributionListItem
 * is 7, while SMS and MMS are 11 and 12.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
    public enum OlItemType
    {
        olMailItem,
        olAppointmentItem,
        olContactItem,
        olTaskItem,
        olJournalItem,
        olNoteItem,
        olPostItem,
        olDistributionListItem,
        olMobileItemSMS = 11,
        olMobileItemMMS = 12
    }
}
