/*
 * Returns avatar bytes for a user id, or null.
 */
namespace cyroRel.Web.Domain.Services
{
    public interface IUserAvatarService
    {
        Task<byte[]?> GetUserAvatarOrDefault(
            int id,
            CancellationToken cancellationToken = default);
    }
}
