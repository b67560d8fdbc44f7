/*
 * Edits an attribute-flow plugin configuration in a WPF dialog. The constructor first loads every
 * user and group from the hierarchy provider into AvailableTargets. ConfigData or PluginConfig
 * then wraps the Config's step list in a visual list that the window binds to. Setting
 * AttributeName can add steps named by the matching field's format data. The save command copies
 * the visual steps back into the Config and closes with true. Cancel closes with false, and step
 * actions are edited in a child dialog opened per step.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public partial class ConfigWindow : IPluginConfigWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the bindings on FlowSteps,
        /// AttributeName and AvailableTargets depend on these notifications.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private readonly CommandActionLoader _commandActionLoader;
        private readonly IHierarchyProvider _provider;
        private readonly ElementFormat _elementFormat;

        /// <summary>
        /// Config shared by ConfigData, PluginConfig, AttributeName and the save command; it is
        /// null until ConfigData or PluginConfig is assigned, so those getters need a config set
        /// first.
        /// </summary>
        private Config currentConfig;

        private ConfigFlowStepVisualList _flowSteps;
        private ObservableCollection<UserOrGroupVisual> _availableTargets;


        public Config ConfigData
        {
            get { return currentConfig; }
            // A config without a step list gets an empty one. Targets resolve against
            // AvailableTargets, which the constructor fills first.
            set
            {
                currentConfig = value;
                if (currentConfig.FlowSteps == null)
                    currentConfig.FlowSteps = new List<FlowStep>();
                FlowSteps = new ConfigFlowStepVisualList(currentConfig.FlowSteps, AvailableTargets);
            }
        }

        /// <summary>
        /// The getter converts the Config, not the visual list, so step edits appear here only
        /// after the save command has copied them back; AttributeName, by contrast, writes straight
        /// into the Config.
        /// </summary>
        public Dictionary<string, string> PluginConfig
        {
            get { return ConfigData.ConvertToPluginConfig(); }
            // Assigning replaces the whole Config and, through the ConfigData setter, rebuilds
            // FlowSteps.
            set { ConfigData = new Config(value); }
        }

        public ICommand btnSaveConfig
        {
            get
            {
                // Each read of the property builds a new command instance.
                return new DelegateCommand(() =>
                {
                    // The list is cleared and refilled in place, so the Config keeps the same list
                    // object. Each visual step becomes one FlowStep, a step without targets gets
                    // an empty array, and step actions are stored as serialized bytes, or null
                    // when there are none.
                    currentConfig.FlowSteps.Clear();
                    foreach (var item in FlowSteps)
                    {
                        currentConfig.FlowSteps.Add(new FlowStep()
                        {
                            ID = item.ID,
                            AllowSkipping = item.AllowSkipping,
                            StepName = item.StepName,
                            Targets = item.Targets == null ? new MessageRecipientById[0] : item.Targets.Select(t => t.RecipientById).ToArray(),
                            StepActionsStorage = item.StepActions == null ? null : Storage.SerializeByte(item.StepActions)
                        });
                    }
                    // A true DialogResult is what the ShowDialog caller sees as a confirmed save.
                    DialogResult = true;
                    Close();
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

        public ICommand ConfigStepActions
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        // The parameter comes from the binding; anything that is not a
                        // ConfigFlowStepVisual is ignored.
                        var flowStepVisual = param as ConfigFlowStepVisual;
                        if (flowStepVisual == null)
                            return;

                        var configStepActions = new ConfigStepActions(flowStepVisual, this._commandActionLoader);
                        configStepActions.Owner = this;
                        var result = configStepActions.ShowDialog();
                        // ShowDialog returns a nullable bool; only an explicit true copies the
                        // actions back, so cancelling or closing the child window leaves the step
                        // unchanged.
                        if (result.HasValue && result.Value)
                        {
                            flowStepVisual.StepActions = configStepActions.GetStepActions();
                        }
                    } );
            }
        }


        public ConfigFlowStepVisualList FlowSteps
        {
            get
            {
                return _flowSteps;
            }
            set
            {
                _flowSteps = value;
                OnPropertyChanged(nameof(FlowSteps));
            }
        }

        public string AttributeName
        {
            get { return ConfigData.AttributeName; }
            set
            {
                ConfigData.AttributeName = value;
                OnPropertyChanged(nameof(AttributeName));

                // The field is matched by CommonName ignoring case, and only a
                // HierarchySelectMulti field adds steps.
                var foundField = this._elementFormat.DocumentFieldViewSettings.FirstOrDefault((fvs) => fvs.CommonName.Equals(ConfigData.AttributeName, StringComparison.InvariantCultureIgnoreCase));
                if (foundField != null && foundField.Format == CustomFormats.HierarchySelectMulti)
                {
                    // For example, ExtendedData "Review;Approve" with an existing step "review"
                    // adds only "Approve". Steps are only ever added here, never removed when the
                    // attribute changes.
                    var stepNames = foundField.ExtendedData.Split(';');

                    foreach (var stepName in stepNames)
                    {
                        var foundStep = FlowSteps.FirstOrDefault((fs) => string.Equals(fs.StepName, stepName, StringComparison.InvariantCultureIgnoreCase));
                        if (foundStep == null)
                        {
                            this.FlowSteps.Add(new ConfigFlowStepVisual()
                            {
                                StepName = stepName,
                            });
                        }
                    }
                    // Notifies once after the additions so the bound step list refreshes.
                    OnPropertyChanged(nameof(FlowSteps));
                }

            }
        }

        public ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get
            {
                return _availableTargets;
            }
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

            PrincipalSearchOptions searchOptions = new PrincipalSearchOptions()
            {
                IncludeGroups = true,
                IncludeUsers = true
            };

            // Blocks the constructor until the provider returns both users and groups.
            PrincipalSearchResult res = AsyncHelpers.RunSync(() => provider.UserGroup_ListAsync(searchOptions)).Result;
            ObservableCollection<UserOrGroupVisual> toBind = new ObservableCollection<UserOrGroupVisual>();
            // Users are added before groups, each wrapped with the same false flag.
            foreach (UserDetails user in res.Users)
            {
                toBind.Add(new UserOrGroupVisual(user, false));
            }

            foreach (GroupDetails g in res.Groups)
            {
                toBind.Add(new UserOrGroupVisual(g, false));
            }

            AvailableTargets = toBind;

            // Runs after AvailableTargets is filled, so the initial bindings see the complete
            // candidate list.
            InitializeComponent();
        }
    }
}
