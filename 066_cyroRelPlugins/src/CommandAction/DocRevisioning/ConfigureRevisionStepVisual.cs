/*
 * Holds one revision step for editing in the configuration window and raises change notifications
 * through Prism's SetProperty. A new step gets a fresh Guid and an empty target list. A step built
 * from a stored RevisionStep keeps its ID and name, turns its first reminder into whole days, and
 * keeps only the targets found in the supplied list.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

using cyroRel.Plugins.Classification.AttributeFlow;
using cyroRel.Common.WPF.Visuals;
using Nornenia.Unify.Common;

using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    public class ConfigureRevisionStepVisual : BindableBase
    {
        public object None { get; set; }

        public Guid ID { get; set; }

        // Targets we may select from
        private ObservableCollection<UserOrGroupVisual> _targets;
        public ObservableCollection<UserOrGroupVisual> Targets
        {
            get { return _targets; }
            set { SetProperty(ref _targets, value); }
        }

        private String _stepName;
        public String StepName
        {
            get { return _stepName; }
            set { SetProperty(ref _stepName, value); }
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
            var itemTimeSpan = step.Reminders.FirstOrDefault();
            
            // An empty Reminders list yields TimeSpan.Zero, which gives 0. Otherwise only whole
            // days count, so 2 days 12 hours becomes 2.
            if ( itemTimeSpan == default(TimeSpan))
            {
                DaysReminder = 0;
            }
            else
            {
                DaysReminder = itemTimeSpan.Days;
            }

            var temp = new ObservableCollection<UserOrGroupVisual>();

            foreach (var target in step.Targets)
            {
                // only targets that are in the accessible targets list are taken over
                var visual = availableTargets.FirstOrDefault(t => t.RecipientById.Id == target.Id && t.RecipientById.Type ==  target.Type);

                if (visual!=null)
                {
                    temp.Add(visual);
                }

            }

            Targets = temp;
        }

        private double _daysReminder;

        public double DaysReminder
        {
            get { return _daysReminder; }
            set { SetProperty(ref _daysReminder, value); }
        }


    }
}
