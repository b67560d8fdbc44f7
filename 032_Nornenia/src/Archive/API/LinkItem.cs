/*
 * Enumerations for link items: the direction of a reorder step, the kind of item a link points at,
 * and the kind of link.
 */
namespace Nornenia.Archive.API
{
    public enum LinkItemChangeOrderModes
    {
        First,
        Prev,
        Next,
        Last
    }

    public enum LinkItemType
    {
        NotSet = -1, // used to copy the type of the original item
        Item = 0,
        Document,
        SearchForm,
        WorkflowTask
    }

    public enum LinkType
    {
        Favorite = 0,
        Share = 1,
        DocBasket = 2,
        Recent = 3,
        Link = 4,
        Subscription = 5,
        /// <summary>
        /// NotSet is 99, outside the range 0 to 5 that the link kinds use.
        /// </summary>
        NotSet = 99,
    }
}
