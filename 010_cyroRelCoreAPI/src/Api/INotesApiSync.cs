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
    public interface INotesApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Creates a new note on an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>UserNote</returns>
        UserNote CreateNote(string itemUri, UserNote userNote, string xImpersonation = null);

        /// <summary>
        /// Creates a new note on an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of UserNote</returns>
        ApiResponse<UserNote> CreateNoteWithHttpInfo(string itemUri, UserNote userNote, string xImpersonation = null);
        /// <summary>
        /// Deletes a note from an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="commentId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>bool</returns>
        bool DeleteNote(string itemUri, long commentId, string xImpersonation = null);

        /// <summary>
        /// Deletes a note from an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="commentId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> DeleteNoteWithHttpInfo(string itemUri, long commentId, string xImpersonation = null);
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
        /// <returns>List&lt;UserNote&gt;</returns>
        List<UserNote> GetNotes(string itemUri, long? commentId = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);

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
        /// <returns>ApiResponse of List&lt;UserNote&gt;</returns>
        ApiResponse<List<UserNote>> GetNotesWithHttpInfo(string itemUri, long? commentId = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);
        /// <summary>
        /// Findes the notes of items with the filter criterias
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="listItemNotesRequest"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <returns>ListItemNotesResult</returns>
        ListItemNotesResult ListNotes(ListItemNotesRequest listItemNotesRequest, string xImpersonation = null, int? pagesize = null);

        /// <summary>
        /// Findes the notes of items with the filter criterias
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="listItemNotesRequest"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <returns>ApiResponse of ListItemNotesResult</returns>
        ApiResponse<ListItemNotesResult> ListNotesWithHttpInfo(ListItemNotesRequest listItemNotesRequest, string xImpersonation = null, int? pagesize = null);
        /// <summary>
        /// Modifies an existing note on an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>UserNote</returns>
        UserNote ModifyNote(string itemUri, UserNote userNote, string xImpersonation = null);

        /// <summary>
        /// Modifies an existing note on an item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of UserNote</returns>
        ApiResponse<UserNote> ModifyNoteWithHttpInfo(string itemUri, UserNote userNote, string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
