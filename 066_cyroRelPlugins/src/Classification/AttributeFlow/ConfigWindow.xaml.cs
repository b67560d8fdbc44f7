/*
 * Provides the WPF settings window for an attribute-driven flow plugin, editing a Config whose
 * flow steps are shown as bindable step rows. The constructor loads every user and group from the
 * hierarchy provider into AvailableTargets, and assigning ConfigData or PluginConfig afterwards
 * rebuilds the step rows, resolving recipients against that shared collection. Setting
 * AttributeName can append steps taken from a matching text-list document field. The save command
 * copies the rows back into the config's step list and closes with a true result, after which
 * PluginConfig converts the config to a string dictionary.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window, API.Plugins.IPluginConfigWindow, INotifyPropertyChanged
    {
        private readonly CommandActionLoader _commandActionLoader;
        private readonly API.IHierarchyProvider _provider;
        private readonly ElementFormat _elementFormat;
        private Config currentConfig;
        /// <summary>
        /// Both stay null until the constructor and a ConfigData assignment run; AttributeName and
        /// the save command dereference the config and step list, so a config must be assigned
        /// before they are used.
        /// </summary>
        ConfigFlowStepVisualList _flowSteps = null;
        ObservableCollection<UserOrGroupVisual> _availableTargets = null;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A config without flow steps gets an empty step list. Recipients are looked up in
        /// AvailableTargets, so that list must be filled first; the constructor does this.
        /// </summary>
        public Config ConfigData
        {
            get
            {
                return currentConfig;
            }
            set
            {
                currentConfig = value;
                if(currentConfig.FlowSteps == null)
                    currentConfig.FlowSteps = new List<FlowStep>();
                // The row list is rebuilt from the model on every assignment, discarding any
                // unsaved row edits; going through the FlowSteps setter raises the change
                // notification that rebinds the view.
                FlowSteps = new ConfigFlowStepVisualList(currentConfig.FlowSteps, AvailableTargets);
            }
        }

        public Dictionary<string, string> PluginConfig { 
            get
            {
                // Step edits reach currentConfig only when save runs, but AttributeName writes
                // straight into the config, so a cancelled dialog still leaves a changed attribute
                // name in place.
                return ConfigData.ConvertToPluginConfig();    
            }
            set
            {
                // Going through the ConfigData setter means a freshly parsed dictionary also gets
                // its step rows rebuilt.
                ConfigData = new Config(value);
            }
        }

        public ICommand btnSaveConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The model list is cleared and refilled in row order, so deleted rows
                    // disappear and the saved order follows the grid; missing targets become an
                    // empty array and missing actions leave the storage null.
                    currentConfig.FlowSteps.Clear();
                    foreach (ConfigFlowStepVisual flowStep in FlowSteps)
                    {
                        currentConfig.FlowSteps.Add(new FlowStep
                        {
                            ID = flowStep.ID,
                            AllowSkipping = flowStep.AllowSkipping,
                            StepName = flowStep.StepName,
                            Targets = flowStep.Targets == null ? new MessageRecipientById[0] : flowStep.Targets.Select(t => t.RecipientById).ToArray(),
                            StepActionsStorage = flowStep.StepActions == null ? null : Helpers.Storage.SerializeByte(flowStep.StepActions)
                        });
                    }

                    this.DialogResult = true;
                    this.Close();
                });
            }
        }

        public ICommand btnCancelConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    this.DialogResult = false;
                    this.Close();
                });
            }
        }

        public ICommand ConfigStepActions
        {
            get
            {
                return new DelegateCommand<object>((object param) =>
                {
                    // Only a step row passed as the command parameter opens the editor; any other
                    // parameter does nothing.
                    ConfigFlowStepVisual item = param as ConfigFlowStepVisual;
                    if (item == null)
                        return;

                    ConfigStepActions config = new ConfigStepActions(item, _commandActionLoader)
                    {
                        Owner = this
                    };
                    bool? dialogResult = config.ShowDialog();
                    // Only an explicit true result replaces the actions; closing or cancelling the
                    // sub-dialog keeps the step's existing actions.
                    if (dialogResult != null && dialogResult == true)
                    {
                        item.StepActions = config.GetStepActions();
                    }
                });
            }
        }

        public ConfigFlowStepVisualList FlowSteps
        { get => _flowSteps;
            set
            {
                _flowSteps = value;
                OnPropertyChanged(nameof(FlowSteps));
            }
        }

        public string AttributeName
        {
            get => ConfigData.AttributeName;
            set
            {
                ConfigData.AttributeName = value;
                OnPropertyChanged(nameof(AttributeName));

                // The field is matched by common name ignoring case; with no match, or a format
                // other than TextList, only the name changes. Example: ExtendedData
                // "Draft;Review;Done" with an existing step named "review" appends rows for Draft
                // and Done at the end.
                var documentField = _elementFormat.DocumentFieldViewSettings.FirstOrDefault(fvs => fvs.CommonName.Equals(ConfigData.AttributeName, StringComparison.InvariantCultureIgnoreCase));
                if (documentField != null)
                {
                    if (documentField.Format == CustomFormats.TextList)
                    {
                        string[] listItems = documentField.ExtendedData.Split(';');
                        foreach (var li in listItems)
                        {
                            if (FlowSteps.FirstOrDefault(fs => string.Equals(fs.StepName, li, StringComparison.InvariantCultureIgnoreCase)) == null)
                                FlowSteps.Add(new ConfigFlowStepVisual() { StepName = li });
                        }
                        OnPropertyChanged(nameof(FlowSteps));
                    }
                }
                
            }
        }

        public ObservableCollection<UserOrGroupVisual> AvailableTargets
        { get => _availableTargets;
            set
            {
                _availableTargets = value;
                OnPropertyChanged(nameof(AvailableTargets));
            }
        }
        public ConfigWindow(CommandActionLoader commandActionLoader, API.IHierarchyProvider provider, ElementFormat elementFormat)
        {
            _commandActionLoader = commandActionLoader;
            _provider = provider;
            _elementFormat = elementFormat;
            PrincipalSearchOptions searchOptions = new PrincipalSearchOptions()
            {
                IncludeGroups = true,
                IncludeUsers = true
            };
            // The target list is fetched through .Result, so construction waits until the provider
            // returns it.
            var userGroups = AsyncHelpers.RunSync(() => provider.UserGroup_ListAsync(searchOptions)).Result;
            ObservableCollection<UserOrGroupVisual> ret = new ObservableCollection<UserOrGroupVisual>();
            // Users are added before groups, so the available targets list them in that order.
            foreach (var user in userGroups.Users)
            {
                ret.Add(new UserOrGroupVisual(user, false));
            }
            foreach (var group in userGroups.Groups)
            {
                ret.Add(new UserOrGroupVisual(group, false));
            }
            // Filled before InitializeComponent so bindings find the targets, and before any
            // config is assigned so step rows can resolve their recipients.
            AvailableTargets = ret;
            InitializeComponent();
        }


    }

    /// <summary>
    /// A BindingList so that rows added or removed, including those appended from the attribute's
    /// list items, notify the bound view.
    /// </summary>
    public class ConfigFlowStepVisualList : BindingList<ConfigFlowStepVisual>
    {
        public ConfigFlowStepVisualList(List<FlowStep> flowSteps, ObservableCollection<UserOrGroupVisual> availableTargets)
        {
            foreach (FlowStep flowStep in flowSteps)
            {
                // Every row shares the same available-targets collection for resolving its
                // recipients.
                this.Add(new ConfigFlowStepVisual(flowStep, availableTargets));
            }
        }
    }
}
