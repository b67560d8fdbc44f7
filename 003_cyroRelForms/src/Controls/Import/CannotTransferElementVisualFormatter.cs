/*
 * Turns transfer-authorization failures, either single results or groups of them, into
 * CannotTransferElementVisual values that pair an item breadcrumb with a localized message. The
 * group overload either falls back to the single-result path or merges the messages of all its
 * results. The single-result overload routes by CannotTransferReason to a breadcrumb, security,
 * name-clash or fallback formatter. Those formatters and GetVisual are called through Me, which is
 * this instance unless the internal constructor injects a replacement. Breadcrumbs come from
 * BreadcrumbBuilderEx and messages from Builder.LocalizeMessage.
 */
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.Breadcrumb;
using cyroRel.Common.ItemOperations;
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.Import
{
    public class CannotTransferElementVisualFormatter : ICannotTransferElementVisualFormatter, ICannotTransferElementVisualFormatterInternal
    {
        public IHierarchyProvider Provider { get; }
        public IBreadcrumbBuilderEx BreadcrumbBuilderEx { get; }
        public IAuthorizeForTransferResultBuilder Builder { get; }
        /// <summary>
        /// Dispatch target for the interface-implemented steps, so a substitute passed as meForTest
        /// can intercept FormatSecurity, FormatNotUnique, FormatDefault and GetVisual while the
        /// rest of the logic still runs here.
        /// </summary>
        internal ICannotTransferElementVisualFormatterInternal Me { get; }

        public CannotTransferElementVisualFormatter(IHierarchyProvider provider, IBreadcrumbBuilderEx breadcrumbBuilderEx, IAuthorizeForTransferResultBuilder builder) : this(provider, breadcrumbBuilderEx, builder, null)
        {
        }

        internal CannotTransferElementVisualFormatter(IHierarchyProvider provider, IBreadcrumbBuilderEx breadcrumbBuilderEx, IAuthorizeForTransferResultBuilder builder, ICannotTransferElementVisualFormatterInternal meForTest) : this(provider, builder, meForTest, breadcrumbBuilderEx)
        {
        }

        /// <summary>
        /// Only builder is mandatory; a null breadcrumb builder is replaced by one created from
        /// Provider, and Provider itself is stored without a check.
        /// </summary>
        private CannotTransferElementVisualFormatter(IHierarchyProvider provider, IAuthorizeForTransferResultBuilder builder, ICannotTransferElementVisualFormatterInternal meForTest, IBreadcrumbBuilderEx breadcrumbBuilderEx)
        {
            Provider = provider;
            BreadcrumbBuilderEx = breadcrumbBuilderEx ?? new cyroRel.API.Breadcrumb.BreadcrumbBuilderEx(Provider);
            Builder = builder ?? throw new ArgumentNullException(nameof(builder));
            Me = meForTest ?? this;
        }

        public async Task<CannotTransferElementVisual> Format(AuthorizeForTransferResultGroup itemGroup)
        {
            // A group without reasons produces default, meaning no visual is shown.
            if (itemGroup.Reasons.Count() == 0)
            {
                return default;
            }
            if (itemGroup.Reasons.Count() == 1)
            {
                // With exactly one reason, the group is formatted from its first result alone,
                // using the reason-based routing below.
                return await Format(itemGroup.Results.First());
            }
            return await GetBreadcrumbVisual(itemGroup);
        }

        public async Task<CannotTransferElementVisual> Format(AuthorizeForTransferResult item)
        {
            if (item == null)
            {
                return default;
            }

            // WrongOwner, NoIndexField, DocumentPacked and ClassOfDocument get a plain breadcrumb;
            // the three rights-related reasons go to FormatSecurity; a name clash goes to
            // FormatNotUnique; anything else goes to FormatDefault.
            switch (item.Reason)
            {
                case CannotTransferReason.WrongOwner:
                case CannotTransferReason.NoIndexField:
                case CannotTransferReason.DocumentPacked:
                case CannotTransferReason.ClassOfDocument:
                    return await GetBreadcrumbVisual(item);
                case CannotTransferReason.GroupDocumentsOnly:
                case CannotTransferReason.NoCreateRight:
                case CannotTransferReason.NoPackRight:
                    return await Me.FormatSecurity(item);
                case CannotTransferReason.NameAlreadyExists:
                    return await Me.FormatNotUnique(item);
                default:
                    return await Me.FormatDefault(item);
            }
        }

        async Task<CannotTransferElementVisual> ICannotTransferElementVisualFormatterInternal.FormatSecurity(AuthorizeForTransferResult item)
        {
            if (item.ItemUri == null) { return default; }

            // The breadcrumb is loaded before the rights are inspected, so the lookup runs even
            // when the result ends up as default.
            var geBreadCrumb = await this.BreadcrumbBuilderEx.BreadCrumb_GetExAsync(item.ItemUri, null);
            var message = Builder.LocalizeMessage(item);

            // Insufficient Rights (folder or document)
            if (item.DocumentRight != Nornenia.Security.DocumentRights.NoAccess)
            {
                return CannotTransferElementVisual.Create(geBreadCrumb.bcData, message);
            }

            if (item.FolderRight != Nornenia.Security.FolderRights.NoAccess)
            {
                return CannotTransferElementVisual.Create(geBreadCrumb.bcData, message);
            }
            // Reached only when both the document right and the folder right are NoAccess.
            return default;
        }

        async Task<CannotTransferElementVisual> ICannotTransferElementVisualFormatterInternal.FormatNotUnique(AuthorizeForTransferResult item)
        {
            if (item.ItemUri == null) { return default; }

            var geBreadCrumb = await this.BreadcrumbBuilderEx.BreadCrumb_GetExAsync(item.ItemUri, null);
            var message = Builder.LocalizeMessage(item);
            return CannotTransferElementVisual.Create(geBreadCrumb.bcData, message);
        }

        async Task<CannotTransferElementVisual> ICannotTransferElementVisualFormatterInternal.FormatDefault(AuthorizeForTransferResult item)
        {
            if (item.ItemUri == null) { return default; }

            // The deleted state is computed outside the try so both the normal and the error path
            // pass the same value.
            var deleted = AuthorizeForTransferResultGroup.IsDeleted(item);
            try
            {
                // Falls back to the raw item message only when localization returns null; an empty
                // localized string is kept.
                var validMessage = Builder.LocalizeMessage(item) ?? item.Message;
                var visual = await GetBreadcrumbVisual(item.ItemUri, validMessage, item.WebDavName, deleted);
                return visual;
            }
            catch (Exception ex)
            {
                var validMessage = new string[] { item.Message, ex.Message }.JoinNotNullOrEmpty(Environment.NewLine);
                var visual = await GetBreadcrumbVisual(item.ItemUri, validMessage, item.WebDavName, deleted);
                return visual;
            }
        }

        private async Task<CannotTransferElementVisual> GetBreadcrumbVisual(AuthorizeForTransferResultGroup itemGroup)
        {
            if (itemGroup.ItemUri == null)
            {
                return default;
            }

            var messageList = new List<string>();
            foreach (var result in itemGroup.Results)
            {
                var localized = Builder.LocalizeMessage(result);
                // By operator precedence this falls back to the raw message when localization
                // returns null, or when it is empty and the result has no URI.
                if (localized == null || string.IsNullOrEmpty(localized) && string.IsNullOrEmpty(result.ItemUri))
                {
                    localized = result.Message;
                    if (string.IsNullOrEmpty(localized))
                    {
                        // An empty fallback stops the loop, so later results are dropped; for
                        // results localized as "x", null with empty message, then "y", only "x" is
                        // kept.
                        break;
                    }
                }
                messageList.Add(localized);
            }
            // ItemUri is non-null here, so this returns default only for an empty URI with no
            // collected messages.
            if (messageList.Count == 0 && string.IsNullOrEmpty(itemGroup.ItemUri))
            {
                return default;
            }

            var message = messageList.JoinNotNullOrEmpty(Environment.NewLine);
            return await GetBreadcrumbVisual(itemGroup.ItemUri, message, itemGroup.WebDavName, itemGroup.Deleted);
        }

        private async Task<CannotTransferElementVisual> GetBreadcrumbVisual(AuthorizeForTransferResult item)
        {
            if (item.ItemUri == null)
            {
                return default;
            }

            var message = Builder.LocalizeMessage(item);
            // ItemUri is non-null here, so the raw-message fallback applies only to an empty URI;
            // with a real URI an empty localized message is passed through unchanged.
            if (string.IsNullOrEmpty(message) && string.IsNullOrEmpty(item.ItemUri))
            {
                message = item.Message;
                if (string.IsNullOrEmpty(message))
                {
                    return default;
                }
            }

            var deleted = AuthorizeForTransferResultGroup.IsDeleted(item);
            var visual = await GetBreadcrumbVisual(item.ItemUri, message, item.WebDavName, deleted);
            return visual;
        }

        private async Task<CannotTransferElementVisual> GetBreadcrumbVisual(string itemUri, string message, string webDavName, BreadcrumbDataDeletedValues deleted)
        {
            // Without a URI there is nothing to build a breadcrumb from, so a non-empty message
            // becomes a message-only visual; an empty URI with an empty message still goes to
            // GetVisual.
            if (string.IsNullOrEmpty(itemUri) && !string.IsNullOrEmpty(message))
            {
                return CannotTransferElementVisual.Create(message);
            }
            // webDavName becomes the lastPart argument, the label shown at the end of the
            // breadcrumb.
            return await Me.GetVisual(itemUri, webDavName, message, deleted);
        }

        async Task<CannotTransferElementVisual> ICannotTransferElementVisualFormatterInternal.GetVisual(string itemUri, string lastPart, string message, BreadcrumbDataDeletedValues deleted)
        {
            var geBreadCrumb = await this.BreadcrumbBuilderEx.BreadCrumb_GetExAsync(itemUri, lastPart, deleted);
            // When no breadcrumb data comes back, a message-only visual is built instead, adding a
            // line that names lastPart and the URI.
            if (geBreadCrumb.bcData == null)
            {
                return CannotTransferElementVisual.Create(new string[] { message, $"Could not load any breadcrumb for '{lastPart}' {itemUri}" }.JoinNotNullOrEmpty(Environment.NewLine));
            }
            return CannotTransferElementVisual.Create(geBreadCrumb.bcData, message);
        }
    }
}
