using cyroRel.Archive.API;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using cyroRel.DORMELIA.CMIS.Query;
using cyroRel.DORMELIA.CMIS.Routing;
using cyroRel.Core.API.Extensions;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository
{
    public partial class RepositoryServiceController : ControllerBase
    {
        private static readonly ConcurrentDictionary<string, RepositoryApi> _repositoryApi = new();

        private Microsoft.AspNetCore.Mvc.ObjectResult LogAndReturnError(string repositoryId, CmisObjectError errorObj, [CallerMemberName] string method = "")
        {
            return LogAndReturnError(repositoryId, errorObj.Error, method);
        }

        private ObjectResult LogAndReturnError(string repositoryId, CmisException ex, [CallerMemberName] string method = "")
        {
            // Log the error
            var errorResult = ex.CreateErrorStatus();
            int statusCode = (int)ex.ErrorType.ToHttpStatusCode();
            _logger.LogError(ex, "{Repository}: {Method:l}: Error calling: {Url} -> {StatusCode}", repositoryId, method, Request.GetDisplayUrl(), statusCode);

            // Return an object result object, we can't use .NotFound() with custom objects
            var result = new ObjectResult(errorResult);
            result.StatusCode = statusCode;
            return result;
        }

        /// <summary>
        /// Get information of the CMIS repository
        /// </summary>
        /// <param name="repositoryId"></param>
        [HttpGet("{repositoryId}/test/repository")]
        public ActionResult<RepositoryInfo> TestGetRepositories(string repositoryId)
        {
            return GetRepositoryInfo(repositoryId, "repositoryInfo");
        }

        /// <summary>
        /// Executes the given query
        /// </summary>
        /// <param name="statement">The query statement (a SQL expression)</param>
        /// <param name="searchAllVersions">Specifies if all versions should be included or only the latest version</param>
        /// <param name="includeAllowableActions">Specifies if the allowable actions for the object should be returned</param>
        /// <param name="includeRelationships">Specifies if relationships for the object should be returned</param>
        /// <param name="renditionFilter">Specifies if renditions for the object should be returned, 'cmis:none' indicates that no renditions should be returned</param>
        /// <param name="maxItems">The maximum items which should be returned</param>
        /// <param name="skipCount">The number of items which should be skipped</param>
        /// <returns></returns>
        [QueryParameterCmisAction(CmisAction.query)]
        [ApiExplorerSettings(IgnoreApi = true)]
        [HttpPost("{repositoryId}")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        public Microsoft.AspNetCore.Mvc.ActionResult<CmisObjectQueryResult<CmisObject>> Query(
            string repositoryId,
            [FromForm] string statement,
            [FromServices] IQueryParser queryParser,
            [FromForm] bool? searchAllVersions = false,
            [FromForm] bool? includeAllowableActions = false,
            [FromForm] IncludeRelationship? includeRelationships = IncludeRelationship.none,
            [FromForm] string? renditionFilter = null,
            [FromForm] long? maxItems = -1,
            [FromForm] long? skipCount = 0
        )
        {
            _logger.LogInformation("{Repository}: {Method:l} {statement}", repositoryId, GetMethodName(), statement);

            if (queryParser == null)
            {
                throw new ArgumentNullException(nameof(queryParser));
            }
            CmisObjectDetails objectDetails = CmisObjectDetails.Create(false, false, includeAllowableActions);
            return QueryInternal(repositoryId, statement, queryParser, objectDetails, maxItems, skipCount, false, searchAllVersions.GetValueOrDefault());
        }

        private CmisObjectQueryResult<CmisObject> QueryInternal(
            string repositoryId,
            string? statement,
            IQueryParser queryParser,
            CmisObjectDetails objectDetails,
            long? maxItems = -1,
            long? skipCount = 0,
            bool allowPwc = false,
            bool searchAllVersions = false)
        {
            var (repInfo, repDb) = GetRepository(repositoryId);

            if (!queryParser.Parse(statement ?? ""))
            {
                throw new CmisException(CmisErrorType.invalidArgument, "Error parsing the sql statement: " + statement + "\r\n" + queryParser.ParsingErrorInfo);
            }

            if (_logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Debug))
            {
                string parseResult = queryParser.DumpParseResult();
                _logger.LogDebug("{Repository}: {Method:l} {statement}\r\n{info}", repositoryId, nameof(Query), statement, parseResult);
            }

            CmisObjectQueryResult<CmisObject> result = new();

            using (DatabaseCtx dbCtx = repDb.CreateDbContext())
            {
                (var xmlDocuments, var totalNumItems) = repInfo.Query(repDb, queryParser, maxItems, skipCount, objectDetails, dbCtx, allowPwc, searchAllVersions);
                result.AddRange(xmlDocuments);
                result.NumItems = totalNumItems;
            }

            // Apply processing of select tokens (like 'select cmis:*; select cmis:objectId, cmis:baseTypeId'); it's not all processed in the QueryParser
            IList<AliasName>? selectColumns = queryParser.SelectColumns;
            if (selectColumns != null)
            {
                //Запрос выбрал все (select *), этот случай уже обработан на нижнем уровне
                if (selectColumns.Count == 1 && selectColumns[0].Name == "*")
                    return result;

                var resultSorted = new CmisObjectQueryResult<CmisObject>();
                resultSorted.NumItems = result.NumItems;
                resultSorted.HasMoreItems = result.HasMoreItems;

                if (result.Results != null)
                {
                    foreach (CmisObject item in result.Results)
                    {
                        if (item != null)
                        {
                            Dictionary<string, PropertyValue> selectedProperties = new();
                            if (item.Properties != null)
                            {
                                foreach (AliasName selectColumn in selectColumns)
                                {
                                    //Проверяем, что запрашиваются коректные параметры, не 
                                    if (item.Properties.TryGetValue(selectColumn.Name, out var selPropValue))
                                    {
                                        selectedProperties[(selectColumn.Alias ?? selectColumn.Name)] = selPropValue;
                                        selPropValue.QueryName = (selectColumn.Alias ?? selectColumn.Name);
                                    }
                                }
                                item.Properties = selectedProperties;
                            }

                        }
                    }
                }

                return result;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Executes the given query
        /// </summary>
        /// <param name="statement">The query statement (a SQL expression)</param>
        /// <param name="searchAllVersions">Specifies if all versions should be included or only the latest version</param>
        /// <param name="includeAllowableActions">Specifies if the allowable actions for the object should be returned</param>
        /// <param name="includeRelationships">Specifies if relationships for the object should be returned</param>
        /// <param name="renditionFilter">Specifies if renditions for the object should be returned, 'cmis:none' indicates that no renditions should be returned</param>
        /// <param name="maxItems">The maximum items which should be returned</param>
        /// <param name="skipCount">The number of items which should be skipped</param>
        /// <returns></returns>
        [HttpPost("{repositoryId}/test/query")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        public Microsoft.AspNetCore.Mvc.ActionResult<CmisObjectQueryResult<CmisObject>> TestQuery(
            string repositoryId,
            [FromServices] IQueryParser queryParser,
            [FromForm] string statement = "select * from cmis:folder",
            [FromForm] bool? searchAllVersions = false,
            [FromForm] bool? includeAllowableActions = false,
            [FromForm] IncludeRelationship? includeRelationships = IncludeRelationship.none,
            [FromForm] string? renditionFilter = null,
            [FromForm] long? maxItems = -1,
            [FromForm] long? skipCount = 0
        )
        {
            return Query(repositoryId, statement, queryParser, searchAllVersions, includeAllowableActions, includeRelationships, renditionFilter, maxItems, skipCount);
        }

        /// <summary>
        /// Gets a specific object
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <param name="objectId">the id of the folder you want to get</param>
        /// <param name="filter">the id of the folder you want to get</param>
        /// <param name="returnVersion"Specifies what version of the document should be returned, not applicable for folders/param>
        /// <param name="includeRelationships">Specifies what relationsships should be returned, if any</param>
        /// <param name="includePolicyIds">Specifies is policies should be returned</param>
        /// <param name="renditionFilter">Specifies the rendition filtter, if any</param>
        /// <param name="includeACL">Specifies if the ACLs should be returned</param>
        /// <param name="includeAllowableActions">Specifies if the allowable actions for the object should be returned</param>
        /// <param name="succinct"></param>
        /// <param name="token"></param>
        [HttpGet("{repositoryId}/test/folder/object")]
        [ProducesResponseType(200)]
        public Microsoft.AspNetCore.Mvc.ActionResult<CmisObject> TestGetObject(string repositoryId, [FromQuery] string? objectId, [FromQuery] string? filter, [FromQuery] IncludeRelationship? includeRelationships, [FromQuery] bool? includePolicyIds, [FromQuery] string? renditionFilter, [FromQuery] bool? includeACL, [FromQuery] bool? includeAllowableActions, [FromQuery] ReturnVersion? returnVersion, [FromQuery] bool? succinct = true, [FromQuery] string? token = null)
        {
            return GetObject(repositoryId, objectId, filter, includeRelationships, includePolicyIds, renditionFilter, includeACL, includeAllowableActions, succinct, returnVersion, token);
        }

        /// <summary>
        /// Gets the child folders and documents for a folder
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <param name="objectId"></param>
        /// <param name="maxItems">the max number of items to return</param>
        /// <param name="skipCount">the number of items to skip</param>
        /// <param name="filter">the filter of the folders you want to get, if empty all properties are returned, if null no properties are returned (assumed there are more convenient methods for getting specific properties)</param>
        /// <param name="includeAllowableActions">specifies if the allowable actions for the object should be returned</param>
        /// <param name="includeRelationships">specifies what relationsships should be returned, if any</param>
        /// <param name="renditionFilter">specifies the rendition filtter, if any</param>
        /// <param name="orderBy">specifies how the results should be ordered, format should be as follow 'propertyId1 ascending, propertyId2 descending', leave empty to return unordered</param>
        /// <param name="includePathSegment"></param>
        /// <param name="succinct"></param>
        /// <param name="token"></param>
        [HttpGet("{repositoryId}/test/folder/children")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        public Microsoft.AspNetCore.Mvc.ActionResult<CmisObjectPageResult<CmisObjectWithPath>> TestGetChildren(string repositoryId,
            [FromQuery] string? objectId, [FromQuery] int? maxItems, [FromQuery] int? skipCount,
            [FromQuery] string? filter, [FromQuery] bool? includeAllowableActions, [FromQuery] IncludeRelationship? includeRelationships,
            [FromQuery] string? renditionFilter, [FromQuery] string? orderBy, [FromQuery] bool? includePathSegment, [FromQuery] bool? succinct = true, [FromQuery] string? token = null)
        {
            return GetChildren(repositoryId, objectId, maxItems, skipCount, filter, includeAllowableActions, includeRelationships, renditionFilter, orderBy, includePathSegment, succinct, token);
        }

        /// <summary>
        /// Gets all versions on an object
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <param name="objectId">the object id</param>
        /// <param name="filter">the filter of the object you want to get, if empty all properties are returned, if null no properties are returned (assumed there are more convenient methods for getting specific properties)</param>-
        /// <param name="includeAllowableActions">Specifies if the allowable actions for the object should be returned</param>
        /// <param name="succinct"></param>
        [HttpGet("{repositoryId}/test/folder/versions")]
        [ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
        [ProducesResponseType(200)]
        public Microsoft.AspNetCore.Mvc.ActionResult<List<CmisObject>> TestGetAllVersions(string repositoryId,
            [FromQuery] string objectId, [FromQuery] string? filter, [FromQuery] bool? includeAllowableActions,
            [FromQuery] bool? succinct = true)
        {
            return GetAllVersions(repositoryId, objectId, filter, includeAllowableActions, succinct);
        }

        /// <summary>
        /// Gets the type defintion for the given type
        /// </summary>
        /// <param name="typeId">typeId The typeId</param>
        /// <param name="repositoryId"></param>
        [HttpGet("{repositoryId}/test/type")]
        [ProducesResponseType(200)]
        public Microsoft.AspNetCore.Mvc.ActionResult<TypeDefinition?> TestGetType(string repositoryId, [FromQuery] string? typeId)
        {
            return GetTypeDefinition(repositoryId, typeId, null);
        }

        /// <summary>
        /// Gets the descendant types for given type
        /// </summary>
        /// <param name="typeId">the typeId, if empty all base types will be returned</param>
        /// <param name="repositoryId"></param>
        [HttpGet("{repositoryId}/test/type/descendants")]
        [ProducesResponseType(200)]
        public Microsoft.AspNetCore.Mvc.ActionResult<List<TypeDescendantsDefinition>?> TestGetTypeDescendants(string repositoryId, [FromQuery] string? typeId)
        {
            return GetTypeDescendants(repositoryId, typeId, null, false, null);
        }

        /// <summary>
        /// Gets the type defintion for the given type (DB)
        /// </summary>
        /// <param name="typeIdDb">typeId The typeIdDb for given type</param>
        /// <param name="repositoryId"></param>
        [HttpGet("{repositoryId}/test/type/idDb")]
        [ProducesResponseType(200)]
        public Microsoft.AspNetCore.Mvc.ActionResult<TypeDefinition?> TestGetTypeByIdDb(string repositoryId, [FromQuery] int typeIdDb)
        {
            _logger.LogInformation("{Repository}: {Method:l} {typeIdDb})", repositoryId, GetMethodName(), typeIdDb);

            (RepositoryApi repInfo, IRepositoryDatabase repDb) = GetRepository(repositoryId);
            return repInfo.GetType(typeIdDb, repDb, null);
        }

        /// <summary>
        /// Сгенерировать индекс для поля типа
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <param name="typeName"></param>
        /// <param name="fieldName"></param>
        /// <param name="isFolder"></param>
        /// <param name="isDocument"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [HttpGet("{repositoryId}/admin/generateIndex")]
        [ProducesResponseType(200)]
        public Microsoft.AspNetCore.Mvc.ActionResult<string> AdminGenerateIndex(string repositoryId, [FromQuery] string? typeName, [FromQuery] string? fieldName, [FromQuery] bool isFolder = false, [FromQuery] bool isDocument = false, [FromQuery] string? name = null)
        {
            _logger.LogInformation("{Repository}: {Method:l} Type: {typeName} Field: {fieldName})", repositoryId, GetMethodName(), typeName, fieldName);
            (RepositoryApi repInfo, IRepositoryDatabase repDb) = GetRepository(repositoryId);
            TypeDefinition? type;
            PropertyDefinition? field;
            using (DatabaseCtx dbCtx = repDb.CreateDbContext())
            {
                type = repInfo.FindType(typeName, repDb, dbCtx);
                if (type == null)
                {
                    throw new CmisException(CmisErrorType.invalidArgument, $"The type '{typeName}' was not found in the repository!");
                }

                if (type.PropertyDefinitions?.TryGetValue(fieldName, out field) != true || field == null)
                {
                    field = type?.PropertyDefinitions?.Values?.FirstOrDefault(p => string.Equals(p.LocalName, fieldName, StringComparison.OrdinalIgnoreCase));
                    if (field == null)
                    {
                        throw new CmisException(CmisErrorType.invalidArgument, $"The field '{fieldName}' was not found in the type '{typeName}'!");
                    }
                }

                if (string.IsNullOrEmpty(name))
                {
                    name = field.XmlLocalName;
                }

                TableNames tableInfo = repDb.GetTableInfo();
                string sqlName = field.XmlLocalName;
                System.Data.DbType sqlType = field.GetDataDbType();

                StringBuilder result = new();
                if (isDocument)
                {
                    result.AppendLine(SqlXmlIndexHelper.GenerateXmlComputedColumn(name, tableInfo.Scheme, tableInfo.Document, tableInfo.Type, name, field.XmlNamespace, field.XmlLocalName, "varchar(200)"));
                }
                if (isFolder)
                {
                    result.AppendLine(SqlXmlIndexHelper.GenerateXmlComputedColumn(name, tableInfo.Scheme, tableInfo.Folder, tableInfo.Type, name, field.XmlNamespace, field.XmlLocalName, "varchar(200)"));
                }

                return Ok(result.ToString());
            }
        }

        private string RequestFilter(string filter)
        {
            if (filter == null && Request.Query.TryGetValue("filter", out var filterValue))
            {
                filter = filterValue.GetFirstValue();
            }
            return filter;
        }

        private static CmisObject ApplyFilter(CmisObject cmisObject, string filter, CmisObjectDetails objectDetails = null)
        {
            ResultFilter? resultFilter = ResultFilter.TryCreateFilter(filter);
            resultFilter?.Apply(cmisObject, objectDetails);
            return cmisObject;
        }

        private static string GetMethodName([CallerMemberName] string methodName = "") => methodName;

        /// <summary>
        /// Разбор строки с сортировкой
        /// </summary>
        /// <param name="sortField"></param>
        internal static Query.SearchOrder ParseSortOrder(string sortField)
        {
            //cmis:baseType asc
            //cmis:baseType desc
            var ordersParsed = sortField.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (ordersParsed.Length == 1)
            {
                return new Query.SearchOrder(ordersParsed[0], true);
            }
            else
            if (ordersParsed.Length == 2)
            {
                return new Query.SearchOrder(ordersParsed[0], ordersParsed[1].Equals("ASC", StringComparison.OrdinalIgnoreCase));
            }
            throw new CmisException(CmisErrorType.invalidArgument, $"Invalid orderBy value: '{sortField}'");
        }

        internal static Microsoft.AspNetCore.Mvc.ActionResult<System.Collections.Generic.List<Common.CmisObjectTreeResultItem>> GetDocumentsTreeLevel(string repositoryId, string? objectId, string? filter, Common.IncludeRelationship? includeRelationships, string? renditionFilter, bool? includeAllowableActions, bool? includePathSegment, RepositoryApi repInfo, IRepositoryDatabase repDb, int depthInt, DB.DatabaseCtx dbCtx, Common.ResultFilter? resultFilter)
        {
            List<CmisObjectTreeResultItem> result;

            var requestDetails = new CmisObjectDetails(true, false, includeAllowableActions.GetValueOrDefault());

            //сначала получаем папки и объекты в папке
            var children = repInfo.GetFolderChildren(repDb, objectId ?? "root", requestDetails, 0, -1, null, false, dbCtx).Result;

            var includePath = includePathSegment.GetValueOrDefault();
            if (depthInt > 1)
            {
                // if depth is greater than one, then we need to get the children of the children
                result = new List<CmisObjectTreeResultItem>();
                foreach (var item in children)
                {
                    resultFilter?.ApplyNullable(item);

                    // create the node
                    CmisObjectTreeResultItem node = new()
                    {
                        Object = new CmisObjectWithPath()
                        {
                            Object = item,
                            PathSegment = item.GetValue<string>("cmis:name", "") ?? ""
                        }
                    };
                    // add it to the result
                    result.Add(node);

                    string? obId = item.GetValue<string>("cmis:objectId", "") ?? "";
                    var childLevel = GetDocumentsTreeLevel(repositoryId, obId, filter, includeRelationships, renditionFilter, includeAllowableActions, includePathSegment, repInfo, repDb, depthInt - 1, dbCtx, resultFilter);
                    if (childLevel.Value != null)
                    {
                        node.Children = childLevel.Value;
                    }

                    // create the children list
                    node.Children ??= new List<CmisObjectTreeResultItem>();
                }

                //потом получаем документы вложенные в папку
                var documents = repInfo.GetFolderDocuments(repDb, objectId ?? "root", requestDetails, 0, -1, null, dbCtx).objects;

                var results = documents.Select(item => CmisObjectTreeResultItem.Create(ResultFilter.Apply(resultFilter, item, requestDetails), includePath));
                result.AddRange(results);
                result.Sort((x, y) => string.Compare(x.Object?.Object?.FindName(), y.Object?.Object?.FindName(), StringComparison.InvariantCultureIgnoreCase));

                return result;
            }
            else
            {
                // if depth is 1 ( or less but won't happen because that would be a malformed request )
                // then we need only the direct descendants
                // this includes the sub folders because this is in fact the .GetChildren() implementation.

                // get the children
                var documents = repInfo.GetFolderDocuments(repDb, objectId ?? "root", requestDetails, 0, -1, null, dbCtx).objects;

                return children.Concat(documents).OrderBy(item => item.FindName()).Select(item => CmisObjectTreeResultItem.Create(ResultFilter.Apply(resultFilter, item, requestDetails), includePath)).ToList();
            }
        }
    }
}
