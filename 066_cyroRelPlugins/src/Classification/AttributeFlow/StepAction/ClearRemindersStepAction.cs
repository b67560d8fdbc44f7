/*
 * Adds a step action that removes existing reminders from a saved item when its flow step is
 * entered. Execute asks the hierarchy provider for reminders matching the item URI and deletes
 * them one at a time. Failures in the lookup or in any deletion are logged rather than thrown, and
 * a failed deletion does not stop the remaining ones. The action has no configuration UI and
 * always reports an empty parameter dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.CommandActions;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    /// <summary>
    /// NonShared creation gives every import of this export a new instance.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Description", "StepAction to clear all reminders on an item for the recipients.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ClearRemindersStepAction : BaseStepAction
    {
        public const string ActionName = "ClearRemindersStepAction";

        public ClearRemindersStepAction()
        {
        }

        /// <summary>
        /// Because this is async void, the caller gets control back at the first await and the
        /// deletions finish later; errors after that point surface only through the log calls here.
        /// </summary>
        public override async void Execute(Config currentConfig, Nornenia.Unify.Common.HierarchyDocument doc, ElementFormat elementFormat,
            FlowStep flowStep)
        {
            //delete previous assigned reminder
            var previousRemindersRet = await HierarchyProvider.Reminder_GetAsync(1, null, null, null, new ItemURI(doc.ItemUri));
            // A successful lookup that returns a null list deletes nothing and logs nothing.
            if (previousRemindersRet.IsSuccess)
            {
                if (previousRemindersRet.Result != null)
                {
                    // Each deletion is awaited before the next one starts, and a failure only logs
                    // that reminder's ID and moves on.
                    foreach (var reminder in previousRemindersRet.Result)
                    {
                        var delret = await HierarchyProvider.Reminder_DeleteAsync(reminder);
                        if (delret.IsFailure)
                        {
                            _log.Error("Cannot delete ReminderID = " + reminder.ReminderID.Value.ToString(), delret.Exception);
                        }
                    }
                }
            }
            else
            {
                //log if could not be retrieved
                _log.Error("Cannot retrieve Reminder for CreatorID=1 and itemUri=" + doc.ItemUri + " = " + previousRemindersRet.Exception.Message, previousRemindersRet.Exception);
            }
        }

        public override FrameworkElement GetConfigControl()
        {
            return null;
        }

        public override object CommandParam
        {
            // A new, empty dictionary is returned on every read, whatever was last assigned.
            get =>
                new Dictionary<string, object>();
            // Assignment goes to the base setter, which discards the value.
            set => base.CommandParam = value;
        }
    }
}
