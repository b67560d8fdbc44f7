/*
 * Serves three CMIS repository jobs: building a nested folder tree, generating SQL Server DDL for
 * an indexed XML value, and streaming a document's content. GetFolderTreeItems fetches a folder's
 * children, passes each through ResultFilter and recurses until the depth counter runs out.
 * SqlXmlIndexHelper checks its name arguments and returns one re-runnable SQL script that it does
 * not execute itself. GetContentStream resolves the document, serves a private working copy's file
 * from disk when one is found, and otherwise downloads the content from the core API web service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.XPath;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using cyroRel.DORMELIA.CMIS.Routing;
using cyroRel.Core.API.Extensions.ClientProvider;
using Nornenia;
using Nornenia.Archive;
using Index = System.Index;
using Stream = System.IO.Stream;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository
{
    public partial class RepositoryServiceController : ControllerBase
    {
        /// <summary>
        /// Builds one tree level from the children of objectId and recurses while depthInt is above
        /// one, so a depth of 2 yields children plus grandchildren. At one or below the items
        /// carry no Children list.
        /// </summary>
        internal static ActionResult<List<CmisObjectTreeResultItem>> GetFolderTreeItems(string repositoryId,
            string objectId,
            string filter,
            IncludeRelationship? includeRelationships,
            string? renditionFilter,
            CmisObjectDetails objectDetails,
            bool? includePathSegment,
            RepositoryApi repInfo,
            IRepositoryDatabase repDb,
            int depthInt,
            DatabaseCtx dbCtx,
            ResultFilter resultFilter,
            CmisObjectDetails objDetails)
        {
            // objDetails drives both the child query and the filter below, while objectDetails and
            // the filter arguments are only handed down to the recursive calls unchanged.
            var (objects, hasMore) = repInfo.GetFolderChildren(repDb, objectId, objDetails, 0, -1, null, false, dbCtx, false);

            // A missing includePathSegment counts as false, so path segments are left out unless
            // asked for.
            var includePath = includePathSegment ?? false;

            // Trace for depthInt 3: each child recurses with 2, each grandchild with 1, and those
            // third-level items take the else branch and get no Children list.
            if (depthInt > 1)
            {
                var list = new List<CmisObjectTreeResultItem>();

                foreach (CmisObject item in objects)
                {
                    // An item without a cmis:objectId falls back to an empty string, and the
                    // recursion still runs with that empty id.
                    var itemId = item.GetValue("cmis:objectId", "") ?? "";
                    var res = GetFolderTreeItems(repositoryId, itemId, filter, includeRelationships, renditionFilter, objectDetails, includePathSegment, repInfo, repDb, depthInt - 1, dbCtx, resultFilter, objDetails);

                    // The children are collected before the parent item is filtered, and the
                    // filtered result, not the raw item, is what enters the tree.
                    var clone = ResultFilter.Apply(resultFilter, item, objDetails);
                    // res.Value unwraps the list from the ActionResult that the recursive call
                    // returned.
                    var result = CmisObjectTreeResultItem.Create(clone, includePath, res.Value);
                    list.Add(result);
                }

                return list;
            }
            else
            {
                // This is the leaf level, so each child is filtered and wrapped without any lookup
                // of its own children.
                var list = objects.Select(item =>
                {
                    var clone = ResultFilter.Apply(resultFilter, item, objDetails);

                    return CmisObjectTreeResultItem.Create(clone, includePath);
                }).ToList();

                return list;
            }
        }

        /// <summary>
        /// Generated SQL has three steps, each guarded by an existence check so the script can run
        /// again. The function is created inside EXEC because CREATE FUNCTION must start its own
        /// batch, which is why its inner quotes are doubled. SCHEMABINDING lets SQL Server accept
        /// it in a PERSISTED computed column. The function returns the first text node of
        /// /root/ns:field, read from the table's DATA column.
        /// </summary>
        public static class SqlXmlIndexHelper
        {
            /// <summary>
            /// Funkce, která vygeneruje kompletní SQL kód pro:
            /// 1) Vytvoření funkce v tabulce [Type]Table pro získání XML hodnoty
            /// 2) Přidání PERSISTED computed sloupce na zadanou tabulku
            /// 3) Přidání indexu na computed sloupec
            /// </summary>
            public static string GenerateXmlComputedColumn(
                string name,
                string dbScheme,
                string tableName,
                string typeTable,
                string computedColumnName,
                string xmlNamespace,
                string xmlField,
                string sqlType)
            {
                // Each required argument is rejected when null, empty or only whitespace, and the
                // exception message is the argument's name.
                if (string.IsNullOrWhiteSpace(name))
                {
                    throw new ArgumentException(nameof(name));
                }

                if (string.IsNullOrWhiteSpace(dbScheme))
                {
                    throw new ArgumentException(nameof(dbScheme));
                }

                if (string.IsNullOrWhiteSpace(tableName))
                {
                    throw new ArgumentException(nameof(tableName));
                }

                if (string.IsNullOrWhiteSpace(typeTable))
                {
                    throw new ArgumentException(nameof(typeTable));
                }

                if (string.IsNullOrWhiteSpace(computedColumnName))
                {
                    throw new ArgumentException(nameof(computedColumnName));
                }

                if (string.IsNullOrWhiteSpace(xmlNamespace))
                {
                    throw new ArgumentException(nameof(xmlNamespace));
                }

                if (string.IsNullOrWhiteSpace(xmlField))
                {
                    throw new ArgumentException(nameof(xmlField));
                }

                // Only a null sqlType takes the nvarchar(200) default; any other value goes to the
                // character check below.
                if (sqlType == null)
                {
                    sqlType = "nvarchar(200)";
                }

                // These values are pasted straight into SQL, so they may hold only letters, digits
                // and underscores. char.IsLetterOrDigit also accepts non-ASCII letters.
                EnsureSqlName(name, nameof(name));
                EnsureSqlName(dbScheme, nameof(dbScheme));
                EnsureSqlName(tableName, nameof(tableName));
                EnsureSqlName(typeTable, nameof(typeTable));
                EnsureSqlName(computedColumnName, nameof(computedColumnName));
                // The XML element name may also contain hyphens and dots.
                EnsureSqlName(xmlField, nameof(xmlField), "-.");
                // Parentheses, commas and spaces are allowed here so that types such as
                // decimal(18, 2) pass the check.
                EnsureSqlName(sqlType, nameof(sqlType), "(), ");

                // The namespace sits inside a quoted XQuery literal within the EXEC string, so
                // only quote characters are refused and any other character passes.
                if (xmlNamespace.IndexOfAny(new[] { '\'', '"' }) >= 0)
                {
                    throw new ArgumentException(nameof(xmlNamespace));
                }

                // Název funkce: FN_CustomTable_indexClassification
                var functionName = $"FN_{typeTable}" + "_" + name;

                // Název indexu: IX_CustomTable_indexClassification
                var indexName = $"IX_{tableName}" + "_" + name;

                // --- 1) Funkce ---
                // Použití $""" ... """, které umožňuje {} vkládání variabilních částí
                var functionSql = $"""
IF OBJECT_ID('{dbScheme}.{functionName}', 'FN') IS NULL
EXEC('
CREATE FUNCTION {dbScheme}.{functionName}(@xml xml)
RETURNS {sqlType}
WITH SCHEMABINDING
AS
BEGIN
    RETURN @xml.value(
        ''declare namespace ns="{xmlNamespace}"; (/root/ns:{xmlField}/text())[1]'',
        ''{sqlType}''
    );
END
');
""";

                // --- 2) Computed sloupec ---
                var computedColumnSql = $"""
IF COL_LENGTH('{dbScheme}.{tableName}', '{computedColumnName}') IS NULL
BEGIN
    ALTER TABLE {dbScheme}.{tableName}
    ADD {computedColumnName} AS ({dbScheme}.{functionName}(DATA)) PERSISTED;
END;
""";

                // --- 3) Index ---
                var indexSql = $"""
IF NOT EXISTS (
    SELECT 1 FROM sys.indexes 
    WHERE name = '{indexName}'
      AND object_id = OBJECT_ID('{dbScheme}.{tableName}')
)
BEGIN
    CREATE INDEX {indexName}
    ON {dbScheme}.{tableName} ({computedColumnName});
END;
""";

                // --- Finální SQL ---
                return string.Join(Environment.NewLine, functionSql, computedColumnSql, indexSql);
            }

            /// <summary>
            /// Uses All, so an empty value passes. The first character outside the allowed set
            /// throws with paramName as the message.
            /// </summary>
            private static void EnsureSqlName(string value, string paramName, string extraChars = "")
            {
                if (!value.All(c => char.IsLetterOrDigit(c) || c == '_' || extraChars.Contains(c)))
                {
                    throw new ArgumentException(paramName);
                }
            }
        }

        /// <summary>
        /// Hidden from API exploration and reached through the content cmis selector on the folder
        /// route. The range query value is only logged; byte ranges are handled through the
        /// enableRangeProcessing flag on the returned File results.
        /// </summary>
        [HttpGet("{repositoryId}/folder")]
        [QueryParameterCmisSelector(CmisSelector.content)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<IActionResult> GetContentStream([FromRoute] string repositoryId,
                                                          [FromQuery] string objectId,
                                                          [FromQuery] string? range = null,
                                                          [FromServices] ICoreApiClients coreApi = null)
        {
            _logger.LogInformation("{Repository}: {Method:l} {objectId} (range: {range})", repositoryId, GetMethodName(), objectId, range);

            // coreApi defaults to null in the signature, so a missing injected client fails here
            // before any repository work starts.
            if (coreApi == null)
            {
                throw new ArgumentNullException(nameof(coreApi));
            }

            (var repInfo, var repDb) = GetRepository(repositoryId);
            // An id that does not parse is reported as invalidArgument with a "not found" message.
            CmisEID eid = CmisEID.TryParse(objectId) ?? throw new CmisException(CmisErrorType.invalidArgument, $"The object with the id '{objectId}' was not found!");

            var doc = repInfo.GetDocument(repDb, eid, CmisObjectDetails.All);

            // When DocRow is null the comparison gives false, so the request goes on rather than
            // failing as content-less.
            if (doc.DocRow?.HasContent == false)
            {
                throw new CmisException(CmisErrorType.constraint, $"The document with the id '{objectId}' does not have a content stream!");
            }

            string mimeType = doc.GetValue<string>("cmis:contentStreamMimeType", "application/octet-stream") ?? "";
            string filename = doc.GetValue<string>("cmis:contentStreamFileName", "") ?? "";

            // A working copy whose file is not found on disk falls through to the web service
            // download below.
            if (doc.IsPwcDocument)
            {
                // V případě PWC dokumentu dohledáme soubor na disku
                FileStream? pwcContent = repInfo.PwcFindContent(eid);

                if (pwcContent != null)
                {
                    return File(pwcContent, mimeType, filename, true);
                }
            }

            // Dohledáme si soubor z API Webservices
            string baseServiceUri = $"{repInfo.ItemUri}@eid={eid.EidAsString}";

            // V případě, že požadujeme so soubor jiny než aktuální verzi, tak přidáme udaj o verzi
            if (doc?.DocRow?.IsCurrentVersion == false)
            {
                // For example, a non-current version 3 turns the URI into
                // ItemUri@eid=<eid>@version=3, while current versions carry no version suffix.
                baseServiceUri += $"@version={eid.Version}";
            }

            _logger.LogInformation("{Repository}: {Method:l} serviceUrl: {url}", repositoryId, GetMethodName(), baseServiceUri);

            // The download runs impersonated as the repository's configured user, not as the
            // caller.
            Stream webContent = await coreApi.Docs.DownloadDocumentAsync(baseServiceUri, xImpersonation: repInfo.UserName).ConfigureAwait(false);

            // The downloaded stream is handed to the result, which writes it to the response and
            // disposes it afterwards.
            return File(webContent, mimeType, filename, true);
        }
    }
}
