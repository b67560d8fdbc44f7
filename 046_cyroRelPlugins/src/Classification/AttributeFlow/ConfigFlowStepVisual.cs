/*
 * Wraps a stored flow step as a bindable row for the configuration grid. It resolves the step's
 * stored recipients against the users and groups the window loaded. Name, skip flag and targets
 * raise change notifications, while StepActions is handed over by reference and edited separately
 * in the step-action dialog. The parameterless constructor creates a new step with a fresh ID and
 * an empty action list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using Prism.Mvvm;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class ConfigFlowStepVisual : BindableBase
    {
        public object None { get; set; }

        public ConfigFlowStepVisual()
        {
            this.ID = Guid.NewGuid();
            StepActions = new List<FlowStepAction>();
        }

        /// <summary>
        /// A stored target whose Id and Type match no available entry is dropped, so a recipient
        /// missing from the loaded list disappears from the step. With either list null, Targets
        /// ends up empty rather than null.
        /// </summary>
        public ConfigFlowStepVisual(FlowStep step, ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            this.ID = step.ID;
            this.StepName = step.StepName;
            this.AllowSkipping = step.AllowSkipping;
            this.StepActions = step.StepActions;

            var tmp = new ObservableCollection<UserOrGroupVisual>();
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
        }

        public Guid ID { get; set; }

        private string _stepName;
        public string StepName
        {
            get
            {
                return this._stepName;
            }
            set
            {
                SetProperty(ref this._stepName, value);
            }
        }

        private ObservableCollection<UserOrGroupVisual> _targets;
        public ObservableCollection<UserOrGroupVisual> Targets
        {
            get
            {
                return this._targets;
            }
            set
            {
                SetProperty(ref this._targets, value);
                // TargetsText is computed from Targets, so the view has to be told it changed
                // whenever Targets is replaced.
                RaisePropertyChanged(nameof(TargetsText));
            }
        }
        /// <summary>
        /// Recomputed on each read. Only replacing Targets raises a notification for it; adding to
        /// or removing from the collection does not.
        /// </summary>
        public string TargetsText { get { return Targets == null ? string.Empty : String.Join(";", Targets.Select((t) => t.Name).ToArray()); } }

        private bool _allowSkipping;
        public bool AllowSkipping
        {
            get
            {
                return this._allowSkipping;
            }
            set
            {
                SetProperty(ref this._allowSkipping, value);
            }
        }

        public List<FlowStepAction> StepActions { get; set; }
    }
}
