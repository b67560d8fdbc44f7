using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;

namespace cyroRel.Web.Domain.Providers
{
    /// <summary>
    /// For adding IsOffline to the ItemContextResponseDTO
    /// </summary>
    public class OfflineContextProvider : AbstractContextProvider
    {
        /// <summary>
        /// DI, determines whether this attempts to add data to the response
        /// </summary>
        private readonly IOfflineService offlineService;
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="offlineService"></param>
        public OfflineContextProvider(IOfflineService offlineService = null)
        {
            // Null is allowed so the provider can be registered without an offline service.
            // ShouldProvide then returns false.
            this.offlineService = offlineService;
        }
        /// <summary>
        /// IsOffline
        /// </summary>
        public override ICollection<ItemContextKey> Provides
        {
            // A new list is built on every read, so a caller changing it does not change what the
            // provider reports.
            get { return new List<ItemContextKey> { ItemContextKey.IsOffline }; } 
        }
        /// <summary>
        /// ItemUri
        /// </summary>
        public override ICollection<ItemContextKey> Requires
        {
            get { return new List<ItemContextKey> { ItemContextKey.ItemUri }; }
        }
        /// <summary>
        /// Should this provide anything
        /// </summary>
        /// <param name="contexts"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
        {
            // Both must hold: a service exists and the Offline flag is among the requested
            // contexts.
            return offlineService != null && contexts.HasFlag(ItemContexts.Offline);
        }
        /// <summary>
        /// Actually fetch and provide the data
        /// </summary>
        /// <param name="response"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override async Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response, ItemContextRequestDTO request, CancellationToken cancellationToken = default)
        {
            response = await base.Provide(response, request, cancellationToken);
            // Provide can still be called without ShouldProvide. With no service, IsOffline is set
            // to false rather than left absent.
            if (offlineService == null)
                response[ItemContextKey.IsOffline] = false;
            else    
                response[ItemContextKey.IsOffline] = await offlineService.IsOfflineItem(response.GetValueAs<string>(ItemContextKey.ItemUri), cancellationToken);
            return response;
        }
    }
}
