/*
 * Editable row for one step action. The user picks a command action by name, and the loader
 * supplies a matching action instance. That instance provides the configuration control shown in
 * the row and holds the row's parameters. CommandParam reads and writes go straight through to the
 * instance, so the parameters returned are whatever the control has stored there.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.AttributeFlow.StepAction;
using cyroRel.Plugins.Helpers;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class FlowStepActionVisual : BindableBase
    {
        private readonly CommandActionLoader _commandActionLoader;
        private ICommandAction _commandAction;

        /// <summary>
        /// Each row gets a new ID, which callers restoring a saved action overwrite. When the named
        /// action cannot be loaded, an error box is shown. The row then keeps the selection but has
        /// no action instance, so CommandParam is null and no control is shown.
        /// </summary>
        public FlowStepActionVisual(CommandActionLoader commandActionLoader, CommandActionVisual selectedCommandAction = null, Dictionary<string, object> commandParam = null)
        {
            this.ID = Guid.NewGuid();
            this._commandActionLoader = commandActionLoader;
            if (selectedCommandAction != null)
            {
                _selectedCommandAction = selectedCommandAction;
                _commandAction = commandActionLoader.GetCommandAction(_selectedCommandAction.Name);
                if (_commandAction == null)
                {
                    MessageBox.Show(
                        $"Step-Common-Action '{_selectedCommandAction.Name}' not found!",
                        "Error",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    return;
                }
                _commandAction.CommandParam = commandParam;
                this.InitConfigControls();
            }
        }

        public Guid ID { get; set; }

        public Dictionary<string, object> CommandParam 
        { 
            get
            {
                // Null when no action is loaded or when its parameters are not a string-keyed
                // dictionary.
                return _commandAction?.CommandParam as Dictionary<string, object>;
            }
            set
            {
                if (_commandAction != null)
                    _commandAction.CommandParam = value;
            }
        }

        private CommandActionVisual _selectedCommandAction;
        public CommandActionVisual SelectedCommandAction
        {
            get
            {
                return this._selectedCommandAction;
            }
            set
            {
                SetProperty(ref this._selectedCommandAction, value);
                // Choosing another action loads a new instance, so parameters set on the previous
                // one are not carried over.
                this._commandAction = this._commandActionLoader.GetCommandAction(_selectedCommandAction.Name);

                InitConfigControls();
            }
        }

        private void InitConfigControls()
        {
            // Only actions implementing IStepCommandAction supply a configuration control; for any
            // other action the previous control stays in the list.
            if (this._commandAction is IStepCommandAction stepCommandAction)
            {
                this.ConfigControls.Clear();
                this.ConfigControls.Add(stepCommandAction.GetConfigControl());
            }
        }

        private ObservableCollection<FrameworkElement> _configControls = new ObservableCollection<FrameworkElement>();
        public ObservableCollection<FrameworkElement> ConfigControls
        {
            get
            {
                return this._configControls;
            }
            set
            {
                SetProperty(ref this._configControls, value);
            }
        }

        public override string ToString()
        {
            return $"{nameof(FlowStepActionVisual)}(selected: {this.SelectedCommandAction}, command: {this._commandAction})";
        }
    }
}
