/*
 * Wraps a FlowStep as an editable, bindable step for configuration screens. The mapping
 * constructor copies ID, name, skip flag and the action list, then resolves each stored target
 * against the available user/group visuals. The parameterless constructor creates a new step with
 * a fresh ID and an empty action list. Replacing Targets also raises a change notification for
 * TargetsText, so bindings on the joined names refresh.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class ConfigFlowStepVisual : BindableBase
    {
        private String _stepName;
        /// <summary>
        /// Replaced as a whole by the Targets setter; adding to or removing from this collection
        /// does not raise TargetsText.
        /// </summary>
        private ObservableCollection<UserOrGroupVisual> _targets;
        private Boolean _allowSkipping;
        public Object None { get; set; }

        public Guid ID { get; set; }
        public String StepName
        {
            get { return _stepName; }
            set { SetProperty(ref _stepName, value); }
        }
        public ObservableCollection<UserOrGroupVisual> Targets
        {
            get
            {
                return _targets;

            }
            set
            {
                SetProperty(ref _targets, value);
                // TargetsText is computed and has no setter, so it needs its own notification when
                // the collection it reads is swapped.
                base.RaisePropertyChanged("TargetsText");
            }
        }
        public String TargetsText
        {
            get
            {
                // Names are joined with ";" and no space, e.g. "Alice;Admins".
                return String.Join(";", Targets.Select(t => t.Name).ToArray());
            }
        }
        public Boolean AllowSkipping
        {
            get { return _allowSkipping; }
            set { SetProperty(ref _allowSkipping, value); }
        }
        public List<FlowStepAction> StepActions { get; set; }


        public ConfigFlowStepVisual()
        {
            ID = Guid.NewGuid();
            StepActions = new List<FlowStepAction>();
        }


        public ConfigFlowStepVisual(FlowStep step, ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            ID = step.ID;
            StepName = step.StepName;
            AllowSkipping = step.AllowSkipping;
            // The list reference is shared with the source step, so edits to the actions show up
            // in both.
            StepActions = step.StepActions;

            //Targets
            ObservableCollection<UserOrGroupVisual> targetsVisual = new ObservableCollection<UserOrGroupVisual>();
            // With no stored or available targets, Targets becomes an empty collection rather than
            // null.
            if (step.Targets != null && availableTargets != null)
            {
                foreach (MessageRecipientById target in step.Targets)
                {
                    // Both Id and Type must match, and the first such entry is used; targets with
                    // no match are silently dropped.
                    UserOrGroupVisual targetVisual = availableTargets.FirstOrDefault(t => (t.RecipientById.Id == target.Id && t.RecipientById.Type == target.Type));
                    if (targetVisual != null) targetsVisual.Add(targetVisual);
                }
            }
            this.Targets = targetsVisual;
        }
    }
    
}
