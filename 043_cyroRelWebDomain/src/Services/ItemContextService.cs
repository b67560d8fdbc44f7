/*
 * Builds a key/value context response for one or more items. It runs a chain of injected providers
 * for each item and merges the per-item results into one answer. The public entry pairs each item
 * URI with a format id by position and calls the private per-item method. That method seeds
 * ItemUri and FormatId, turns the requested keys into context flags, lets each provider that
 * accepts them fill the response, and then keeps only the requested keys. The convenience methods
 * build requests with fixed key sets. Cancellation returns null instead of throwing.
 */
using System.Collections;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using Serilog;

namespace cyroRel.Web.Domain.Services;

/// <summary>
/// Publication of static info of items in request
/// </summary>
public class ItemContextService(IEnumerable<IItemContextProvider> itemContextProviders) : IItemContextService
{

  /// <summary>
  /// Static Serilog logger with this class as its source context, shared by all instances.
  /// </summary>
  private static readonly ILogger logger = Log.ForContext<ItemContextService>();

  #region public API

  public async Task<ItemContextResponseDTO> GetContextInfo(ItemContextRequestDTO request,
    CancellationToken cancellationToken = default)
  {
    logger.LogInformation(LoggingEvents.INSERT_ITEM, "GetContextInfo {@dto}", request);
    var response = new ItemContextResponseDTO();
    const int noFormatId = -1;
    // A null request, null ItemUris, or only null entries all return an empty response, not null.
    if ((request?.ItemUris?.Where(i => i != null).Count() ?? 0) < 1)
    {
      logger.LogInformation("{ns}.{method} Empty request or no itemUri, returning empty response",
       nameof(ItemContextService), nameof(GetContextInfo));
      return response;
    }

    try
    {
      ArgumentNullException.ThrowIfNull(request);
      // FormatIds is matched by index. When it is null every item gets -1. When it is given, it
      // must be at least as long as ItemUris, because ElementAt throws otherwise, and that
      // exception is logged and rethrown below.
      foreach (var itemUri in request.ItemUris.Select((itemUri, i) => (itemUri, formatId: request.FormatIds?.ElementAt(i) ?? noFormatId)))
      {
        var result = await GetContextInfo(itemUri.itemUri, itemUri.formatId, request, cancellationToken).ConfigureAwait(false);
        // The per-item call returns null only after catching a cancellation. Checking this
        // request's token turns that into an exception for the handler below; if this token is not
        // cancelled, the item is skipped.
        if (result == null) { cancellationToken.ThrowIfCancellationRequested(); continue; }
        // The first item's values are copied unchanged. Later items are folded in per key, and
        // value types without a case below keep the first item's value.
        result.ToList().ForEach(x =>
        {
          if (response.ContainsKey(x.Key))
          {
            switch (x.Value)
            {
              case ItemStatusesDTO statuses:
                  // Combined with ItemStatusesDTO's & operator, accumulating item after item.
                  response[x.Key] = response.GetValueAs<ItemStatusesDTO>(x.Key) & statuses;
                  break;
              case int intValue:
                  // Differing numbers collapse to -1. For example, FormatIds 3 and 5 give FormatId
                  // -1, and it stays -1 whatever later items hold.
                  if (response.GetValueAs<int>(x.Key) != intValue)
                      response[x.Key] = -1;
                  break;
              case string stringValue:
                  // Strings are compared ignoring case and become empty on any mismatch, so a
                  // requested ItemUri turns empty when two URIs differ.
                  if (!stringValue!.Equals(response.GetValueAs<string>(x.Key), StringComparison.OrdinalIgnoreCase))
                      response[x.Key] = string.Empty;
                  break;
              case bool objBool:
                  // IsLockedForUser is true if any item is locked; every other flag is true only
                  // if all items have it.
                  response[x.Key] = x.Key == ItemContextKey.IsLockedForUser
                    ? (objBool || response.GetValueAs<bool>(x.Key))
                    : (objBool && response.GetValueAs<bool>(x.Key));
                  break;
              default:
                  break;
            }
          }
          else
          {
            response.Add(x.Key, x.Value);
          }
        });
        cancellationToken.ThrowIfCancellationRequested();
      }
      return response;
    }
    catch (OperationCanceledException)
    {
      // Cancellation ends in a null response rather than an exception, so callers must handle
      // null.
      logger.LogTrace("{ns}.{method} Request cancelled", nameof(ItemContextService), nameof(GetContextInfo));
      return null;
    }
    catch (Exception e)
    {
      logger.Error(e, "{ns}.{method} Cannot get context info: {message}", nameof(ItemContextService), nameof(GetContextInfo), e.Message);
      throw;
    }
  }

