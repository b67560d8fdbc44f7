/*
 * Builds the dictionary of extra fields attached to an item, storing its O365 resource path, Graph
 * item id, content tag, web URL and WebDAV link under fixed "$"-prefixed keys. GenerateExtraFields
 * creates a new dictionary and then copies the caller's extras over it, so an extra with the same
 * key wins. AppendExtraFields writes the same five keys into an existing dictionary instead.
 */
namespace cyroRel.CloudSync.API.O365;

using System.Collections.Generic;

public class ExtraFields
{
    public const string O365_CTag = "$O365_CTag";
    public const string O365_ItemId = "$O365_ItemId";
    public const string O365_Resource = "$O365_Resource";

    public const string Cloud_Url = "$Cloud_Url";
    public const string Cloud_Webdav = "$Cloud_Webdav";

    public static Dictionary<string, object> GenerateExtraFields(Dictionary<string, object> extra, string resourcePath, string itemId, string ctag = null, string webUrl = null, string webDav = null)
    {
        var fields = new Dictionary<string, object>
        {
            {O365_Resource, resourcePath },
            {O365_ItemId, itemId },
            {O365_CTag, ctag },
            {Cloud_Url, webUrl },
            {Cloud_Webdav, webDav },
        };
        // A null extra is accepted, and all five standard keys are still returned, holding null
        // wherever an optional argument was omitted.
        if (extra != null)
        {
            foreach (var keyValuePair in extra)
            {
                fields[keyValuePair.Key] = keyValuePair.Value;
            }
        }
        return fields;
    }

    public static void AppendExtraFields(Dictionary<string, object> dict, string resourcePath, string itemId, string ctag = null, string webUrl = null, string webDav = null)
    {
        // Indexer assignment replaces any existing value instead of throwing on a duplicate key as
        // Add would.
        dict[O365_Resource] = resourcePath;
        dict[O365_ItemId] = itemId;
        dict[O365_CTag] = ctag;
        dict[Cloud_Url] = webUrl;
        dict[Cloud_Webdav] = webDav;
    }
}
