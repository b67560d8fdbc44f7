using cyroRel.API;
using cyroRel.Common.Templates;
using cyroRel.Utils;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Http;
using MimeKit;
using Newtonsoft.Json;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.EnterpriseServices.Extensions;
/// <summary>
/// Holds no state and every member is static, so each result depends only on the arguments and on
/// the services passed in.
/// </summary>
public static class ShareExtensions
{
    /// <summary>
    /// Maps each negative client-side user id to the UnifyUser it stands for on the server, so that
    /// permission building can swap placeholder ids for real users. Calls run one after another,
    /// one email check per external user and then either a lookup or an add.
    /// </summary>
    public static async Task<Dictionary<int, UnifyUser>> InviteExternalUsers(
        this IList<ISharePrincipalDTO> principals,
        string itemUri,
        IHierarchyProvider provider,
        IPrincipalService principalService)
    {
        ArgumentNullException.ThrowIfNull(principals);
        ArgumentNullException.ThrowIfNull(itemUri);
        ArgumentNullException.ThrowIfNull(provider);
        ArgumentNullException.ThrowIfNull(principalService);

        // Only user principals with an id below zero are treated as external. Users() has already
        // unwrapped SharePrincipalDTO entries, so wrapped users are covered too.
        var externalUsers = principals.Users().Where(p => p.Id < 0).ToList();
        if (externalUsers.Count == 0)
        {
            // Returns null rather than an empty dictionary when there is nothing to invite, so
            // callers must handle a null map.
            return null;
        }

        Dictionary<int, UnifyUser> dict = new Dictionary<int, UnifyUser>();
        foreach (var externalUser in externalUsers)
        {
            // Only an explicit Failure throws here; any other outcome goes on to read Result.
            var isEmailUniqueResult = await provider.User_IsEmailUniqueForCreateAsync(itemUri, externalUser.Email);
            if (isEmailUniqueResult.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new ApiException(
                    "Cannot check if E-Mail to create external User is unique",
                    LoggingEvents.EXTERNAL_USER_ERROR,
                    StatusCodes.Status500InternalServerError);
            }

            // When the check returns true, the code reuses the principal already registered under
            // that email instead of adding a new one. If no principal is found, it throws.
            if (isEmailUniqueResult.Result)
            {
                var userPrincipal = await principalService.GetPrincipalByUserEmail(externalUser.Email);
                if (userPrincipal != null)
                {
                    // Dictionary.Add throws if two external entries carry the same negative id, so
                    // placeholder ids must be distinct within one request.
                    dict.Add(externalUser.Id, new UnifyUser(userPrincipal.Id, userPrincipal.Email, userPrincipal.DisplayName));
                    continue;
                }

                throw new ApiException(
                    "External User with E-Mail already registered, but cannot fetch UserInfo",
                    LoggingEvents.EXTERNAL_USER_ERROR,
                    StatusCodes.Status500InternalServerError);
            }

            var addResult = await provider.User_AddExternalAsync(itemUri, externalUser.Email, externalUser.DisplayName);
            if (addResult.OperationResult != HierarchyProviderOperationResult.Success)
            {
                // A failed add still records the id, with a null user, so the later lookup by id
                // finds the key and gets null instead of a missing entry.
                dict.Add(externalUser.Id, null);
                continue;
            }

            dict.Add(externalUser.Id, addResult.Result);
        }

        return dict;
    }

    /// <summary>
    /// Flattens the principals into plain user entries. Group-typed items are dropped first.
    /// Wrapped SharePrincipalDTO items are unwrapped when their inner principal is a user, which
    /// loses their per-entry ACL. Bare ShareUserPrincipalDTO items pass through unchanged, and
    /// anything else throws.
    /// </summary>
    public static IList<ShareUserPrincipalDTO> Users(this IList<ISharePrincipalDTO> principals)
        => principals
        .Where(p => p.Type != SharePrincipalType.Group)
        .Select(p =>
        {
            if (p is SharePrincipalDTO sharePrincipal)
            {
                // Wrapped groups become null here and are removed by the Where below. The cast
                // depends on ToSharePrincipal turning a UserPrincipalDTO into a
                // ShareUserPrincipalDTO.
                return sharePrincipal.Principal.Type != PrincipalType.User ? null : (ShareUserPrincipalDTO)sharePrincipal.Principal.ToSharePrincipal();
            }

            if (p is ShareUserPrincipalDTO share)
            {
                return share;
            }

            throw new ApiException(
                $"Cannot filter by ISharePrincipalType {p.Type}",
                LoggingEvents.SHARE_ERROR,
                StatusCodes.Status500InternalServerError);
        })
        .Where(p => p != null)
        .ToList();

