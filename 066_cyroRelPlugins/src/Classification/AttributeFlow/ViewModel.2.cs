/*
 * Drives an attribute whose value moves through a configured sequence of steps. The view, edit and
 * create hooks all build the same control through createViewControl. That call loads the step
 * config, marks steps already reached by scanning the document's versions, and works out the
 * current and next step. It must run before SaveClassification, which relies on the element
 * format, document and config it stores. On save, a change of step on an existing item runs that
 * step's configured actions in order through the command-action loader. The provider, event
 * aggregator and config live in static fields shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Nornenia.API;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    [Export(typeof(IClassification))]
    [ExportMetadata("Name", PluginName)]
    [ExportMetadata("Description", "Plugin that allows a predefined flow of an Attribute value.")]
    public class ViewModel : ClassificationBase
    {
        public const string PluginName = "AttributeFlow";
        private static readonly ILog _log = LogManager.GetLogger(typeof(ViewModel));

        /// <summary>
        /// Holds the step name read when the control was built; SaveClassification compares against
        /// it to decide whether the step changed.
        /// </summary>
        protected string stepBeforeEdit;

        /// <summary>
        /// Static, so the latest createViewControl call on any instance decides the config that
        /// SaveClassification and the field-changed handler read.
        /// </summary>
        protected static Config CurrentConfig;
        protected ElementFormat elementFormat;
        protected HierarchyDocument doc;
        protected CommandActionLoader commandActionLoader;
        private static IHierarchyProvider _provider;
        private static IEventAggregator _eventAggregator;

        /// <summary>
        /// Besides storing the provider and aggregator, this fetches all users and groups once. If
        /// the call fails or yields no result, it logs and AvailableTargets becomes an empty list
        /// rather than null.
        /// </summary>
        public override void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            base.Initialize(provider, uiStateInstance, eventAggregator);
            _provider = provider;
            _eventAggregator = eventAggregator;

            commandActionLoader = new CommandActionLoader(provider, UIStateInstance, eventAggregator);

            PrincipalSearchOptions searchOptions = new PrincipalSearchOptions
            {
                IncludeGroups = true,
                IncludeUsers = true
            };

            var lResult = AsyncHelpers.RunSync(() => _provider.UserGroup_ListAsync(searchOptions));
            ObservableCollection<UserOrGroupVisual> permissionsAvailable = new ObservableCollection<UserOrGroupVisual>();
            if (lResult.OperationResult == HierarchyProviderOperationResult.Success && lResult.Result != null)
            {
                foreach (UserDetails ud in lResult.Result.Users)
                {
                    permissionsAvailable.Add(new UserOrGroupVisual(ud));
                }
                foreach (GroupDetails gd in lResult.Result.Groups)
                {
                    permissionsAvailable.Add(new UserOrGroupVisual(gd));
                }
            }
            else
            {
                _log.Exception(lResult.Exception, "While trying to get available Targets");
            }

            AvailableTargets = permissionsAvailable;
        }

        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return createViewControl(elementFormat, hierarchyItem);
        }

        /// <summary>
        /// Viewing, editing and creating all show the same control.
        /// </summary>
        public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return createViewControl(elementFormat, hierarchyItem);
        }

        public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return createViewControl(elementFormat, hierarchyItem);
        }

        public override HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is HierarchyDocument document)
            {
                doc = document;
                if (hierarchyItem.ItemUri.StartsWith("nornenia-item://"))
                {
                    string selectedStepName = doc.GetStatusAttribute(elementFormat, CurrentConfig.AttributeName);
                    if (selectedStepName != null && !selectedStepName.Equals(stepBeforeEdit, StringComparison.InvariantCultureIgnoreCase))
                    {
                        FlowStep flowStep = CurrentConfig.FlowSteps.FirstOrDefault(s =>
                            s.StepName.Equals(selectedStepName, StringComparison.InvariantCultureIgnoreCase));
                        
                        if (flowStep != null)
                        {
                            stepActions(flowStep);
                        }
                    }
                }
                else
                {
                    stepBeforeEdit = String.Empty;
                }

            }

            return hierarchyItem;
        }

        private ConfigWindow cfgWindow;

        /// <summary>
        /// Builds a new window on each call. A missing plugin config is first replaced by an empty
        /// Config's conversion and stored back into pluginInfo, so the window receives the object
        /// held there.
        /// </summary>
        public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            cfgWindow = new ConfigWindow(commandActionLoader, _provider, elementFormat);
            if (pluginInfo.PluginConfig == null)
            {
                pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
            }
            cfgWindow.PluginConfig = pluginInfo.PluginConfig;

            cfgWindow.DataContext = cfgWindow;
            return cfgWindow;
        }

        private ViewControl ctrl;

        #region Private Methods

        private object createViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            this.elementFormat = elementFormat;

            doc = hierarchyItem as HierarchyDocument;
            if (doc == null)
            {
                return null;
            }
            // The config is rebuilt from the element format's plugin info on every call, replacing
            // the shared static value.
            CurrentConfig = new Config(Helpers.Form.GetPluginInfo<ViewModel>(elementFormat).PluginConfig);

            //Setup the steps
            _flowStepsVisual = new ObservableCollection<FlowStepVisual>();
            foreach (FlowStep step in CurrentConfig.FlowSteps)
            {
                _flowStepsVisual.Add(new FlowStepVisual(step, AvailableTargets));
            }

            //Check if some steps are already done
            List<HierarchyDocument> versions = null;
            // Existing items have their versions fetched synchronously; on failure the error is
            // logged and versions stays null, so no step is marked done. New items get the first
            // configured step as their status.
            if (hierarchyItem.ItemUri.StartsWith("nornenia-item://"))
            {
                HierarchyProviderResult<List<HierarchyDocument>> versionsResult =
                    AsyncHelpers.RunSync(() => _provider.Document_GetVersionsAsync(hierarchyItem.ItemUri));
                if (versionsResult.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                    _log.Exception(versionsResult.Exception, "While trying to fetch versions for " + hierarchyItem.ItemUri);
                }
                else
                {
                    versions = versionsResult.Result;
                }
            }
            else
            {
                doc.SetStatusAttribute(elementFormat, CurrentConfig.AttributeName, CurrentConfig.FlowSteps.First().StepName);
            }

            bool found = false;
            stepBeforeEdit = doc.GetStatusAttribute(elementFormat, CurrentConfig.AttributeName);
            for (int i = 0; i < _flowStepsVisual.Count; i++)
            {
                FlowStepVisual stepVisual = _flowStepsVisual[i];

                //set who did
                if (versions != null && versions.Count > 0)
                {
                    // Versions are scanned from the highest index down and the first match wins,
                    // so a step found in several versions takes its author and date from the
                    // highest-indexed one.
                    for (int vi = versions.Count - 1; vi >= 0; vi--)
                    {
                        HierarchyDocument version = versions[vi];
                        string name = version.GetStatusAttribute(elementFormat, CurrentConfig.AttributeName);
                        if (name != null && name.Equals(stepVisual.StepName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            stepVisual.WhoDid = version.ModifiedName;
                            stepVisual.WhenDid = version.ModifiedDate;
                            stepVisual.IsDone = true;
                            break;
                        }
                    }
                }

                // Equals with a null stepBeforeEdit is false, so a missing status leaves found
                // false.
                if (stepVisual.StepName.Equals(stepBeforeEdit, StringComparison.InvariantCultureIgnoreCase))
                {
                    found = true;
                    // The SelectedStep setter also sets NextStep and writes the name into the
                    // document, so NextStep must be assigned after this line to take effect.
                    SelectedStep = stepVisual;

                    // For a new item, the next step shown is the current one itself.
                    if (!hierarchyItem.ItemUri.StartsWith("nornenia-item://"))
                    {
                        NextStep = stepVisual;
                        break;
                    }

                    //Find next step!
                    if (i + 1 < _flowStepsVisual.Count)
                    {
                        // With steps A, B, C and current B, NextStep becomes C; when the current
                        // step is C, the last one, it becomes null.
                        NextStep = _flowStepsVisual[i + 1];
                    }
                    else
                    {
                        NextStep = null;
                    }
                    break;
                }

            }

            if (!found)
            {
                // When the stored status matches no step, the first step without an author becomes
                // next; if every step has one, NextStep keeps its previous value.
                FlowStepVisual notCompletedFlowStep = _flowStepsVisual.FirstOrDefault(s => string.IsNullOrEmpty(s.WhoDid));
                if (notCompletedFlowStep != null)
                {
                    NextStep = notCompletedFlowStep;
                }
            }

            //make view control
            ctrl = new ViewControl()
            {
                DataContext = this
            };


            // Each Loaded adds a subscription held by a strong reference
            // (keepSubscriberReferenceAlive is true) and registers an Unloaded handler that
            // removes it.
            ctrl.Loaded += delegate
            {
                var subtoken = _eventAggregator.GetEvent<DocumentClassificationFieldChanged>().Subscribe(
                    e =>
                    {
                        // Only changes to the flow's attribute, compared by common name ignoring
                        // case, are handled. The list selection then moves to the step whose name
                        // matches the new value, or to nothing if none matches.
                        if (e.Settings.CommonName.Equals(ViewModel.CurrentConfig.AttributeName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            ctrl.lstSteps.SelectedItem = FlowStepsVisual.FirstOrDefault(s => s.StepName.Equals(e.Value as string, StringComparison.InvariantCultureIgnoreCase));
                        }
                    }, true);

                ctrl.Unloaded += delegate
                {
                    _eventAggregator.GetEvent<DocumentClassificationFieldChanged>().Unsubscribe(subtoken);
                };
            };
            return ctrl;
        }

        /// <summary>
        /// Actions run in the configured order; each is resolved by name, given its ActionParams
        /// through CommandParam, then executed. A failing action is logged and the rest still run.
        /// An action that is not an IStepCommandAction yields a null cast, so its Execute call
        /// throws and is logged the same way.
        /// </summary>
        private void stepActions(FlowStep flowStep)
        {
            if (flowStep.StepActions == null)
            {
                return;
            }

            foreach (FlowStepAction stepAction in flowStep.StepActions)
            {
                ICommandActionBase commandActionBase = commandActionLoader.GetCommandAction(stepAction.StepActionName);
                commandActionBase.CommandParam = stepAction.ActionParams;
                StepAction.IStepCommandAction stepCommandAction = commandActionBase as StepAction.IStepCommandAction;

                _log.InfoFunc(() => "AttributeFlow Step: " + stepAction.StepActionName);
                try
                {
                    stepCommandAction.Execute(CurrentConfig, doc, elementFormat, flowStep);
                }
                catch (Exception ex)
                {
                    _log.Error($"AttributeFlow Step: {stepAction.StepActionName} failed: {ex.Message}", ex);
                }
            }
        }

        #endregion Private Methods

        #region Public Properties

        private ObservableCollection<FlowStepVisual> _flowStepsVisual;

        public ObservableCollection<FlowStepVisual> FlowStepsVisual
        {
            get { return _flowStepsVisual; }
            set { SetProperty(ref _flowStepsVisual, value); }
        }

        private FlowStepVisual _selectedStep;

        public FlowStepVisual SelectedStep
        {
            get { return _selectedStep; }
            set
            {
                // Selecting a step also makes it the next step. Once config, format and document
                // are all set, it writes the step's name into the document's status attribute.
                SetProperty(ref _selectedStep, value);
                NextStep = _selectedStep;

                if (_selectedStep != null && CurrentConfig != null && elementFormat != null && doc != null)
                {
                    doc.SetStatusAttribute(elementFormat, CurrentConfig.AttributeName, _selectedStep.StepName);
                    RaisePropertyChanged(() => new System.ComponentModel.PropertyChangedEventArgs("Doc." + CurrentConfig.AttributeName));
                }
            }
        }

        private FlowStepVisual _nextStep;

        public FlowStepVisual NextStep
        {
            get { return _nextStep; }
            set
            {
                SetProperty(ref _nextStep, value);
                // Besides raising the change, the value is pushed into the next-step panel of the
                // most recently built control, if one exists.
                if (ctrl != null && ctrl.dockNextStep != null)
                {
                    ctrl.dockNextStep.DataContext = _nextStep;
                }
            }
        }

        private ObservableCollection<UserOrGroupVisual> _availableTargets;

        public ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get { return _availableTargets; }
            set { SetProperty(ref _availableTargets, value); }
        }

        #endregion Public Properties
    }
}
