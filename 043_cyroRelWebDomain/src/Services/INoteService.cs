/*
 * Notes on an item, carried as ActivityDTOs: list, fetch, add, update and delete, with a single
 * note addressed by item URI plus an integer note id.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface INoteService
    {
        Task<List<ActivityDTO>> GetItemNotes(string itemUri, CancellationToken cancellationToken = default);
        Task<ActivityDTO> GetNote(string itemUri, int noteId, CancellationToken cancellationToken = default);
        Task<ActivityDTO> AddNote(ActivityDTO dto, CancellationToken cancellationToken = default);
        Task<ActivityDTO> UpdateNote(ActivityDTO dto, CancellationToken cancellationToken = default);
        /// <summary>
        /// Delete reports its outcome as a bool instead of returning the note.
        /// </summary>
        Task<bool> DeleteNote(string itemUri, int noteId, CancellationToken cancellationToken = default);
    }
}
