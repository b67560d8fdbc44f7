/*
 * Dialog for editing the ordered actions of one flow step. The constructor collects the loaded
 * command actions whose names end in "StepAction" and removes duplicate names. It then turns each
 * stored action of the step into an editable row. The add and remove commands insert or delete
 * rows by their ID. After the dialog closes with a true result, the caller reads GetStepActions to
 * get the rows back as stored actions with serialized parameters.
 */
using cyroRel.Common.WPF;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public partial class ConfigStepActions : Window, INotifyPropertyChanged
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private readonly CommandActionLoader _commandActionLoader;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Save and cancel only set DialogResult and close. The edits stay in StepActions until the
        /// owner calls GetStepActions.
        /// </summary>
        public ICommand btnSaveConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DialogResult = true;
                    Close();
                },
                () =>
                {
                    return true;
                }
                );
            }
        }

        public ICommand btnCancelConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DialogResult = false;
                    Close();
                }
                );
            }
        }

        /// <summary>
        /// The command parameter is the ID of the row the button belongs to. The new empty row goes
        /// right after that row, or at the end when no row has that ID. For example, with rows at
        /// indices 0, 1 and 2, a click on row 1 puts the new row at index 2.
        /// </summary>
        public ICommand Button_AddAction
        {
            get
            {
                return new DelegateCommand<object>(
                    (id) =>
                    {
                        FlowStepActionVisual empty = new FlowStepActionVisual(this._commandActionLoader);
                        FlowStepActionVisual src = StepActions.FirstOrDefault(m => m.ID.Equals(id));

                        if (src != null)
                            StepActions.Insert(StepActions.IndexOf(src) + 1, empty);
                        else
                            StepActions.Add(empty);
                        OnPropertyChanged(nameof(StepActions));
                    });
            }
        }

        public ICommand Button_RemoveAction
        {
            get
            {
                return new DelegateCommand<object>(
                    (id) =>
                    {
                        FlowStepActionVisual foundTarget = StepActions.FirstOrDefault(m => m.ID.Equals(id));

                        // An ID that matches no row is ignored.
                        if (foundTarget != null)
                        {
                            StepActions.Remove(foundTarget);
                            OnPropertyChanged(nameof(StepActions));
                        }
                });
            }
        }


        public ConfigStepActions(ConfigFlowStepVisual flowStepVisual, CommandActionLoader commandActionLoader)
        {
            InitializeComponent();

            _commandActionLoader = commandActionLoader;

            this.Title = string.Format(Localization.StepAction_StepNameTitle, flowStepVisual.StepName);
            
            // prefilter all command actions whose name ends with "StepAction"
            var tmpCommandActionVisual = new List<CommandActionVisual>();
            foreach (var commandAction in commandActionLoader.StepActions)
            {
                if (commandAction.Metadata.Name.EndsWith("StepAction"))
                {
                    tmpCommandActionVisual.Add(new CommandActionVisual()
                    {
                        Name = commandAction.Metadata.Name,
                        Description = commandAction.Metadata.Description
                    });
                }
            }
            // Distinct keeps the first entry for each name, compared case-sensitively, so two
            // loaded actions with the same name appear once in the selection list.
            AvailableCommandActions = tmpCommandActionVisual.Distinct(new GenericEqualityComparer<CommandActionVisual>((x, y) => string.Equals(x?.Name, y?.Name), o => o?.Name?.GetHashCode() ?? 0)).ToList();

            // fill steps into data
            var tmpList = new ObservableCollection<FlowStepActionVisual>();
            foreach (var stepAction in flowStepVisual.StepActions)
            {
                // Stored names are matched case-insensitively. When none matches, foundStepAction
                // is null and the row is created with nothing selected, so GetStepActions leaves
                // it out on save.
                var foundStepAction = AvailableCommandActions.FirstOrDefault((ca) => ca.Name.Equals(stepAction.StepActionName, StringComparison.InvariantCultureIgnoreCase));
                
                // The stored ID replaces the new row's generated one, so the saved action keeps
                // its identity across edits.
                FlowStepActionVisual fs = new FlowStepActionVisual(this._commandActionLoader, foundStepAction, stepAction.ActionParams)
                {
                    ID = stepAction.ID
                };
                tmpList.Add(fs);
            }
            StepActions = tmpList;

            // DataContext is set last, after StepActions and AvailableCommandActions are filled,
            // so the bindings start from the loaded data.
            this.DataContext = this;
        }

        private ObservableCollection<FlowStepActionVisual> _stepActions;
        public ObservableCollection<FlowStepActionVisual> StepActions
        {
            get 
            {
                return this._stepActions; 
            }
            set
            {
                this._stepActions = value;
                OnPropertyChanged(nameof(StepActions));
            }
        }

        public List<CommandActionVisual> AvailableCommandActions { get; set; }


        /// <summary>
        /// Rows with no selected action are skipped. Parameters are serialized with
        /// Storage.ToByteArray, and a null parameter dictionary is stored as null.
        /// </summary>
        public List<FlowStepAction> GetStepActions()
        {
            var stepActions = new List<FlowStepAction>();

            foreach (var item in StepActions)
            {
                if (item.SelectedCommandAction != null)
                {
                    stepActions.Add(new FlowStepAction()
                    {
                        ID = item.ID,
                        StepActionName = item.SelectedCommandAction.Name,
                        ActionParamsStorage = item.CommandParam == null ? null : Storage.ToByteArray(item.CommandParam)
                    });
                }
            }
            return stepActions;
        }

    }
}
