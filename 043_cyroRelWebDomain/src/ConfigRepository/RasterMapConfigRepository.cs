/*
 * Stores raster map entries as one list under the "rasterMaps" key of appsettings.rastermaps.json
 * through FileSystemConfigRepository, and looks entries up or replaces them by Id, ignoring case.
 * Every call reads the whole list first, and AddOrUpdateRasterMap then writes the whole list back.
 */
using cyroRel.Web.Domain.DTO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Web.Domain.ConfigRepository
{
    public class RasterMapConfigRepository
    {
        private const string SETTINGS_FILENAME = "appsettings.rastermaps.json";
        private const string ROOT = "rasterMaps";

        private readonly FileSystemConfigRepository<List<RasterMapResultDTO>> configRepository;

        public RasterMapConfigRepository()
        {
            this.configRepository = new FileSystemConfigRepository<List<RasterMapResultDTO>>(SETTINGS_FILENAME);
        }

        public async Task<RasterMapResultDTO> GetRasterMapById(string id)
        {
            var rasterMaps = await configRepository.GetItemAsync(ROOT);
            // Returns null when no entry matches; asking for "MAP1" finds an entry stored as
            // "map1".
            return rasterMaps.FirstOrDefault((kvp) => kvp.Id.Equals(id, System.StringComparison.OrdinalIgnoreCase));
        }

        public async Task AddOrUpdateRasterMap(RasterMapResultDTO rasterMap)
        {
            var rasterMaps = await configRepository.GetItemAsync(ROOT);

            // A match is replaced in place and keeps its position in the list; otherwise the new
            // entry is appended to the end.
            var index = rasterMaps.FindIndex((r) => r.Id.Equals(rasterMap.Id, System.StringComparison.OrdinalIgnoreCase));

            if (index != -1)
            {
                rasterMaps[index] = rasterMap;
            }
            else
            {
                rasterMaps.Add(rasterMap);
            }

            await configRepository.CreateOrUpdateItemAsync(rasterMaps, ROOT);
        }
    }
}
