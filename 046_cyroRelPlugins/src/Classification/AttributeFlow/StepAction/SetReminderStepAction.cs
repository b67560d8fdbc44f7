/*
 * Creates one reminder per configured user or group, due a set number of days from now.
 * Recipients, day count and reason text round-trip through CommandParam; the recipient list is
 * serialized exactly as in the email action. Execute replaces the Id -1 placeholder with the
 * step's targets and renders the reason through the template engine. For each recipient it then
 * creates a mail notification first and stores the reminder linked to it. GetConfigControl builds
 * the day, reason and recipient fields, and the recipient picker feeds back into Recipients when
 * CommandParam is read.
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
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Description", "StepAction to set a reminder.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SetReminderStepAction : BaseStepAction
    {
        public const string ActionName = "SetReminderStepAction";

        public int DaysReminder { get; set; }
        public List<MessageRecipientById> Recipients { get; set; }
        public string ReasonText { get; set; }
        public string TemplateId { get; set; }
        public ObservableCollection<UserOrGroupVisual> AvailableTargets { get; set; }
        public ObservableCollection<UserOrGroupVisual> SelectedTargets { get; set; }
        public override object CommandParam
        {
            get
            {
                // The UI selection replaces Recipients only when it is non-empty. Otherwise the
                // loaded list is kept.
                if (SelectedTargets != null && SelectedTargets.Count > 0)
                {
                    Recipients.Clear();
                    Recipients.AddRange(SelectedTargets.Select(t => t.RecipientById).ToArray());
                }

                Dictionary<string, object> Return = new Dictionary<string, object>();
                Return["Recipients"] = Storage.SerializeByte<List<MessageRecipientById>>(Recipients);
                Return["DaysReminder"] = DaysReminder;
                Return["ReasonText"] = ReasonText;
                return Return;
            }
            set
            {
                Dictionary<string, object> config = value as Dictionary<string, object>;
                Recipients = config.ContainsKey("Recipients") ? Storage.DeserializeByte<List<MessageRecipientById>>(config["Recipients"] as byte[]) : new List<MessageRecipientById>();
                // A missing day count becomes 0. A missing reason becomes "AttributeFlow
                // Reminder", whereas a newly constructed instance starts with empty text.
                DaysReminder = config.ContainsKey("DaysReminder") ? Convert.ToInt32(config["DaysReminder"]) : 0;
                ReasonText = config.ContainsKey("ReasonText") ? config["ReasonText"] as string : "AttributeFlow Reminder";
            }
        }

        public SetReminderStepAction()
        {
            DaysReminder = 0;
            Recipients = new List<MessageRecipientById>();
            ReasonText = String.Empty;
        }

        /// <summary>
        /// Because this is async void, callers cannot await the reminders being created or see
        /// failures from them.
        /// </summary>
        public override async void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            // The -1 entry is removed and the step's targets are appended to Recipients itself.
            // For example, [-1, 5] with targets [8] becomes [5, 8] for this instance from then on.
            MessageRecipientById wildCardRecipient = Recipients.FirstOrDefault(r => r.Id == -1);
            if (wildCardRecipient != null)
            {
                Recipients.Remove(wildCardRecipient);
                Recipients.AddRange(flowStep.Targets);
            }

            // A non-empty ReasonText is the inline template. TemplateId is used only when
            // ReasonText is empty.
            Templates.Abstractions.Models.IRenderResult result = await _hierarchyProvider.LocalTemplateEngine.RenderTemplateAsync(new Templates.Abstractions.TemplateContext
            {
                Culture = _hierarchyProvider.ClientSettings.ClientSettings.Language,
                TemplateId = string.IsNullOrEmpty(ReasonText) ? TemplateId : null,
                TemplateData = !string.IsNullOrEmpty(ReasonText) ? ReasonText : null,
                InlineResolver = new Func<Templates.Abstractions.Models.IToken, Templates.Abstractions.Models.ITemplateContext, Task<Templates.Abstractions.Models.TokenResolverResult>>((token, context) =>
                {
                    // Only docName and stepName resolve, matched case-insensitively. Any other
                    // token becomes empty text, and NotResolved is returned only when the matched
                    // value is null.
                    string output = "";
                    switch (token.Name.ToLower())
                    {
                        case "docname": output = doc.WebDavName; break;
                        case "stepname": output = flowStep.StepName; break;
                    }

                    return output == null ? Task.FromResult(Templates.Abstractions.Models.TokenResolverResult.NotResolved()) : Task.FromResult(Templates.Abstractions.Models.TokenResolverResult.Ok(output));
                })
            }).ConfigureAwait(false);

            // Each recipient gets its own reminder built from the same rendered reason.
            // ReminderDate is local now plus DaysReminder, so 0 means now and 3 means three days
            // later at the same time.
            foreach (var recip in Recipients)
            {
                Reminder reminder = new Reminder
                {
                    CreatorID = 1,
                    CreationDate = DateTime.Now,
                    LastModifiedDate = DateTime.Now,
                    ReminderDate = DateTime.Now.AddDays(DaysReminder),
                    IsCheckedCalendar = false,
                    IsCheckedMail = true,
                    IsCheckedTask = false,
                    Priority = ReminderPriority.Medium,
                    Reason = result.Content,
                    ItemUri = doc.ItemUri,
                    RecipientDisplayName = recip.Id.ToString()
                };
                // A recipient that is neither User nor Group gets no recipient id set.
                if (recip.Type == RecipientType.User)
                    reminder.RecipientUserId = recip.Id;
                else if (recip.Type == RecipientType.Group)
                    reminder.RecipientGroupId = recip.Id;

                // IsCheckedMail is set true just above, so a notification is always created first.
                // If creating it fails, that recipient's reminder is skipped without any message.
                if (reminder.IsCheckedMail)
                {
                    HierarchyProviderResult<Guid> notifTask = await _provider.Notification_CreateForReminderAsync(reminder);
                    if (notifTask.OperationResult != HierarchyProviderOperationResult.Success)
                        continue;
                    reminder.NotificationMessageID = notifTask.Result;
                }

                HierarchyProviderResult<int> taskResult = await _provider.Reminder_CreateUpdateAsync(reminder);
                // Only a Failed result is logged and shown. The loop then continues with the next
                // recipient.
                if (taskResult.OperationResult == HierarchyProviderOperationResult.Failed)
                {
                    _log.Exception(taskResult.Exception, "While creating Reminder");
                    MessageBox.Show(Localization.StepAction_Error_CreateReminder);
                }
            }
        }

        public override FrameworkElement GetConfigControl()
        {
            // As in the email action, stored recipients are matched to available targets by Id and
            // Type, and entries with no match are left out of the selection.
            AvailableTargets = getAvalaibleTargets();
            SelectedTargets = new ObservableCollection<UserOrGroupVisual>();
            foreach (var rec in Recipients)
            {
                UserOrGroupVisual recip = AvailableTargets.FirstOrDefault(t => t.RecipientById.Id == rec.Id && t.RecipientById.Type == rec.Type);
                if (recip != null)
                {
                    SelectedTargets.Add(recip);
                }
            }

            var sp = new StackPanel
            {
                Orientation = Orientation.Vertical,
                DataContext = this,
                Children = {
                    addTextField("Days from Today:",nameof(DaysReminder)),
                }
            };
            // This hint lists the two tokens that Execute's resolver substitutes into the reason
            // text.
            string templates = "{docName},{stepName}";
            sp.Children.Add(addTextField("Reason:", nameof(ReasonText), templates));
            sp.Children.Add(addUserSelectionField("Recipients:", "DataContext.AvailableTargets", "DataContext.SelectedTargets"));

            return sp;
        }
    }
}
