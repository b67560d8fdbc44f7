/*
 * Translates between shell-style file paths and item URIs through WebDAV path resolution. The
 * path-to-URI direction drops the first path segment and resolves the rest. The URI-to-path
 * direction resolves the linked item's short URL, drops the first segment, rewrites the leading
 * segments for global sites when a disk path is wanted, then joins with backslashes, optionally
 * under a root path. Both methods time themselves and log their inputs and results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API.Service;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API;

using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch; // the global namespace NorneniaStopWatch (032) hides the type
public partial class HierarchyProvider
{
    public async Task<HierarchyProviderResult<string>> ShellExtension_GetItemUriFromPathAsync(string path)
    {
        using NorneniaStopWatch psw = StartStopWatch("ShellExtension_GetItemUriFromPathAsync");
        // A local function, so logging and resolution receive a delegate rather than a prebuilt
        // collection.
        NameValueCollectionEx Properties() => new NameValueCollectionEx(GetProperties()) { { "path", path } };
        _log.MyDebug(Properties, methodName: "ShellExtension_GetItemUriFromPathAsync");
        List<string> segments = [.. path.Split(['/', '\\'])];
        // The first segment is discarded; for example "X:\A\B" splits into "X:", "A", "B" and
        // "A/B" is resolved.
        segments.RemoveAt(0);
        string urlPath = string.Join("/", segments);
        HierarchyProviderResult<string> result = (await WebDavResolveFullPathToUri(urlPath, Properties)).ToHierarchyProviderResult(Properties());
        _log.MyDebug(() => result, methodName: "ShellExtension_GetItemUriFromPathAsync");
        return result;
    }

    public async Task<HierarchyProviderResult<string>> ShellExtension_GetPathFromItemUriAsync(string rootPath, string itemUri, bool pathOnDisk)
    {
        using NorneniaStopWatch psw = StartStopWatch("ShellExtension_GetPathFromItemUriAsync");
        NameValueCollectionEx Properties() => new NameValueCollectionEx(GetProperties()) { { "itemUri", itemUri } };
        _log.MyDebug(Properties, methodName: "ShellExtension_GetPathFromItemUriAsync");
        ItemURI uri = new ItemURI(itemUri).GetLinkedItemUri();

        TaskResult<string> taskResult = await WebDavResolveUriToFullPath(uri.ShortUrl, Properties);
        // Starts as a failure and becomes a success only when resolution returns a non-empty path.
        HierarchyProviderResult<string> result = TaskResultTools.NewFailedHierarchyProviderResult<string>(null, Properties());
        if (taskResult.IsSuccess && taskResult.Result != null && !string.IsNullOrEmpty(taskResult.Result))
        {
            List<string> segments = [.. taskResult.Result.Split('/')];
            segments.RemoveAt(0);
            if (!uri.IsShare)
            {
                SiteItem? siteItem = (await GetSiteItems()).Find((SiteItem s) => (s.HierarchyId == uri.HierarchyID));
                if (siteItem == null)
                {
                    // Clears _siteItems and retries the lookup once; if it still misses, siteItem
                    // stays null and no rewrite happens.
                    _siteItems = null;
                    siteItem = (await GetSiteItems()).Find((SiteItem s) => (s.HierarchyId == uri.HierarchyID));
                }
                // Indexing segments[0] and segments[1] requires at least two segments.
                if (siteItem != null && siteItem.SiteType == HierarchySiteType.GlobalSites && pathOnDisk && segments.Count >= 2)
                {
                    // For example, a global site whose WebDavName is "Sites" turns ["x", "Proj"]
                    // into ["GLOBALSITE", "Sites.Proj"].
                    segments[0] = "GLOBALSITE";   // Global
                    if (!"GLOBALSITE".Equals(siteItem.WebDavName, StringComparison.InvariantCultureIgnoreCase))
                        segments[1] = $"{siteItem.WebDavName}.{segments[1]}";
                }
            }
            // Segments are trimmed; for example "/A /B" yields "A\B" once the leading empty
            // segment is removed.
            string fullPath = string.Join(@"\", segments.Select((string p) => p.Trim()).ToArray());
            if (rootPath == null || string.IsNullOrEmpty(rootPath))
            {
                result.SetSuccess(fullPath);
            }
            else
            {
                result.SetSuccess(Path.Combine(rootPath, fullPath));
            }
        }
        _log.MyDebug(() => result, methodName: "ShellExtension_GetPathFromItemUriAsync");
        return result;
    }

}
