/*
 * Sets Toggles to the flat administrative unit defaults when the item is both flat and an
 * administrative unit. Otherwise Toggles stays as it was.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Providers;

public class TogglesContextProvider : AbstractContextProvider
{
    private static readonly ILogger logger = Log.ForContext<TogglesContextProvider>();

    public override ICollection<ItemContextKey> Provides => [ItemContextKey.Toggles];

    public override ICollection<ItemContextKey> Requires => [
        ItemContextKey.IsAdministrativeUnit, ItemContextKey.IsFlat
    ];

    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        ArgumentNullException.ThrowIfNull(contexts, nameof(contexts));
        ArgumentNullException.ThrowIfNull(response, nameof(response));
        // The provider takes part only when the Toggles context flag was requested.
        return contexts.HasFlag(ItemContexts.Toggles);
    }

    public override async Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response, ItemContextRequestDTO request, System.Threading.CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);
        logger.LogTrace("{ns}.{method} ItemContexts.Toggles", nameof(TogglesContextProvider), nameof(Provide));

        // Both keys default to false when missing, so the defaults apply only when both flags are
        // present and true.
        if (response.GetValueAs(ItemContextKey.IsFlat, false) && response.GetValueAs(ItemContextKey.IsAdministrativeUnit, false))
        {
            response[ItemContextKey.Toggles] = DefaultToggles.DocumentInFlatAU;
        }
        return response;
    }
}
