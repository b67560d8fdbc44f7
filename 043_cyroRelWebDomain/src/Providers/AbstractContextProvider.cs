using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Providers
{
    /// <summary>
    /// An abstract ItemContextProvider
    /// </summary>
    public abstract class AbstractContextProvider : IItemContextProvider
    {
        /// <summary>
        /// Which ItemContextKeys this ItemContextProvider can add data to the ItemContextResponseDTO for
        /// </summary>
        public abstract ICollection<ItemContextKey> Provides { get; }
        /// <summary>
        /// Which ItemContextKeys this ItemContextProvider requires to do its task
        /// </summary>
        public abstract ICollection<ItemContextKey> Requires { get; }

        /// <summary>
        /// Decide whether this should run depending on ItemContexts and ItemContextResponseDTO
        /// </summary>
        /// <param name="contexts">What contexts are being requested</param>
        /// <param name="response">The current state of the response DTO</param>
        /// <returns>Whether to Provide after a call to this</returns>
        public abstract bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response);
        /// <summary>
        /// Add data to the ItemContextResponseDTO
        /// </summary>
        /// <param name="response"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>The same response DTO passed in, potentially with updated ItemContextKey values added</returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public virtual Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response, ItemContextRequestDTO request, CancellationToken cancellationToken = default)
        {
            // Both checks run before any subclass work, so overrides that call base first fail
            // with argument exceptions instead of half-filling the response.
            ArgumentNullException.ThrowIfNull(response);
            ArgumentNullException.ThrowIfNull(request);
            // Every key in Requires must already be in the response. A provider that needs ItemUri
            // therefore has to run after whatever put ItemUri there.
            if (Requires.Any(key => !response.ContainsKey(key)))
                throw new ArgumentException($"ItemContextProvider is missing required {nameof(ItemContextKey)}s", nameof(response));
            // The base adds nothing. It only validates and returns the same instance.
            return Task.FromResult(response);
        }
    }
}
