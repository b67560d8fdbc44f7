using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Web.Server.Controllers {

    /// <summary>
    /// Контроллер для работы с картами
    /// </summary>
    [ApiController]
    [Route("__api/[controller]")]
    [Authorize]
    [EnableCors("CorsPolicy")]
    [Produces("application/json")]
    public class MapController : Controller {

        /// <summary>
        /// All map work is delegated to this service along with the current user, who is passed on
        /// each call.
        /// </summary>
        private readonly IRasterMapService _rasterMapService;

        public MapController(IRasterMapService rasterMapService) {
            _rasterMapService = rasterMapService;
        }


        /// <summary>
        /// Получение списока растровых слоев
        /// </summary>
        /// <param name="itemUri">UID папки/документа</param>
        /// <param name="rasterMapIdSelector">выборка UID растровой карты из переменной объекта ( {itemUri} - по умолчанию )</param>
        /// <param name="create">флаг создания параметров карты, если их не существует</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Параметры карты и списока растровых слоев</returns>
        [HttpGet("raster/layers")]
        public Task<RasterMapResultDTO> GetRasterMapLayers(string itemUri,
            string rasterMapIdSelector = "{itemUri}",
            bool create = false,
            CancellationToken cancellationToken = default) =>
            _rasterMapService.GetRasterMapLayers(User, itemUri, rasterMapIdSelector, create, cancellationToken);

        /// <summary>
        /// Сохранение параметров карты и списока растровых слоев
        /// </summary>
        /// <param name="map">параметры карты и списока растровых слоев</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Флаг успешного сохранения</returns>
        [HttpPost("raster/layers")]
        public Task<RasterMapResultDTO> SaveRasterMapLayers([FromBody]RasterMapSaveRequestDTO map, CancellationToken cancellationToken = default) =>
            _rasterMapService.SaveRasterMapLayers(User, map, cancellationToken);

    }
}