  /// <summary>
  /// The fixed ResponseKeys both pick which provider contexts are enabled and limit the returned
  /// keys to these four.
  /// </summary>
  public Task<ItemContextResponseDTO> GetContextForDownload(string itemUri,
    CancellationToken cancellationToken = default)
  {
    return GetContextInfo(new ItemContextRequestDTO
    {
      ItemUris = [itemUri],
      ResponseKeys = [
        ItemContextKey.Extension,
        ItemContextKey.WebDavName,
        ItemContextKey.CanPdf,
        ItemContextKey.HasPdf
      ]
    }, cancellationToken);
  }

  public Task<ItemContextResponseDTO> GetContextForToken(string itemUri,
    CancellationToken cancellationToken = default)
  {
    return GetContextInfo(new ItemContextRequestDTO
    {
      ItemUris = [itemUri],
      ResponseKeys = [
        ItemContextKey.Extension
      ]
    }, cancellationToken);
  }


  /// <summary>
  /// URIs and format ids are paired by position. IsDoc adds no context flag in GetItemContexts, and
  /// neither does IsFlatAU, so they come back only if a provider that runs for the other keys sets
  /// them.
  /// </summary>
  public Task<ItemContextResponseDTO> GetContextForShare(string[] itemUris, int[] formatIds,
    CancellationToken cancellationToken = default)
  {
    return GetContextInfo(new ItemContextRequestDTO
    {
      ItemUris = itemUris,
      FormatIds = formatIds,
      ResponseKeys = [
        ItemContextKey.HasPdf,
        ItemContextKey.CanPdf, 
        ItemContextKey.IsPdf, 
        ItemContextKey.IsDocSendByEmailAllowed,
        ItemContextKey.IsDoc,
        ItemContextKey.IsFlatAU
      ]
    }, cancellationToken);
  }

  #endregion

  private async Task<ItemContextResponseDTO> GetContextInfo(string itemUri, int formatId,
    ItemContextRequestDTO request, CancellationToken cancellationToken = default)
  {
    var response = new ItemContextResponseDTO();
    try
    {
      ArgumentNullException.ThrowIfNull(request);

      // A blank URI gives an empty response, which adds nothing when the caller merges it.
      if (string.IsNullOrWhiteSpace(itemUri))
      {
        logger.LogError("{ns}.{method} Empty itemUri, returning empty response", nameof(ItemContextService),
          nameof(GetContextInfo));
        return response;
      }

      // Seeded first so providers can read the item and format. They are dropped at the end unless
      // ResponseKeys asks for them.
      response[ItemContextKey.ItemUri] = itemUri;
      response[ItemContextKey.FormatId] = formatId;
      var contexts = GetItemContexts(request);
      // Providers run in injection order, and each one sees the response built by the ones before
      // it. Provide may return a new instance, which then replaces the current one.
      foreach (var provider in itemContextProviders)
      {
        if (provider.ShouldProvide(contexts, response))
        {
          response = await provider.Provide(response, request, cancellationToken);
        }
      }

      return MaybeReducedResponse(request, response);
    }
    catch (OperationCanceledException)
    {
      logger.LogTrace("{ns}.{method} Request cancelled", nameof(ItemContextService), nameof(GetContextInfo));
      return null;
    }
    catch (Exception e)
    {
      logger.Error(e, "{ns}.{method} Cannot get context info: {message}", nameof(ItemContextService), nameof(GetContextInfo), e.Message);
      throw;
    }

  }

