using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.ReminderAdd
{
    /// <summary>
    /// What the reminder views read and the Reminder model does not carry: whether its item is a document (item URI
    /// with an element id) or a folder (any other valid item URI).
    /// </summary>
    public static class ReminderExtensions
    {
        extension(Reminder reminder)
        {
            public bool IsDocument => ParseItemUri(reminder?.ItemUri)?.HasEid == true;

            public bool IsFolder => ParseItemUri(reminder?.ItemUri) is { HasEid: false };
        }

        private static ItemURI ParseItemUri(string itemUri)
        {
            if (string.IsNullOrEmpty(itemUri))
                return null;
            try
            {
                return new ItemURI(itemUri);
            }
            catch (Exception)
            {
                return null; // not an item URI: neither document nor folder
            }
        }
    }
}
