/*
 * A bindable view model for one revision step in the configuration dialog, holding its name, its
 * reminder in days and its chosen recipients.
 */
using Nornenia.Unify.Common;
using Prism.Mvvm;
using System;
using System.Linq;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    public class ConfigureRevisionStepVisual : BindableBase
    {
        public Object None { get; set; }
        public Guid ID { get; set; }

        private System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual> _targets;
        public System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual> Targets
        {
            get { return _targets; }
            set { SetProperty(ref _targets, value); }
        }

        private string _stepName;
        public string StepName
        {
            get { return _stepName; }
            set { SetProperty(ref _stepName, value); }
        }

        private double _daysReminder;
        public double DaysReminder 
        {
            get { return _daysReminder; }
            set { SetProperty(ref _daysReminder, value); }
        }

        public ConfigureRevisionStepVisual()
        {
            Targets = new System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual>();
            ID = Guid.NewGuid();
        }
        /// <summary>
        /// Builds the visual from a stored step while keeping the step's ID, so edits can be
        /// matched back to it.
        /// </summary>
        public ConfigureRevisionStepVisual(RevisionStep step, System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            ID = step.ID;
            StepName = step.StepName;
            TimeSpan reminder = step.Reminders.FirstOrDefault();
            // A step with no reminders yields default(TimeSpan), and so 0. Otherwise only whole
            // days survive: 2 days 12 hours gives 2.
            if(reminder == default(TimeSpan))
            {
                DaysReminder = 0;
            }
            else
            {
                DaysReminder = reminder.Days;
            }

            var targets = new System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual>();
            foreach (var target in step.Targets)
            {
                // Recipients are matched by both Id and Type against availableTargets, and the
                // shared instances are reused; any target without a match is dropped.
                var found = availableTargets.FirstOrDefault(t => t.RecipientById.Id == target.Id && t.RecipientById.Type == target.Type);
                if (found != null)
                {
                    targets.Add(found);
                }
            }

            Targets = targets;

        }

    }
}
