/*
 * Fills in the FormatId entry of an item-context response by looking up the format for the item's
 * URI after the base provider step has run. ShouldProvide only lets it run on writable items whose
 * FormatId is still unset, so an earlier value is never looked up twice.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.EnterpriseServices.Extensions;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Providers;

public class FormatIdContextProvider : AbstractContextProvider
{
    private readonly IProvider provider;

    public FormatIdContextProvider(IProvider provider)
    {
        this.provider = provider;
    }

    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        ArgumentNullException.ThrowIfNull(contexts, nameof(contexts));
        ArgumentNullException.ThrowIfNull(response, nameof(response));
        // Both checks use defaults: a missing IsReadOnly counts as writable, and a missing
        // FormatId reads as -1, which is also the value written back when no format is found.
        return !response.GetValueAs(ItemContextKey.IsReadOnly, false)
               && response.GetValueAs(ItemContextKey.FormatId, -1) == -1;
    }

    public override ICollection<ItemContextKey> Provides => new List<ItemContextKey>
    {
        ItemContextKey.FormatId
    };

    public override ICollection<ItemContextKey> Requires => new List<ItemContextKey>
    {
        ItemContextKey.ItemUri,
        ItemContextKey.IsReadOnly
    };

    public override async Task<ItemContextResponseDTO> Provide(
        ItemContextResponseDTO response,
        ItemContextRequestDTO request,
        CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);
        logger.LogTrace("{ns}.{method} Provide formatId", nameof(FormatIdContextProvider), nameof(Provide));

        var value = await provider.U.GetFormat(response.GetValueAs<string>(ItemContextKey.ItemUri), true);
        // When GetFormat returns null, -1 is stored instead of leaving the key absent.
        response[ItemContextKey.FormatId] = value?.Id ?? -1;
        return response;
    }

    private static readonly ILogger logger = Log.ForContext<FormatIdContextProvider>();
}
