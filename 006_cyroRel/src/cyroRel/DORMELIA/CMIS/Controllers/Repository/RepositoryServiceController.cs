/*
 * Exposes the CMIS 1.1 browser-binding endpoints for listing repositories and for reading and
 * creating object types. Every endpoint shares the route prefix and tells its operations apart by
 * the cmisselector or cmisaction query value. Per-repository handlers come from GetRepository. It
 * pairs a cached RepositoryApi, built once per repository id from the configured settings, with a
 * database handle obtained fresh from the factory on each request. Any request that no other route
 * matches falls through to CatchAll, which logs it and answers 400.
 */
using System.Collections;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Globalization;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;

using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.Routing;
using cyroRel.DORMELIA.CMIS.DB;

#nullable enable

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

[Route("api/cmis/1.1/browser")]
[ApiController]
[Authorize]
public partial class RepositoryServiceController : ControllerBase
{
  private readonly ILogger<RepositoryServiceController> _logger;
  private readonly JsonOptions _jsonOptions;
  private readonly CyroRelSettings _settings;
  private readonly IMemoryCache _cache;
  private readonly IRepositoryDatabaseFactory _repositoryDatabaseFactory;


  /// <summary>
  /// Missing JSON options or app settings fall back to default instances, so later code never sees
  /// null settings.
  /// </summary>
  public RepositoryServiceController(ILogger<RepositoryServiceController> logger, IOptions<JsonOptions> jsonOptions, IRepositoryDatabaseFactory repositoryDatabaseFactory, IOptions<AppSettings> optionsAccessor, IMemoryCache cache)
  {
    _logger = logger;
    _jsonOptions = jsonOptions?.Value ?? new JsonOptions();
    _settings = optionsAccessor?.Value?.Settings ?? new CyroRelSettings();
    _cache = cache;
    _repositoryDatabaseFactory = repositoryDatabaseFactory;
  }

  /// <summary>
  /// The CallerMemberName attribute fills in the calling method's name when no argument is passed,
  /// so each unsupported operation reports its own name.
  /// </summary>
  private static CmisException CreateNotSupportedException([System.Runtime.CompilerServices.CallerMemberName] string? callerMemberName = null)
  {
    return new CmisException(CmisErrorType.notSupported, $"The function '{callerMemberName}' is not supported!");
  }

  private (RepositoryApi Repository, IRepositoryDatabase Db) GetRepository(string id)
  {
    // A database handle is fetched on every call, even when the RepositoryApi is already cached.
    var repDb = _repositoryDatabaseFactory.GetRepositoryDatabase(id, _settings);

    // The factory runs only for an id not yet cached, and that new RepositoryApi keeps the repDb
    // from this call. Later calls get the cached API paired with the handle fetched on their own
    // request. An unknown id throws objectNotFound from inside the factory, so nothing is cached
    // for it.
    RepositoryApi repository = _repositoryApi.GetOrAdd(id, key =>
    {
      if (!_settings.Repositories.TryGetValue(key, out RepositorySetting? repositorySettings))
        throw new CmisException(CmisErrorType.objectNotFound, $"Repository '{key}' not found");

      // The repository's own VirusScan setting overrides the global one. A scanner is resolved
      // from request services only when the result is true, otherwise the API gets null.
      var virusScanner = (repositorySettings.VirusScan ?? _settings.VirusScan) ? HttpContext.RequestServices.GetService<Security.IVirusScanner>() : null;
      var rep = new RepositoryApi(key, repositorySettings, _jsonOptions, _settings, repDb, _cache, _logger, virusScanner);
      _logger.LogInformation(
          "RepositoryApi created for {repositoryId}: \r\n" +
          "Uri:   {itemUri}\r\n" +
          "User:  {userName}\r\n" +
          "Path:  {FileLocation}", key, rep.ItemUri, rep.UserName, rep.FileLocation);
      return rep;
    });

    return (repository, repDb);
  }

