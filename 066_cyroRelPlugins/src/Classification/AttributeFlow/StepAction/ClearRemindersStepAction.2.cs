/*
 * Clears a document's reminders when its flow reaches a step listing this action: it fetches the
 * item's reminders, deletes them one at a time, and logs each failed deletion without stopping.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.API;
using cyroRel.Plugins.Classification.AttributeFlow;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    [Export(typeof(cyroRel.API.Plugins.ICommandAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Description", "StepAction to clear all reminders on an item for the recipients.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ClearRemindersStepAction : BaseStepAction
    {
        public const string ActionName = "ClearRemindersStepAction";

        /// <summary>
        /// Because this is async void, control returns to the flow at the first await, so the
        /// caller's try/catch misses later exceptions and the next step action may start before the
        /// deletions finish.
        /// </summary>
        public override async void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            // The first argument is the value logged below as CreatorID.
            var resultReminder = await HierarchyProvider.Reminder_GetAsync(1, null, null, null, new ItemURI(doc.ItemUri));

            if (resultReminder.OperationResult == HierarchyProviderOperationResult.Success)
            {
                if (resultReminder.Result != null)
                {
                    foreach (var r in resultReminder.Result)
                    {
                        var deleteResultReminder = await HierarchyProvider.Reminder_DeleteAsync(r);
                        if (deleteResultReminder.OperationResult == HierarchyProviderOperationResult.Failure)
                        {
                            _log.Error("Cannot delete ReminderID = " + r.ReminderID, deleteResultReminder.Exception);
                        }
                    }
                }
            }
            else
            {
                _log.Error("Cannot retrieve Reminder for CreatorID=1 and itemUri=" + doc.ItemUri + " = " + resultReminder.Exception.Message, resultReminder.Exception);
            }
        }

        public override FrameworkElement GetConfigControl()
        {
            return null;
        }

        /// <summary>
        /// A new empty dictionary comes back on every get, and assigned ActionParams are discarded,
        /// so this action takes no parameters.
        /// </summary>
        public override object CommandParam
        {
            get => new Dictionary<string, object>();
            set { }
        }
    }
}
