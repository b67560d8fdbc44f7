using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using cyroRel.DORMELIA.CMIS.Query;
using cyroRel.DORMELIA.CMIS.Routing;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Schema;

#pragma warning disable ASP0018

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository
{
	using Microsoft.Extensions.Logging;
	using Query;

	public partial class RepositoryServiceController: ControllerBase
	{
		/// <summary>
		/// Whitelist for ORDER BY clauses that are spliced straight into query text. Each item is
		/// one or more word characters, ':' or '.', with an optional asc or desc, and items are
		/// separated by commas. The whole group is optional, so an empty or blank string also
		/// matches. Matching ignores case and culture.
		/// </summary>
		private static readonly Regex SafeOrderByPattern = new Regex(
			@"^(\s*[\w:.]+(\s+(asc|desc))?(\s*,\s*[\w:.]+(\s+(asc|desc))?)*)?\s*$",
			RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

		/// <summary>
		/// Updates a type definition.
		/// </summary>
		/// <param name="repositoryId">An ID of a repository.</param>
		/// <param name="type">A type definition for updating.</param>
		/// <returns>A type definition.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		[HttpPost("{repositoryId}")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisAction(CmisAction.updateType)]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult<TypeDefinition> UpdateType(string repositoryId, [ModelBinder(BinderType = typeof(FormDataJsonBinder)), FromForm] TypeDefinition type)
		{
			// The log line runs before the null check, so the null-conditional access keeps it
			// from throwing when type is missing.
			_logger.LogInformation("{Repository}: {Method:l} {TypeId} (ParentId: {ParentId})",
				repositoryId, GetMethodName(), type?.Id, type?.ParentId);

			if (type == null)
				throw new ArgumentNullException(nameof(type));

			// Both the repository and its connection come from one call, and the connection is
			// passed to every repository call that follows.
			var (repository, connection) = GetRepository(repositoryId);

			// Обновляем тип
			repository.UpdateType(connection, type);

			// Возвращаем обновленный тип
			return repository.GetType(type.Id ?? "", connection);
		}

		/// <summary>
		/// Deletes a types and subtypes (always, since there is no "deleteTypeDescendants" parameter in the request for Browser binding).
		/// </summary>
		/// <param name="repositoryId">An ID of a repository.</param>
		/// <param name="typeId">An ID of a type that will be deleted.</param>
		/// <returns>OK status for success.</returns>
		/// <remarks>
		/// See <see href="https://docs.oasis-open.org/cmis/CMIS/v1.1/cs01/cmis-spec-v1.1-cs01.html#_Toc407747149"/>.
		/// </remarks>
		[HttpPost("{repositoryId}")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisAction(CmisAction.deleteType)]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult DeleteType(string repositoryId, [FromForm] string typeId)
		{
			_logger.LogInformation("{Repository}: {Method:l} {TypeId})",
				repositoryId, GetMethodName(), typeId);

			var (repository, connection) = GetRepository(repositoryId);

			// Удаляем заданный тип
			repository.DeleteType(connection, typeId);

			// An empty 200 response is the whole success result, and nothing is returned in the
			// body.
			return Ok();
		}

		/// <summary>
		/// Выбирает объект из репозитория по его пути.	
		/// </summary>
		/// <param name="repositoryId">Идентификатор репозитория, в котором находится объект.</param>
		/// <param name="path">
		/// Путь объекта в репозитории.
		/// Может содержать идентификатор объекта в конце для выбора конкретной версии объекта.
		/// </param>
		/// <param name="filter">Фильтр для выбора свойств объектов с определенными квалификаторами.</param>
		/// <param name="includeRelationships">Указывает, нужно ли включать в выборку отношения и с какой целью.</param>
		/// <param name="includePolicyIds">Указывает, нужно ли включать идентификаторы политик в выборку.</param>
		/// <param name="renditionFilter">Фильтр для выбора рендишенов.</param>
		/// <param name="includeACL">Указывает, нужно ли включать ACL для объекта.</param>
		/// <param name="includeAllowableActions">Указывает, нужно ли включать разрешенные действия с объектом.</param>
		/// <param name="succinct">Указывает, нужно ли возвращать только свойства объекта.</param>
		/// <param name="token">Токен продолжения для выборок с пагинацией.</param>
		/// <returns>
		/// Объекта из репозитория или ошибка, если объект не был найден или произошла другая ошибка на сервере.
		/// </returns>
		[HttpGet("{repositoryId}/folder/{**path}")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisSelector(CmisSelector.@object)]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult<CmisObject> GetObjectByPath(
			string repositoryId,
			string path,
			[FromQuery] string filter,
			[FromQuery] IncludeRelationship? includeRelationships,
			[FromQuery] bool? includePolicyIds,
			[FromQuery] string renditionFilter,
			[FromQuery] bool? includeACL,
			[FromQuery] bool? includeAllowableActions,
			[FromQuery] bool? succinct,
			[FromQuery] string token = null)
		{
			_logger.LogInformation("{Repository}: {Method:l} {path} (filter: {filter})",
				repositoryId, GetMethodName(), path, filter);

			// RequestFilter is applied before the path is prepared, and its result is what
			// ApplyFilter uses on the object returned below.
			filter = RequestFilter(filter);

			// The null check comes after RequestFilter and logging but before any use of path. An
			// empty string is not rejected here; it later becomes "/".
			if (path == null)
				throw new CmisException(CmisErrorType.invalidArgument, "The path must not be empty");

			//succinct: true - нужно вернуть только свойства объекта, без аллоусиблов и ACL
			var details = CmisObjectDetails.Create(succinct, includeACL, includeAllowableActions);

			var (repository, connection) = GetRepository(repositoryId);
			CmisEID objectEID = null;

			// Подготавливаем путь - убираем идентификатор объекта, если он передан.
			int pos = path.LastIndexOf('/');
			if (pos > 0)
			{
				string last = path.Substring(pos + 1);
				objectEID = CmisEID.TryParse(last);
				if (objectEID != null)
					path = path.Substring(0, pos); //Убираем ID объекта из пути
			}

			// The database context lives only for this request and is disposed after the object is
			// read and filtered.
			using (var dbContext = connection.CreateDbContext())
			{
				// Путь должен начинаться с '/'
				if (!path.StartsWith('/'))
					path = '/' + path;

				// objectEID is null when no version id ended the path, and the lookup then goes by
				// path alone.
				CmisObject result = repository.GetObjectByPath(connection, path, objectEID, details, dbContext);

				// Применяем фильтр, если он указан.
				result = ApplyFilter(result, filter, details);

				return result;
			}
		}

		/// <summary>
		/// Выбирает объекты из папки по ID.
		/// </summary>
		/// <param name="repositoryId">Идентификатор репозитория, в котором находится объект.</param>
		/// <param name="objectId">Идентификатор папки, объекты которой извлекаются.</param>
		/// <param name="filter">Фильтр для выбора свойств соответствующих объектов.</param>
		/// <param name="orderBy">Ключ сортировки.</param>
		/// <param name="includeAllowableActions">
		/// Указывает, нужно ли включать разрешенные действия для соответствующих объектов.
		/// </param>
		/// <param name="includeRelationships">
		/// Указывает, нужно ли включать в выборку отношения соответствующих объектов.
		/// </param>
		/// <param name="renditionFilter">Фильтр для выбора рендишенов.</param>
		/// <param name="maxItems">Максимальное количество объектов, которые должны возвращаться.</param>
		/// <param name="skipCount">Количество объектов, которое должно быть пропущено.</param>
		/// <param name="succinct">
		/// Указывает, нужно ли возвращать только свойства объектов (по умолчанию - false).
		/// </param>
		/// <returns>Объекты из папки.</returns>
		/// <remarks>
		/// The Browser Binding API does not have a getCheckedoutDocs operation. 
		/// To get checked out documents, use the Browser Binding Query operation with this statement: 
		/// <c>SELECT * FROM cmis:Document WHERE cmis:isVersionSeriesCheckedOut = true</c>.
		/// </remarks>
		[HttpGet("{repositoryId}/folder")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisSelector(CmisSelector.checkedout)]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult<CmisObjectPageResult<CmisObject>> GetCheckedOutDocs(
			string repositoryId,
			[FromQuery] string objectId,
			[FromQuery] string filter,
			[FromQuery] string orderBy,
			[FromQuery] bool? includeAllowableActions,
			[FromQuery] IncludeRelationship? includeRelationships,
			[FromQuery] string renditionFilter,
			[FromQuery] int? maxItems,
			[FromQuery] int? skipCount,
			[FromQuery] bool? succinct,
			[FromServices] IQueryParser queryParser)
		{
			_logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, orderBy: {orderBy}, succinct: {succinct})",
				repositoryId, GetMethodName(), objectId, filter, orderBy, succinct);

			if (queryParser == null)
				throw new ArgumentNullException(nameof(queryParser));

			objectId ??= "root";
			orderBy ??= "cmis:name";

			// objectId is pasted inside single quotes of the query text, so a quote or backslash
			// in it would end the literal early; such ids are refused before the query is built.
			// Null has already become "root", so the check always sees a string.
			if (objectId.IndexOfAny(new[] { '\'', '\\' }) >= 0)
				throw new CmisException(CmisErrorType.invalidArgument, "Invalid objectId: " + objectId);

			// orderBy goes into the query unquoted, so only a comma-separated list of names made
			// of word characters, ':' and '.' is accepted, each with an optional asc or desc. For
			// example "cmis:name desc, cmis:creationDate" passes, while "cmis:name; drop" or
			// anything with brackets or quotes is rejected. The pattern also matches an empty or
			// all-whitespace string.
			if (!SafeOrderByPattern.IsMatch(orderBy))
				throw new CmisException(CmisErrorType.invalidArgument, "Invalid orderBy: " + orderBy);

			// includeAllowableActions is passed as both the second and the third argument, so the
			// ACL flag here follows the allowable-actions flag instead of an includeACL parameter.
			var details = CmisObjectDetails.Create(succinct, includeAllowableActions, includeAllowableActions);

			// Only documents with DOCCHECKOUTSTATUS = 1 that are directly in the given folder are
			// selected. maxItems and skipCount are handed to QueryInternal for paging.
			var result = QueryInternal(repositoryId, $"select * from cmis:document where IN_FOLDER ('{objectId}') AND DOCCHECKOUTSTATUS = 1 order by {orderBy}", 
				queryParser, details, maxItems, skipCount);

			// A null query result becomes an empty Objects list, so the client always gets a page
			// object and never null.
			return new CmisObjectPageResult<CmisObject>()
			{
				Objects = result?.Results ?? []
			};
		}

		/// <summary>
		/// Выбирает извлеченные документы из всего репозитория.
		/// </summary>
		/// <param name="repositoryId">Идентификатор репозитория, в котором находится объект.</param>
		/// <param name="filter">Фильтр для выбора свойств соответствующих объектов.</param>
		/// <param name="orderBy">Ключ сортировки.</param>
		/// <param name="includeAllowableActions">
		/// Указывает, нужно ли включать разрешенные действия для соответствующих объектов.
		/// </param>
		/// <param name="includeRelationships">
		/// Указывает, нужно ли включать в выборку отношения соответствующих объектов.
		/// </param>
		/// <param name="renditionFilter">Фильтр для выбора рендишенов.</param>
		/// <param name="maxItems">Максимальное количество объектов, которые должны возвращаться.</param>
		/// <param name="skipCount">Количество объектов, которое должно быть пропущено.</param>
		/// <param name="succinct">
		/// Указывает, нужно ли возвращать только свойства объектов (по умолчанию - false).
		/// </param>
		/// <returns>Извлеченные документы.</returns>
		/// <remarks>
		/// The Browser Binding API does not have a getCheckedoutDocs operation. 
		/// To get checked out documents, use the Browser Binding Query operation with this statement: 
		/// <c>SELECT * FROM cmis:Document WHERE cmis:isVersionSeriesCheckedOut = true</c>.
		/// </remarks>
		[HttpGet("{repositoryId}")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisSelector(CmisSelector.checkedout)]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult<CmisObjectPageResult<CmisObject>> GetCheckedOutDocsAll(
			string repositoryId,
			[FromQuery] string filter,
			[FromQuery] string orderBy,
			[FromQuery] bool? includeAllowableActions,
			[FromQuery] IncludeRelationship? includeRelationships,
			[FromQuery] string renditionFilter,
			[FromQuery] int? maxItems,
			[FromQuery] int? skipCount,
			[FromQuery] bool? succinct,
			[FromServices] IQueryParser queryParser)
		{
			_logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, orderBy: {orderBy}, succinct: {succinct})",
				repositoryId, GetMethodName(), "all", filter, orderBy, succinct);

			if (queryParser == null)
				throw new ArgumentNullException(nameof(queryParser));

			orderBy ??= "cmis:name";

			if (!SafeOrderByPattern.IsMatch(orderBy))
				throw new CmisException(CmisErrorType.invalidArgument, "Invalid orderBy: " + orderBy);

			// As in GetCheckedOutDocs, includeAllowableActions fills both the second and the third
			// argument.
			var details = CmisObjectDetails.Create(succinct, includeAllowableActions, includeAllowableActions);

			// Same query as GetCheckedOutDocs but without IN_FOLDER, so checked-out documents are
			// collected from the whole repository.
			var result = QueryInternal(repositoryId, $"select * from cmis:document where DOCCHECKOUTSTATUS = 1 order by {orderBy}", 
				queryParser, details, maxItems, skipCount);

			return new CmisObjectPageResult<CmisObject>()
			{
				Objects = result?.Results ?? []
			};
		}

		/// <summary>
		/// Выбирает объект из репозитория по идентификатору.
		/// </summary>
		/// <param name="repositoryId">Идентификатор репозитория, в котором находится объект.</param>
		/// <param name="objectId">
		/// Идентификатор выбираемого объекта.
		/// Для папки "/" нужно передать строку "root".
		/// </param>
		/// <param name="filter">Фильтр для выбора свойств объектов с определенными квалификаторами.</param>
		/// <param name="includeRelationships">Указывает, нужно ли включать в выборку отношения и с какой целью.</param>
		/// <param name="includePolicyIds">Указывает, нужно ли включать идентификаторы политик в выборку.</param>
		/// <param name="renditionFilter">Фильтр для выбора рендишенов.</param>
		/// <param name="includeACL">Указывает, нужно ли включать ACL для объекта.</param>
		/// <param name="includeAllowableActions">Указывает, нужно ли включать разрешенные действия с объектом.</param>
		/// <param name="succinct">Указывает, нужно ли возвращать только свойства объекта.</param>
		/// <param name="returnVersion">
		/// Указывает, какой версии объекта соответствуют возвращаемые свойства (только для документов).
		/// </param>
		/// <param name="token">Токен продолжения для выборок с пагинацией.</param>
		/// <returns>Объект из репозитория или ошибка, если объект не был найден.</returns>
		[HttpGet("{repositoryId}/folder")]
		[HttpPost("{repositoryId}/folder")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisSelector(CmisSelector.objectId, AddName = "objectId")]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult<CmisObject> GetObjectById(
			string repositoryId,
			[FromQuery] string objectId,
			[FromQuery] string filter,
			[FromQuery] IncludeRelationship? includeRelationships,
			[FromQuery] bool? includePolicyIds,
			[FromQuery] string renditionFilter,
			[FromQuery] bool? includeACL,
			[FromQuery] bool? includeAllowableActions,
			[FromQuery] bool? succinct,
			[FromQuery] ReturnVersion? returnVersion,
			[FromQuery] string token = null)
		{
			_logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, succinct: {succinct}, returnVersion: {returnVersion}, includeAllowableActions: {includeAllowableActions} )",
				repositoryId, GetMethodName(), objectId, filter, succinct, returnVersion, includeAllowableActions);

			var actionResult = GetObjectInternal(
				repositoryId,
				objectId,
				filter,
				includeRelationships,
				includePolicyIds,
				renditionFilter,
				includeACL,
				includeAllowableActions,
				succinct,
				returnVersion,
				token);

			// GetObjectInternal can return a CmisObjectError as its value; that value is logged
			// and turned into an error response instead of being returned as an object.
			if (actionResult.Value is CmisObjectError error)
				return LogAndReturnError(repositoryId, error, nameof(GetObjectById));

			return actionResult;
		}

		/// <summary>
		/// Выбирает объект из репозитория по идентификатору.
		/// </summary>
		/// <param name="repositoryId">Идентификатор репозитория, в котором находится объект.</param>
		/// <param name="objectId">
		/// Идентификатор выбираемого объекта.
		/// Для папки "/" нужно передать строку "root".
		/// </param>
		/// <param name="filter">Фильтр для выбора свойств объектов с определенными квалификаторами.</param>
		/// <param name="includeRelationships">Указывает, нужно ли включать в выборку отношения и с какой целью.</param>
		/// <param name="includePolicyIds">Указывает, нужно ли включать идентификаторы политик в выборку.</param>
		/// <param name="renditionFilter">Фильтр для выбора рендишенов.</param>
		/// <param name="includeACL">Указывает, нужно ли включать ACL для объекта.</param>
		/// <param name="includeAllowableActions">Указывает, нужно ли включать разрешенные действия с объектом.</param>
		/// <param name="succinct">Указывает, нужно ли возвращать только свойства объекта.</param>
		/// <param name="returnVersion">
		/// Указывает, какой версии объекта соответствуют возвращаемые свойства (только для документов).
		/// </param>
		/// <param name="token">Токен продолжения для выборок с пагинацией.</param>
		/// <returns>Объект из репозитория или ошибка, если объект не был найден.</returns>
		[HttpGet("{repositoryId}/folder")]
		[HttpPost("{repositoryId}/folder")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisSelector(CmisSelector.@object)]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult<CmisObject> GetObject(
			string repositoryId,
			[FromQuery] string objectId,
			[FromQuery] string filter,
			[FromQuery] IncludeRelationship? includeRelationships,
			[FromQuery] bool? includePolicyIds,
			[FromQuery] string renditionFilter,
			[FromQuery] bool? includeACL,
			[FromQuery] bool? includeAllowableActions,
			[FromQuery] bool? succinct,
			[FromQuery] ReturnVersion? returnVersion,
			[FromQuery] string token = null)
		{
			_logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, succinct: {succinct}, returnVersion: {returnVersion}, includeAllowableActions: {includeAllowableActions} )",
				repositoryId, GetMethodName(), objectId, filter, succinct, returnVersion, includeAllowableActions);

			var actionResult = GetObjectInternal(
				repositoryId,
				objectId,
				filter,
				includeRelationships,
				includePolicyIds,
				renditionFilter,
				includeACL,
				includeAllowableActions,
				succinct,
				returnVersion,
				token);

			if (actionResult.Value is CmisObjectError error)
				return LogAndReturnError(repositoryId, error, nameof(GetObject));

			return actionResult;
		}

		//метод без логгирования
		private ActionResult<CmisObject> GetObjectInternal(
				string repositoryId,
				string objectId,
				string filter,
				IncludeRelationship? includeRelationships,
				bool? includePolicyIds,
				string renditionFilter,
				bool? includeACL,
				bool? includeAllowableActions,
				bool? succinct,
				ReturnVersion? returnVersion,
				string token = null)
		{
			// The filter is normalized once here, so every caller of GetObjectInternal gets the
			// same filter handling.
			filter = RequestFilter(filter);

			var (repository, connection) = GetRepository(repositoryId);

			// Устанавливаем дополнительные данные объекта
			CmisObjectDetails details = CmisObjectDetails.Create(succinct, includeACL, includeAllowableActions);

			// объект может быть папкой или документом, ID можно распарсить тогда, когда это документ
			CmisEID objectEID = CmisEID.TryParse(objectId);

			// ID не относится к документу - выбираем папку (по умолчанию корневую)
			if (objectEID == null)
			{
				// The trailing true argument is passed to GetFolder unchanged.
				CmisObject result = repository.GetFolder(connection, objectId ?? "root", details, null, true);

				// Применяем фильтр, если он указан.
				result = ApplyFilter(result, filter, details);

				return result;
			}

			// Only latest and latestmajor ask for the newest version. With a null returnVersion or
			// any other value, the exact version named by the id is returned.
			bool latestVersion = returnVersion == ReturnVersion.latestmajor || returnVersion == ReturnVersion.latest;
			if (latestVersion)
			{
				//Browser Binding. 5.4.1 Retrieving an Object by Id or Path - Common Request Parameters
				//If the object is a document, returns the latest or latest major version as specified 
				//by the value of this parameter. If the parameter is used where
				//the object is not a document, it will be ignored.
				objectEID.ToVersionSeries();
			}

			CmisObject document = repository.GetDocument(connection, objectEID, details, true, null, latestVersion, null, true);

			// Применяем фильтр, если он указан.
			document = ApplyFilter(document, filter, details);

			return document;
		}

		[HttpGet("{repositoryId}/folder")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisSelector(CmisSelector.versions)]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult<List<CmisObject>> GetAllVersions(
			string repositoryId,
			[FromQuery] string objectId,
			[FromQuery] string filter,
			[FromQuery] bool? includeAllowableActions,
			[FromQuery] bool? succinct)
		{
			_logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, succinct: {succinct})",
				repositoryId, GetMethodName(), objectId, filter, succinct);

			filter = RequestFilter(filter);

			// Unlike GetObjectInternal, an id that does not parse is refused here and never falls
			// back to a folder.
			var id = CmisEID.TryParse(objectId) ?? throw new CmisException(CmisErrorType.invalidArgument, "Invalid versionSeriesId: " + objectId);

			// Устанавливаем дополнительные данные объекта
			//succinct: true - возвращается только набор свойств объекта
			var details = CmisObjectDetails.Create(succinct, false, includeAllowableActions);

			// The filter object is built before the repository is opened. A null result means no
			// filter, and then all properties are returned.
			var filterValue = ResultFilter.TryCreateFilter(filter);

			var (repository, connection) = GetRepository(repositoryId);
			// The context is not used directly but is kept open while the versions are read.
			using (connection.CreateDbContext())
			{
				//приводим к виртуальной группе версий (по идентификатору VersionSeriesID)
				id.ToVersionSeries();

				List<CmisObject> objects = repository.GetDocumentVersions(connection, id, details);

				// Применяем фильтр, если он указан.
				filterValue?.Apply(objects);

				return objects;
			}
		}

		/// <summary>
		/// Извлекает свойства объекта по указанному объекту.
		/// </summary>
		/// <param name="repositoryId">Идентификатор репозитория.</param>
		/// <param name="objectId">Идентификатор объекта.</param>
		/// <param name="filter">Фильтр свойств строки.</param>
		/// <param name="succinct">Сокращать ли возвращаемый результат.</param>
		/// <param name="token">Токен продолжения для выборок с пагинацией.</param>
		/// <returns>OK если свойства найдены, в противном случае ошибка при выборке свойств.</returns>
		/// <exception cref="CmisException">
		/// <para>If an object with id <paramref name="objectId"/> was not found in this repository</para> 
		/// </exception> 
		[HttpGet("{repositoryId}/folder")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisSelector(CmisSelector.properties)]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult GetProperties(
			string repositoryId,
			[FromQuery] string objectId,
			[FromQuery] string filter,
			[FromQuery] bool? succinct,
			[FromQuery] string token = null)
		{
			_logger.LogInformation("{Repository}: {Method:l} {objectId} (filter: {filter}, succinct: {succinct})",
				repositoryId, GetMethodName(), objectId, filter, succinct);

			//received as CmisObject (CmisProperties are formed)
			var actionResult = GetObjectInternal(
				repositoryId,
				objectId,
				filter,
				includeRelationships: IncludeRelationship.none,
				includePolicyIds: false,
				renditionFilter: null,
				includeACL: false,
				includeAllowableActions: false,
				succinct,
				returnVersion: null,
				token);

			if (actionResult.Value is CmisObjectError error)
				return LogAndReturnError(repositoryId, error, nameof(GetProperties));

			CmisObject result = actionResult.Value;
			// A missing object becomes objectNotFound rather than an empty 200 response.
			if (result == null)
				throw new CmisException(CmisErrorType.objectNotFound, "Object with id '" + objectId + "' not found");

			// Only the property form being returned is kept, and the other one is cleared on the
			// object. A null succinct is treated as false.
			if (succinct == true)
			{
				result.Properties = null;
				return Ok(result?.SuccinctProperties);
			}
			else
			{
				result.SuccinctProperties = null;
				return Ok(result?.Properties);
			}
		}

		/// <summary>
		/// Извлекает разрешенные действия из репозитория по заданному объекту.
		/// </summary>
		/// <param name="repositoryId">Идентификатор репозитория.</param>
		/// <param name="objectId">Идентификатор объекта.</param>
		/// <param name="token">Токен продолжения для выборок с пагинацией.</param>
		/// <returns>Действия с объектом, если они найдены, в противном случае ошибка выборки.</returns>
		[HttpGet("{repositoryId}/folder")]
		[ProducesResponseType(404, Type = typeof(CmisErrorStatus))]
		[ProducesResponseType(200)]
		[QueryParameterCmisSelector(CmisSelector.allowableActions)]
		[ApiExplorerSettings(IgnoreApi = true)]
		public ActionResult<Dictionary<AllowableAction, bool>> GetAllowableActions(string repositoryId, [FromQuery] string objectId, [FromQuery] string token = null)
		{
			_logger.LogInformation("{Repository}: {Method:l} {objectId}",
				repositoryId, GetMethodName(), objectId);

			// received as CmisObject (with AllowableActions inited)
			var actionResult = GetObjectInternal(
				repositoryId,
				objectId ?? "root",
				null,
				includeRelationships: IncludeRelationship.none,
				includePolicyIds: false,
				renditionFilter: null,
				includeACL: false,
				includeAllowableActions: true,
				succinct: true,
				returnVersion: null,
				token);

			if (actionResult.Value is CmisObjectError error)
				return LogAndReturnError(repositoryId, error, nameof(GetAllowableActions));

			// If the object has no actions, an empty dictionary is returned instead of null.
			return Ok(actionResult.Value?.AllowableActions ?? []);
		}
	}
}