  [HttpGet("{**path}")]
  [HttpPost("{**path}")]
  [HttpPut("{**path}")]
  [HttpDelete("{**path}")]
  [HttpPatch("{**path}")]
  public async Task<IActionResult> CatchAll(string path)
  {
    // Logs an unmatched request at error level with method, path, query string, and remote IP. A
    // missing query string or IP is shown as a placeholder.
    _logger.LogError(
        "CatchAll: Unmatched request:\r\n  Method:      {Method:l}\r\n  Path:        {Path}\r\n  QueryString: {Query}\r\n  Remote IP:   {IP}",
        Request.Method,
        Request.Path,
        Request.QueryString.HasValue ? Request.QueryString.Value : "<none>",
        HttpContext.Connection.RemoteIpAddress?.ToString() ?? "<unknown>");

    //log headers
    foreach (var header in Request.Headers)
      _logger.LogError("Header {Header}: {Value}", header.Key,
          header.Key.Equals("Authorization", StringComparison.OrdinalIgnoreCase) || header.Key.Equals("Proxy-Authorization", StringComparison.OrdinalIgnoreCase) || header.Key.Equals("Cookie", StringComparison.OrdinalIgnoreCase)
            ? "<redacted>"
            : header.Value.ToString());

    //log body safely (rewind if possible)
    if (Request.ContentLength > 0 && (Request.Method == "POST" || Request.Method == "PUT" || Request.Method == "PATCH"))
    {
      // Buffering lets the body be read here and then rewound to position 0, so the stream stays
      // readable afterwards. The body is logged only for POST, PUT or PATCH requests with a
      // positive Content-Length.
      Request.EnableBuffering();
      Request.Body.Position = 0;
      using var reader = new StreamReader(Request.Body, Encoding.UTF8, leaveOpen: true);
      var body = await reader.ReadToEndAsync().ConfigureAwait(false);
      Request.Body.Position = 0;

      _logger.LogError("Body: {Body}", string.IsNullOrWhiteSpace(body) ? "<empty>" : body);
    }
    else
      _logger.LogError("Body: <none>");

    // Answers 400 with the unmatched path, echoed both in the message and as a separate field.
    return BadRequest(new { Message = "No matching endpoint for path: '" + path + "'", Path = path });
  }

  [HttpGet]
  [AllowAnonymous]
  public ActionResult<IDictionary<string, RepositoryInfo>> GetRepositories()
  {
    // The anonymous entry point lists every configured repository. The URLs it returns are built
    // from the scheme and host of the current request.
    _logger.LogInformation("{Repository}: {Method:l}", "All", GetMethodName("GetRepositories"));
    string urischeme = $"{Request.Scheme}://{Request.Host}";
    var repositoryInfos = new Dictionary<string, RepositoryInfo>();
    foreach (var rp in _settings.Repositories)
    {
      // Repositories configured with an empty key are skipped.
      if (!string.IsNullOrEmpty(rp.Key))
      {
        // The description is a multi-line text. Every line after the first starts with ", ". The
        // user line shows the first identity's name, or a placeholder when there is none.
        var description = new StringBuilder();
        Assembly asm = typeof(RepositoryServiceController).Assembly;
        description.AppendLine(CultureInfo.InvariantCulture, $"User:    {HttpContext.User.Identities.FirstOrDefault()?.Name ?? "<no user>"}");
        description.AppendLine(CultureInfo.InvariantCulture, $", Name:    {asm.GetName().Name}");
        description.AppendLine(CultureInfo.InvariantCulture, $", Version: {asm.GetName().Version}");
        // Reading the assembly file's creation time can fail. The exception message is then
        // written into the description instead, so the listing still succeeds.
        try { description.AppendLine(CultureInfo.InvariantCulture, $", Date:    {System.IO.File.GetCreationTime(this.GetType().Assembly.Location):s}"); }
        catch (Exception e) { description.AppendLine(CultureInfo.InvariantCulture, $"Error:   {e.Message}"); }
        description.AppendLine(CultureInfo.InvariantCulture, $", ItemUri: {rp.Value.ItemUri}");

        // The display name falls back to the key. The repository URL and the root-folder URL both
        // hang under the browser route.
        var repositoryInfo = new RepositoryInfo(rp.Key, rp.Value.Name ?? rp.Key, $"{urischeme}/api/cmis/1.1/browser/{rp.Key}", $"{urischeme}/api/cmis/1.1/browser/{rp.Key}/folder")
        {
          RootFolderId = "root",
          RepositoryDescription = description.ToString(),
          ThinClientURI = $"{urischeme}/api/cmis/1.1/browser"
        };

        repositoryInfos.Add(repositoryInfo.RepositoryId, repositoryInfo);
      }
    }
    return repositoryInfos;
  }

