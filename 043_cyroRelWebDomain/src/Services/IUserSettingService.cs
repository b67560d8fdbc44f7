/*
 * Reads and saves user settings and reads user info, with saving reporting its success as a bool.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IUserSettingService
    {
        Task<UserSettingsResultDTO> GetUserSettings(CancellationToken cancellationToken = default);
        Task<bool> SaveUserSettings(UserSettingsDTO settings, CancellationToken cancellationToken = default);
        Task<UserInfoResultDTO> GetUser(CancellationToken cancellationToken = default);
    }
}