    /// <summary>
    /// Mirror of Users for groups: drops user-typed items, unwraps wrapped groups, keeps bare
    /// ShareGroupPrincipalDTO items, and throws on anything else.
    /// </summary>
    public static IList<ShareGroupPrincipalDTO> Groups(this IList<ISharePrincipalDTO> principals)
        => principals
        .Where(p => p.Type != SharePrincipalType.User)
        .Select(p =>
        {
            if (p is SharePrincipalDTO sharePrincipal)
            {
                // Wrapped users become null and are filtered out below. The cast relies on a
                // GroupPrincipalDTO converting to a ShareGroupPrincipalDTO.
                return sharePrincipal.Principal.Type != PrincipalType.Group ? null : (ShareGroupPrincipalDTO)sharePrincipal.Principal.ToSharePrincipal();
            }

            if (p is ShareGroupPrincipalDTO share)
            {
                return share;
            }

            throw new ApiException(
                $"Cannot filter by ISharePrincipalType {p.Type}",
                LoggingEvents.SHARE_ERROR,
                StatusCodes.Status500InternalServerError);
        })
        .Where(p => p != null)
        .ToList();

    /// <summary>
    /// Goes the other way from Users: every non-group entry ends up wrapped as a SharePrincipalDTO
    /// carrying an ACL. The trailing filter removes wrapped entries whose inner principal is a
    /// group.
    /// </summary>
    public static IList<SharePrincipalDTO> ShareUsers(
        this IList<ISharePrincipalDTO> principals,
        ShareAccessControlListType defaultAcl)
        => principals
        .Where(p => p.Type != SharePrincipalType.Group)
        .Select(p =>
        {
            if (p is SharePrincipalDTO share)
            {
                return share;
            }

            if (p == null)
            {
                throw new ApiException(
                    $"Cannot filter by ISharePrincipalType {p.Type}",
                    LoggingEvents.SHARE_ERROR,
                    StatusCodes.Status500InternalServerError);
            }

            // Bare share principals have no ACL of their own, so they take the share-wide default.
            // Only wrapped entries can reach the permission builders with a null Acl.
            return new SharePrincipalDTO
            {
                Principal = p.ToPrincipal(),
                Acl = defaultAcl,
            };
        })
        .Where(p => p.Principal.Type != PrincipalType.Group)
        .ToList();

    /// <summary>
    /// Group counterpart of ShareUsers. The trailing filter removes wrapped entries whose inner
    /// principal is a user.
    /// </summary>
    public static IList<SharePrincipalDTO> ShareGroups(
        this IList<ISharePrincipalDTO> principals,
        ShareAccessControlListType defaultAcl)
        => principals
        .Where(p => p.Type != SharePrincipalType.User)
        .Select(p =>
        {
            if (p is SharePrincipalDTO share)
            {
                return share;
            }

            if (p == null)
            {
                throw new ApiException(
                    $"Cannot filter by ISharePrincipalType {p.Type}",
                    LoggingEvents.SHARE_ERROR,
                    StatusCodes.Status500InternalServerError);
            }

            return new SharePrincipalDTO
            {
                Principal = p.ToPrincipal(),
                Acl = defaultAcl,
            };
        })
        .Where(p => p.Principal.Type != PrincipalType.User)
        .ToList();

    /// <summary>
    /// Field-by-field copy into the share shape. A group keeps only Id, TenantId and DisplayName.
    /// Any other principal class throws.
    /// </summary>
    private static ISharePrincipalDTO ToSharePrincipal(this IPrincipalDTO p)
    {
        if (p is UserPrincipalDTO userPrincipal)
        {
            return new ShareUserPrincipalDTO
            {
                Id = userPrincipal.Id,
                TenantId = userPrincipal.TenantId,
                Description = userPrincipal.Description,
                DisplayName = userPrincipal.DisplayName,
                Email = userPrincipal.Email,
            };
        }

        if (p is GroupPrincipalDTO groupPrincipal)
        {
            return new ShareGroupPrincipalDTO
            {
                Id = groupPrincipal.Id,
                TenantId = groupPrincipal.TenantId,
                DisplayName = groupPrincipal.DisplayName,
            };
        }

        throw new ApiException(
            $"Cannot convert IPrincipalType {p.Type}",
            LoggingEvents.SHARE_ERROR,
            StatusCodes.Status500InternalServerError);
    }

    /// <summary>
    /// Inverse of ToSharePrincipal with the same field sets. Groups carry no Description or Email
    /// in either direction.
    /// </summary>
    private static IPrincipalDTO ToPrincipal(this ISharePrincipalDTO p)
    {
        if (p is ShareUserPrincipalDTO userPrincipal)
        {
            return new UserPrincipalDTO
            {
                Id = userPrincipal.Id,
                TenantId = userPrincipal.TenantId,
                Description = userPrincipal.Description,
                DisplayName = userPrincipal.DisplayName,
                Email = userPrincipal.Email,
            };
        }

        if (p is ShareGroupPrincipalDTO groupPrincipal)
        {
            return new GroupPrincipalDTO
            {
                Id = groupPrincipal.Id,
                TenantId = groupPrincipal.TenantId,
                DisplayName = groupPrincipal.DisplayName,
            };
        }

        throw new ApiException(
            $"Cannot convert ISharePrincipalType {p.Type}",
            LoggingEvents.SHARE_ERROR,
            StatusCodes.Status500InternalServerError);
    }

