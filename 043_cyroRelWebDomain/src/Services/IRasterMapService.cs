/*
 * Loads and saves raster map layers for a user, and both calls return a RasterMapResultDTO.
 */
using System.Security.Claims;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IRasterMapService
    {
        /// <summary>
        /// rasterMapIdSelector defaults to the literal text {itemUri}, and create defaults to
        /// false.
        /// </summary>
        Task<RasterMapResultDTO> GetRasterMapLayers(
            ClaimsPrincipal user,
            string itemUri,
            string rasterMapIdSelector = "{itemUri}",
            bool create = false,
            CancellationToken cancellationToken = default);
        Task<RasterMapResultDTO> SaveRasterMapLayers(
            ClaimsPrincipal user,
            RasterMapSaveRequestDTO map,
            CancellationToken cancellationToken = default);
    }
}