  /// <summary>
  /// Starts from the flags already on the request and ORs in the flag each requested key needs.
  /// With no keys, the request's flags are returned unchanged. ResponseKeys must be non-null here.
  /// </summary>
  private ItemContexts GetItemContexts(ItemContextRequestDTO request)
  {
    ArgumentNullException.ThrowIfNull(request);
    var contexts = request.ItemContexts;
    if (!request.ResponseKeys.Any())
    {
      return contexts;
    }

    foreach (var responseKey in request.ResponseKeys)
    {
      switch (responseKey)
      {
        case ItemContextKey.ItemStatus:
          contexts |= ItemContexts.ItemStatus;
          break;

        case ItemContextKey.WebDavName:
          contexts |= ItemContexts.WebDavName;
          break;

        case ItemContextKey.Extension:
          contexts |= ItemContexts.Extension;
          break;

        case ItemContextKey.Filesize:
          contexts |= ItemContexts.Filesize;
          break;

        case ItemContextKey.CyroRelSyncIntegration:
        case ItemContextKey.IsFolderClassificationEditAllowed:
        case ItemContextKey.IsEditAllowed:
        case ItemContextKey.IsDocClassificationEditAllowed:
        case ItemContextKey.IsDocEditAllowed:
        case ItemContextKey.IsDocDownloadAllowed:
        case ItemContextKey.IsDocAssignmentAllowed:
        case ItemContextKey.IsDocSendByEmailAllowed:
        case ItemContextKey.IsContinuousPreview:
          contexts |= ItemContexts.ResultFlags;
          break;

        case ItemContextKey.IsOffline:
          contexts |= ItemContexts.Offline;
          break;

        // The PDF keys also switch on Extension and ItemStatus, so the providers behind those run
        // too.
        case ItemContextKey.HasPdf:
        case ItemContextKey.CanPdf:
        case ItemContextKey.IsPdf:
          contexts |= ItemContexts.Extension;
          contexts |= ItemContexts.ItemStatus;
          contexts |= ItemContexts.Pdf;
          break;
        case ItemContextKey.ViewName:
          contexts |= ItemContexts.ViewName;
          break;
        case ItemContextKey.HasWorkflow:
          contexts |= ItemContexts.Workflow;
          break;
        case ItemContextKey.Toggles:
          contexts |= ItemContexts.Toggles;
          break;
        case ItemContextKey.Custom:
          contexts |= ItemContexts.Custom;
          break;
        // Keys without a case, such as ItemUri, FormatId or IsLockedForUser, add no flag.
        default:
          break;
      }
    }

    return contexts;
  }

  /// <summary>
  /// Copies only the requested keys into a fresh response. A requested key that no provider set is
  /// logged and left out, so callers cannot count on every requested key being present. An empty
  /// ResponseKeys returns the full response.
  /// </summary>
  private ItemContextResponseDTO MaybeReducedResponse(ItemContextRequestDTO request, ItemContextResponseDTO response)
  {
    ArgumentNullException.ThrowIfNull(response);
    ArgumentNullException.ThrowIfNull(request);
    if (!request.ResponseKeys.Any())
    {
      return response;
    }

    var reducedResponse = new ItemContextResponseDTO();
    foreach (var key in request.ResponseKeys)
    {
      if (response.TryGetValue(key, out var value))
      {
        reducedResponse[key] = value;
      }
      else
      {
        logger.Warning("{ns}.{method} Cannot find ItemContextKey {key} in response", nameof(ItemContextService),
          nameof(MaybeReducedResponse),
          key);
      }
    }

    return reducedResponse;
  }
}
