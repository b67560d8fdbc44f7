/*
 * Provides a modal WPF window for editing an attribute-driven flow configuration as a list of step
 * visuals. The constructor loads every user and group from the hierarchy provider as selectable
 * targets. Assigning ConfigData, directly or through PluginConfig, then builds the step visuals
 * over the config's own step list and those targets. Setting AttributeName can append steps named
 * in a token field's extended data. The save command writes the visuals back into the config as
 * FlowStep records and closes the dialog with a true result.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public partial class ConfigWindow : Window, IPluginConfigWindow, INotifyPropertyChanged
    {
        private readonly CommandActionLoader _commandActionLoader;
        private readonly IHierarchyProvider _provider;
        private readonly ElementFormat _elementFormat;

        /// <summary>
        /// Holds the config being edited; the save command rewrites its FlowSteps list in place.
        /// </summary>
        private Config currentConfig;

        private ConfigFlowStepVisualList _flowSteps;
        private System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual> _availableTargets;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Replacing the config rebuilds the step visuals; a config without a step list gets an
        /// empty one.
        /// </summary>
        public Config ConfigData
        {
            get => currentConfig;
            set
            {
                currentConfig = value;
                // A config that arrives without a step list gets an empty one, so the visual list
                // and the save command always have a list to work with.
                if (currentConfig.FlowSteps == null)
                {
                    currentConfig.FlowSteps = new System.Collections.Generic.List<FlowStep>();
                }

                // Uses AvailableTargets, so the constructor must have filled the target list
                // before a config is assigned.
                FlowSteps = new ConfigFlowStepVisualList(currentConfig.FlowSteps, AvailableTargets);
            }
        }

        public System.Collections.Generic.Dictionary<string, string> PluginConfig
        {
            // Each read converts the current config again, so it reflects the last save but not
            // unsaved visual edits.
            get => ConfigData.ConvertToPluginConfig();
            // Goes through the ConfigData setter, so loading a plugin dictionary also rebuilds the
            // step visuals.
            set => ConfigData = new Config(value);
        }

        public ICommand btnSaveConfig
        {
            get
            {
                // Each read of the property builds a new command object.
                DelegateCommand cmd = new DelegateCommand(() =>
                {
                    // The stored steps are replaced wholesale from the visuals, so a step removed
                    // in the window is dropped from the config on save.
                    currentConfig.FlowSteps.Clear();
                    foreach (ConfigFlowStepVisual item in this.FlowSteps)
                    {
                        currentConfig.FlowSteps.Add(new FlowStep
                        {
                            ID = item.ID,
                            AllowSkipping = item.AllowSkipping,
                            StepName = item.StepName,
                            Targets = item.Targets == null ? Array.Empty<MessageRecipientById>() : item.Targets.Select(t => t.RecipientById).ToArray(),
                            StepActionsStorage = item.StepActions == null ? null : Storage.SerializeByte(item.StepActions)
                        });
                    }

                    // Setting DialogResult to true lets the caller of ShowDialog tell a save from
                    // a cancel.
                    DialogResult = true;
                    Close();
                });
                return cmd;
            }
        }

        public ICommand btnCancelConfig
        {
            get
            {
                DelegateCommand cmd = new DelegateCommand(() =>
                {
                    DialogResult = false;
                    Close();
                });
                return cmd;
            }
        }

        public ICommand ConfigStepActions
        {
            get
            {
                DelegateCommand<object> cmd = new DelegateCommand<object>((param) =>
                {
                    // Command parameters that are not step visuals are ignored.
                    if (!(param is ConfigFlowStepVisual flowStep))
                    {
                        return;
                    }

                    ConfigStepActions stepAction = new ConfigStepActions(flowStep, _commandActionLoader)
                    {
                        Owner = this
                    };

                    bool? res = stepAction.ShowDialog();

                    // The step's actions are replaced only when the actions dialog returns true;
                    // cancelling or closing it keeps the previous actions.
                    if (res is true)
                    {
                        flowStep.StepActions = stepAction.GetStepActions();
                    }
                });
                return cmd;
            }
        }

        public ConfigFlowStepVisualList FlowSteps
        {
            get => _flowSteps;
            set
            {
                _flowSteps = value;
                OnPropertyChanged(nameof(FlowSteps));
            }
        }

        public String AttributeName
        {
            get => ConfigData.AttributeName;
            set
            {
                ConfigData.AttributeName = value;
                OnPropertyChanged(nameof(AttributeName));

                // Takes the first field view setting whose common name matches the attribute name,
                // ignoring case.
                DocumentFieldViewSettings settings = _elementFormat.DocumentFieldViewSettings.FirstOrDefault(fvs => fvs.CommonName.Equals(ConfigData.AttributeName, StringComparison.InvariantCultureIgnoreCase));

                // Only token-formatted fields add steps. For example, extended data
                // "Review;Approve" with an existing step "review" appends only "Approve". Steps
                // are never removed when the attribute changes.
                if (settings != null && settings.Format == CustomFormats.Token)
                {
                    foreach (string targetName in settings.ExtendedData.Split(';'))
                    {
                        if (FlowSteps.FirstOrDefault(fs => fs.StepName.Equals(targetName, StringComparison.InvariantCultureIgnoreCase)) == null)
                        {
                            FlowSteps.Add(new ConfigFlowStepVisual()
                            {
                                StepName = targetName
                            });
                        }
                    }
                    // Raised after the loop so bindings refresh once for the appended steps.
                    OnPropertyChanged(nameof(FlowSteps));
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get => _availableTargets;
            set
            {
                _availableTargets = value;
                OnPropertyChanged(nameof(AvailableTargets));
            }
        }

        public ConfigWindow(CommandActionLoader commandActionLoader, IHierarchyProvider provider, ElementFormat elementFormat)
        {
            _commandActionLoader = commandActionLoader;
            _provider = provider;
            _elementFormat = elementFormat;

            PrincipalSearchOptions searchOptions = new PrincipalSearchOptions
            {
                IncludeGroups = true,
                IncludeUsers = true
            };

            // Blocks the constructor until the async user and group listing completes.
            PrincipalSearchResult result = AsyncHelpers.RunSync(() => _provider.UserGroup_ListAsync(searchOptions)).Result;

            System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual> availableTargets = new System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual>();

            // Users are listed before groups, and each entry is created with the flag set to
            // false.
            foreach (UserDetails user in result.Users)
            {
                availableTargets.Add(new UserOrGroupVisual(user, false));
            }

            foreach (GroupDetails group in result.Groups)
            {
                availableTargets.Add(new UserOrGroupVisual(group, false));
            }

            // Assigned before InitializeComponent so the bindings created there already see the
            // populated target list.
            AvailableTargets = availableTargets;

            InitializeComponent();
        }
    }
}
