/*
 * Holds document revisioning settings: the names of the status and revision attributes and an
 * ordered list of revision steps. The default constructor takes both attribute names from the
 * complete default element format. The dictionary constructor reads the dictionary as an
 * AttributeFlow configuration and turns each flow step into a RevisionStep with at most one
 * reminder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;
using cyroRel.Plugins.Classification.AttributeFlow;
using cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    [Serializable]
    public class RevisionConfig
    {
        public string AttributeName { get; set; }
        public string AttributeRevisionName { get; set; }


        public List<RevisionStep> RevisionSteps { get; set; }

        public string WORKVERSION_FILENAME = "{0}_{1}.XX{2}";
        public decimal MINOR_REVISION_STEP = 0.01M;
        public decimal MAJOR_REVISION_STEP = 1.0M;

        /// <summary>
        /// The default attribute names are the common names of RevisionStatus and
        /// Revision in the complete default format. They are null when those fields have
        /// no view settings.
        /// </summary>
        public RevisionConfig()
        {
            var completeDefaultElementFormat = ElementFormat.GetCompleteDefaultElementFormat();
            AttributeName = (completeDefaultElementFormat.DocumentFieldViewSettings?.FirstOrDefault(f => f.Field == DocumentField.RevisionStatus)as FieldViewSettings)?.CommonName;
            AttributeRevisionName = (completeDefaultElementFormat.DocumentFieldViewSettings?.FirstOrDefault(f => f.Field == DocumentField.Revision) as FieldViewSettings)?.CommonName;

            RevisionSteps = new List<RevisionStep>();
        }

        public RevisionConfig(Dictionary<string, string> pluginConfig)
            : this()
        {
            var config = new cyroRel.Plugins.Classification.AttributeFlow.Config(pluginConfig);
            foreach (var step in config.FlowSteps)
            {
                // Only the first action with this fixed ID counts; a step without it, or with no
                // actions, gets an empty reminder array.
                cyroRel.Plugins.Classification.AttributeFlow.FlowStepAction lastAction = step.StepActions?.FirstOrDefault(a => a.ID.Equals(Guid.Parse("00000000-0000-0000-0005-000000000000")));

                // Every construction assigns new IDs, so step IDs differ between two loads of the
                // same dictionary. A DaysReminder of "7" gives one reminder of 7 days.
                RevisionSteps.Add(new RevisionStep
                {
                    ID = Guid.NewGuid(),
                    StepName = step.StepName,
                    Targets = step.Targets,
                    Reminders = lastAction == null ? new TimeSpan[] { } : new TimeSpan[] { TimeSpan.FromDays(Convert.ToInt32(lastAction.ActionParams["DaysReminder"])) }
                });
            }
        }
    }

    /// <summary>
    /// A flow step extended with the reminder intervals used for revisioning.
    /// </summary>
    public class RevisionStep : FlowStep
    {
        public TimeSpan[] Reminders { get; set; }
    }
}
