/*
 * Models one action of a flow step. The selected action's name is resolved through the
 * CommandActionLoader into an ICommandAction. That action holds the parameter dictionary exposed
 * as CommandParam and, if it is an IStepCommandAction, supplies the control shown in
 * ConfigControls. A selection can arrive through the constructor, which also applies given
 * parameters, or later through the SelectedCommandAction setter. The setter looks the action up
 * again and does not carry parameters over.
 */
using System;
using System.Collections.Generic;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.AttributeFlow.StepAction;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using cyroRel.Plugins.WPF;
using cyroRel.Plugins.Helpers;
using System.Windows;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class FlowStepActionVisual : BindableBase
    {
        private readonly CommandActionLoader _commandActionLoader;
        private ICommandAction _commandAction;

        private CommandActionVisual _selectedCommandAction;

        public Guid ID { get; set; }
        public Dictionary<string, object> CommandParam
        {
            // Yields null when no action was resolved or when its parameters are not a
            // Dictionary<string, object>.
            get { return _commandAction != null ? _commandAction.CommandParam as Dictionary<string, object> : null; }
            // Ignored while no action is resolved, so parameters set before a selection are lost.
            set { if (_commandAction != null) _commandAction.CommandParam = value; }
        }

        public CommandActionVisual SelectedCommandAction
        {
            get
            {
                return _selectedCommandAction;
            }
            set
            {
                SetProperty(ref _selectedCommandAction, value);
                // The action is fetched again by the new name, so CommandParam now reads whatever
                // that action holds.
                _commandAction = _commandActionLoader.GetCommandAction(_selectedCommandAction.Name);
                InitConfigControls();
            }
        }

        /// <summary>
        /// Only an IStepCommandAction supplies a config control; for any other action, or null, the
        /// collection keeps its previous contents.
        /// </summary>
        private void InitConfigControls()
        {
            var command = _commandAction is IStepCommandAction ? _commandAction as IStepCommandAction : null;
            if (command != null)
            {
                // Cleared first so the list holds exactly one control, the current action's.
                ConfigControls.Clear();
                ConfigControls.Add(command.GetConfigControl());
            }
        }

        ObservableCollection<FrameworkElement> _configControls = new ObservableCollection<FrameworkElement>();
        public ObservableCollection<FrameworkElement> ConfigControls
        {
            get { return _configControls; }
            set { SetProperty(ref _configControls, value); }
        }

        public FlowStepActionVisual(CommandActionLoader commandActionLoader, CommandActionVisual selectedCommandAction = null, Dictionary<string, object> commandParam = null)
        {
            ID = Guid.NewGuid();
            _commandActionLoader = commandActionLoader;

            if (selectedCommandAction != null)
            {
                _selectedCommandAction = selectedCommandAction;
                _commandAction = commandActionLoader.GetCommandAction(_selectedCommandAction.Name);

                // When the name is unknown, the selection stays set but _commandAction is null, so
                // CommandParam returns null and no config control is added.
                if (_commandAction == null)
                {
                    MessageBox.Show("Step-Common-Action '" + _selectedCommandAction.Name + "' not found!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Parameters are applied before InitConfigControls, so GetConfigControl runs with
                // them already in place.
                _commandAction.CommandParam = commandParam;
                InitConfigControls();
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return $"{nameof(FlowStepActionVisual)}(selected: {SelectedCommandAction}, command: {_commandAction})";
        }
    }
}
