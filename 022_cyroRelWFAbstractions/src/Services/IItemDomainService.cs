/*
 * Access to items addressed by an item URI and to their content types. Item calls read a
 * thumbnail, fields, display names, a web viewer link, the ItemType or ItemInfo, and write fields
 * or notes on behalf of a principal reference, reporting success as a bool. Content-type calls
 * list or fetch types, their fields and field values, each localized by lang.
 */
using cyroRel.WF.Abstractions.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IItemDomainService
    {
        /// <summary>
        /// These nullable return types (string?, Dictionary?, WebLink?) declare that the reads may
        /// yield null, so callers must check before use.
        /// </summary>
        Task<string?> GetDocumentThumbnail(string itemUri);
        Task<Dictionary<string, object>?> GetFields(string itemUri);
        Task<Dictionary<string, string>?> GetDisplayNames(string itemUri, IWorkflowPrincipalRef principal);
        Task<WebLink?> GetWebViewerUrl(string itemUri);
        Task<bool> SetField(string itemUri, IWorkflowPrincipalRef principalRef, Dictionary<string, object> values);
        /// <summary>
        /// extras is optional and is null when omitted.
        /// </summary>
        Task<bool> AddItemNote(string itemUri, IWorkflowPrincipalRef principalRef, string message, Dictionary<string, object> extras = null);
        Task<ItemType> GetItemType(string itemUri);
        Task<ItemInfo> GetItemInfo(string itemUri, CancellationToken cancellationToken = default);
        /// <summary>
        /// Omitted arguments give skip 0, take 20 and lang "en"; the field and value lookups below
        /// share the same lang default.
        /// </summary>
        Task<IEnumerable<IContentType>> ListContentTypes(string term, int skip = 0, int take = 20, string lang = "en", CancellationToken cancellationToken = default);
        Task<IContentType> GetContentType(string uid, string lang = "en", CancellationToken cancellationToken = default);
        Task<IEnumerable<IContentTypeField>> GetContentTypeFields(string term, string uid, int skip = 0, int take = 20, string lang = "en", CancellationToken cancellationToken = default);
        Task<IContentTypeField> GetContentTypeField(string name, string contentTypeUid, string lang = "en", CancellationToken cancellationToken = default);
        Task<IEnumerable<IContentTypeFieldValue>> GetContentTypeFieldValues(string fieldName, string contentTypeUid, string keyword, string lang = "en", CancellationToken cancellationToken = default);
        Task<IContentTypeFieldValue> GetContentTypeFieldValue(string value, string fieldName, string contentTypeUid, string lang = "en", CancellationToken cancellationToken = default);
    }
}
