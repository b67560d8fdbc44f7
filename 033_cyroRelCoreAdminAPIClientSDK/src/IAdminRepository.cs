/*
 * Declares the repository contract that identity code depends on: user lookups, login-record
 * getters and setters, group-membership checks and email sending, with AdminRepository as the
 * implementation backed by the admin API clients.
 */
using System;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.ClientSDK
{
    public interface IAdminRepository
    {
        Task<UserLocalLoginInfo> CreateUserLocalLoginInfoAsync(UserLocalLoginInfo userLocalLoginInfo);
        Task<NorneniaUser> GetUserByIdAsync(int id);
        Task<NorneniaUser> FindUserByNameAsync(string name);
        Task<NorneniaUser> FindUserByEmailAsync(string email);
        Task<UserLocalLoginInfo> GetUserLocalLoginInfoAsync(int id);
        Task<UserLocalLoginInfo> SetTwoFactorEnabledAsync(int id, bool twoFactorEnabled);
        Task<UserLocalLoginInfo> SetTwoFactorKeyAsync(int id, string twoFactorKey);
        /// <summary>
        /// Unlike its neighbours, the login-token and access-failed-count setters have no Async
        /// suffix, though they also return tasks.
        /// </summary>
        Task<UserLocalLoginInfo> SetLoginToken(int id, string loginToken);
        Task<UserLocalLoginInfo> SetEmailConfirmedAsync(int id, bool emailConfirmed);
        Task<UserLocalLoginInfo> SetPasswordHashAsync(int id, string passwordHash);
        /// <summary>
        /// The defaults enable lockout with no end date; the implementation sends a minimum date in
        /// place of null.
        /// </summary>
        Task<UserLocalLoginInfo> SetLockoutAsync(int id, bool lockoutEnabled = true, DateTime? lockoutEnd = null);
        Task<UserLocalLoginInfo> SetAccessFailedCount(int id, int accessFailedCount);
        Task<UserLocalLoginInfo> SetSecurityStampAsync(int id, string securityStamp);
        Task<bool> IsUserInGroupsAsync(int userId, int[] groupIds);
        /// <summary>
        /// True when the users together belong to at least as many distinct groups from groupIds as
        /// there are users.
        /// </summary>
        Task<bool> IsUserGroupDistinctAsync(int[] userIds, int[] groupIds);
        Task<Guid> SendEmailAsync(NorneniaUser user, string subject, string message);
        Task<Guid> SendForgotPasswordMail(NorneniaUser user, string resetLink, string hostName, string contactUrl, string contactEmail, string contactText);
        /// <summary>
        /// A null culture falls back to the user's stored language.
        /// </summary>
        Task<Guid> SendRegistrationMail(NorneniaUser user, string registrationLink, string hostName, string contactUrl, string contactEmail, string contactText, string culture = null);
        
    }
}
