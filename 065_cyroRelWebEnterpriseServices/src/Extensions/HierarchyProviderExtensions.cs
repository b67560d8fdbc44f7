/*
 * Extension methods over the hierarchy provider and over item URI strings. The provider wrappers
 * await a call whose result carries an OperationResult, and they turn a Failure into an
 * ApiException that wraps the provider's exception. The string helpers sort URIs by their text.
 * The four special forms (shared documents, recycle bin, recycled documents, shared site) are
 * recognized by suffix before any ItemURI is parsed, so helpers can either skip parsing them or
 * return fixed values. Site type lookups combine these suffix checks with the provider's site
 * list, and the etag helpers derive a concurrency token from an item's modified date.
 */
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Web.EnterpriseServices.Extensions
{
    public static class HierarchyProviderExtensions
    {
        /// <summary>
        /// Logger tagged with this class as context, used by GetFolder and both GetFormat overloads
        /// to log each lookup.
        /// </summary>
        private static readonly ILogger _logger = Log.ForContext(typeof(HierarchyProviderExtensions));

        /// <summary>
        /// Asks the provider whether name is free at itemUri and returns the name to use. isDoc and
        /// isNew pick one of four validate calls, and formatId reaches only the element-create
        /// call. Example: renaming an existing item to a name the provider reports as taken by that
        /// same item (FoundItemUri equals itemUri, ignoring case) keeps the name, because the clash
        /// is with itself.
        /// </summary>
        public static async Task<string> CheckNameUniqueness(this IHierarchyProvider provider, bool isDoc, string itemUri, string name, bool isNew = false, int formatId = -1)
        {
            ArgumentNullException.ThrowIfNull(provider, nameof(provider));
            ArgumentNullException.ThrowIfNull(itemUri, nameof(itemUri));
            ArgumentNullException.ThrowIfNull(name, nameof(name));

            var nameUnique = await
                (isDoc
                    ? isNew
                        ? provider.Document_ValidateNameForCreateAsync(name, itemUri)
                        : provider.Document_ValidateNameForUpdateAsync(name, itemUri)
                    : isNew
                        ? provider.Element_ValidateNameForCreateAsync(name, itemUri, formatId)
                        : provider.Element_ValidateNameForUpdateAsync(name, itemUri));

            // A Failure stops here; any other outcome goes on to the recommendation check.
            if (nameUnique.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new ApiException(LoggingEvents.GENERIC_EXCEPTION, nameUnique.Exception, $"Could not check NameUniqueness of {nameof(itemUri)}={itemUri}");
            }

            // The name changes only on Success with a non-empty RecommendedName. A success with no
            // recommendation, or an outcome that is neither Success nor Failure, returns the
            // caller's name unchanged.
            if (nameUnique.OperationResult == HierarchyProviderOperationResult.Success && !string.IsNullOrEmpty(nameUnique.Result?.RecommendedName))
            {
                if (!isNew && string.Equals(nameUnique.Result?.FoundItemUri, itemUri, StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }

                return nameUnique.Result.RecommendedName;
            }

            return name;
        }

        /// <summary>
        /// Both a Failure outcome and a null result throw ApiException, so a returned element is
        /// never null.
        /// </summary>
        public static async Task<HierarchyElement> GetFolder(this IHierarchyProvider provider, string itemUri)
        {
            ArgumentNullException.ThrowIfNull(provider, nameof(provider));
            ArgumentNullException.ThrowIfNull(itemUri, nameof(itemUri));

            _logger.LogInformation(LoggingEvents.GENERIC_EXCEPTION, $"{nameof(GetFolder)} {{itemUri}}", itemUri);

            var element = await provider.Element_GetAsync(itemUri);

            if (element.OperationResult == HierarchyProviderOperationResult.Failure || element.Result == null)
            {
                throw new ApiException(LoggingEvents.GENERIC_EXCEPTION, element.Exception, $"Could not GetFolder {itemUri}");
            }

            return element.Result;
        }

        /// <summary>
        /// Special URIs return the complete default format without calling the provider. Any other
        /// value must parse as an ItemURI, and a parse error is rethrown as ApiException with the
        /// parse-error event. A Failure always throws, while a null format throws only when
        /// throwOnNullResult is true and is otherwise returned as null.
        /// </summary>
        public static async Task<ElementFormat> GetFormat(this IHierarchyProvider provider, string itemUri, bool throwOnNullResult = true)
        {
            ArgumentNullException.ThrowIfNull(provider, nameof(provider));
            ArgumentNullException.ThrowIfNull(itemUri, nameof(itemUri));

            _logger.LogInformation(LoggingEvents.GENERIC_EXCEPTION, $"{nameof(GetFormat)} {{itemUri}}", itemUri);

            if (itemUri.IsSpecialUrl())
            {
                return ElementFormat.GetCompleteDefaultElementFormat();
            }

            ItemURI uri;
            try
            {
                uri = new ItemURI(itemUri);
            }
            catch (Exception ex)
            {
                throw new ApiException(LoggingEvents.PARSE_ERROR, ex, $"Cannot parse: {itemUri}");
            }

            var format = await provider.ElementFormat_GetByItemUriAsync(uri);

            if (format.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new ApiException(LoggingEvents.GENERIC_EXCEPTION, format.Exception, $"Could not GetFormat {itemUri}");
            }

            if (throwOnNullResult && format.Result == null)
            {
                throw new ApiException(LoggingEvents.GENERIC_EXCEPTION, format.Exception, $"Received empty ElementFormat for {itemUri}");
            }

            return format.Result;
        }

        /// <summary>
        /// Same Failure and null-result rules as the URI overload, looked up by format id, with no
        /// special-URI shortcut.
        /// </summary>
        public static async Task<ElementFormat> GetFormat(this IHierarchyProvider provider, int formatId, bool throwOnNullResult = true)
        {
            ArgumentNullException.ThrowIfNull(provider, nameof(provider));

            _logger.LogInformation(LoggingEvents.GENERIC_EXCEPTION, $"{nameof(GetFormat)} {{formatId}}", formatId);

            var format = await provider.ElementFormat_GetByIdAsync(formatId);

            if (format.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new ApiException(LoggingEvents.GENERIC_EXCEPTION, format.Exception, $"Could not GetFormat {formatId}");
            }

            if (throwOnNullResult && format.Result == null)
            {
                throw new ApiException(LoggingEvents.GENERIC_EXCEPTION, format.Exception, $"Received empty ElementFormat for {formatId}");
            }

            return format.Result;
        }

        public static Task<bool> IsDoc(this IHierarchyProvider provider, string itemUri)
        {
            return Task.FromResult(!string.IsNullOrEmpty(itemUri) && itemUri.Contains("@eid", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Recycle bin and shared site URIs count as roots. Shared and recycled documents URIs are
        /// never roots, and they are not parsed, because the ItemURI constructor is reached only
        /// for non-special values.
        /// </summary>
        public static bool IsRootUri(this string itemUri)
        {
            return itemUri.IsRecycleBinUri() ||
                itemUri.IsSharedSiteUri() ||
                (!itemUri.IsSpecialUrl() && new ItemURI(itemUri).IsRoot);
        }

        public static bool IsRecycleBinUri(this string itemUri)
        {
            // The suffix checks ignore case and give false for null. A URI needs only to end with
            // the keyword, so a longer path ending in "recyclebin" also matches.
            return itemUri?.EndsWith("recyclebin", StringComparison.OrdinalIgnoreCase) ?? false;
        }

        public static bool IsRecycledDocumentsUri(this string itemUri)
        {
            return itemUri?.EndsWith("recycleddocuments", StringComparison.OrdinalIgnoreCase) ?? false;
        }

        public static bool IsSharedDocumentsUri(this string itemUri)
        {
            return itemUri?.EndsWith("shareddocuments", StringComparison.OrdinalIgnoreCase) ?? false;
        }

        public static bool IsSharedSiteUri(this string itemUri)
        {
            return itemUri?.EndsWith("sharedsite", StringComparison.OrdinalIgnoreCase) ?? false;
        }

        /// <summary>
        /// True for any of the four suffix forms; the callers in this class use it to keep these
        /// values away from the ItemURI parser.
        /// </summary>
        public static bool IsSpecialUrl(this string itemUri)
        {
            return itemUri.IsSharedDocumentsUri() ||
                itemUri.IsRecycleBinUri() ||
                itemUri.IsRecycledDocumentsUri() ||
                itemUri.IsSharedSiteUri();
        }

        public static string GetParentItemUri(this string itemUri)
        {
            return new ItemURI(itemUri).Parent.ToString();
        }

        /// <summary>
        /// Turns a document URI into its folder URI by clearing TextEid on the parsed ItemURI and
        /// formatting it again. Special URIs come back unchanged, without being parsed.
        /// </summary>
        public static string GetFolderItemUri(this string docItemUri)
        {
            if (!docItemUri.IsSpecialUrl())
            {
                var uri = new ItemURI(docItemUri)
                {
                    TextEid = null
                };

                return uri.ToString();
            }

            return docItemUri;
        }

        /// <summary>
        /// The etag is the hash code of ModifiedDate written as invariant-culture text. A null item
        /// or null date gives "0", and equal ModifiedDate values give equal etags.
        /// </summary>
        public static string GetEtag(this HierarchyItem item)
        {
            return (item?.ModifiedDate.SafeHashCodeIfNotNull() ?? 0).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns 0 instead of calling GetHashCode on null.
        /// </summary>
        private static int SafeHashCodeIfNotNull(this object o)
        {
            if (o != null)
            {
                return o.GetHashCode();
            }

            return 0;
        }

        /// <summary>
        /// Throws ApiConcurrencyConflictException, carrying the item's current etag and the
        /// optional name, when etag is null, empty or different from the item's; a match returns
        /// silently. A null item always throws, because item?.GetEtag() is then null, and the
        /// exception then carries "0".
        /// </summary>
        public static void CheckEtag(this HierarchyItem item, string etag, string name = null)
        {
            if (string.IsNullOrEmpty(etag) || etag != item?.GetEtag())
            {
                throw new ApiConcurrencyConflictException(GetEtag(item), name);
            }
        }

        public static bool IsMailbox(this IHierarchyProvider provider, string itemUri)
        {
            return provider.GetHierarchySiteType(itemUri) == HierarchySiteTypeDTO.MailBox;
        }

        public static bool IsFlatAU(this IHierarchyProvider provider, string itemUri)
        {
            return provider.GetHierarchySiteType(itemUri) == HierarchySiteTypeDTO.AUSites;
        }

        /// <summary>
        /// Reads the site items through GetSiteItemsSync and classifies itemUri with the list
        /// overload.
        /// </summary>
        public static HierarchySiteTypeDTO GetHierarchySiteType(this IHierarchyProvider provider, string itemUri)
        {
            ArgumentNullException.ThrowIfNull(provider, nameof(provider));
            ArgumentNullException.ThrowIfNull(itemUri, nameof(itemUri));

            return provider.GetSiteItemsSync().GetHierarchySiteType(itemUri);
        }

        /// <summary>
        /// Recycle bin and shared site suffixes are answered before siteItems is checked, so those
        /// two work with a null list. Other URIs are parsed and matched by HierarchyId in a fixed
        /// order: virtual, computer data, project, mailbox, AU sites. If entries of several types
        /// share one HierarchyId, the earliest type wins, and no match gives NotSet.
        /// </summary>
        public static HierarchySiteTypeDTO GetHierarchySiteType(this System.Collections.Generic.List<SiteItem> siteItems, string itemUri)
        {
            ArgumentNullException.ThrowIfNull(itemUri, nameof(itemUri));

            if (itemUri.IsRecycleBinUri())
            {
                return HierarchySiteTypeDTO.RecycleBin;
            }
            if (itemUri.IsSharedSiteUri())
            {
                return HierarchySiteTypeDTO.Virtual;
            }

            ArgumentNullException.ThrowIfNull(siteItems, nameof(siteItems));

            var item = new ItemURI(itemUri);

            if (siteItems.Exists(x => x.SiteType == HierarchySiteType.VirtualSite && x.HierarchyId == item.HierarchyID))
            {
                return HierarchySiteTypeDTO.Virtual;
            }
            if (siteItems.Exists(x => x.SiteType == HierarchySiteType.ComputerData && x.HierarchyId == item.HierarchyID))
            {
                return HierarchySiteTypeDTO.CD;
            }
            if (siteItems.Exists(x => x.SiteType == HierarchySiteType.Project && x.HierarchyId == item.HierarchyID))
            {
                return HierarchySiteTypeDTO.Project;
            }
            if (siteItems.Exists(x => x.SiteType == HierarchySiteType.MailBox && x.HierarchyId == item.HierarchyID))
            {
                return HierarchySiteTypeDTO.MailBox;
            }
            if (siteItems.Exists(x => x.SiteType == HierarchySiteType.AUSites && x.HierarchyId == item.HierarchyID))
            {
                return HierarchySiteTypeDTO.AUSites;
            }

            return HierarchySiteTypeDTO.NotSet;
        }

        /// <summary>
        /// The switch is exact and case-sensitive, so the fixed keys come back only for the bare
        /// keywords; longer URIs ending in them go to the breadcrumb lookup. Otherwise the result
        /// is the WebDavName of the last breadcrumb entry, and a Failure or a null breadcrumb
        /// returns null instead of throwing.
        /// </summary>
        public static async Task<string> GetWebdavName(this IHierarchyProvider provider, string itemUri)
        {
            ArgumentNullException.ThrowIfNull(provider, nameof(provider));
            ArgumentNullException.ThrowIfNull(itemUri, nameof(itemUri));

            switch (itemUri)
            {
                case "sharedsite":
                    return "$common:siteItemType.3";
                case "shareddocuments":
                    return "$folder:shareddocuments";
                case "recyclebin":
                    return "$common:siteItemType.4";
                case "recycleddocuments":
                    return "$folder:recycleddocuments";
            }

            var breadcrumb = await provider.BreadCrumb_GetPathAsync(itemUri);

            if (breadcrumb.OperationResult == HierarchyProviderOperationResult.Failure || breadcrumb.Result == null)
            {
                return null;
            }

            return breadcrumb.Result?.Last()?.WebDavName;
        }

        /// <summary>
        /// Takes the extension with Path.GetExtension, for example "report.pdf" gives ".pdf"; a
        /// null or blank WebDAV name gives null.
        /// </summary>
        public static async Task<string> GetExtension(this IHierarchyProvider provider, string itemUri)
        {
            ArgumentNullException.ThrowIfNull(provider, nameof(provider));
            ArgumentNullException.ThrowIfNull(itemUri, nameof(itemUri));

            var webdav = await GetWebdavName(provider, itemUri);

            return string.IsNullOrWhiteSpace(webdav) ? null : Path.GetExtension(webdav);
        }

        public static bool? IsLinkValueForDocument(this string itemUri)
        {
            string[] values = ["cyrorel:browse?uri=nornenia-item%3A%2F%2F", "nornenia-item://"];

            if (itemUri != null && values.Any(v => itemUri?.StartsWith(v, StringComparison.OrdinalIgnoreCase) ?? false))
            {
                return itemUri.Contains("%40eid%3D", StringComparison.OrdinalIgnoreCase)
                    || itemUri.Contains("@eid=", StringComparison.OrdinalIgnoreCase);
            }

            return null;
        }
    }
}