    /// <summary>
    /// Builds the document share record. A null Expires becomes the SharedForever sentinel, and an
    /// expiry is stored as local time. CreatedOn is the server's local clock, and the creator is
    /// the calling principal. The share ACL is used twice: as the default for bare principals and
    /// as the fallback for wrapped ones with a null Acl. For example, with share ACL Edit and a
    /// wrapped user 7 without an Acl, user 7 is granted read and modify.
    /// </summary>
    public static DocumentShareInfo ToDocumentShareInfo(
        this ShareDTO share,
        string itemUri,
        string shareAs,
        IPrincipalDTO principal,
        IDictionary<int, UnifyUser> externalUsers)
    {
        ArgumentNullException.ThrowIfNull(share);
        ArgumentNullException.ThrowIfNull(itemUri);
        ArgumentNullException.ThrowIfNull(principal);

        return new()
        {
            ItemUri = itemUri,
            SharedName = shareAs,
            SharedUntil = share.Action.Expires?.LocalDateTime ?? HierarchyItemShareInfo.SharedForever,
            CreatedOn = DateTime.Now,
            CreatorId = principal.Id,
            UserPermissions = ToUserDocumentPermissions(share.Principals.ShareUsers(share.Action.Acl), share.Action.Acl, externalUsers),
            GroupPermissions = ToGroupDocumentPermissions(share.Principals.ShareGroups(share.Action.Acl), share.Action.Acl),
        };
    }

    /// <summary>
    /// Negative ids are replaced through the external user map from InviteExternalUsers. Positive
    /// ids become a UnifyUser with a null email, carrying only id and display name. ToDictionary
    /// throws if two entries produce equal keys.
    /// </summary>
    private static Dictionary<UnifyUser, DocumentAllowedActions> ToUserDocumentPermissions(
        this IList<SharePrincipalDTO> sharePrincipals,
        ShareAccessControlListType defaultAcl,
        IDictionary<int, UnifyUser> externalUsers) => sharePrincipals.ToDictionary(
            share => share.Principal.Id < 0 ? externalUsers.Get(share.Principal.Id) : new UnifyUser(share.Principal.Id, null, share.Principal.DisplayName),
            share => ToDocumentAllowedActions(share.Acl.GetValueOrDefault(defaultAcl)));

    /// <summary>
    /// Groups are keyed by a new UnifyGroup built from id and display name. Equal keys make
    /// ToDictionary throw.
    /// </summary>
    private static Dictionary<UnifyGroup, DocumentAllowedActions> ToGroupDocumentPermissions(
        this IList<SharePrincipalDTO> sharePrincipals,
        ShareAccessControlListType defaultAcl) => sharePrincipals.ToDictionary(
            share => new UnifyGroup(share.Principal.Id, null, share.Principal.DisplayName),
            share => ToDocumentAllowedActions(share.Acl.GetValueOrDefault(defaultAcl)));

    /// <summary>
    /// Read is always granted. Modify follows the Edit flag: an ACL carrying Edit yields read plus
    /// modify, and one without it yields read only.
    /// </summary>
    private static DocumentAllowedActions ToDocumentAllowedActions(this ShareAccessControlListType acl)
        => new()
        {
            ReadIsAllowed = true,
            ModifyDocumentIsAllowed = acl.HasFlag(ShareAccessControlListType.Edit),
        };

    public static ElementShareInfo ToElementShareInfo(
        this ShareDTO share,
        string itemUri,
        string shareAs,
        IPrincipalDTO principal,
        IDictionary<int, UnifyUser> externalUsers)
    {
        ArgumentNullException.ThrowIfNull(share);
        ArgumentNullException.ThrowIfNull(itemUri);
        ArgumentNullException.ThrowIfNull(principal);

        return new()
        {
            ItemUri = itemUri,
            SharedName = shareAs,
            SharedUntil = share.Action.Expires?.LocalDateTime ?? HierarchyItemShareInfo.SharedForever,
            CreatedOn = DateTime.Now,
            CreatorId = principal.Id,
            UserPermissions = ToUserElementPermissions(share.Principals.ShareUsers(share.Action.Acl), share.Action.Acl, externalUsers),
            GroupPermissions = ToGroupElementPermissions(share.Principals.ShareGroups(share.Action.Acl), share.Action.Acl),
        };
    }

    /// <summary>
    /// Same key rules as the document version: external ids resolved through the map, others built
    /// from id and display name.
    /// </summary>
    private static Dictionary<UnifyUser, ElementAllowedActions> ToUserElementPermissions(
        this IList<SharePrincipalDTO> sharePrincipals,
        ShareAccessControlListType defaultAcl,
        IDictionary<int, UnifyUser> externalUsers) => sharePrincipals.ToDictionary(
            share => share.Principal.Id < 0 ? externalUsers.Get(share.Principal.Id) : new UnifyUser(share.Principal.Id, null, share.Principal.DisplayName),
            share => ToElementAllowedActions(share.Acl.GetValueOrDefault(defaultAcl)));

    private static Dictionary<UnifyGroup, ElementAllowedActions> ToGroupElementPermissions(
        this IList<SharePrincipalDTO> sharePrincipals,
        ShareAccessControlListType defaultAcl) => sharePrincipals.ToDictionary(
            share => new UnifyGroup(share.Principal.Id, null, share.Principal.DisplayName),
            share => ToElementAllowedActions(share.Acl.GetValueOrDefault(defaultAcl)));

