using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface INotesApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Creates a new note on an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserNote</returns>
        System.Threading.Tasks.Task<UserNote> CreateNoteAsync(string itemUri, UserNote userNote, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Creates a new note on an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (UserNote)</returns>
        System.Threading.Tasks.Task<ApiResponse<UserNote>> CreateNoteWithHttpInfoAsync(string itemUri, UserNote userNote, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Deletes a note from an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="commentId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        System.Threading.Tasks.Task<bool> DeleteNoteAsync(string itemUri, long commentId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes a note from an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="commentId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool>> DeleteNoteWithHttpInfoAsync(string itemUri, long commentId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Returns the notes of an item identified by its URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="commentId"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional, default to false)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;UserNote&gt;</returns>
        System.Threading.Tasks.Task<List<UserNote>> GetNotesAsync(string itemUri, long? commentId = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns the notes of an item identified by its URI
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="commentId"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional, default to false)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;UserNote&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<UserNote>>> GetNotesWithHttpInfoAsync(string itemUri, long? commentId = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Findes the notes of items with the filter criterias
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="listItemNotesRequest"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ListItemNotesResult</returns>
        System.Threading.Tasks.Task<ListItemNotesResult> ListNotesAsync(ListItemNotesRequest listItemNotesRequest, string xImpersonation = null, int? pagesize = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Findes the notes of items with the filter criterias
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="listItemNotesRequest"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ListItemNotesResult)</returns>
        System.Threading.Tasks.Task<ApiResponse<ListItemNotesResult>> ListNotesWithHttpInfoAsync(ListItemNotesRequest listItemNotesRequest, string xImpersonation = null, int? pagesize = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Modifies an existing note on an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserNote</returns>
        System.Threading.Tasks.Task<UserNote> ModifyNoteAsync(string itemUri, UserNote userNote, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Modifies an existing note on an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (UserNote)</returns>
        System.Threading.Tasks.Task<ApiResponse<UserNote>> ModifyNoteWithHttpInfoAsync(string itemUri, UserNote userNote, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
