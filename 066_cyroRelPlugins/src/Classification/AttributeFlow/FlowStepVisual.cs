/*
 * Provides view models for flow steps and their actions. FlowStepVisual is a fixed display
 * snapshot of a stored step, while ConfigFlowStepVisual is the editable, change-notifying form
 * used by the configuration dialog. Both resolve stored recipients to entries of a shared target
 * list by Id and Type, dropping any without a match. FlowStepActionVisual pairs a selected action
 * entry with the command action the loader returns for its name, passes parameters through to that
 * action and exposes the action's own configuration control.
 */
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Helpers;
using Nornenia.API;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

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
            ID = step.ID;
            StepName = step.StepName;
            // A new visual always starts not done; WhoDid and WhenDid stay unset for the caller to
            // fill.
            IsDone = false;
            AllowSkipping = step.AllowSkipping;

            ObservableCollection<UserOrGroupVisual> targets = new ObservableCollection<UserOrGroupVisual>();
            if (step.Targets != null && availableTargets != null)
            {
                foreach (var target in step.Targets)
                {
                    // A target is kept only when both Id and Type match, so a user and a group
                    // sharing an Id are not confused; the matching UserOrGroupVisual instance
                    // itself is added.
                    var foundTarget = availableTargets.FirstOrDefault(t => t.RecipientById.Id == target.Id && t.RecipientById.Type == target.Type);
                    if (foundTarget != null)
                        targets.Add(foundTarget);
                }
            }
            Targets = targets;
            // Computed once with "; " as separator, so later changes to Targets do not update it.
            TargetsText = string.Join("; ", targets.Select(t => t.Name));
        }
    }

    public class FlowStepActionVisual : Prism.Mvvm.BindableBase
    {
        private readonly Helpers.CommandActionLoader _commandActionLoader;
        private API.Plugins.ICommandAction _commandAction;
        private CommandActionVisual _selectedCommandAction;
        private ObservableCollection<FrameworkElement> _configControls = new ObservableCollection<FrameworkElement>();
        public Guid ID { get; set; }
        public Dictionary<string, object> CommandParam {
            get
            {
                // Returns null when no action is loaded or when its parameter object is not a
                // Dictionary<string, object>; without an action the setter does nothing.
                return (_commandAction == null ? null : _commandAction.CommandParam) as Dictionary<string, object>;
            }
            set
            {
                if (_commandAction != null)
                    _commandAction.CommandParam = value;
            }
        }
        public CommandActionVisual SelectedCommandAction { get => _selectedCommandAction;
            set
            {
                SetProperty(ref _selectedCommandAction, value);
                // After the selection is stored, the command action is looked up by the new name
                // and its configuration control rebuilt, so picking another entry swaps the editor
                // shown.
                _commandAction = _commandActionLoader.GetCommandAction(_selectedCommandAction.Name);
                InitConfigControls();
            }
        }

        private void InitConfigControls()
        {
            // Only actions implementing IStepCommandAction supply a control; for any other result
            // ConfigControls keep their previous content. When one is supplied, the collection is
            // cleared first so it holds exactly that control.
            Plugins.Classification.AttributeFlow.StepAction.IStepCommandAction stepCommandAction = _commandAction as Plugins.Classification.AttributeFlow.StepAction.IStepCommandAction;
            if (stepCommandAction != null)
            {
                ConfigControls.Clear();
                ConfigControls.Add(stepCommandAction.GetConfigControl());
            }
        }

        public ObservableCollection<FrameworkElement> ConfigControls
        {
            get => _configControls;
            set => SetProperty(ref _configControls, value);
        }

        public FlowStepActionVisual(Helpers.CommandActionLoader commandActionLoader, CommandActionVisual selectedCommandAction = null, Dictionary<string, object> commandParam = null)
        {
            // Each action visual gets a fresh ID on creation rather than one taken from stored
            // data.
            ID = Guid.NewGuid();
            _commandActionLoader = commandActionLoader;
            if (selectedCommandAction != null)
            {
                _selectedCommandAction = selectedCommandAction;
                _commandAction = commandActionLoader.GetCommandAction(_selectedCommandAction.Name);
                if (_commandAction == null)
                {
                    // When the named action cannot be loaded the user is told and construction
                    // ends early, so the action stays null, CommandParam reads null and the passed
                    // parameters are not kept.
                    MessageBox.Show("Step-Common-Action '" + _selectedCommandAction.Name + "' not found!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Parameters are set on the action before its configuration control is requested.
                _commandAction.CommandParam = commandParam;
                InitConfigControls();
            }
        }

        public override string ToString()
        {
            return $"{nameof(FlowStepActionVisual)}(selected: {SelectedCommandAction}, command: {_commandAction})";
        }
    }



    public class ConfigFlowStepVisual : Prism.Mvvm.BindableBase
    {
        string _stepName;
        ObservableCollection<UserOrGroupVisual> _targets;
        bool _allowSkipping;

        public object None { get; set; }

        public Guid ID { get; set; }

        public string StepName { get => _stepName;
            set => SetProperty(ref _stepName, value); }

        public ObservableCollection<UserOrGroupVisual> Targets { get => _targets;
            set
            {
                SetProperty(ref _targets, value);
                // TargetsText is derived from Targets, so its change is raised explicitly to
                // refresh bindings on the joined text.
                RaisePropertyChanged(nameof(TargetsText));
            } }
        public string TargetsText
        {
            get
            {
                // Joined with ";" and no space, unlike FlowStepVisual, which uses "; ".
                return string.Join(";", Targets.Select(t => t.Name).ToArray());
            }
        }
        public bool AllowSkipping { get => _allowSkipping;
            set => SetProperty(ref _allowSkipping, value); }

        public List<FlowStepAction> StepActions { get; set; }

        public ConfigFlowStepVisual()
        {
            ID = Guid.NewGuid();
            // A new step starts with an empty action list, so saving serializes that list rather
            // than storing null.
            StepActions = new List<FlowStepAction>();
        }

        public ConfigFlowStepVisual(FlowStep step, ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            ID = step.ID;
            StepName = step.StepName;
            AllowSkipping = step.AllowSkipping;
            // The stored list is assigned by reference; the step-actions dialog replaces it only
            // on a confirmed edit.
            StepActions = step.StepActions;

            ObservableCollection<UserOrGroupVisual> targets = new ObservableCollection<UserOrGroupVisual>();
            if (step.Targets != null && availableTargets != null)
            {
                foreach (var target in step.Targets)
                {
                    var foundTarget = availableTargets.FirstOrDefault(t => t.RecipientById.Id == target.Id && t.RecipientById.Type == target.Type);
                    if (foundTarget != null)
                        targets.Add(foundTarget);
                }
            }
            // Assigned through the property so the TargetsText change notification fires.
            Targets = targets;
        }
    }
}
