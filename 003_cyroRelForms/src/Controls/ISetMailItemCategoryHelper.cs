/*
 * Sets a category on an Outlook mail item that a fetcher supplies together with a success flag.
 */
using System;
using Microsoft.Office.Interop.Outlook;

namespace cyroRel.Forms.Controls
{
    public interface ISetMailItemCategoryHelper
    {
        bool SetMailItemCategory(Func<(bool success, MailItem item)> mailItemFetcher);
    }
}
