/*
 * Sends a notification email as a workflow step action, and is exported through MEF so hosts can
 * find it by its Name metadata. The config control and the CommandParam property work together to
 * carry the settings. GetConfigControl preselects recipients in a selection field, the
 * CommandParam getter copies those selections into Recipients and packs the settings into a
 * dictionary, and the setter restores them. Execute replaces a placeholder recipient with the
 * step's targets and renders the body through the local template engine, resolving tokens inline.
 * It then picks a subject and creates the notification, logging any failure instead of throwing.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Abstractions;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Collections.ObjectModel;


namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
#pragma warning disable
    /// <summary>
    /// NonShared creation gives every import its own instance, which matters because each instance
    /// holds one step's recipients and texts.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", EmailStepAction.ActionName)]
    [ExportMetadata("Description", "StepAction to send an email notification.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EmailStepAction : BaseStepAction
    {
        public const string ActionName = "EmailStepAction";

        public string EmailTemplateId { get; set; }

        /// <summary>
        /// These defaults are non-null, so Execute and the CommandParam getter work even before any
        /// settings have been restored.
        /// </summary>
        public EmailStepAction()
        {
            Recipients = new List<MessageRecipientById>();
            EmailBody = string.Empty;
            EmailSubject = string.Empty;
        }

        /// <summary>
        /// Execute is async void, so the caller cannot await it and regains control at the first
        /// incomplete await. The template is chosen in this way: a non-empty EmailTemplateId is
        /// used by id, and otherwise EmailBody is rendered as inline template text.
        /// </summary>
        public override async void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            try
            {
                // A recipient with Id -1 stands for the flow step's own targets. Only the first
                // such entry is replaced, and the change is made to Recipients itself, which is
                // the same list later sent.
                var r = Recipients.FirstOrDefault(r => r.Id == -1);
                if (r != null) {
                    Recipients.Remove(r);
                    Recipients.AddRange(flowStep.Targets);
                }

                // render email content with template engine
                TemplateContext tc = new TemplateContext()
                {
                    Culture = HierarchyProvider.ClientSettings.ClientSettings.Language,
                    TemplateId = !string.IsNullOrEmpty(EmailTemplateId) ? EmailTemplateId : null,
                    TemplateData = string.IsNullOrEmpty(EmailTemplateId) ? EmailBody : null,
                    InlineResolver = async (IToken token, ITemplateContext context) =>
                    {
                        // Starting from an empty string means unknown token names resolve to ""
                        // rather than NotResolved. NotResolved only occurs when a case yields
                        // null, for example a null StepName.
                        var tokenValue = "";

                        switch (token.Name.ToLower())
                        {
                            case "breadcrumb":
                                // If the breadcrumb lookup fails it returns null, so the document
                                // name is used instead.
                                tokenValue = await GetBreadcrumb(doc.ItemUri) ?? doc.WebDavName;
                                break;
                            case "docname":
                                tokenValue = doc.WebDavName;
                                break;
                            case "recipientgroup":
                                // These three recipient tokens are filled with literal
                                // percent-delimited placeholder text here, not with recipient
                                // data.
                                tokenValue = "%RecipientGroup%";
                                break;
                            case "recipientname":
                                tokenValue = "%RecipientName%";
                                break;
                            case "recipients":
                                tokenValue = "%Recipients%";
                                break;
                            case "stepname":
                                tokenValue = flowStep.StepName;
                                break;
                        }

                        if (tokenValue == null)
                            return TokenResolverResult.NotResolved();

                        return TokenResolverResult.Ok(tokenValue);
                    }

                };

                // With ConfigureAwait(false) the rest of Execute may run off the UI thread, and
                // the code after this point touches no UI elements.
                var renderResult = await this.HierarchyProvider.LocalTemplateEngine.RenderTemplateAsync(tc).ConfigureAwait(false);

                // The title is EmailSubject when set, otherwise the renderer's "subject" argument,
                // otherwise empty. For example, an empty EmailSubject with Arguments {subject:
                // "Review"} gives the title "Review".
                var notificationMessage = new NotificationMessage
                {
                    Title = !string.IsNullOrEmpty(EmailSubject) ? EmailSubject : (renderResult.Arguments != null && renderResult.Arguments.ContainsKey("subject") ? renderResult.Arguments["subject"] : string.Empty),
                    Body = renderResult.Content,
                    DeliveryDate = DateTime.UtcNow,
                    Priority = ReminderPriority.Normal,
                    Recipients = this.Recipients
                };

                // send email
                await HierarchyProvider.Notification_CreateForRecipientsByIdAsync(notificationMessage);
            }
            catch (Exception ex)
            {
                // Execute is async void, so nothing is rethrown: a rethrow would go to the
                // synchronization context (or the thread pool), not to the caller of Execute.
                _log.Error($"{nameof(Execute)}: Failed to execute!", ex);
            }
        }

        /// <summary>
        /// A successful lookup yields a browse URI built from the item URI and the breadcrumb
        /// result; any other outcome yields null.
        /// </summary>
        private async Task<string> GetBreadcrumb(string itemUri)
        {
            var breadcrumbRes = await HierarchyProvider.BreadCrumb_GetAsync(itemUri);

            return breadcrumbRes.OperationResult == API.HierarchyProviderOperationResult.Success
                ? UriLinkBuilder.BrowseItemUri(itemUri, breadcrumbRes.Result)
                : null;
        }

        /// <summary>
        /// Each call rebuilds both collections, so earlier unsaved selections are discarded.
        /// </summary>
        public override FrameworkElement GetConfigControl()
        {
            AvailableTargets = getAvalaibleTargets();
            SelectedTargets = new ObservableCollection<Common.WPF.Visuals.UserOrGroupVisual>();

            foreach (var rec in Recipients)
            {
                // Matching needs both Id and Type to agree. A stored recipient with no matching
                // available target is simply not shown as selected.
                var u = AvailableTargets.FirstOrDefault(t => t.RecipientById.Id == rec.Id && t.RecipientById.Type == rec.Type);
                if (u != null) SelectedTargets.Add(u);
            }

            var grid = new System.Windows.Controls.StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Vertical,
                DataContext = this
            };

            // These binding paths resolve through the panel's DataContext, which is this action.
            grid.Children.Add(addUserSelectionField("Recipients:", "DataContext.AvailableTargets", "DataContext.SelectedTargets"));

            return grid;
        }

        public List<MessageRecipientById> Recipients { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }

        public ObservableCollection<Common.WPF.Visuals.UserOrGroupVisual> AvailableTargets { get; set; }
        public ObservableCollection<Common.WPF.Visuals.UserOrGroupVisual> SelectedTargets { get; set; }

        public override object CommandParam
        {
            get
            {
                // An empty or null selection leaves the existing Recipients unchanged, so the
                // getter never clears them.
                if (SelectedTargets != null && SelectedTargets.Count > 0)
                {
                    this.Recipients.Clear();
                    this.Recipients.AddRange(SelectedTargets.Select(t => t.RecipientById).ToArray());
                }

                return new Dictionary<string, object>
                {
                    { "Recipients", Storage.SerializeByte(Recipients) },
                    { "EmailTemplateId", EmailTemplateId },
                    { "EmailSubject", EmailSubject },
                    { "EmailBody", EmailBody },
                };
            }
            set
            {
                // This assumes value is a Dictionary<string, object>. Missing keys fall back to
                // defaults: Recipients and the subject and body texts never end up null, while
                // EmailTemplateId may.
                var cp = value as Dictionary<string, object>;

                Recipients = cp.ContainsKey("Recipients") ? Storage.DeserializeByte<List<MessageRecipientById>>(cp["Recipients"] as byte[]) : new List<MessageRecipientById>();
                EmailTemplateId = cp.ContainsKey("EmailTemplateId") ? cp["EmailTemplateId"] as string : null;
                EmailSubject = cp.ContainsKey("EmailSubject") ? (cp["EmailSubject"] as string ?? string.Empty) : string.Empty;
                EmailBody = cp.ContainsKey("EmailBody") ? (cp["EmailBody"] as string ?? string.Empty) : string.Empty;
            }
        }
    }
}