    /// <summary>
    /// Creating child documents or elements needs Edit or Delete, while deleting children needs
    /// Delete. So an Edit-only ACL allows read and create but no delete.
    /// </summary>
    private static ElementAllowedActions ToElementAllowedActions(this ShareAccessControlListType acl)
        => new()
        {
            ReadIsAllowed = true,
            CreateNewChildDocumentIsAllowed = acl.HasFlag(ShareAccessControlListType.Delete) || acl.HasFlag(ShareAccessControlListType.Edit),
            CreateNewChildElementIsAllowed = acl.HasFlag(ShareAccessControlListType.Delete) || acl.HasFlag(ShareAccessControlListType.Edit),
            DeleteChildDocumentsIsAllowed = acl.HasFlag(ShareAccessControlListType.Delete),
            DeleteChildElementsIsAllowed = acl.HasFlag(ShareAccessControlListType.Delete),
        };

    /// <summary>
    /// Renders the link-notification template in the client's configured language and pairs it with
    /// the resolved recipient addresses. Folders and documents both appear in the template items,
    /// because onlyDocs is false. The subject comes from the rendered template's "subject" argument
    /// and the body from its content.
    /// </summary>
    public static async Task<SendNotificationRequestDTO> ToSendNotificationRequestDTO(
        this ShareDTO share,
        IHierarchyProvider provider,
        IPrincipalService principalService)
    {
        if (provider == null)
        {
            throw new ApiException(
                "provider can't be null here.",
                LoggingEvents.SHARE_ERROR,
                StatusCodes.Status500InternalServerError);
        }

        if (principalService == null)
        {
            throw new ApiException(
                "principalService can't be null here.",
                LoggingEvents.SHARE_ERROR,
                StatusCodes.Status500InternalServerError);
        }

        // Culture comes from the client settings' language, which is fetched before the render
        // call.
        HierarchyProviderResult<TemplateRenderResult> result = await provider.Template_RenderAsync(new TemplateContext
        {
            Culture = (await provider.Setting_GetClientSettingsAsync()).Result.ClientSettings.Language,
            TemplateId = "hs.cyrorel.commandaction.sendasemaillinks",
            Values = CreateTemplateShareValues(share, false),
        });

        if (result.OperationResult != HierarchyProviderOperationResult.Success)
        {
            throw new ApiException(
                "Unable to render template hs.cyrorel.commandaction.sendasemaillinks for share notification.",
                LoggingEvents.SHARE_NOTIFY_ERROR,
                StatusCodes.Status500InternalServerError);
        }

        // Recipients are resolved only after a successful render, so a render failure never
        // triggers group lookups.
        return new SendNotificationRequestDTO
        {
            Recipients = await share.Principals.ToRecipients(provider, principalService),
            Subject = result.Result.Arguments["subject"],
            Body = result.Result.Content,
        };
    }

    /// <summary>
    /// Like ToSendNotificationRequestDTO but for sending the documents themselves. Template items
    /// are limited to documents. ItemUris holds the original document URIs, and SendPdf is set only
    /// for the Pdf share type.
    /// </summary>
    public static async Task<SendDocumentsRequestDTO> ToSendDocumentsRequestDTO(
        this ShareDTO share,
        IHierarchyProvider provider,
        IPrincipalService principalService)
    {
        if (provider == null)
        {
            throw new ApiException(
                "provider can't be null here.",
                LoggingEvents.SHARE_ERROR,
                StatusCodes.Status500InternalServerError);
        }

        if (principalService == null)
        {
            throw new ApiException(
                "principalService can't be null here.",
                LoggingEvents.SHARE_ERROR,
                StatusCodes.Status500InternalServerError);
        }

        HierarchyProviderResult<TemplateRenderResult> result = await provider.Template_RenderAsync(new TemplateContext
        {
            Culture = (await provider.Setting_GetClientSettingsAsync()).Result.ClientSettings.Language,
            TemplateId = "hs.cyrorel.commandaction.sendasemail",
            Values = CreateTemplateShareValues(share, true),
        });

        if (result.OperationResult != HierarchyProviderOperationResult.Success)
        {
            throw new ApiException(
                "Unable to render template hs.cyrorel.commandaction.sendasemail for share notification.",
                LoggingEvents.SHARE_NOTIFY_ERROR,
                StatusCodes.Status500InternalServerError);
        }

        return new SendDocumentsRequestDTO
        {
            Recipients = await share.Principals.ToRecipients(provider, principalService),
            Subject = result.Result.Arguments["subject"],
            Body = result.Result.Content,
            ItemUris = share.ToDocumentItemUriArray(),
            SendPdf = (share.Action.Type == ShareType.Pdf),
        };
    }

