/*
 * Declares mail fields with explicit numbers from 0 to 18, leaving 14 and 15 unassigned; a cast
 * from either gives a value with no name.
 */
using System;

namespace Nornenia.Unify.Common
{
    public enum MailField
    {
        /// <summary>
        /// NotSet at zero is the value that an unassigned field of this type holds.
        /// </summary>
        NotSet = 0,
        ReceivedDate = 1,
        SentDate = 2,
        From = 3,
        Subject = 4,
        To = 5,
        CC = 6,
        BCC = 7,
        AttachmentCount = 8,
        Version= 9,
        ModifiedDate = 10,
        FileSize = 11,
        // members 035 (ItemsFetcher) uses
        MESSAGECLASS = 12,
        DOC_EXTENSION = 13,
        // members cyroRel.Shell (052) names (Element)
        Status = 16,
        SendDateTimeNumeric = 17,
        DeliveryDateTimeNumeric = 18
    }
}
