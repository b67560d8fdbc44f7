/*
 * A pluggable step that fills part of an item context response. It declares the keys it provides
 * and requires, decides from the requested flags and the current response whether to run, and
 * returns the updated response.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Providers;

public interface IItemContextProvider
{
    bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response);

    ICollection<ItemContextKey> Provides { get; }

    ICollection<ItemContextKey> Requires { get; }

    Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response, ItemContextRequestDTO request, CancellationToken cancellationToken = default);
}
