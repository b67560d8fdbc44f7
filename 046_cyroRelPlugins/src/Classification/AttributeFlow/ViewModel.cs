/*
 * Classification plugin that keeps one document attribute on a configured sequence of flow steps.
 * Initialize loads users and groups once. createViewControl, reached from the view, edit and
 * create calls, reads the format's config, builds step visuals, marks the steps reached in earlier
 * versions and picks the selected and next steps. Selecting a step writes its name into the
 * attribute, and SaveClassification runs that step's actions when the value differs from the one
 * seen at load. The config and the services are static, so every instance sees the values set
 * last.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using WPF = System.Windows;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.API.Service;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    /// <summary>
    /// Classification plugin that lets an attribute value follow a predefined flow of steps
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IClassification))]
    [System.ComponentModel.Composition.ExportMetadata("Name", "AttributeFlow")]
    [System.ComponentModel.Composition.ExportMetadata("Description", "Plugin that allows a predefined flow of an Attribute value.")]
    public class ViewModel : BindableBase, IClassification
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.FullName);

        public const string PluginName = "AttributeFlow";

        /// <summary>
        /// Holds the attribute value read when the control was built; SaveClassification runs step
        /// actions only when the saved value differs from it.
        /// </summary>
        protected string stepBeforeEdit;

        /// <summary>
        /// Static, so any instance's createViewControl replaces it for all instances.
        /// SaveClassification, the SelectedStep setter and the change handler all read it.
        /// </summary>
        protected static Config CurrentConfig;
        protected ElementFormat elementFormat;
        protected HierarchyDocument doc;

        protected Helpers.CommandActionLoader commandActionLoader;

        private static IHierarchyProvider _provider;
        private static IUIStateService _uiStateInstance;
        private static IEventAggregator _eventAggregator;

        /// <summary>
        /// Must run before any control is built, because it creates the loader that stepActions
        /// uses and fills AvailableTargets, which each FlowStepVisual receives.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator eventAggregator)
        {
            _provider = provider;
            _uiStateInstance = UIStateInstance;
            _eventAggregator = eventAggregator;

            commandActionLoader = new CommandActionLoader(provider, UIStateInstance, eventAggregator);

            PrincipalSearchOptions searchOptions = new PrincipalSearchOptions()
            {
                IncludeGroups = true,
                IncludeUsers = true,
            };
            // Blocks until the list arrives. On failure the exception is logged and
            // AvailableTargets becomes an empty list, not null.
            var avaliableUserGroup = AsyncHelpers.RunSync(() => provider.UserGroup_ListAsync(searchOptions));
            ObservableCollection<UserOrGroupVisual> targetList = new ObservableCollection<UserOrGroupVisual>();
            if (avaliableUserGroup.OperationResult == HierarchyProviderOperationResult.Succeeded && avaliableUserGroup.Result != null)
            {
                foreach (UserDetails user in avaliableUserGroup.Result.Users)
                {
                    targetList.Add(new UserOrGroupVisual(user));
                }

                foreach (GroupDetails group in avaliableUserGroup.Result.Groups)
                {
                    targetList.Add(new UserOrGroupVisual(group));
                }
            }
            else
            {
                _log.Exception(avaliableUserGroup.Exception, "While trying to get available Targets");
            }

            AvailableTargets = targetList;
        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return createViewControl(elementFormat, hierarchyItem);
        }

        public object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return createViewControl(elementFormat, hierarchyItem);
        }

        public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return createViewControl(elementFormat, hierarchyItem);
        }

        /// <summary>
        /// Relies on elementFormat and CurrentConfig from the last createViewControl. For a stored
        /// item, a case-insensitive change away from stepBeforeEdit runs the actions of the first
        /// step with the new name. A null, unchanged or unknown value runs nothing. Any other URI
        /// clears stepBeforeEdit and runs nothing.
        /// </summary>
        public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            if (hierarchyItem is Nornenia.Unify.Common.HierarchyDocument)
            {
                doc = hierarchyItem as Nornenia.Unify.Common.HierarchyDocument;
                if (hierarchyItem.ItemUri.StartsWith("nornenia-item://"))
                {
                    string selectedStepName = Stuff.GetStatusAttribute(doc, elementFormat, CurrentConfig.AttributeName);
                    if (selectedStepName != null && !selectedStepName.Equals(stepBeforeEdit, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var step = CurrentConfig.FlowSteps.FirstOrDefault(s => s.StepName.Equals(selectedStepName, StringComparison.InvariantCultureIgnoreCase));
                        if (step != null)
                            stepActions(step);
                    }
                }
                else
                {
                    stepBeforeEdit = string.Empty;
                }
            }

            return hierarchyItem;
        }

        private ConfigWindow cfgWindow;

        public object GetConfigWindow(ElementFormat elementFormat, Nornenia.Unify.Common.ElementFormatPluginInfo pluginInfo)
        {
            // Builds a new window on each call. A missing plugin config is replaced by a default
            // one stored back in pluginInfo, so the caller sees it.
            cfgWindow = new ConfigWindow(commandActionLoader, _provider, elementFormat);
            if (pluginInfo.PluginConfig == null)
                pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();

            cfgWindow.PluginConfig = pluginInfo.PluginConfig;
            cfgWindow.DataContext = cfgWindow;

            return cfgWindow;
        }

        public string IconPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }

        public string IconOverlayPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private ViewControl ctrl;

        private object createViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            this.elementFormat = elementFormat;

            doc = hierarchyItem as HierarchyDocument;

            if (doc == null)
                return null;

            // Reloaded from this format's plugin info on every call.
            CurrentConfig = new Config(Form.GetPluginInfo(this, elementFormat).PluginConfig);

            // Assigns the field directly, so no change notification is raised for the new
            // collection itself.
            _flowStepsVisual = new ObservableCollection<FlowStepVisual>();
            foreach (var flowStep in CurrentConfig.FlowSteps)
            {
                FlowStepsVisual.Add(new FlowStepVisual(flowStep, AvailableTargets));
            }

            List <HierarchyDocument> versions = null;
            // Only stored items have versions. A new item instead gets the first step's name
            // written into the attribute, which needs at least one configured step, since First
            // throws on an empty list.
            if (doc.ItemUri.StartsWith("nornenia-item://"))
            {
                var hierarchyDocumentVersionsResult = AsyncHelpers.RunSync(() => _provider.Document_GetVersionsAsync(doc.ItemUri));
                if (hierarchyDocumentVersionsResult.OperationResult == HierarchyProviderOperationResult.Failed)
                {
                    _log.Exception(hierarchyDocumentVersionsResult.Exception, "While trying to fetch versions for " + doc.ItemUri);
                }
                else
                {
                    versions = hierarchyDocumentVersionsResult.Result;
                }
            }
            else
            {
                Stuff.SetStatusAttribute(doc, elementFormat, CurrentConfig.AttributeName, CurrentConfig.FlowSteps.First().StepName);
            }

            bool found = false;
            stepBeforeEdit = Stuff.GetStatusAttribute(doc, elementFormat, CurrentConfig.AttributeName);
            for (int i = 0; i < FlowStepsVisual.Count; i++)
            {
                var flowStep = FlowStepsVisual[i];
                if (versions != null && versions.Count > 0)
                {
                    // Scanning from the end of the list, the first version whose attribute matches
                    // the step supplies WhoDid and WhenDid. Example: for versions with values A,
                    // B, A, step A takes the third version's modifier and date.
                    for(int x=versions.Count-1; x>=0; x--) //going from last version to first version
                    {
                        HierarchyDocument version = versions[x];
                        var versionStatus = Stuff.GetStatusAttribute(version, elementFormat, CurrentConfig.AttributeName);
                        if (versionStatus!=null && versionStatus.Equals(flowStep.StepName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            flowStep.WhoDid = version.ModifiedName;
                            flowStep.WhenDid = version.ModifiedDate;
                            flowStep.IsDone = true;
                            break;
                        }
                    }
                }

                // The loop stops at the current step, so steps after it are never checked against
                // the versions and stay not done.
                if (flowStep.StepName.Equals(stepBeforeEdit, StringComparison.InvariantCultureIgnoreCase))
                {
                    found = true;
                    // Setting SelectedStep also sets NextStep and writes the same name back into
                    // the attribute; the lines below then overwrite NextStep.
                    SelectedStep = flowStep;

                    // Are we in a new document?
                    if (!doc.ItemUri.StartsWith("nornenia-item://"))
                    {
                        NextStep = flowStep;
                        break;
                    }


                    // Example: with steps A, B, C and B current, NextStep is C; with C current,
                    // NextStep is null.
                    if (i + 1 < FlowStepsVisual.Count)
                    {
                        NextStep = FlowStepsVisual[i + 1];
                        break;
                    }

                    NextStep = null;
                    break;
                }
            }

            // If the attribute matches no step, NextStep becomes the first step without WhoDid. If
            // every step has one, NextStep keeps its earlier value.
            if (!found)
            {
                var step = FlowStepsVisual.FirstOrDefault(s => string.IsNullOrEmpty(s.WhoDid));
                if (step != null)
                {
                    NextStep = step;
                }
            }

            ctrl = new ViewControl();
            ctrl.DataContext = this;
            // Subscribes on Loaded and unsubscribes on Unloaded. Because
            // keepSubscriberReferenceAlive is true, the event holds the handler and this view
            // model until Unsubscribe runs.
            ctrl.Loaded += (s3, e3) =>
            {
                SubscriptionToken subtoken = _eventAggregator.GetEvent<DocumentClassificationFieldChanged>().Subscribe(e =>
                {
                    if (e.Settings.CommonName.Equals(CurrentConfig.AttributeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Keeps the list selection in step with the attribute when it changes
                        // elsewhere; a value that names no step sets the selection to null.
                        ctrl.lstSteps.SelectedItem = FlowStepsVisual.FirstOrDefault(s => s.StepName.Equals(e.Value as string, StringComparison.InvariantCultureIgnoreCase));
                    }
                    return;
                }, true);

                ctrl.Unloaded += (s2, e2) =>
                {
                    _eventAggregator.GetEvent<DocumentClassificationFieldChanged>().Unsubscribe(subtoken);
                    return;
                };

                return;
            };
            return ctrl;
        }


        /// <summary>
        /// Runs the step's actions in order. Each is fetched by name, given the step's ActionParams
        /// and executed as an IStepCommandAction. An exception from one action is logged, and the
        /// next action still runs.
        /// </summary>
        private void stepActions(FlowStep flowStep)
        {
            if (flowStep.StepActions == null)
                return;

            foreach (var stepAction in flowStep.StepActions)
            {
                ICommandActionBase command = (ICommandActionBase)commandActionLoader.GetCommandAction(stepAction.StepActionName);
                command.CommandParam = stepAction.ActionParams;

                StepAction.IStepCommandAction stepCommandAction = command as StepAction.IStepCommandAction;

                _log.InfoFunc(() => "AttributeFlow Step: " + stepAction.StepActionName);
                try
                {
                    stepCommandAction.Execute(CurrentConfig, doc, elementFormat, flowStep);
                }
                catch (Exception e)
                {
                    _log.Error(string.Format("AttributeFlow Step: {0} failed: {1}", stepAction.StepActionName, e.Message), e);
                }
            }
        }

        #region Data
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
                SetProperty(ref _selectedStep, value);
                NextStep = _selectedStep;
                // Writes the attribute only once createViewControl has set doc, elementFormat and
                // CurrentConfig. The change is raised on this class's own PropertyChanged event as
                // "Doc." plus the attribute name.
                if (_selectedStep != null && CurrentConfig != null && elementFormat != null && doc!=null)
                {
                    Stuff.SetStatusAttribute(doc, elementFormat, CurrentConfig.AttributeName, _selectedStep.StepName);
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("Doc." + CurrentConfig.AttributeName));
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
                // Passes the step straight to the next-step panel as its DataContext. Values set
                // before the control exists update only the property.
                if (ctrl != null && ctrl.dockNextStep!=null)
                {
                    ctrl.dockNextStep.DataContext = _nextStep;
                }
            }
        }

        private ObservableCollection<UserOrGroupVisual> _availableTargets;
        public ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get
            {
                return _availableTargets;
            }
            set
            {
                SetProperty(ref _availableTargets, value);
            }
        }

        #endregion
    }
}
