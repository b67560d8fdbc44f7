/*
 * Sends e-mail through the provider's notification call on behalf of the signed-in user, either as
 * a plain message or with stored documents attached. Both public methods take the sender's display
 * name from the provider's current user and the sender address from the principal service. They
 * join the recipients with semicolons and turn a provider Failure into an ApiException. Before
 * sending, document sending checks read rights on every item and returns false at the first denied
 * or failed check.
 */
namespace cyroRel.Web.EnterpriseServices.Services
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Domain;
    using Domain.ConfigDTO;
    using Domain.DTO;
    using Domain.Services;
    using cyroRel.API;
    using Newtonsoft.Json;
    using Nornenia;
    using Nornenia.API;
    using Nornenia.Security;
    using Nornenia.Unify.Common;
    using Serilog;

    public class MailService : IMailService
    {
        /// <summary>
        /// Static logger shared by all instances, tagged with this class as its source context.
        /// </summary>
        private static readonly ILogger _logger = Log.ForContext<MailService>();
        private readonly IProvider _provider;
        private readonly IPrincipalService _principalService;

        #region Ctor

        public MailService(IProvider provider, IPrincipalService principalService)
        {
            _provider = provider;
            _principalService = principalService;
        }

        #endregion

        #region IMailService Members

        public async Task<bool> SendNotification(SendNotificationRequestDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));
            // The whole request, including recipients and body, is logged as a structured object.
            _logger.LogMethodTrace("{method} {@dto}", nameof(SendNotification), dto);

            // Recipients are joined into one string, so ["a", "b"] becomes "a;b". No item URIs are
            // passed and the PDF flag is false, so the mail carries only the subject and body.
            var result = await _provider.U.Notification_SendDocumentsAsAttachment(
                (await _provider.U.GetCurrentUser()).DisplayName,
                await getCurrentPrincipalEmail(),
                string.Join(';', dto.Recipients),
                dto.Subject,
                dto.Body,
                Array.Empty<string>(),
                false);

            // A Failure result becomes an ApiException carrying the provider's exception and the
            // request text. Any other result that is not Success falls through and yields false
            // instead of throwing.
            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new Domain.ApiException(LoggingEvents.DataProviderCallFail, result.Exception, "Could not SendNotification " + dto.ToStringEx());
            }

            return result.OperationResult == HierarchyProviderOperationResult.Success;
        }

        public async Task<bool> SendDocuments(SendDocumentsRequestDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));
            _logger.LogMethodTrace("{method} {@dto}", nameof(SendDocuments), dto);

            // A null or empty ItemUris list skips the rights check entirely and leads to a send
            // with no attachments.
            if (dto.ItemUris?.Any() == true)
            {
                foreach (var itemUri in dto.ItemUris)
                {
                    // Each item is checked one by one, in order, for Read rights for the current
                    // user.
                    var security = await _provider.U.Security_IsAllowedAsync(itemUri, DocumentRights.Read);
                    // A failed rights call counts the same as a denial. One such item stops the
                    // whole send, returns false rather than throwing, and no mail goes out, even
                    // if earlier items passed.
                    if (security.OperationResult == HierarchyProviderOperationResult.Failure || !security.Result)
                    {
                        _logger.LogWarning("User is not allowed to send document itemUri={itemUri}", itemUri);
                        return false;
                    }
                }
            }

            // Uses the same call as SendNotification. Here the item URIs are passed in their given
            // order, and SendPdf is forwarded unchanged.
            var result = await _provider.U.Notification_SendDocumentsAsAttachment(
                (await _provider.U.GetCurrentUser()).DisplayName,
                await getCurrentPrincipalEmail(),
                string.Join(";", dto.Recipients),
                dto.Subject,
                dto.Body,
                dto.ItemUris?.ToArray() ?? Array.Empty<string>(),
                dto.SendPdf);

            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new Domain.ApiException(LoggingEvents.DataProviderCallFail, result.Exception, "Could not SendDocuments " + dto.ToStringEx());
            }

            return result.OperationResult == HierarchyProviderOperationResult.Success;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gives the sender address for outgoing mail. It is the principal's Email, or a fixed
        /// fallback address when there is no principal or its Email is null.
        /// </summary>
        private async Task<string> getCurrentPrincipalEmail()
        {
            var principal = await _principalService.GetPrincipal();
            return principal?.Email ?? "noreply@mailer.example";
        }

        #endregion
    }
}
