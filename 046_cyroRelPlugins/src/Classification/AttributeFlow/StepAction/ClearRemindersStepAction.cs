/*
 * Step action, exported for MEF composition under the name ClearRemindersStepAction, that deletes
 * the reminders stored for the flow document when its step runs. NonShared creation gives each
 * import its own instance, so the services set by Initialize are not shared between imports.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.API.Service;
using cyroRel.API;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using cyroRel.Utils;
using log4net;
using Nornenia.Match;
using Nornenia.Unify.Common;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    [System.ComponentModel.Composition.Export(typeof(ICommandAction))]
    [System.ComponentModel.Composition.ExportMetadata("Name", ActionName)]
    [System.ComponentModel.Composition.ExportMetadata("Description", "StepAction to clear all reminders on an item for the recipients.")]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ClearRemindersStepAction : BaseStepAction
    {
        public const string ActionName = "ClearRemindersStepAction";

        public ClearRemindersStepAction()
        {
            
        }

        /// <summary>
        /// Fetches the reminders for creatorId 1 and the document's item URI, then deletes them one
        /// at a time. A failed delete is logged and the loop carries on, so one reminder does not
        /// stop the rest. A successful fetch with a null result deletes nothing, and a failed fetch
        /// is logged with its exception.
        /// </summary>
        public override async void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            var remindersResult = await _hierarchyProvider.Reminder_GetAsync(creatorId: 1, itemUri: new ItemURI(doc.ItemUri));
            if (remindersResult.OperationResult == HierarchyProviderOperationResult.Succeeded)
            {
                if (remindersResult.Result != null)
                {
                    foreach (Reminder reminder in remindersResult.Result)
                    {
                        var result = await _provider.Reminder_DeleteAsync(reminder);
                        if (result.OperationResult == HierarchyProviderOperationResult.Failed)
                        {
                            _log.Error("Cannot delete ReminderID = " + reminder.ReminderID.Value.ToString(), result.Exception);
                        }
                    }
                }
            }
            else
            {
                _log.Error("Cannot retrieve Reminder for CreatorID=1 and itemUri=" + doc.ItemUri + " = " + remindersResult.Exception.Message, remindersResult.Exception);
            }
        }

        /// <summary>
        /// The action takes no settings, so it offers no configuration control.
        /// </summary>
        public override FrameworkElement GetConfigControl()
        {
            return null;
        }

        /// <summary>
        /// Returns a new empty dictionary on every read and drops any assigned value, so the
        /// ActionParams the flow passes in have no effect on this action.
        /// </summary>
        public override object CommandParam
        {
            get
            {
                return new Dictionary<string, object>();
            }
            set
            {
            }
        }
    }
}
