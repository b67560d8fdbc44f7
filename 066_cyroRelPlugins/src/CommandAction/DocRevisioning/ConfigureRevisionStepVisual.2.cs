/*
 * Holds one revision step in an editable, change-notifying form for the configuration window: its
 * ID, name, reminder in days and the users or groups it targets. The parameterless constructor
 * starts a blank step with a fresh ID. The other copies a stored step and resolves its targets
 * against visuals that are already shown.
 */
using cyroRel.Common.WPF.Visuals;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    public class ConfigureRevisionStepVisual : BindableBase
    {
        public object None { get; set; }

        public Guid ID { get; set; }

        private ObservableCollection<UserOrGroupVisual> _targets;

        public ObservableCollection<UserOrGroupVisual> Targets
        {
            get => _targets;
            set => SetProperty(ref _targets, value, nameof(Targets));
        }

        private string _stepName;

        public string StepName
        {
            get => _stepName;
            set => SetProperty(ref _stepName, value, nameof(StepName));
        }


        private double _daysReminder;

        public double DaysReminder
        {
            get => _daysReminder;
            set => SetProperty(ref _daysReminder, value, nameof(DaysReminder));
        }


        public ConfigureRevisionStepVisual()
        {
            Targets = new ObservableCollection<UserOrGroupVisual>();
            ID = Guid.NewGuid();
        }

        public ConfigureRevisionStepVisual(RevisionStep step, ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            ID = step.ID;
            StepName = step.StepName;

            var firstReminder = step.Reminders.FirstOrDefault();
            // With no reminders, FirstOrDefault yields a zero TimeSpan, which gives 0 days. Only
            // the first reminder is used, and Days takes the whole-day part, so 2 days 12 hours
            // becomes 2.
            if (firstReminder == default(TimeSpan))
            {
                DaysReminder = 0;
            }
            else
            {
                DaysReminder = firstReminder.Days;
            }

            var targetsList = new ObservableCollection<UserOrGroupVisual>();

            // Each stored target is matched by both Id and Type to an existing visual from
            // availableTargets, and that instance is reused; targets with no match are dropped.
            foreach (var target in step.Targets)
            {
                var visual = availableTargets.FirstOrDefault(t => t.RecipientById.Id == target.Id && t.RecipientById.Type == target.Type);
                if (visual != null)
                {
                    targetsList.Add(visual);
                }
            }

            Targets = targetsList;
        }
    }
}
