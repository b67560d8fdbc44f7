/*
 * Wraps the admin API clients behind one repository for identity code: it looks up users, edits
 * their local login record, checks group membership and sends plain or templated email. The three
 * user lookups share one sequence: fetch the user, confirm through a principal search that the
 * user is still active, then copy the language from the user's client settings onto the returned
 * object. Each login-record setter sends a list of "replace" operations through
 * UpdateLoginInfoAsync, one operation per field. Template mail reads the language that a lookup
 * stored, so users obtained through those lookups carry the culture the templates fall back to.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Extensions.ClientProvider;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.ClientSDK
{
    public sealed class AdminRepository : IAdminRepository
    {
        private readonly ILogger<AdminRepository> _logger;
        private readonly IAdminApiClients _adminApiClients;

        /// <summary>
        /// Template identifiers passed as TemplateId; forgot-password and registration mail differ
        /// only in this id and in the key their link is stored under.
        /// </summary>
        private const string forgotPasswordTemplateId = "hs.cyrorel.identity.forgotpassword";
        private const string registrationTemplateId = "hs.cyrorel.identity.registration";
        /// <summary>
        /// Keys in TemplateValues that the templates read; the contact key holds a nested object
        /// instead of a string.
        /// </summary>
        private const string templateContactInfoKey = "contactInfo";
        private const string templateHostnameKey = "hostName";

        /// <summary>
        /// Stores the dependencies as given; nothing here checks them for null.
        /// </summary>
        public AdminRepository(IAdminApiClients adminApiClients, ILogger<AdminRepository> logger)
        {
            _logger = logger;
            _adminApiClients = adminApiClients;
        }

        public Task<UserLocalLoginInfo> CreateUserLocalLoginInfoAsync(UserLocalLoginInfo userLocalLoginInfo)
        {
            return _adminApiClients.Users.CreateLoginInfoAsync(userLocalLoginInfo);
        }

        public async Task<NorneniaUser> GetUserByIdAsync(int id)
        {
            // Validation runs before the language lookup, so an inactive user throws before any
            // client-settings request is made.
            var user = await _adminApiClients.Users.GetUserByIdAsync(id);
            await validateUserIsActive(user);
            await getUserLanguage(user);
            return user;
        }

        public async Task<NorneniaUser> FindUserByNameAsync(string name)
        {
            var user = await _adminApiClients.Users.FindUserAsync(name);
            await validateUserIsActive(user);
            await getUserLanguage(user);
            return user;
        }

        public async Task<NorneniaUser> FindUserByEmailAsync(string email)
        {
            var user = await _adminApiClients.Users.FindUserAsync(null, null, email);
            await validateUserIsActive(user);
            await getUserLanguage(user);
            return user;
        }

        public Task<UserLocalLoginInfo> GetUserLocalLoginInfoAsync(int id)
        {
            return _adminApiClients.Users.GetLoginInfoAsync(id);
        }

        public Task<UserLocalLoginInfo> SetTwoFactorEnabledAsync(int id, bool twoFactorEnabled)
        {
            return _adminApiClients.Users.UpdateLoginInfoAsync(id, new List<Operation> {
                new Operation { Op = "replace", Path = "twoFactorEnabled", Value = twoFactorEnabled }
            });
        }

        public Task<UserLocalLoginInfo> SetTwoFactorKeyAsync(int id, string twoFactorKey)
        {
            return _adminApiClients.Users.UpdateLoginInfoAsync(id, new List<Operation> {
                new Operation { Op = "replace", Path = "twoFactorKey", Value = twoFactorKey }
            });
        }

        public Task<UserLocalLoginInfo> SetLoginToken(int id, string loginToken)
        {
            return _adminApiClients.Users.UpdateLoginInfoAsync(id, new List<Operation> {
                new Operation { Op = "replace", Path = "loginToken", Value = loginToken }
            });
        }

        public Task<UserLocalLoginInfo> SetEmailConfirmedAsync(int id, bool emailConfirmed)
        {
            return _adminApiClients.Users.UpdateLoginInfoAsync(id, new List<Operation> {
                new Operation { Op = "replace", Path = "emailConfirmed", Value = emailConfirmed }
            });
        }

        public Task<UserLocalLoginInfo> SetPasswordHashAsync(int id, string passwordHash)
        {
            return _adminApiClients.Users.UpdateLoginInfoAsync(id, new List<Operation> {
                new Operation { Op = "replace", Path = "passwordHash", Value = passwordHash }
            });
        }

        /// <summary>
        /// Sends both lockout fields in one patch; with the defaults, lockout is enabled and
        /// lockoutEnd is reset.
        /// </summary>
        public Task<UserLocalLoginInfo> SetLockoutAsync(int id, bool lockoutEnabled = true, DateTime? lockoutEnd = null)
        {
            return _adminApiClients.Users.UpdateLoginInfoAsync(id, new List<Operation> {
                new Operation { Op = "replace", Path = "lockoutEnabled", Value = lockoutEnabled },
                new Operation { Op = "replace", Path = "lockoutEnd", Value = lockoutEnd ?? (DateTime)SqlDateTime.MinValue }
            });
        }

        public Task<UserLocalLoginInfo> SetAccessFailedCount(int id, int accessFailedCount)
        {
            return _adminApiClients.Users.UpdateLoginInfoAsync(id, new List<Operation> {
                new Operation { Op = "replace", Path = "accessFailedCount", Value = accessFailedCount }
            });
        }

        /// <summary>
        /// Sends the message as HTML at medium priority, with the user's Name as recipient id and
        /// EmailAddress as the address.
        /// </summary>
        public Task<Guid> SendEmailAsync(NorneniaUser user, string subject, string message)
        {
            return _adminApiClients.Notifications.SendEmailAsync(null, new SendEmailRequestDTO(true, null, null, "Nornenia.SendByEmail")
            {
                RecipientId = user.Name,
                RecipientName = user.FullName,
                RecipientAddress = user.EmailAddress,
                Subject = subject,
                Body = message,
                Priority = Priority.Medium,
                Html = true
            });
        }

        /// <summary>
        /// Overwrites any Language already on the user with the one from client settings, keyed by
        /// the user's Id.
        /// </summary>
        private async Task getUserLanguage(NorneniaUser norneniaUser)
        {
            // read client settings
            ClientSettings clientSettings = await _adminApiClients.Users.GetUserClientSettingsAsync(norneniaUser.Id.Value);
            norneniaUser.Language = clientSettings.Language;
        }

        /// <summary>
        /// Searches for the user by id within its tenant, limited to the Active deletion state, so
        /// a disabled or deleted user comes back with no matches.
        /// </summary>
        private async Task validateUserIsActive(NorneniaUser norneniaUser)
        {
            // Need to check if user is disabled or deleted
            PrincipalSearchResult principalSearchResults = await _adminApiClients.Users.FindPrincipalsAsync(new PrincipalSearchOptions()
            {
                // search user with status enabled
                DeletedStates = new List<UserDeletionState>(){ UserDeletionState.Active },
                IncludeUsers = true,
                IDs = new List<int>(){ norneniaUser.Id.Value }
            }, norneniaUser.TenantId);

            // Only a Users list that is present and empty counts as inactive; a null list makes
            // the comparison false and the user passes.
            if (principalSearchResults.Users?.Count == 0)
            {
                throw new Exception("Current User is disabled or deleted");
            }
        }

        /// <summary>
        /// Checks the groups one at a time, in order, and returns true at the first membership, so
        /// an empty array yields false without any request.
        /// </summary>
        public async Task<bool> IsUserInGroupsAsync(int userId, int[] groupIds)
        {
            if (groupIds == null)
            {
                throw new ArgumentNullException(nameof(groupIds));
            }

            // stops at the first group the user is a member of
            foreach (int groupId in groupIds)
            {
                if (await _adminApiClients.Groups.IsUserMemberOfGroupAsync(groupId, userId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Makes one membership request for every user and group pair, in sequence, so the number
        /// of calls is userIds.Length times groupIds.Length.
        /// </summary>
        public async Task<bool> IsUserGroupDistinctAsync(int[] userIds, int[] groupIds)
        {
            if (userIds == null)
            {
                throw new ArgumentNullException(nameof(userIds));
            }

            if (groupIds == null)
            {
                throw new ArgumentNullException(nameof(groupIds));
            }

            // Collects the id of every group a user belongs to, once per matching pair, so the
            // same group can appear several times.
            List<int> allUserGroups = new List<int>();
            foreach(int userId in userIds)
            {
                foreach (int groupId in groupIds)
                {
                    if (await _adminApiClients.Groups.IsUserMemberOfGroupAsync(groupId, userId))
                    {
                        allUserGroups.Add(groupId);
                    }
                }
            } 

            // True when the count of distinct groups reached is at least the number of users:
            // users 1 and 2 both only in group 10 give [10, 10], 1 distinct below 2, so false;
            // user 1 in 10 and user 2 in 20 give 2, so true; an empty userIds gives 0 >= 0, true.
            return allUserGroups.Distinct().Count() >= userIds.Length;
        }

        public Task<Guid> SendForgotPasswordMail(NorneniaUser user, string resetLink, string hostName, string contactUrl, string contactEmail, string contactText)
        {
            // Passes no culture, so the template language is always the user's Language.
            return SendTemplateMail(forgotPasswordTemplateId, "resetLink", resetLink, user, hostName, contactUrl, contactEmail, contactText);
        }

        public Task<Guid> SendRegistrationMail(NorneniaUser user, string registrationLink, string hostName, string contactUrl, string contactEmail, string contactText, string culture = null)
        {
            return SendTemplateMail(registrationTemplateId, "registrationLink", registrationLink, user, hostName, contactUrl, contactEmail, contactText, culture);
        }

        /// <summary>
        /// Builds the template values from the host name, a contact object with supportEmail,
        /// helpDeskLink and helpDeskLinkText, and the link under linkName; an explicit culture wins
        /// over user.Language.
        /// </summary>
        private Task<Guid> SendTemplateMail(string templateId, string linkName, string link, NorneniaUser user, string hostName, string contactUrl, string contactEmail, string contactText, string culture = null)
        {
            return _adminApiClients.TextTemplates.SendTemplateEmailAsync(
                new SendTemplateEmailRequestDTO(null, null, null, null, null, null, "Nornenia.SendByEmail")
                {
                    RecipientId = user.Name,
                    RecipientName = user.FullName,
                    RecipientAddress = user.EmailAddress,
                    TemplateCulture = culture ?? user.Language,
                    TemplateId = templateId,
                    TemplateValues = new Dictionary<string, object>()
                        {
                            {templateHostnameKey, hostName },
                            {templateContactInfoKey, new {
                                supportEmail = contactEmail,
                                helpDeskLink = contactUrl,
                                helpDeskLinkText = contactText
                            } },
                            {linkName, link }
                        },
                    Priority = Priority.Medium
                }
            );
        }

        /// <summary>
        /// Replaces the securityStamp field with a single-operation patch, like the other setters.
        /// </summary>
        public Task<UserLocalLoginInfo> SetSecurityStampAsync(int id, string securityStamp)
        {
            return _adminApiClients.Users.UpdateLoginInfoAsync(id, new List<Operation> {
                new Operation { Op = "replace", Path = "securityStamp", Value = securityStamp }
            });
        }

    }
}
