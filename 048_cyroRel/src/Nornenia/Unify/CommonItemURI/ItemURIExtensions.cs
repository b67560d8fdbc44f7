/*
 * Reads site, hierarchy and item identifiers from an ItemURI, parses strings into ItemURI or EID,
 * and strips the share part from an ItemURI. Each "Link" method works on the URI it is given, and
 * its "Original" twin runs the same logic on the URI returned by GetLinkedItemUri. Numeric getters
 * return 0 and string getters null when the URI is null or lacks the needed level.
 */
using Serilog;
using System;

namespace Nornenia.Unify.CommonItemURI
{
    public static class ItemURIExtensions
    {
        static readonly ILogger _log = Log.ForContext(typeof(ItemURIExtensions));
        
        public static bool HasSiteOriginal(this ItemURI itemURI)
        {
            if (itemURI is null)
                return false;

            // A null linked URI makes the lifted comparison null >= 1, which is false.
            return itemURI.GetLinkedItemUri()?.GetLevelCount() >= 1;
        }

        public static bool HasSiteLink(this ItemURI itemURI)
        {
            return itemURI?.GetLevelCount() >= 1;
        }

        public static string GetSiteItemUriOriginal(this ItemURI itemURI)
        {
            return GetSiteItemUriLink(itemURI?.GetLinkedItemUri());
        }

        /// <summary>
        /// A level count above 1 gives the URI cut to its first level through GetUri(1), exactly 1
        /// gives ShortItemUrl, and zero or a null URI gives null.
        /// </summary>
        public static string GetSiteItemUriLink(this ItemURI itemURI)
        {
            if (itemURI is not null)
            {
                int levelCount = itemURI.GetLevelCount();
                if (levelCount > 1)
                {
                    // Link Hierarchy and Item: (...).../SITE_HIERARCHY-ID|<SITE-ID>/ITEM-ID
                    return itemURI.GetUri(1);
                }
                else if (levelCount > 0)
                {
                    //Only Hierarchy and Site is defined in the ItemURI: (...).../SITE_HIERARCHY-ID|<SITE-ID>
                    return itemURI.ShortItemUrl;
                }
            }
            return null;
        }

        public static int GetSiteIdOriginal(this ItemURI itemURI)
        {
            return GetSiteIdLink(itemURI?.GetLinkedItemUri());
        }

        public static int GetSiteIdLink(this ItemURI itemURI)
        {
            // Builds a second ItemURI from the site-level string and takes its first primary key
            // as the site ID; no site level or a non-numeric key gives 0, so 0 also means not
            // found.
            if (itemURI?.HasSiteLink() == true && int.TryParse(new ItemURI(itemURI.GetSiteItemUriLink()).FirstPrimaryKeyAsString, out int siteId))
            {
                return siteId;
            }
            return 0;
        }

        public static int GetHierarchyIdOriginal(this ItemURI itemURI)
        {
            return GetHierarchyIdLink(itemURI?.GetLinkedItemUri());
        }

        /// <summary>
        /// A null URI gives 0, the same value as a missing hierarchy, so callers can't tell the two
        /// apart.
        /// </summary>
        public static int GetHierarchyIdLink(this ItemURI itemURI)
        {
            if (itemURI is null)
                return 0;

            return itemURI.HierarchyID;
        }

        public static int GetItemIdOriginal(this ItemURI itemURI)
        {
            return GetItemIdLink(itemURI?.GetLinkedItemUri());
        }

        /// <summary>
        /// 0 is returned both for a null URI and for a first key that is not an integer.
        /// </summary>
        public static int GetItemIdLink(this ItemURI itemURI)
        {
            if (itemURI is null)
                return 0;

            if (int.TryParse(itemURI.FirstPrimaryKeyAsString, out int id))
            {
                return id;
            }
            return 0;
        }

        /// <summary>
        /// Convert ItemUri string to ItemUri object or return default value when parsing error occurs
        /// </summary>
        /// <param name="itemUri"></param>
        /// <returns>Instance of ItemUri or default value</returns>
        public static ItemURI ToItemURIOrDefault(this string itemUri)
        {
            if (itemUri is null || string.IsNullOrEmpty(itemUri)) return default;
            try
            {
                return new ItemURI(itemUri);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Parsing itemUri={ItemUri}", itemUri);
                return default;
            }
        }

        /// <summary>
        /// clone: false is enough here because the parsed instance is local and only its string
        /// leaves this method.
        /// </summary>
        public static string ToNonShareItemUri(this string itemUri)
        {
            var parsedItemUri = ToItemURIOrDefault(itemUri);
            if (parsedItemUri is null) return default;
            return ToNonShareItemURI(parsedItemUri, clone: false)?.ToString();
        }

        /// <summary>
        /// Converts ItemUri to non-share variant
        /// </summary>
        /// <param name="itemURI">ItemUri to convert</param>
        /// <param name="clone">Clone ItemUri before remove</param>
        /// <returns>Non-share variant of ItemUri</returns>
        public static ItemURI ToNonShareItemURI(this ItemURI itemURI, bool clone = true)
        {
            // itemURI is dereferenced directly, so null input throws, unlike
            // ToNonShareItemURIOrDefault. With clone true the copy is made by round-tripping
            // through the string conversion and the caller's instance is untouched; with false the
            // passed instance itself loses its share part.
            if (itemURI.IsShare)
            {
                if (clone)
                    itemURI = new ItemURI((string)itemURI);

                itemURI.RemoveShare();
            }

            return itemURI;
        }

        public static ItemURI ToNonShareItemURIOrDefault(this ItemURI itemURI, bool clone = true)
        {
            if (itemURI is null) return default;
            if (itemURI.IsShare)
            {
                if (clone)
                    itemURI = new ItemURI((string)itemURI);

                itemURI.RemoveShare();
            }

            return itemURI;
        }

        public static EID ToEID(this string textEid)
        {
            return new EID(textEid);
        }

        /// <summary>
        /// The defaults are the highest values CheckArchive and CheckUnit accept, and location -1
        /// prints as FFFFFFFF, so ToString gives "FFFFFFFF|FFF|999|" followed by the document ID.
        /// </summary>
        public static EID DocIdToEID(this string textDocId, short archiveId = 0xFFF, short archvieUnitId = 999, int locationId = -1)
        {
            return new EID(locationId, archiveId, archvieUnitId, textDocId);
        }

        /// <summary>
        /// The number is zero-padded to 23 digits, e.g. 42 becomes 21 zeros followed by 42.
        /// </summary>
        public static EID DocIdToEID(this ulong textDocId, short archiveId = 0xFFF, short archvieUnitId = 999, int locationId = -1)
        {
            return new EID(locationId, archiveId, archvieUnitId, textDocId.ToString("00000000000000000000000"));
        }

        /// <summary>
        /// The named arguments matter: a bare DocIdToEID(textDocId) would bind back to this
        /// overload, which overload resolution prefers because it omits no optional parameters, and
        /// would recurse without end.
        /// </summary>
        public static EID DocIdToEID(this ulong textDocId)
        {
            return DocIdToEID(textDocId, archiveId: 0xFFF, archvieUnitId: 999, locationId: -1);
        }

    }
}
