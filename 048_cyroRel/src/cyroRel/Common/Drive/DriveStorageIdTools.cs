/*
 * Helpers for drive storage ids and item URIs, plus a resolver that wraps another
 * IStorageIdResolver. The static members define the root item in its three forms (storage id, item
 * URI and breadcrumb), detect root or invalid values, and render storage ids for logs.
 * Drive_ResolveIDs logs the call and delegates to an internal step. That step turns any root-like
 * part of the request into DriveItemId.Root and strips that part, passes only what remains to the
 * wrapped resolver, and merges and de-duplicates both results.
 */
using System.Diagnostics;
using Serilog;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.Drive;

public class DriveStorageIdTools :
    IStorageIdResolver
{
    public const string RootItemUri    = "nornenia-item://hierarchy=0";
    public const string RootBreadcrumb = "/";

    public DriveStorageIdTools(IStorageIdResolver storageIdResolver) => StorageIdResolver = storageIdResolver;

    private IStorageIdResolver StorageIdResolver{ get; }

    private static ILogger _log = Log.ForContext<DriveStorageIdTools>();

    public static readonly byte[] RootStorageId           = { (byte)'r' };
    public static readonly string RootStorageIdHexString  = StorageIdToString(RootStorageId);
    public static ItemURI RootItemURI                     { get; } = new ItemURI(RootItemUri);

    public static string StorageIdToString(byte[]? storageId)
    {
        if (storageId == null) return "null";
        var str = Encoding.ASCII.GetString(storageId);
        // ASCII decoding turns every byte above 0x7F into '?', so such ids, and ids holding a
        // literal '?', print as hex while the others print quoted; RootStorageId prints as 'r'.
        return str.Contains('?') ? "0x" + Convert.ToHexString(storageId ?? Array.Empty<byte>()) : "'" + str + "'";
    }

    /// <see cref="IsInvalidOrRoot"/> 
    public static bool IsRootStorageId(byte[]? storageId) => storageId is { Length: 1 } && storageId[0] == RootStorageId[0];

    /// <summary>
    /// <br/><see langword="true"/> if null, empty, doesn't start with "nornenia-item://" or equals <see cref="RootItemUri"/>
    /// <br/><see langword="false"/> otherwise (well, potentially more meanings)
    /// </summary>
    public static bool IsInvalidOrRoot([NotNullWhen(false)] string? itemUri) => itemUri == null || string.IsNullOrEmpty(itemUri) || !itemUri.StartsWithItemUri("nornenia-item://") || itemUri == RootItemUri || itemUri.EqualsItemUri (RootItemUri);
    
    /// <summary>
    /// <br/><see langword="true"/> if null or empty
    /// <br/><see langword="false"/> otherwise (well, potentially more meanings)
    /// </summary>
    public static bool IsInvalidOrRoot([NotNullWhen(false)] byte[]? storageId) => storageId == null || storageId.Length == 0 || IsRootStorageId(storageId);

    public async Task<List<DriveItemId>> Drive_ResolveIDs(DriveItemId id)
    {
        _log.Debug("Drive_ResolveIDs({Id})", id);
        try
        {
            var result= await Drive_ResolveIDs_Internal(id);

            _log.WithDebug("Drive_ResolveIDs({Id}) returned {Count}:{Result}").Args(() => new object[] { result.Count, result.Select(a=>$"{{{a.StorageId}, {a.ItemUri}, {a.Breadcrumb}}}").JoinNotNullOrEmpty(", ")}).Log();
            return result;
        }
        catch (Exception ex)
        {
            // Failures are logged together with the request and rethrown unchanged to the caller.
            _log.Error(ex, "Drive_ResolveIDs({Id}) failed", id);
            throw;
        }
    }

    private async Task<List<DriveItemId>> Drive_ResolveIDs_Internal(DriveItemId id)
    {
        var result = new List<DriveItemId>();

        if (id.HasItemUri   && IsInvalidOrRoot(id.ItemUri  )) { _log.Verbose("ToStorageId: Mapped ItemUri to Root({Root}) - IsInvalidOrRoot!"  , DriveItemId.Root); result.Add(DriveItemId.Root); id = new () { StorageId = id.StorageId, ItemUri  = string.Empty, Breadcrumb = id.Breadcrumb }; }
        if (id.HasStorageId && IsInvalidOrRoot(id.StorageId)) { _log.Verbose("ToStorageId: Mapped StorageId to Root({Root}) - IsInvalidOrRoot!"  , DriveItemId.Root); result.Add(DriveItemId.Root); id = new () { StorageId = Array.Empty<Byte>(), ItemUri  = id.ItemUri, Breadcrumb = id.Breadcrumb }; }
        if (id.HasBreadcrumb && (RootBreadcrumb.Equals(id.Breadcrumb))) { _log.Verbose("ToStorageId: Mapped Breadcrumb to Root({Root}) - IsInvalidOrRoot!", DriveItemId.Root); result.Add(DriveItemId.Root); id = new () { StorageId = id.StorageId,         ItemUri  = id.ItemUri, Breadcrumb = string.Empty }; }

        // Only the non-empty remaining parts are forwarded; if every part was root or empty, the
        // resolver is not called at all.
        if (id.HasValues)
        {
            var lst = await StorageIdResolver.Drive_ResolveIDs(id);
            result.AddRange(lst);
        }
        // Distinct uses DriveItemId.Equals and GetHashCode, so repeated Root entries and matching
        // resolver results collapse to one, keeping first-seen order.
        return result.Distinct().ToList();
    }
}
