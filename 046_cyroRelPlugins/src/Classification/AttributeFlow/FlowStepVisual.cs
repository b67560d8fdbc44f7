/*
 * Display model of a flow step at run time, with completion details. Stored recipients are matched
 * by Id and Type against the available users and groups, and unmatched ones are dropped. The names
 * are joined with "; " once in the constructor, so TargetsText does not follow later changes to
 * Targets. IsDone starts false.
 */
using cyroRel.Plugins.CommandAction.DocRevisioning;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class FlowStepVisual
    {
        public Guid ID { get; set; }
        public string StepName { get; set; }
        public bool AllowSkipping { get; set; }
        public bool IsDone { get; set; }
        public string WhoDid { get; set; }
        public DateTime? WhenDid { get; set; }

        public ObservableCollection<UserOrGroupVisual> Targets { get; set; }
        public string TargetsText { get; set; }

        public FlowStepVisual(FlowStep step, ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            this.ID = step.ID;
            this.StepName = step.StepName;
            this.IsDone = false;
            this.AllowSkipping = step.AllowSkipping;

            var tmp = new ObservableCollection<UserOrGroupVisual>();
            // With no stored targets or no available list, the step gets an empty target
            // collection rather than null, so the join below yields an empty string.
            if (step.Targets != null && availableTargets != null)
            {
                foreach (var target in step.Targets)
                {
                    UserOrGroupVisual found = availableTargets.FirstOrDefault((t) => 
                        t.RecipientById.Id == target.Id &&
                        t.RecipientById.Type == target.Type);

                    if (found != null)
                        tmp.Add(found);
                }
            }
            Targets = tmp;
            TargetsText = string.Join("; ", Targets.Select((t) => t.Name));
        }
    }
}
