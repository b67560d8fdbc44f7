using System.Linq;
using Nornenia.Unify.CommonItemURI;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// A NewItemUri is an empty ItemUri, where the last Primary Key has a constant value instead of a unique Id.
    /// This dummy Primary Key is replaced when the object is saved.
    /// </summary>
    public static class NewChildItemUriExtensionTest
    {
        /// <summary>
        /// Fixed dummy key for the last level of a new child URI. A saved item whose real key
        /// equals this value would also read as new.
        /// </summary>
        private const string DUMMY_CHILD_ITEM_URI_PRIMARY_KEY = "99999999";

        public static string CreateNewChildItemUri(this string parentItemUri)
        {
            return (string)CreateNewChildItemURI(parentItemUri);
        }

        public static ItemURI CreateNewChildItemURI(this string parentItemUri)
        {
            ItemURI newChildItemUri = new ItemURI(parentItemUri);
            // The child level is one deeper than the parent's last level, so "parent URI + dummy
            // key" always names an unsaved child.
            newChildItemUri.AddItem(newChildItemUri.Level.LevelId + 1, DUMMY_CHILD_ITEM_URI_PRIMARY_KEY);

            return newChildItemUri;
        }

        /// <summary>
        /// Any string that does not parse as an ItemURI yields false rather than an exception, so
        /// callers can pass arbitrary input.
        /// </summary>
        public static bool IsNewChildItemUri(this string childItemUri)
        {
            ItemURI uri;
            try
            {
                uri = new ItemURI(childItemUri);
            }
            catch
            {
                return false;
            }

            return uri.IsNewChildItemURI();
        }

        public static bool IsNewChildItemURI(this ItemURI childItemURI)
        {
            // Only the first primary key of the last level is checked. A missing hierarchy, level
            // or key gives null, which never matches the dummy key.
            string keyValue = childItemURI.Hierarchy?.Levels?.LastOrDefault()?.PrimaryKeys.FirstOrDefault()?.Value;

            return DUMMY_CHILD_ITEM_URI_PRIMARY_KEY == keyValue;
        }
    }
}