    /// <summary>
    /// Builds a draft .eml for the share and returns it as a MemoryStream positioned at the start.
    /// The caller owns and must dispose the stream, while the MimeMessage is disposed when this
    /// method returns. Email shares carry only the rendered link body; Attachment and Pdf shares
    /// also embed each document. Any other share type throws ArgumentOutOfRangeException.
    /// </summary>
    public static async Task<Stream> ToEmlStream(
        this ShareDTO share,
        IHierarchyProvider provider,
        IPrincipalService principalService,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(share);
        ArgumentNullException.ThrowIfNull(provider);
        ArgumentNullException.ThrowIfNull(principalService);

        using MimeMessage message = new MimeMessage();

        // Both builders yield a SendNotificationRequestDTO, so only recipients, subject and body
        // are used below.
        SendNotificationRequestDTO args = share.Action.Type switch
        {
            ShareType.Attachment or ShareType.Pdf => await share.ToSendDocumentsRequestDTO(provider, principalService),
            ShareType.Email => await share.ToSendNotificationRequestDTO(provider, principalService),
            _ => throw new ArgumentOutOfRangeException($"Share Type {share.Action.Type} is not supported for EML Download!"),
        };

        // Each resolved email address doubles as the mailbox display name.
        message.To.AddRange(args.Recipients.Select(r => new MailboxAddress(r, r)));
        message.Subject = args.Subject;
        BodyBuilder body = new() { HtmlBody = args.Body };

        // embed documents if any
        if (share.Action.Type != ShareType.Email)
        {
            // Only entries whose URI has a document id are attached. Keys are item URIs and values
            // are display names used as file names.
            foreach (KeyValuePair<string, string> row in CreateItemsDictionary(share.Names, share.ItemUris, true))
            {
                HierarchyProviderResult<Stream> docResult = share.Action.Type switch
                {
                    ShareType.Attachment => await provider.Document_GetStreamAsync(row.Key, true, null),
                    ShareType.Pdf => await ((HierarchyProvider)provider).Document_GetPdfStreamAsync(row.Key, true, null),
                    _ => throw new ArgumentOutOfRangeException($"Share Type {share.Action.Type} is not supported for EML Download!"),
                };

                // For PDF shares the file name gets a .pdf extension. For example, "Report.docx"
                // becomes "Report.pdf", and a name without an extension just gains one.
                string nameWithExtension = share.Action.Type == ShareType.Pdf ? Path.ChangeExtension(row.Value, ".pdf") : row.Value;
                await body.Attachments.AddAsync(nameWithExtension, docResult.Result, cancellationToken);
            }
        }

        // The X-Unsent header asks mail clients that honour it to open the message as an editable,
        // unsent draft.
        message.Headers.Add("X-Unsent", "1");
        message.Body = body.ToMessageBody();

        MemoryStream ms = new MemoryStream();

        await message.WriteToAsync(ms, cancellationToken);
        // The stream is rewound after writing, so a reader starts at the first byte instead of the
        // end.
        ms.Position = 0;

        return ms;
    }

    /// <summary>
    /// Builds the template value bag. "items" holds a JSON string mapping item URI to name, and
    /// "message" holds the share text. Each key is added only when it has content, so an empty
    /// share yields an empty dictionary. For example, URIs ["u1"] with names ["A"] give items =
    /// {"u1":"A"}.
    /// </summary>
    public static Dictionary<string, object> CreateTemplateShareValues(ShareDTO share, bool onlyDocs)
    {
        if (share == null)
        {
            throw new ApiException(
                 "share can't be null here.",
                 LoggingEvents.SHARE_ERROR,
                 StatusCodes.Status500InternalServerError);
        }

        Dictionary<string, object> values = new Dictionary<string, object>();

        Dictionary<string, string> items = CreateItemsDictionary(share.Names, share.ItemUris, onlyDocs);
        if (items.Count > 0)
        {
            values.Add("items", JsonConvert.SerializeObject(items));
        }

        if (!string.IsNullOrEmpty(share.Message))
        {
            values.Add("message", share.Message);
        }

        return values;
    }

    /// <summary>
    /// Pairs item URIs with names by position, so both sequences must be in the same order and of
    /// equal length or it throws. With onlyDocs set, only URIs whose parsed ItemURI has a document
    /// id are kept. Duplicate URIs make ToDictionary throw.
    /// </summary>
    public static Dictionary<string, string> CreateItemsDictionary(IEnumerable<string> names, IEnumerable<string> itemUris, bool onlyDocs)
    {
        if (names == null)
        {
            throw new ApiException(
                 "names can't be null here.",
                 LoggingEvents.SHARE_ERROR,
                 StatusCodes.Status500InternalServerError);
        }

        if (itemUris == null)
        {
            throw new ApiException(
                 "itemUris can't be null here.",
                 LoggingEvents.SHARE_ERROR,
                 StatusCodes.Status500InternalServerError);
        }

        List<string> items = itemUris.ToList();
        List<string> namesList = names.ToList();
        if (namesList.Count != items.Count)
        {
            throw new ApiException(
                      "Unable to create items dictionary for template rendering since the amount of names doesn't math the amount of itemUris.",
                      LoggingEvents.SHARE_ERROR,
                      StatusCodes.Status500InternalServerError);
        }

        // With onlyDocs false the first operand short-circuits, so URIs are parsed only when
        // filtering is actually needed.
        var kvps = items.Select((itemUri, index) => new KeyValuePair<string, string>(itemUri, namesList[index]))
            .Where(kvp => (onlyDocs && new ItemURI(kvp.Key).HasEid) || !onlyDocs);

        return kvps.ToDictionary(k => k.Key, v => v.Value);
    }

