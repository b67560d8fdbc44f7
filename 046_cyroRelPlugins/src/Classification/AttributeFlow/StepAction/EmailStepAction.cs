/*
 * Configures and runs a workflow step that sends a notification to a list of recipients. The
 * settings make a round trip through the CommandParam dictionary, and the edit panel from
 * GetConfigControl feeds its selection back into Recipients when CommandParam is next read.
 * Execute first swaps a wildcard recipient for the step's own targets. It then renders the body
 * from inline text or a template, resolving tokens itself, and creates a notification with that
 * body.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    /// <summary>
    /// NonShared means MEF creates a new instance for each import, so the configuration state is
    /// never shared between steps.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Description", "StepAction to send an email notification.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EmailStepAction : BaseStepAction
    {
        public const string ActionName = "EmailStepAction";

        /// <summary>
        /// An entry with Id -1 acts as a wildcard, and Execute replaces it with the flow step's
        /// targets.
        /// </summary>
        public List<MessageRecipientById> Recipients { get; set; }
        public string EmailTemplateId { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }
        public ObservableCollection<UserOrGroupVisual> AvailableTargets { get; set; }
        public ObservableCollection<UserOrGroupVisual> SelectedTargets { get; set; }
        public override object CommandParam
        {
            get
            {
                // A non-empty UI selection replaces Recipients completely, while an empty or
                // missing selection leaves the stored list unchanged.
                if (SelectedTargets != null && SelectedTargets.Count > 0)
                {
                    Recipients.Clear();
                    Recipients.AddRange(SelectedTargets.Select(t => t.RecipientById).ToArray());
                }

                Dictionary<string, object> Return = new Dictionary<string, object>();
                // Recipients is stored as a serialized byte array, and the setter reads it back
                // with the matching DeserializeByte.
                Return["Recipients"] = Storage.SerializeByte<List<MessageRecipientById>>(Recipients);
                Return["EmailTemplateId"] = EmailTemplateId;
                Return["EmailSubject"] = EmailSubject;
                Return["EmailBody"] = EmailBody;
                return Return;
            }
            set
            {
                // The value must be a Dictionary<string, object> shaped like the one the getter
                // returns.
                Dictionary<string, object> config = value as Dictionary<string, object>;
                Recipients = config.ContainsKey("Recipients") ? Storage.DeserializeByte<List<MessageRecipientById>>(config["Recipients"] as byte[]) : new List<MessageRecipientById>();
                // A missing template id becomes null, but a missing subject or body becomes an
                // empty string, which the null-or-empty checks in Execute depend on.
                EmailTemplateId = config.ContainsKey("EmailTemplateId") ? config["EmailTemplateId"] as string : null;
                EmailSubject = config.ContainsKey("EmailSubject") ? (config["EmailSubject"] as string ?? String.Empty) : String.Empty;
                EmailBody = config.ContainsKey("EmailBody") ? (config["EmailBody"] as string ?? String.Empty) : String.Empty;
            }
        }

        public EmailStepAction()
        {
            Recipients = new List<MessageRecipientById>();
            EmailBody = String.Empty;
            EmailSubject = String.Empty;
        }

        public override async void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            // This changes Recipients itself: the wildcard entry is removed and flowStep.Targets
            // are appended.
            MessageRecipientById wildCardReceipent = Recipients.FirstOrDefault(r => r.Id == -1);
            if (wildCardReceipent != null)
            {
                Recipients.Remove(wildCardReceipent);
                Recipients.AddRange(flowStep.Targets);
            }

            Templates.Abstractions.Models.IRenderResult result = await _hierarchyProvider.LocalTemplateEngine.RenderTemplateAsync(new Templates.Abstractions.TemplateContext
            {
                Culture = _hierarchyProvider.ClientSettings.ClientSettings.Language,
                TemplateId = string.IsNullOrEmpty(EmailBody) ? EmailTemplateId : null,
                TemplateData = !string.IsNullOrEmpty(EmailBody) ? EmailBody : null,
                InlineResolver = new Func<Templates.Abstractions.Models.IToken, Templates.Abstractions.Models.ITemplateContext, Task<Templates.Abstractions.Models.TokenResolverResult>>(async (token, context) =>
                {
                    string output = "";
                    // Token names are matched without regard to case. An unknown token leaves
                    // output as "", so it resolves to empty text; NotResolved occurs only when the
                    // chosen value is null.
                    switch (token.Name.ToLower())
                    {
                        // When no breadcrumb link can be built, the document's WebDav name is used
                        // instead.
                        case "breadcrumb": output = await GetBreadcrumb(doc.ItemUri) ?? doc.WebDavName; break;
                        case "docname": output = doc.WebDavName; break;
                        // The recipient tokens are emitted as literal %…% placeholders, so they
                        // stay in the rendered body.
                        case "recipientgroup": output = "%RecipientGroup%"; break;
                        case "recipientname": output = "%RecipientName%"; break;
                        case "recipients": output = "%Recipients%"; break;
                        case "stepname": output = flowStep.StepName; break;
                    }

                    return output != null
                    ? Templates.Abstractions.Models.TokenResolverResult.Ok(output)
                    : Templates.Abstractions.Models.TokenResolverResult.NotResolved();
                })
            }).ConfigureAwait(false);

            // A non-empty EmailSubject is used; otherwise the subject comes from the template's
            // "subject" argument, or is empty when the template does not define it.
            await _provider.Notification_CreateForRecipientsByIdAsync(new NotificationMessage
            {
                Title = !string.IsNullOrEmpty(EmailSubject) ? EmailSubject : (result.Arguments != null && result.Arguments.ContainsKey("subject") ? result.Arguments["subject"] : String.Empty),
                Body = result.Content,
                DeliveryDate = DateTime.UtcNow,
                Priority = ReminderPriority.Medium,
                Recipients = Recipients
            });
        }

        private async Task<string> GetBreadcrumb(string itemUri)
        {
            // On success, this returns a browse link built from the item URI and its breadcrumb;
            // any other result gives null, so the caller can fall back.
            HierarchyProviderResult<string> breadCrumb_Result = await _hierarchyProvider.BreadCrumb_GetAsync(itemUri);
            return breadCrumb_Result.OperationResult == HierarchyProviderOperationResult.Success
                ? UriLinkBuilder.BrowseItemUri(itemUri, breadCrumb_Result.Result)
                : null;
        }

        public override FrameworkElement GetConfigControl()
        {
            // The panel is rebuilt from scratch each time it is requested, and each stored
            // recipient is matched to an available target by both Id and Type. Recipients with no
            // match are left out of the selection, and the CommandParam getter will then overwrite
            // Recipients with that reduced selection if the selection is non-empty.
            AvailableTargets = getAvalaibleTargets();
            SelectedTargets = new ObservableCollection<UserOrGroupVisual>();
            foreach (MessageRecipientById rec in Recipients)
            {
                UserOrGroupVisual recip = AvailableTargets.FirstOrDefault(
                    t => t.RecipientById.Id == rec.Id && t.RecipientById.Type == rec.Type);
                if (recip != null)
                {
                    SelectedTargets.Add(recip);
                }
            }

            // Because DataContext is this instance, the "DataContext.…" paths passed to the
            // selection field point at AvailableTargets and SelectedTargets.
            return new StackPanel
            {
                Orientation = Orientation.Vertical,
                DataContext = this,
                Children = {
                    addUserSelectionField("Recipients:", "DataContext.AvailableTargets", "DataContext.SelectedTargets"),
                }
            };
        }
    }
}
