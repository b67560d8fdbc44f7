/*
 * Says where a drop lands relative to a target item, or that it lands nowhere.
 */
namespace cyroRel.Forms
{
    public enum DropLocation
    {
        BeforeItem,
        AfterItem,
        OnItem,
        None,
    }
}
