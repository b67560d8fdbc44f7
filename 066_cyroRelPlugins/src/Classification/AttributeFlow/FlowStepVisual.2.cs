/*
 * Display snapshot of a FlowStep during a running flow. It copies the ID, name and skip flag and
 * resolves targets by matching both Id and Type; unmatched targets are dropped. IsDone starts
 * false, and WhoDid and WhenDid are left for other code to fill. These are plain properties with
 * no change notification.
 */
using cyroRel.Common.WPF.Visuals;
using System;
using System.Linq;
using Nornenia.Unify.Common;
using System.Collections.ObjectModel;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class FlowStepVisual
    {
        public Guid ID { get; set; }
        public string StepName { get; set; }
        public bool AllowSkipping { get; set; }
        public Boolean IsDone { get; set; }
        public String WhoDid { get; set; }
        public DateTime? WhenDid { get; set; }
        public ObservableCollection<UserOrGroupVisual> Targets { get; set; }
        public string TargetsText { get; set; }

        public FlowStepVisual(FlowStep step, ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            ID = step.ID;
            StepName = step.StepName;
            IsDone = false;
            this.AllowSkipping = step.AllowSkipping;

            //Targets
            ObservableCollection<UserOrGroupVisual> targetVisuals = new ObservableCollection<UserOrGroupVisual>();
            if (step.Targets != null && availableTargets != null)
            {
                foreach (MessageRecipientById target in step.Targets)
                {
                    UserOrGroupVisual targetVisual = availableTargets.FirstOrDefault(t => (t.RecipientById.Id == target.Id && t.RecipientById.Type == target.Type));
                    if (targetVisual != null) targetVisuals.Add(targetVisual);
                }
            }
            this.Targets = targetVisuals;
            // Computed once here, with "; " as separator (e.g. "Alice; Admins", or empty if
            // nothing matched), so later changes to Targets do not update it.
            TargetsText = String.Join("; ", targetVisuals.Select(t => t.Name));
        }
    }
}