    public static IEnumerable<string> ToDocumentItemUriArray(this ShareDTO share)
    {
        ArgumentNullException.ThrowIfNull(share);

        return share.ItemUris
             .Select(itemUri => new ItemURI(itemUri).ToOriginalItemUri())
             .Where(itemUri => itemUri.Contains("@eid", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Concatenates the addresses of all principals in list order. Duplicates are kept, so a user
    /// listed directly and also inside a group appears twice. Principals are resolved one at a
    /// time.
    /// </summary>
    private static async Task<IEnumerable<string>> ToRecipients(
        this IList<ISharePrincipalDTO> principals,
        IHierarchyProvider provider,
        IPrincipalService principalService)
    {
        List<string> recipients = new List<string>();

        foreach (ISharePrincipalDTO principal in principals)
        {
            recipients.AddRange(await principal.ToRecipients(provider, principalService));
        }

        return recipients;
    }

    /// <summary>
    /// Users give their own email. Groups are expanded through the provider to member ids, then to
    /// addresses through the principal service. Wrapped entries are converted to the share shape
    /// and resolved again by recursion.
    /// </summary>
    private static async Task<IEnumerable<string>> ToRecipients(
        this ISharePrincipalDTO principal,
        IHierarchyProvider provider,
        IPrincipalService principalService)
    {
        if (principal is ShareUserPrincipalDTO userPrincipal)
        {
            return new[] { userPrincipal.Email };
        }

        if (principal is ShareGroupPrincipalDTO groupPrincipal)
        {
            List<string> recipients = new List<string>();
            HierarchyProviderResult<UnifyGroup> result = await provider.UserGroup_GetGroupsAndUsersByGroupIdAsync(groupPrincipal.Id);

            // A failed or empty group lookup is not an error. The group simply contributes no
            // recipients.
            if (result.OperationResult == HierarchyProviderOperationResult.Success && result.Result != null)
            {
                List<int> userIdList = result.Result.Users.Select(u => u.ID).ToList();
                foreach (UserPrincipalDTO user in await principalService.GetPrincipalsSummaryByUserIds(userIdList))
                {
                    recipients.Add(user.Email);
                }
            }

            return recipients;
        }

        if (principal is SharePrincipalDTO sharePrincipal)
        {
            return await sharePrincipal.Principal.ToSharePrincipal().ToRecipients(provider, principalService);
        }

        throw new ApiException(
            $"Cannot convert to recipients: Unknown ISharePrincipalType {principal.Type}",
            LoggingEvents.SHARE_ERROR,
            StatusCodes.Status500InternalServerError);
    }

    /// <summary>
    /// Rebuilds an API ShareDTO from a stored share. The item URI goes through the secureItemUri
    /// callback, and the action is always an access-only Link share. The default ACL is the one
    /// most principals carry.
    /// </summary>
    public static async Task<ShareDTO> ToDTO<T>(
        this T shareInfo,
        Func<string, string> secureItemUri,
        IPrincipalService principalService)
        where T : HierarchyItemShareInfo
    {
        ArgumentNullException.ThrowIfNull(shareInfo);
        ArgumentNullException.ThrowIfNull(secureItemUri);
        ArgumentNullException.ThrowIfNull(principalService);

        // User principals come first, each fetched from the principal service, followed by group
        // principals built from stored id and name.
        IList<ISharePrincipalDTO> principals = shareInfo switch
        {
            ElementShareInfo element => (await element.UserPermissions.ToSharePrincipals(principalService)).Concat(element.GroupPermissions.ToSharePrincipals()).ToList(),
            DocumentShareInfo document => (await document.UserPermissions.ToSharePrincipals(principalService)).Concat(document.GroupPermissions.ToSharePrincipals()).ToList(),
            _ => throw new ApiException(
                "Cannot convert unknown HierarchyItemShareInfo to ShareDTO",
                LoggingEvents.SHARE_ERROR,
                StatusCodes.Status500InternalServerError),
        };

        ShareAccessControlListType defaultAcl = principals.ToDefaultAcl();

        return new ShareDTO
        {
            ItemUris = new[] { secureItemUri(shareInfo.ItemUri) },
            Action = new ShareActionDTO
            {
                AllowedFlags = AllowedShareAction.Access,
                Acl = defaultAcl,
                Type = ShareType.Link,
                ShareAs = new[] { shareInfo.SharedName },
                Expires = shareInfo.SharedUntil.Date == HierarchyItemShareInfo.SharedForever.Date ? null : new DateTime(shareInfo.SharedUntil.Ticks, DateTimeKind.Local),
            },
            Principals = principals,
        };
    }

    /// <summary>
    /// One awaited lookup per user id. The resulting Principal is whatever the service returns for
    /// that id.
    /// </summary>
    private static async Task<IList<ISharePrincipalDTO>> ToSharePrincipals(
        this IDictionary<UnifyUser, ElementAllowedActions> permissions,
        IPrincipalService principalService)
    {
        ArgumentNullException.ThrowIfNull(permissions);
        ArgumentNullException.ThrowIfNull(principalService);

        List<ISharePrincipalDTO> principals = new List<ISharePrincipalDTO>();

        foreach (KeyValuePair<UnifyUser, ElementAllowedActions> principal in permissions)
        {
            ShareAccessControlListType? acl = principal.Value.ToAcl();
            principals.Add(new SharePrincipalDTO
            {
                Principal = await principalService.GetPrincipalByUserId(principal.Key.ID),
                Acl = acl,
            });
        }

        return principals;
    }

    /// <summary>
    /// Stored groups become GroupPrincipalDTO entries with only id and display name; TenantId stays
    /// unset.
    /// </summary>
    private static IList<ISharePrincipalDTO> ToSharePrincipals(this IDictionary<UnifyGroup, ElementAllowedActions> permissions)
    {
        ArgumentNullException.ThrowIfNull(permissions);

        List<ISharePrincipalDTO> principals = new List<ISharePrincipalDTO>();

        foreach (KeyValuePair<UnifyGroup, ElementAllowedActions> principal in permissions)
        {
            ShareAccessControlListType? acl = principal.Value.ToAcl();
            principals.Add(new SharePrincipalDTO
            {
                Principal = new GroupPrincipalDTO
                {
                    Id = principal.Key.ID,
                    DisplayName = principal.Key.DisplayName,
                },
                Acl = acl,
            });
        }

        return principals;
    }

    private static async Task<IList<ISharePrincipalDTO>> ToSharePrincipals(
        this IDictionary<UnifyUser, DocumentAllowedActions> permissions,
        IPrincipalService principalService)
    {
        ArgumentNullException.ThrowIfNull(permissions);
        ArgumentNullException.ThrowIfNull(principalService);

        List<ISharePrincipalDTO> principals = new List<ISharePrincipalDTO>();

        foreach (KeyValuePair<UnifyUser, DocumentAllowedActions> principal in permissions)
        {
            ShareAccessControlListType? acl = principal.Value.ToAcl();
            principals.Add(new SharePrincipalDTO
            {
                Principal = await principalService.GetPrincipalByUserId(principal.Key.ID),
                Acl = acl,
            });
        }

        return principals;
    }

    private static IList<ISharePrincipalDTO> ToSharePrincipals(this IDictionary<UnifyGroup, DocumentAllowedActions> permissions)
    {
        ArgumentNullException.ThrowIfNull(permissions);

        List<ISharePrincipalDTO> principals = new List<ISharePrincipalDTO>();

        foreach (KeyValuePair<UnifyGroup, DocumentAllowedActions> principal in permissions)
        {
            ShareAccessControlListType? acl = principal.Value.ToAcl();
            principals.Add(new SharePrincipalDTO
            {
                Principal = new GroupPrincipalDTO
                {
                    Id = principal.Key.ID,
                    DisplayName = principal.Key.DisplayName,
                },
                Acl = acl,
            });
        }

        return principals;
    }

    /// <summary>
    /// Picks the ACL shared by the most principals, counting a null Acl as View. An empty list
    /// gives View. OrderByDescending is stable, so a tie goes to the ACL seen first: [Edit, View,
    /// Edit] gives Edit, and [Edit, View] also gives Edit. Every entry must be a SharePrincipalDTO
    /// for the cast, which holds for lists built by ToDTO.
    /// </summary>
    private static ShareAccessControlListType ToDefaultAcl(this IList<ISharePrincipalDTO> principals)
        => principals.Count <= 0
        ? ShareAccessControlListType.View
        : principals
        .GroupBy(principal => ((SharePrincipalDTO)principal)?.Acl ?? ShareAccessControlListType.View)
        .OrderByDescending(group => group.Count())
        .Select(group => group.Key)
        .First();

    /// <summary>
    /// Reads the element flags back into the strongest matching ACL. All five flags give Delete,
    /// read plus both create flags give Edit, read alone gives View, and no read gives null.
    /// </summary>
    private static ShareAccessControlListType? ToAcl(this ElementAllowedActions actions)
        => actions.ReadIsAllowed && actions.CreateNewChildDocumentIsAllowed && actions.CreateNewChildElementIsAllowed && actions.DeleteChildDocumentsIsAllowed && actions.DeleteChildElementsIsAllowed
        ? ShareAccessControlListType.Delete
        : actions.ReadIsAllowed && actions.CreateNewChildDocumentIsAllowed && actions.CreateNewChildElementIsAllowed
        ? ShareAccessControlListType.Edit
        : actions.ReadIsAllowed
        ? ShareAccessControlListType.View
        : null;

    /// <summary>
    /// Read plus modify gives Edit, read alone gives View, and without read the result is null.
    /// </summary>
    private static ShareAccessControlListType? ToAcl(this DocumentAllowedActions actions)
    {
        ArgumentNullException.ThrowIfNull(actions);

        return actions.ReadIsAllowed && actions.ModifyDocumentIsAllowed
            ? ShareAccessControlListType.Edit
            : actions.ReadIsAllowed
            ? ShareAccessControlListType.View
            : null;
    }

    /// <summary>
    /// Lists the ACLs a caller may grant on a document. DeleteAllowed with CreateInherited allows
    /// View, and also having ChangePermission adds Edit. Anything less allows nothing.
    /// </summary>
    public static IEnumerable<ShareAccessControlListType> ToShareAccessControlListTypeArray(this DocumentRights documentRights)
    {
        if (documentRights.HasFlag(DocumentRights.DeleteAllowed) &&
            documentRights.HasFlag(DocumentRights.CreateInherited) &&
            documentRights.HasFlag(DocumentRights.ChangePermission))
        {
            return [ShareAccessControlListType.View, ShareAccessControlListType.Edit];
        }

        if (documentRights.HasFlag(DocumentRights.DeleteAllowed) &&
            documentRights.HasFlag(DocumentRights.CreateInherited))
        {
            return [ShareAccessControlListType.View];
        }

        return [];
    }

    /// <summary>
    /// Folder version: checks are tried from strongest to weakest. Read and ModifyAllowed on top of
    /// the Edit set add Delete. The linked-create, DeleteDocument, Delete and ChangePermission set
    /// allows View and Edit. Linked-create with DeleteDocument allows View alone; otherwise the
    /// list is empty.
    /// </summary>
    public static IEnumerable<ShareAccessControlListType> ToShareAccessControlListTypeArray(this FolderRights folderRights, DocumentRights documentRights)
    {
        if (folderRights.HasFlag(FolderRights.CreateLinkedDocumentsWithoutInherit) &&
            folderRights.HasFlag(FolderRights.DeleteDocument) &&
            folderRights.HasFlag(FolderRights.Delete) &&
            documentRights.HasFlag(DocumentRights.ChangePermission) &&
            folderRights.HasFlag(FolderRights.Read) &&
            documentRights.HasFlag(DocumentRights.ModifyAllowed))
        {
            return [ShareAccessControlListType.View, ShareAccessControlListType.Edit, ShareAccessControlListType.Delete];
        }

        if (folderRights.HasFlag(FolderRights.CreateLinkedDocumentsWithoutInherit) &&
            folderRights.HasFlag(FolderRights.DeleteDocument) &&
            folderRights.HasFlag(FolderRights.Delete) &&
            documentRights.HasFlag(DocumentRights.ChangePermission))
        {
            return [ShareAccessControlListType.View, ShareAccessControlListType.Edit];
        }

        if (folderRights.HasFlag(FolderRights.CreateLinkedDocumentsWithoutInherit) &&
            folderRights.HasFlag(FolderRights.DeleteDocument))
        {
            return [ShareAccessControlListType.View];
        }

        return [];
    }

    /// <summary>
    /// The link is resolved first and the share part is then removed from the URI that
    /// GetLinkedItemUri returned, before it is turned into a string.
    /// </summary>
    public static string ToOriginalItemUri(this ItemURI itemURI)
    {
        ArgumentNullException.ThrowIfNull(itemURI);

        itemURI = itemURI.GetLinkedItemUri();
        itemURI.RemoveShare();
        return itemURI.ToString();
    }

    /// <summary>
    /// The type argument picks which principal kind is counted, such as users or groups. Only
    /// Share-type entries whose SendMail flag is set contribute their principal id.
    /// </summary>
    public static IList<int> ToListOfIdsToNotify<T>(this IList<ISharePrincipalDTO> sharePrincipals, ShareNotifyType notifyType)
        where T : IPrincipalDTO
    {
        ArgumentNullException.ThrowIfNull(sharePrincipals);

        // A null result means "no daily list", not "nobody". Only an Updated notify type yields ids,
        // and an empty list means daily but with no one marked for mail.
        return notifyType != ShareNotifyType.Updated
            ? null
            : sharePrincipals
            .Where(p => p.Type == SharePrincipalType.Share &&
                ((SharePrincipalDTO)p).Principal is T &&
                ((SharePrincipalDTO)p).SendMail)
            .Select(p => ((SharePrincipalDTO)p).Principal.Id)
            .ToList();
    }

    /// <summary>
    /// Limits mail on an Updated notify to principals that are new or changed compared with the
    /// stored share. Any other notify value, including null, which reads as Message, returns the
    /// request untouched. The request and its SharePrincipalDTO objects are changed in place and
    /// then returned.
    /// </summary>
    public static ShareDTO ToUpdatedShareDTO(this ShareDTO request, ShareDTO original)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(original);

        if (request.Notify.GetValueOrDefault(ShareNotifyType.Message) != ShareNotifyType.Updated)
        {
            return request;
        }

        IEnumerable<SharePrincipalDTO> originalPrincipals = original
            .Principals.Where(p => p.Type == SharePrincipalType.Share).Cast<SharePrincipalDTO>();

        IEnumerable<ISharePrincipalDTO> updatedPrincipals = request.Principals.Where(principal =>
        {
            if (principal.Type != SharePrincipalType.Share)
            {
                return false;
            }

            SharePrincipalDTO share = (SharePrincipalDTO)principal;

            // An entry counts as updated when no stored Share entry equals it, so the outcome
            // depends on how SharePrincipalDTO defines equality.
            return !originalPrincipals.Any(p => p.Equals(share));
        });

        if (!updatedPrincipals.Any())
        {
            // Nothing differs from the stored share, so notification is switched off entirely.
            request.Notify = ShareNotifyType.None;
            return request;
        }

        request.Principals = request
            .Principals
            .Select(principal =>
            {
                if (principal.Type != SharePrincipalType.Share)
                {
                    return principal;
                }

                var share = (SharePrincipalDTO)principal;
                // SendMail is overwritten on every Share entry, true only for updated ones, so
                // earlier flags from the client do not survive.
                share.SendMail = updatedPrincipals.Any(p => p.Equals(share));
                return share;
            })
            .ToList();

        return request;
    }
}