  [HttpGet("{repositoryId}")]
  [AllowAnonymous]
  [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
  [ProducesResponseType(200)]
  [QueryParameterCmisSelector(CmisSelector.repositoryInfo)] // The route matches only if the value of the query parameter cmisselector is repositoryInfo
  public ActionResult<RepositoryInfo> GetRepositoryInfo(string repositoryId, string cmisselector = nameof(CmisSelector.repositoryInfo))
  {
    _logger.LogInformation("{Repository}: {Method:l}", repositoryId, GetMethodName());
    // Builds the full listing and picks one entry from it, so a repository with an empty key or
    // one missing from settings yields 404.
    var repositories = GetRepositories();
    if (repositories.Value?.TryGetValue(repositoryId, out RepositoryInfo? repositoryInfo) ?? false)
    {
      // The factory is called for its effect on the repository database; its return value is not
      // used here.
      _repositoryDatabaseFactory.GetRepositoryDatabase(repositoryId, _settings);
      return repositoryInfo;
    }
    return NotFound();
  }

  [HttpGet("{repositoryId}")]
  [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
  [ProducesResponseType(200)]
  [QueryParameterCmisSelector(CmisSelector.typeChildren)] // The route matches only if the value of the query parameter cmisselector is typeChildren
  [ApiExplorerSettings(IgnoreApi = true)] // Exclude from swagger
  public ActionResult<TypeDefinitionList?> GetTypeChildren(string repositoryId, [FromQuery] string? typeId, [FromQuery] bool? includePropertyDefinitions = false, [FromQuery] int? maxItems = null, [FromQuery] int? skipCount = null, [FromQuery] string? token = null)
  {
    _logger.LogInformation("{Repository}: {Method:l} {TypeId}, {IncludePropertyDefinitions})", repositoryId, GetMethodName(), typeId, includePropertyDefinitions);
    var (repository, repDb) = GetRepository(repositoryId);
    var all = (IList<TypeDefinition>)repository.GetTypes(repDb);
    var item = new TypeDefinitionList();

    // Without typeId, the root-level types are those whose IdDb lies strictly between -10 and 0
    // (that is, -9 to -1). With typeId, the result holds only the direct children whose ParentId
    // equals it.
    IEnumerable<TypeDefinition> enumAll = string.IsNullOrEmpty(typeId) ? all.Where(t => t.IdDb is < 0 and > -10) : all.Where(t => t.ParentId == typeId);

    // NumItems counts all matches before paging.
    item.NumItems = enumAll.Count();

    // Paging goes through LINQ. A negative skipCount skips nothing, and a negative maxItems
    // returns no items.
    if (skipCount != null)
      enumAll = enumAll.Skip(skipCount.Value);
    if (maxItems != null)
      enumAll = enumAll.Take(maxItems.Value);

    // Property definitions are dropped only for an explicit false. A null value fails the
    // comparison, so full definitions are kept.
    if (includePropertyDefinitions == false) //Include type property definitions. This parameter has a default value of FALSE.
      enumAll = enumAll.Select(t => t.ClonePart(false));
    item.Types = enumAll.ToList();

    // For example, with 10 matches, skipCount 4 and maxItems 3, three types are returned and
    // HasMoreItems is true because 10 > 3 + 4.
    item.HasMoreItems = item.NumItems > item.Types.Count + (skipCount ?? 0);

    return item;
  }

  private static void FillTypeDescendants(IList<TypeDefinition> all, TypeDescendantsDefinition item, int count, bool includePropertyDefinitions)
  {
    // The count is the number of levels still to add below item. When it reaches 0 or less,
    // recursion stops and Children stays as it was.
    if (count <= 0 || item?.Type == null)
      return;
    count--;
    var children = all.Where(t => t.ParentId == item.Type.Id).ToList(); // doc problem, childrens are only first children --> t.ParentId == item.Type.Id
    if (children.Count == 0)
      return;
    // Children is set only when at least one child exists, so leaf types carry no list.
    item.Children = new List<TypeDescendantsDefinition>();
    foreach (var child in children)
    {
      var descendant = new TypeDescendantsDefinition
      {
        Type = child.ClonePart(includePropertyDefinitions)
      };
      // Each child gets the decremented count. With count 2, for example, the method adds children
      // and grandchildren, then stops.
      FillTypeDescendants(all, descendant, count, includePropertyDefinitions);
      item.Children.Add(descendant);
    }
  }

  [HttpGet("{repositoryId}")]
  [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
  [ProducesResponseType(200)]
  [QueryParameterCmisSelector(CmisSelector.typeDescendants)] // The route matches only if the value of the query parameter cmisselector is typeDescendants
  [ApiExplorerSettings(IgnoreApi = true)] // Exclude from swagger
  public ActionResult<List<TypeDescendantsDefinition>> GetTypeDescendants(string repositoryId, [FromQuery] string? typeId, [FromQuery] int? depth = null, [FromQuery] bool? includePropertyDefinitions = false, [FromQuery] string? token = null)
  {
    _logger.LogInformation("{Repository}: {Method:l} {TypeId} (Depth: {Depth}, IncludePropertyDefinitions: {IncludePropertyDefinitions})", repositoryId, GetMethodName(), typeId, depth, includePropertyDefinitions);
    var (repository, repDb) = GetRepository(repositoryId);
    var all = (IList<TypeDefinition>)repository.GetTypes(repDb);
    var item = new List<TypeDescendantsDefinition>();

    // Without typeId, the roots are the types with a negative IdDb and a ParentDb of 0. With
    // typeId, the type itself is not returned; its direct children, matched by ordinal comparison,
    // become the roots.
    IEnumerable<TypeDefinition> enumAll = string.IsNullOrEmpty(typeId) ? all.Where(t => t.IdDb < 0 && t.ParentDb == 0) : all.Where(t => typeId?.Equals(t.ParentId, StringComparison.Ordinal) == true);

    // A null or negative depth means unlimited depth. Depth 1 or 0 returns the roots without
    // children, and depth 2 adds one level under each root.
    int countDepth = depth ?? int.MaxValue;
    if (countDepth < 0)
      countDepth = int.MaxValue;
    foreach (var t in enumAll)
    {
      var root = new TypeDescendantsDefinition { Type = t.ClonePart(includePropertyDefinitions ?? false) };
      // The root level counts as one level of depth, so one less is passed down.
      FillTypeDescendants(all, root, countDepth - 1, includePropertyDefinitions ?? false);
      item.Add(root);
    }

    return item;
  }

  [HttpGet("{repositoryId}")]
  [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
  [ProducesResponseType(200)]
  [QueryParameterCmisSelector(CmisSelector.typeDefinition)] // The route matches only if the value of the query parameter cmisselector is typeDefinition
  [ApiExplorerSettings(IgnoreApi = true)] // Exclude from swagger
  public ActionResult<TypeDefinition?> GetTypeDefinition(string repositoryId, [FromQuery] string typeId, [FromQuery] string? token = null)
  {
    _logger.LogInformation("{Repository}: {Method:l} {TypeId})", repositoryId, GetMethodName(), typeId);
    var (repository, repDb) = GetRepository(repositoryId);
    var item = repository.FindType(typeId, repDb);
    // An unknown type id is turned into an objectNotFound error through LogAndReturnError instead
    // of a null result.
    if (item == null)
      return LogAndReturnError(repositoryId, new CmisException(CmisErrorType.objectNotFound, $"Type '{typeId}' not found!"), nameof(GetTypeDefinition));
    return item;
  }

  [HttpPost("{repositoryId}")]
  [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
  [ProducesResponseType(201)]
  [ProducesResponseType(200)]
  [QueryParameterCmisAction(CmisAction.createType)] // The route matches only if the value of the query parameter cmisaction is createType
  [ApiExplorerSettings(IgnoreApi = true)] // Exclude from swagger
  public ActionResult<TypeDefinition?> CreateType(string repositoryId, [ModelBinder(BinderType = typeof(FormDataJsonBinder))][FromForm] TypeDefinition type)
  {
    // The null check comes after this log line, which therefore uses null-conditional access.
    _logger.LogInformation("{Repository}: {Method:l} {TypeId} (ParentId: {ParentId})", repositoryId, GetMethodName(), type?.Id, type?.ParentId);
    if (type == null)
      throw new ArgumentNullException(nameof(type));
    var (repository, repDb) = GetRepository(repositoryId);
    // For the listed type ids, the comparison ignores case. The incoming type is adjusted so that
    // it can always be deleted later: a missing TypeMutability becomes All, and an existing one
    // gets Delete forced to true.
    var protectedTypes = new[] { "sapbo:boBase", "sapbo:dir", "sapbo:searchKey", "sapbo:synchron", "sapbo:kpro" };
    if (protectedTypes.Contains(type.Id, StringComparer.OrdinalIgnoreCase))
    {
      // cyroRel specific - this types must be creatable and deletable
      if (type.TypeMutability == null)
      {
        _logger.LogWarning("{Repository}: The new type '{TypeId}'  has no TypeMutability, will use default of 'All'", repositoryId, type.Id);
        type.TypeMutability = TypeMutability.All;
      }
      else if (type.TypeMutability.Delete != true)
      {
        _logger.LogWarning("{Repository}: The new type '{TypeId}'  has not TypeMutability.Delete set, will update this to true", repositoryId, type.Id);
        type.TypeMutability.Delete = true;
      }
    }
    // An empty LocalName defaults to the type id.
    if (string.IsNullOrEmpty(type.LocalName))
      type.LocalName = type.Id;
    // When Creatable is unset, it defaults to false for secondary types and to true for all
    // others.
    if (type.Creatable == null)
    {
      if (type.BaseId == Common.BaseObjectTypeId.CmisSecondary)
        type.Creatable = false;
      else
        type.Creatable = true;
    }
    repository.CreateType(repDb, type);
    // Returns the type as re-read from the repository after creation, not the posted object. A
    // null id is looked up as an empty string.
    return repository.GetType(type.Id ?? "", repDb);
  }
}
