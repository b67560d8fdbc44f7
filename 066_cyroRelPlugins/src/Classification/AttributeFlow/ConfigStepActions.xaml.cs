/*
 * Lets the user edit the ordered list of actions attached to one flow step. The constructor turns
 * the loader's step actions into a list of choices with no repeated names. It then wraps each of
 * the step's saved actions in an editable visual and binds the window to itself. The add and
 * remove commands insert or delete visuals by ID. After the dialog closes, GetStepActions turns
 * the visuals back into FlowStepAction records, keeping only those that have an action chosen.
 */
using cyroRel.Common.WPF;
using cyroRel.Plugins.WPF;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using System.Linq;
using cyroRel.Plugins.Helpers;
using cyroRel.API.Plugins;
using System.ComponentModel.Composition;
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    /// <summary>
    /// Interaction logic for ConfigStepActions.xaml
    /// </summary>
    public partial class ConfigStepActions : Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Kept so that visuals created later by AddAction use the same loader as the ones built in
        /// the constructor.
        /// </summary>
        private readonly CommandActionLoader _commandActionLoader;

        public ConfigStepActions(ConfigFlowStepVisual flowStepVisual, CommandActionLoader commandActionLoader)
        {
            InitializeComponent();

            _commandActionLoader = commandActionLoader;

            Title = string.Format(WPF.Localization.StepAction_StepNameTitle, flowStepVisual.StepName);

            #region BIND to UI

            {
                var cmdActionsVisuals = new List<CommandActionVisual>();
                foreach (var step in commandActionLoader.StepActions)
                {
                    // Only loader entries whose metadata name ends in "StepAction" become choices;
                    // all others are ignored.
                    if (step.Metadata.Name.EndsWith("StepAction"))
                    {
                        var cmds = new CommandActionVisual
                        {
                            Name = step.Metadata.Name,
                            Description = step.Metadata.Description,
                        };

                        cmdActionsVisuals.Add(cmds);
                    }
                }

                // Entries with the same Name are reduced to one by a case-sensitive comparison,
                // and the first one is kept: two entries named "CopyStepAction" give a single
                // choice.
                AvailableCommandActions = cmdActionsVisuals.Distinct(new GenericEqualityComparer<CommandActionVisual>((x, y) => string.Equals(x?.Name, y?.Name), (CommandActionVisual o) => o?.Name?.GetHashCode() ?? 0)).ToList();
            }

            {
                var current = new ObservableCollection<FlowStepActionVisual>();

                foreach (var stepAction in flowStepVisual.StepActions)
                {
                    // The saved action name is matched without regard to case. If no choice has
                    // that name, r is null and the visual starts with no action selected.
                    var r = AvailableCommandActions.FirstOrDefault(ca => ca.Name.Equals(stepAction.StepActionName, StringComparison.InvariantCultureIgnoreCase));

                    var itemParam = new FlowStepActionVisual(commandActionLoader, r, stepAction.ActionParams)
                    {
                        ID = stepAction.ID,
                    };
                    current.Add(itemParam);
                }

                StepActions = current;
            }

            // Set only after both lists are built, so the first binding pass sees filled
            // collections.
            DataContext = this;
            #endregion
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each read builds a new command. Save sets DialogResult to true before closing; cancel
        /// sets it to false.
        /// </summary>
        public System.Windows.Input.ICommand btnSaveConfig { get { return new DelegateCommand(() => { DialogResult = true; Close(); }, () => true); } }

        public System.Windows.Input.ICommand btnCancelConfig { get { return new DelegateCommand(() => { DialogResult = false; Close(); }); } }

        public System.Windows.Input.ICommand Button_AddAction { get { return new DelegateCommand<object>(id => AddAction(id)); } }
        public System.Windows.Input.ICommand Button_RemoveAction { get { return new DelegateCommand<object>(id => RemoveAction(id)); } }

        private ObservableCollection<FlowStepActionVisual> _stepActions;

        public ObservableCollection<FlowStepActionVisual> StepActions { get => _stepActions; set => SetStepActions(value); }

        /// <summary>
        /// List of available CommandActions, to attach to Configured steps
        /// </summary>
        public List<CommandActionVisual> AvailableCommandActions { set; get; }

        /// <summary>
        /// Inserts a new visual with no action and no parameters directly after the item whose ID
        /// equals id. With IDs A, B, C and id B, it lands at index 2. If no item matches, it is
        /// appended at the end.
        /// </summary>
        private void AddAction(object id)
        {
            var appendStepActionVisual = new FlowStepActionVisual(_commandActionLoader, null, null);

            var _where = StepActions.FirstOrDefault(m => m.ID.Equals(id));
            if (_where != null)
            {
                StepActions.Insert(StepActions.IndexOf(_where) + 1, appendStepActionVisual);
            }
            else
            {
                StepActions.Add(appendStepActionVisual);
            }

            OnPropertyChanged("StepActions");
        }

        /// <summary>
        /// If no item has the given ID, nothing is removed and no change is raised.
        /// </summary>
        private void RemoveAction(object id)
        {
            var _findItem = StepActions.FirstOrDefault(m => m.ID.Equals(id));
            if (_findItem != null)
            {
                StepActions.Remove(_findItem);
                OnPropertyChanged("StepActions");
            }
        }

        /// <summary>
        /// Visuals whose SelectedCommandAction is null are dropped. Parameters are serialized with
        /// Storage.ToByteArray, and a null CommandParam stays null.
        /// </summary>
        public List<FlowStepAction> GetStepActions()
        {
            var visualsStepActions = StepActions;

            var list = new List<FlowStepAction>();

            foreach (var visualItem in visualsStepActions)
            {
                if (visualItem.SelectedCommandAction != null)
                {
                    list.Add(new FlowStepAction
                    {
                        ID = visualItem.ID,
                        StepActionName = visualItem.SelectedCommandAction.Name,
                        ActionParamsStorage = visualItem.CommandParam == null ? null : Storage.ToByteArray(visualItem.CommandParam),
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// Raises the change on every assignment, including the one made in the constructor.
        /// </summary>
        protected void SetStepActions(ObservableCollection<FlowStepActionVisual> value) { _stepActions = value; OnPropertyChanged("StepActions"); }


    }

    /// <summary>
    /// One selectable action for the dialog. Only Name counts when the constructor removes
    /// duplicates.
    /// </summary>
    public class CommandActionVisual
    {
        public string Name { set; get; }
        public string Description { set; get; }

        public override string ToString()
        {
            return $"{nameof(CommandActionVisual)}({Name}: {Description})";
        }
    }
}
