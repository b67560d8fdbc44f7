/*
 * Creates one reminder per recipient for the document at a flow step. Execute first expands the
 * recipient list, then renders the reason text once through the local template engine. For each
 * recipient it then creates a mail notification, followed by a reminder that points at it.
 * GetConfigControl exposes the day offset, the reason text and a recipient picker bound to this
 * instance, and CommandParam moves Recipients, DaysReminder and ReasonText to and from the stored
 * dictionary. Recipients is read by the picker, rewritten by the CommandParam getter and may be
 * changed in place by Execute.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Abstractions;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    using Localization = cyroRel.Plugins.WPF.Localization;
#pragma warning disable
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", SetReminderStepAction.ActionName)]
    [ExportMetadata("Description", "StepAction to set a reminder.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SetReminderStepAction : BaseStepAction
    {
        public const string ActionName = "SetReminderStepAction";

        public string TemplateId { get; set; }

        public SetReminderStepAction()
        {
            DaysReminder = 0;
            Recipients = new List<MessageRecipientById>();
            ReasonText = string.Empty;
        }

        public override async void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            // An entry with Id -1 is replaced by the step's Targets. Because the list changes in
            // place, later runs on this instance keep those targets.
            var r = Recipients.FirstOrDefault(r => r.Id == -1);
            if (r != null) {
                Recipients.Remove(r);
                Recipients.AddRange(flowStep.Targets);
            }

            // The two values exclude each other: an empty ReasonText renders the stored
            // TemplateId, otherwise ReasonText is rendered inline and TemplateId is ignored.
            var reasonTemplatePlaceholer = string.IsNullOrEmpty(ReasonText) ? TemplateId : null;
            var reasonTextInline = !string.IsNullOrEmpty(ReasonText) ? ReasonText : null;

            var result = await this.HierarchyProvider.LocalTemplateEngine.RenderTemplateAsync(
                new TemplateContext()
                {
                    Culture = HierarchyProvider.ClientSettings.ClientSettings.Language,
                    TemplateId = reasonTemplatePlaceholer,
                    TemplateData = reasonTextInline,
                    InlineResolver = (IToken token, ITemplateContext context) =>
                    {
                        // The resolver does no async work, so its results are wrapped in completed
                        // tasks. Unknown tokens resolve Ok to an empty string, and only a null
                        // document name or step name gives NotResolved.
                        var tokenValue = "";

                        switch (token.Name.ToLower())
                        {
                            case "docname":
                                tokenValue = doc.WebDavName;
                                break;
                            case "stepname":
                                tokenValue = flowStep.StepName;
                                break;
                        }

                        if (tokenValue == null)
                            return Task.FromResult(TokenResolverResult.NotResolved());

                        return Task.FromResult(TokenResolverResult.Ok(tokenValue));
                    }

                }).ConfigureAwait(false);

            // The rendered reason is shared by every reminder, while each recipient gets its own
            // notification and its own reminder.
            foreach (var rec in Recipients)
            {
                // ReminderDate is the current local time plus DaysReminder days: with DaysReminder
                // 3, a run at 10:00 on a Monday gives 10:00 on Thursday, and 0 gives a reminder
                // due now. The display name is just the recipient's Id as text.
                var reminder = new Reminder()
                {
                    CreatorID = 1,
                    CreationDate = DateTime.Now,
                    LastModifiedDate = DateTime.Now,
                    ReminderDate = DateTime.Now.AddDays(DaysReminder),
                    IsCheckedCalendar = false,
                    IsCheckedMail = true,
                    IsCheckedTask = false,
                    Priority = ReminderPriority.Normal,
                    Reason = result.Content,
                    ItemUri = doc.ItemUri,
                    RecipientDisplayName = rec.Id.ToString(),
                };

                // Only the User and Group types set a recipient id; any other type leaves both ids
                // unset.
                if (rec.Type == RecipientType.User)
                {
                    reminder.RecipientUserId = rec.Id;
                }
                else if (rec.Type == RecipientType.Group)
                {
                    reminder.RecipientGroupId = rec.Id;
                }

                // IsCheckedMail is set true above, so a notification is always created first. If
                // that call does not succeed, this recipient is skipped with no reminder and no
                // message.
                if (reminder.IsCheckedMail)
                {
                    var notificationResult = await HierarchyProvider.Notification_CreateForReminderAsync(reminder);
                    if (notificationResult.OperationResult != API.HierarchyProviderOperationResult.Success)
                        continue;

                    // Links the reminder to the notification just created by storing that result
                    // as text.
                    reminder.NotificationMessageID = notificationResult.Result.ToString();
                }

                var result2 = await HierarchyProvider.Reminder_CreateUpdateAsync(reminder);
                // Only an explicit Failure result is logged and shown to the user, once per
                // failing recipient. The loop then goes on with the remaining recipients.
                if (result2.OperationResult == API.HierarchyProviderOperationResult.Failure)
                {
                    _log.Exception(result2.Exception, "While creating Reminder");
                    MessageBox.Show(Localization.StepAction_Error_CreateReminder);
                }
            }
        }

        public override FrameworkElement GetConfigControl()
        {
            AvailableTargets = getAvalaibleTargets();
            SelectedTargets = new ObservableCollection<Common.WPF.Visuals.UserOrGroupVisual>();

            foreach (var rec in Recipients)
            {
                var u = AvailableTargets.FirstOrDefault(t => t.RecipientById.Id == rec.Id && t.RecipientById.Type == rec.Type);
                if (u != null) SelectedTargets.Add(u);
            }

            var grid = new System.Windows.Controls.StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Vertical,
                DataContext = this
            };

            // The day offset binds straight to the int property. The hint lists the two tokens the
            // resolver handles.
            grid.Children.Add(addTextField("Days from Today:", "DaysReminder"));
            string reasonHint = "{docName},{stepName}";
            grid.Children.Add(addTextField("Reason:", "ReasonText", reasonHint));

            grid.Children.Add(addUserSelectionField("Recipients:", "DataContext.AvailableTargets", "DataContext.SelectedTargets"));

            return grid;
        }

        public int DaysReminder { get; set; }
        public List<MessageRecipientById> Recipients { get; set; }
        public string ReasonText { get; set; }

        public ObservableCollection<Common.WPF.Visuals.UserOrGroupVisual> AvailableTargets { get; set; }
        public ObservableCollection<Common.WPF.Visuals.UserOrGroupVisual> SelectedTargets { get; set; }

        public override object CommandParam
        {
            get
            {
                // An empty selection keeps the stored Recipients; any selection replaces them
                // before they are serialized.
                if (SelectedTargets != null && SelectedTargets.Count > 0)
                {
                    this.Recipients.Clear();
                    this.Recipients.AddRange(SelectedTargets.Select(t => t.RecipientById).ToArray());
                }

                return new Dictionary<string, object>
                {
                    { "Recipients", Storage.SerializeByte(Recipients) },
                    { "DaysReminder", DaysReminder },
                    { "ReasonText", ReasonText },
                };
            }
            set
            {
                var cp = value as Dictionary<string, object>;

                // Missing keys fall back to an empty list, 0 days and the text "AttributeFlow
                // Reminder", which differs from the empty ReasonText the constructor sets.
                // Convert.ToInt32 accepts a boxed int or a numeric string.
                Recipients = cp.ContainsKey("Recipients") ? Storage.DeserializeByte<List<MessageRecipientById>>(cp["Recipients"] as byte[]) : new List<MessageRecipientById>();
                DaysReminder = cp.ContainsKey("DaysReminder") ? Convert.ToInt32(cp["DaysReminder"]) : 0;
                ReasonText = cp.ContainsKey("ReasonText") ? cp["ReasonText"] as string : "AttributeFlow Reminder";
            }
        }
    }
}
