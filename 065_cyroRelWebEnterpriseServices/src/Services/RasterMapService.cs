
/*
 * Manages raster map layers: it reads a stored map and localizes its layer names, and it saves a
 * map by applying each requested layer edit in turn. A new layer is built by downloading an image
 * into its own folder under the web root, tiling it with a PowerShell script, and reading the
 * script's TileMapResource.xml to get the layer's size and zoom range. Deleting a layer removes
 * that folder, but only after checking that the folder lies below the working directory. Every
 * operation receives a user and the provider; the map id is resolved from a folder through a token
 * selector.
 */
using cyroRel.API;
using cyroRel.Utils;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigRepository;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;

using Microsoft.AspNetCore.Hosting;


using Serilog;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace cyroRel.Web.EnterpriseServices.Services {
    /// <summary>
    /// Stored maps are read and written only through the repository created in the constructor, and
    /// layer folders live under webRootPath.
    /// </summary>
    public class RasterMapService : IRasterMapService {
        private readonly IProvider provider;
        private readonly RasterMapConfigRepository rasterMapConfigRepository;
        private readonly string webRootPath;
        private readonly ILocalizationService localizationService;

        private const string PathToExe = @"c:\windows\system32\windowspowershell\v1.0\powershell.exe";
        /// <summary>
        /// Both paths are relative to webRootPath. Each layer gets a subfolder of WorkingDirectory
        /// named by its id.
        /// </summary>
        private const string PathToScript = @"__map\lib\raster_convert.ps1";
        /// <summary>
        /// Parts are separated by tabs so the command line can later be split into one argument per
        /// part, which keeps a path with spaces in a single argument.
        /// </summary>
        private const string Arguments = "-filename\t'{input}'\t-outDir\t'{outDir}'";
        private const string WorkingDirectory = @"__map\indoor-raster";
        private const int Timeout = 60; //seconds
        
        private static readonly ILogger _logger = Log.ForContext<RasterMapService>();

        public RasterMapService(IProvider provider, IWebHostEnvironment env, ILocalizationService localizationService) {
            ArgumentNullException.ThrowIfNull(provider);
            rasterMapConfigRepository = new();

            // A missing environment or a null WebRootPath both throw, with the parameter name
            // "env".
            ArgumentNullException.ThrowIfNull(env?.WebRootPath, nameof(env));
            webRootPath = env.WebRootPath;
            this.localizationService = localizationService;

            this.provider = provider;
        }

        /// <summary>
        /// Resolves the map id from the folder at itemUri and returns the stored map, with each
        /// layer's Name set from its localized Title.
        /// </summary>
        public async Task<RasterMapResultDTO> GetRasterMapLayers(System.Security.Claims.ClaimsPrincipal user, string itemUri, string rasterMapIdSelector = "{itemUri}", bool create = false, CancellationToken cancellationToken = default) {
            _logger.LogDebug("{method} itemUri={itemUri}, rasterMapIdSelector={rasterMapIdSelector}, create={create}",
                             nameof(GetRasterMapLayers), itemUri, rasterMapIdSelector, create);

            // The selector is resolved before the repository lookup, so tokenizer errors surface
            // even when no map exists.
            string mapId = await getMapId(user, itemUri, rasterMapIdSelector); //fail fast on tokenizer errors
            var map = await rasterMapConfigRepository.GetRasterMapById(mapId);
            if(map is null) {
                _logger.LogWarning("No RasterMap found with mapId='{mapId}'", mapId);
                // With create set, an empty map with the resolved id is returned but not stored.
                // Nothing is persisted until SaveRasterMapLayers runs.
                if(create == false) {
                    throw new ApiException($"Cannot find RasterMap with id='{mapId}'", LoggingEvents.LexiconOperation);
                }

                _logger.LogTrace("Creating new RasterMap for mapId='{mapId}'", mapId);
                return new RasterMapResultDTO {
                    Id = mapId,
                    Layers = new List<RasterMapLayerDTO>()
                };
            }

            // Each localization lookup checks for cancellation first. A null lookup result gives
            // the name "unknown".
            foreach(var layer in map.Layers.ToArray()) {
                cancellationToken.ThrowIfCancellationRequested();

                var localizableLayer = layer;
                var layerNameTitle = await localizationService.Get(layer.Title, cancellationToken);
                localizableLayer.Name = layerNameTitle ?? "unknown";
            }
            return map;
        }

        /// <summary>
        /// Builds the new map only from the request's layers, in request order, so a stored layer
        /// missing from the request is dropped. The whole map is then written back.
        /// </summary>
        public async Task<RasterMapResultDTO> SaveRasterMapLayers(System.Security.Claims.ClaimsPrincipal user, RasterMapSaveRequestDTO map, CancellationToken cancellationToken = default) {
            ArgumentNullException.ThrowIfNull(user);
            ArgumentNullException.ThrowIfNull(map);
            _logger.LogDebug("{method} mapId={raster_mapId}", nameof(SaveRasterMapLayers), map.Id);

            var oldMap = await rasterMapConfigRepository.GetRasterMapById(map.Id); //old map to be updated
            var newMap = new RasterMapResultDTO {
                Id = map.Id,
                Layers = new List<RasterMapLayerDTO>()
            };

            foreach(var layer in map.Layers) {
                switch(layer.EditAction) {
                    case RasterMapLayerSaveRequestDTO.LayerEditAction.None: //no action on layer
                        // Unchanged layers are copied from the stored map by case-insensitive id.
                        // A layer id with no match is skipped, and a missing stored map
                        // throws here.
                        var existingLayer = oldMap.Layers.Find(ol => ol.Id.Equals(layer.Id, StringComparison.OrdinalIgnoreCase));
                        if(existingLayer is not null) {
                            newMap.Layers.Add(existingLayer);
                        }
                        break;

                    case RasterMapLayerSaveRequestDTO.LayerEditAction.Add:
                        newMap.Layers.Add(await createNewLayer(user, layer, cancellationToken));
                        break;

                    case RasterMapLayerSaveRequestDTO.LayerEditAction.Delete:
                        // Deleted layers are never added to newMap, so they leave the config even
                        // when deleteLayer fails and only logs.
                        deleteLayer(layer.Id);
                        _logger.LogTrace("{method} requested deletion of layerId {raster_layerId} from mapId {raster_mapId}", nameof(SaveRasterMapLayers), layer.Id, map.Id);
                        break;

                    case RasterMapLayerSaveRequestDTO.LayerEditAction.Rename:// we only rename the layer here
                        var updatedLayer = oldMap.Layers.Find(ol => ol.Id.Equals(layer.Id, StringComparison.OrdinalIgnoreCase));
                        // Only the value under the first key of the Title dictionary is replaced.
                        // Layers made by convertToRasterMapLayer have the single key "en".
                        updatedLayer.Title[updatedLayer.Title.First().Key] = layer.Name; //assume only 1 locale
                        newMap.Layers.Add(updatedLayer);
                        break;

                    default:
                        break;
                }
            }
            await rasterMapConfigRepository.AddOrUpdateRasterMap(newMap);

            return newMap;
        }

        /// <summary>
        /// Returns true only when the layer folder was removed recursively. A path that escapes the
        /// working directory, or any IO error, returns false after logging.
        /// </summary>
        private bool deleteLayer(string rasterId) {
            ArgumentNullException.ThrowIfNull(rasterId);

            var workingDir = Path.GetFullPath(Path.Combine(webRootPath, WorkingDirectory));
            var rasterDir = Path.Combine(workingDir, rasterId);
            try {
                rasterDir = Path.GetFullPath(rasterDir);
                var relativeDir = Path.GetRelativePath(workingDir, rasterDir);
                // Both paths are absolute, so a relative result of ".", "..", a path starting with
                // "..\" or a rooted path (another drive) means rasterDir is not strictly below
                // workingDir. For example, rasterId "..\x" resolves to a sibling folder, gives
                // "..\x", and is refused.
                if(relativeDir == "." || relativeDir == ".."
                   || relativeDir.StartsWith(".." + Path.DirectorySeparatorChar, StringComparison.Ordinal)
                   || Path.IsPathRooted(relativeDir)) {
                    _logger.LogWarning("RasterId {raster_layerId} does not resolve to a folder below {raster_workingDir}", rasterId, workingDir);
                    return false;
                }
                Directory.Delete(rasterDir, recursive: true);
                return true;
            }
            catch(Exception ex) {
                _logger.LogError(ex, "Could not delete RasterId {raster_layerId} at {raster_layerDir}", rasterId, rasterDir);
            }
            return false;
        }

        /// <summary>
        /// Later steps depend on earlier ones: the folder must exist for the download, the download
        /// must succeed before the conversion, and the XML is read only after the script has
        /// written it into the same folder.
        /// </summary>
        private async Task<RasterMapLayerDTO> createNewLayer(System.Security.Claims.ClaimsPrincipal user, RasterMapLayerSaveRequestDTO newLayer, CancellationToken cancellationToken) {
            var imageDoc = await provider.GetDoc(user, newLayer.ItemUri);
            var ext = imageDoc.Extension;
            // The comparison is on the lowercased extension, so ".PNG" is accepted. Any other
            // extension throws before a folder is created.
            if(!ext.ToLowerInvariant().IsAny(".png", ".gif", ".jpg", ".tif", ".tiff")) {
                throw new ApiException(LoggingEvents.LexiconOperation, 500,
                                       $"Extension {ext} is not supported for Raster Map conversion!");
            }

            //create layer environment in __map/indoor-raster
            var rasterId = Guid.NewGuid().ToString("N");
            // The "N" format gives 32 hex digits with no hyphens. This id is both the folder name
            // and the layer Id that deleteLayer later resolves.
            var rasterDir = Path.Combine(webRootPath, WorkingDirectory, rasterId);
            _logger.LogTrace("Creating new RasterLayer folder: {rasterDir}", rasterDir);
            Directory.CreateDirectory(rasterDir);

            _logger.LogTrace("Downloading raster image to convert from {imageItemUri}", newLayer.ItemUri);
            // The image is saved under its WebDav name inside the layer folder. The path in Result
            // is then passed to the conversion script as its input.
            var downloadResult = await provider[user].Document_DownloadAsync(newLayer.ItemUri, Path.Combine(rasterDir, imageDoc.WebDavName), cancellationToken, null, true);
            if(downloadResult.OperationResult == HierarchyProviderOperationResult.Failure) {
                throw new ApiException(downloadResult.Exception, LoggingEvents.DownloadContent);
            }

            _logger.LogTrace("Converting image to raster layer");
            var wasSuccessfulConversion = runConversion(downloadResult.Result, rasterDir);
            if(wasSuccessfulConversion == false) {
                throw new ApiException(LoggingEvents.LexiconOperation, 500, "Could not convert Raster Map Layer! Aborting");
            }

            _logger.LogTrace("Parsing TileMapResource.xml");
            var tileMap = parseTileMapResource(rasterDir);
            if(tileMap is null) {
                throw new ApiException(LoggingEvents.LexiconOperation, 500, "Could not parse TileMapResource.xml! Aborting");
            }

            _logger.LogTrace("Adding new raster layer to config");
            return convertToRasterMapLayer(tileMap, newLayer, rasterId);
        }

        /// <summary>
        /// Fetches the folder at itemUri and parses the selector against it. With the default
        /// "{itemUri}", the folder's own item URI becomes the map id.
        /// </summary>
        private async Task<string> getMapId(System.Security.Claims.ClaimsPrincipal user, string itemUri, string rasterMapIdSelector = "{itemUri}") {
            _logger.LogTrace("Retrieving {itemUri} to tokenize {rasterMapIdSelector}", itemUri, rasterMapIdSelector);
            var element = await provider[user].GetFolder(itemUri);
            var tokenizer = new TokenizerEx(provider[user]);
            string mapId = tokenizer.Parse(rasterMapIdSelector, element, null);
            _logger.LogTrace("Tokenized mapId={mapId}", mapId);
            return mapId;
        }

        ///<summary>
        ///Converts raster image to a tiled raster map covering the image + converts it to web-compatible format
        ///</summary>
        ///<param name="inputFilename">path to input file</param>
        ///<param name="outDir">absolute path to output directory to tile an image to</param>
        private bool runConversion(string inputFilename, string outDir) {
            // The script is run by the call operator. The argument list, once split, is: &,
            // 'script', -filename, 'input', -outDir, 'outDir'.
            _logger.LogTrace("{method} inputFilename={rasterConversion_inputFilename}, outDir={rasterConversion_outDir}", nameof(runConversion), inputFilename, outDir);
            var pathToScript = Path.Combine(webRootPath, PathToScript);

            // The values go inside single-quoted PowerShell strings, so their quotes are doubled
            // first; the file name O'Neil.png becomes 'O''Neil.png'.
            var arguments = Arguments.Replace("{input}", doubleSingleQuotes(inputFilename), StringComparison.OrdinalIgnoreCase)
                                      .Replace("{outDir}", doubleSingleQuotes(outDir), StringComparison.OrdinalIgnoreCase);
            var args = $"&\t'{doubleSingleQuotes(pathToScript)}'\t{arguments}".Split('\t');

            _logger.LogDebug("RasterConversion commandline: {rasterConversion_pathToExe} {rasterConversion_arguments}", PathToExe, string.Join(' ', args));
            var cmd = Medallion.Shell.Command.Run(PathToExe,
                                                  args,
                                                  options: options => {
                                                      // Output is decoded with the OEM code page of the
                                                      // current culture. The script runs in outDir, and
                                                      // the run is limited to Timeout seconds.
                                                      options.Encoding(System.Text.Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage));
                                                      options.WorkingDirectory(outDir);
                                                      options.Timeout(TimeSpan.FromSeconds(Timeout));
                                                      // The process is kept alive after exit so that
                                                      // cmd.Process can still be read, and it is disposed
                                                      // explicitly below.
                                                      options.DisposeOnExit(false);
                                                  });
            cmd.Wait();
            var result = cmd.Result;
            // A failure is logged with the exit code and both output streams, and is reported to
            // the caller only as false.
            if(result.Success == false) {
                _logger.LogError("Raster Map Conversion failed with exit code {rasterConversion_exitCode}: {rasterConversion_error} {rasterConversion_output}",
                                 result.ExitCode, result.StandardError, result.StandardOutput);
            }
            else {
                _logger.LogTrace("StandardError: {rasterConversion_error} {rasterConversion_output}", result.StandardError, result.StandardOutput);
            }
            cmd.Process.Dispose();

            return result.Success;
        }

        /// <summary>
        /// Doubles every character that PowerShell treats as a single quote inside a single-quoted
        /// string. This covers the ASCII apostrophe and the typographic quotes U+2018 to U+201B.
        /// </summary>
        private static string doubleSingleQuotes(string value) {
            var sb = new System.Text.StringBuilder(value.Length);
            foreach(var c in value) {
                sb.Append(c);
                if(c is '\'' or '\u2018' or '\u2019' or '\u201A' or '\u201B') {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Dim holds the truncated maxx and the negated truncated miny. For example, maxx 1024.7
        /// and miny -768.2 give [1024, 768]. Zoom takes the order of the first and the last TileSet
        /// in document order. A TileMap with no TileSets throws in First().
        /// </summary>
        private RasterMapLayerDTO convertToRasterMapLayer(TileMapResource tileMap, RasterMapLayerSaveRequestDTO newLayer, string rasterId) {
            decimal midX = tileMap.BoundingBox.maxx;
            decimal midY = tileMap.BoundingBox.miny;

            return new RasterMapLayerDTO { //output layer
                Id = rasterId,
                Title = new() { ["en"] = newLayer.Name },
                ItemUri = newLayer.ItemUri,
                Dim = new long[] { decimal.ToInt64(decimal.Truncate(midX)), decimal.ToInt64(decimal.Negate(decimal.Truncate(midY))) },
                Zoom = new int[] { tileMap.TileSets.First().order, tileMap.TileSets.Last().order }
            };
        }

        /// <summary>
        /// Returns null only when the script produced no TileMapResource.xml. Malformed XML makes
        /// XmlSerializer throw instead.
        /// </summary>
        private TileMapResource? parseTileMapResource(string rasterDir) {
            var mapResourceFile = Path.Combine(rasterDir, "TileMapResource.xml");
            _logger.LogDebug("Parsing converted Raster resource at {tileMapResource}", mapResourceFile);
            if(File.Exists(mapResourceFile) == false) {
                _logger.LogWarning("Expected file at '{tileMapResource}' not found! Skipping", mapResourceFile);
                return null;
            }

            XmlSerializer serializer = new(typeof(TileMapResource));
            using(var file = new FileStream(mapResourceFile, FileMode.Open, FileAccess.Read)) {
                var result = (TileMapResource)serializer.Deserialize(file)!;
                return result;
            }
        }
    }

    /// <summary>
    /// Maps only the parts of the script's TileMap XML that are read here. Elements and attributes
    /// not declared in these classes are ignored by XmlSerializer.
    /// </summary>
    [XmlRoot(ElementName = "TileMap")]
    public class TileMapResource {
        public string Title { get; set; }
        public BoundingBoxXml BoundingBox { get; set; }

        [XmlIgnore]
        public IEnumerable<TileSetXml> TileSets { get => TileSetItems; set => TileSetItems = value?.ToArray(); }

        /// <summary>
        /// Reads &lt;TileSets&gt;&lt;TileSet order="..."/&gt;&lt;/TileSets&gt;, keeping the TileSet
        /// elements in document order.
        /// </summary>
        [XmlArray("TileSets")]
        [XmlArrayItem("TileSet", Type = typeof(TileSetXml))]
        public TileSetXml[] TileSetItems { get; set; }
    }
    public class TileSetXml {
        [XmlAttribute]
        public int order { get; set; }
    }
    /// <summary>
    /// Reads only the miny and maxx attributes of the BoundingBox element, as decimals.
    /// </summary>
    public class BoundingBoxXml {
        [XmlAttribute]
        public decimal miny { get; set; }
        [XmlAttribute]
        public decimal maxx { get; set; }
    }
}
