/*
 * Shows one document attribute as a list of configured flow steps, lets the user pick a step, and
 * runs that step's configured actions when a stored document is saved with a changed step.
 * Initialize loads users and groups once as assignable targets. Each view, edit or create request
 * rebuilds the step visuals from the element format's plugin config, marks steps done from the
 * document's version history, and chooses the selected and next step. SaveClassification compares
 * the saved attribute with stepBeforeEdit, which is captured when the control is built, so a
 * control must have been built before saving. CurrentConfig, the provider and the event aggregator
 * are static, so they are shared by every instance and the most recently built control's config
 * wins.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Classification.AttributeFlow.StepAction;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using Prism.Events;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    /// <summary>
    /// The MEF export makes the class discoverable as an IClassification, and its Name metadata
    /// comes from PluginName.
    /// </summary>
    [ExportMetadata("Name", PluginName)]
    [ExportMetadata("Description", "Plugin that allows a predefined flow of an Attribute value.")]
    [Export(typeof(IClassification))]
    public class ViewModel : ClassificationBase
    {
        public const string PluginName = "AttributeFlow";
        private static readonly ILogger _log = Serilog.Log.ForContext<ViewModel>();
        /// <summary>
        /// Holds the status value read when the control was built. Step actions run only when the
        /// saved value differs from it, compared case-insensitively. It is set to empty for items
        /// that are not yet stored.
        /// </summary>
        protected string stepBeforeEdit;
        /// <summary>
        /// Static, so it is shared across instances. createViewControl rebuilds it, and
        /// SaveClassification and stepActions read whichever config was built last.
        /// </summary>
        protected static Config CurrentConfig;
        protected ElementFormat elementFormat;
        protected HierarchyDocument doc;
        protected CommandActionLoader commandActionLoader;
        /// <summary>
        /// Set in Initialize and shared statically, so the last Initialize call decides which
        /// provider and aggregator every instance uses.
        /// </summary>
        private static IHierarchyProvider _provider;
        private static IEventAggregator _eventAggregator;
        private ConfigWindow cfgWindow;
        private ViewControl ctrl;

        private ObservableCollection<FlowStepVisual> _flowStepsVisual;

        private FlowStepVisual _selectedStep;
        private FlowStepVisual _nextStep;
        private ObservableCollection<UserOrGroupVisual> _availableTargets;

        public override void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance,
            IEventAggregator eventAggregator)
        {
            base.Initialize(provider, uiStateInstance, eventAggregator);
            _provider = provider;
            _eventAggregator = eventAggregator;

            commandActionLoader = new CommandActionLoader(provider, this.UIStateInstance, eventAggregator);
            var searchOptions = new PrincipalSearchOptions()
            {
                IncludeGroups = true,
                IncludeUsers = true
            };

            // Blocks until the combined user and group listing finishes. Both kinds are requested
            // so that either can be offered as a target.
            var principalResult = cyroRel.Utils.AsyncHelpers.RunSync(() => provider.UserGroup_ListAsync(searchOptions));

            
            var availableTargets = new ObservableCollection<UserOrGroupVisual>();
            // On failure or a null result the error is logged and AvailableTargets is still
            // assigned, but as an empty collection.
            if (principalResult.IsSuccess && principalResult.Result != null)
            {
                foreach (UserDetails user in principalResult.Result.Users)
                {
                    availableTargets.Add(new UserOrGroupVisual(user, false));
                }

                foreach (GroupDetails group in principalResult.Result.Groups)
                {
                    availableTargets.Add(new UserOrGroupVisual(group, false));
                }
            }
            else
            {
                _log.Error(principalResult.Exception, "While trying to get available Targets");
            }
            AvailableTargets = availableTargets;
        }

        /// <summary>
        /// The view, edit and create entry points share createViewControl, which returns null when
        /// the item is not a HierarchyDocument.
        /// </summary>
        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return createViewControl(elementFormat, hierarchyItem);
        }

        public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return createViewControl(elementFormat, hierarchyItem);
        }

        public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat,
            HierarchyItem hierarchyItem)
        {
            return createViewControl(elementFormat, hierarchyItem);
        }

        public override HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            // Items that are not documents are returned unchanged and trigger no actions.
            if (hierarchyItem is HierarchyDocument hierarchyDocument)
            {
                doc = hierarchyDocument;

                //only filled if an existing document was edited
                if (hierarchyItem.ItemUri.StartsWith("nornenia-item://"))
                {
                    var selectedStepName = Helpers.Stuff.GetStatusAttribute(doc, elementFormat, CurrentConfig.AttributeName);
                    // Example: with stepBeforeEdit "Review", a saved "review" runs nothing, while
                    // a saved "Approved" looks up that step and runs its actions. A null value or
                    // a name with no matching step also runs nothing.
                    if (selectedStepName != null && !selectedStepName.Equals(stepBeforeEdit, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var flowStep =
                            CurrentConfig.FlowSteps.FirstOrDefault(s =>
                                s.StepName.Equals(selectedStepName, StringComparison.InvariantCultureIgnoreCase));
                        if(flowStep != null) stepActions(flowStep);
                    }
                }
                else
                {
                    // New documents clear stepBeforeEdit, and no step actions run for them here.
                    stepBeforeEdit = String.Empty;
                }
            }

            return hierarchyItem;
        }

        public object GetConfigWindow(ElementFormat elementFormat,
            ElementFormatPluginInfo pluginInfo)
        {
            // The window gets the shared action loader, so it can offer the same actions that
            // stepActions later resolves by name.
            this.cfgWindow = new ConfigWindow(commandActionLoader, _provider, elementFormat);
            // A missing plugin config is replaced with a default Config, and that config is stored
            // back on pluginInfo, so the window always edits a non-null config.
            if (pluginInfo.PluginConfig == null)
            {
                pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
            }
            cfgWindow.PluginConfig = pluginInfo.PluginConfig;
            cfgWindow.DataContext = cfgWindow;
            return cfgWindow;
        }

        private object createViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            this.elementFormat = elementFormat;
            doc = hierarchyItem as HierarchyDocument;
            if (doc == null) return null;

            // The config is re-read from the element format on every build, so config edits take
            // effect on the next control.
            CurrentConfig = new Config(elementFormat.GetPluginInfo<ViewModel>().PluginConfig);
            _flowStepsVisual = new ObservableCollection<FlowStepVisual>();
            foreach (var fs in CurrentConfig.FlowSteps)
            {
                _flowStepsVisual.Add(new FlowStepVisual(fs, AvailableTargets));
            }

            List<HierarchyDocument> versions = null;
            // Stored items fetch their version history. New items instead get the status set to
            // the first configured step, which requires at least one step.
            if (doc.ItemUri.StartsWith("nornenia-item://"))
            {
                var versionsRet = AsyncHelpers.RunSync(() => _provider.Document_GetVersionsAsync(doc.ItemUri));
                if (versionsRet.IsFailure)
                {
                    _log.Error(versionsRet.Exception, "While trying to fetch versions for {ItemUri}",
                        doc.ItemUri);
                }
                else
                {
                    versions = versionsRet.Result;
                }
            }
            else
            {
                //new item setting defaults
                Helpers.Stuff.SetStatusAttribute(doc, elementFormat, CurrentConfig.AttributeName, CurrentConfig.FlowSteps.First().StepName);
            }

            var found = false;
            // Read after the default is written, so for a new item this equals the first step's
            // name.
            stepBeforeEdit = Helpers.Stuff.GetStatusAttribute(doc, elementFormat, CurrentConfig.AttributeName);
            for (var stepIndex = 0; stepIndex < _flowStepsVisual.Count; stepIndex++)
            {
                var stepVisual = _flowStepsVisual[stepIndex];
                if (versions != null && versions.Count > 0)
                {
                    // Scans from the highest index down and stops at the first version whose
                    // status matches. Example: for versions [Draft, Review, Review], the Review
                    // step takes the modifier and date of index 2.
                    for (var versionIndex = versions.Count - 1; versionIndex >= 0; versionIndex--)
                    {
                        var ver = versions[versionIndex];
                        var statusInVersion = Helpers.Stuff.GetStatusAttribute(ver, elementFormat, CurrentConfig.AttributeName);
                        if (statusInVersion == null) continue;
                        if (statusInVersion.Equals(stepVisual.StepName,
                                StringComparison.InvariantCultureIgnoreCase))
                        {
                            stepVisual.WhoDid = ver.ModifiedName;
                            stepVisual.WhenDid = ver.ModifiedDate;
                            stepVisual.IsDone = true;
                            break;
                        }
                    }
                }

                // The loop breaks at the current step, so steps after it are never checked against
                // versions and stay not done.
                if (stepVisual.StepName.Equals(stepBeforeEdit, StringComparison.InvariantCultureIgnoreCase))
                {
                    found = true;
                    // Going through the property writes the status back and sets NextStep to this
                    // step, which the lines below then override.
                    SelectedStep = stepVisual;
                    // A new item shows its current step as next. A stored item shows the following
                    // step, or null at the last step.
                    if (!doc.ItemUri.StartsWith("nornenia-item://"))
                    {
                        NextStep = stepVisual;
                    }
                    else
                    {
                        if (stepIndex + 1 < _flowStepsVisual.Count)
                        {
                            NextStep = _flowStepsVisual[stepIndex + 1];
                        }
                        else
                        {
                            NextStep = null;
                        }
                    }

                    break;
                }
            }

            // When the status matches no step, SelectedStep keeps its previous value, and the next
            // step becomes the first step with no WhoDid.
            if (found == false)
            {
                var firstNotDoneStep = FlowStepsVisual.FirstOrDefault(s => string.IsNullOrEmpty(s.WhoDid));
                if (firstNotDoneStep != null)
                {
                    NextStep = firstNotDoneStep;
                }

            }


            ctrl = new ViewControl()
            {
                DataContext = this,
            };
            // The subscription is added on Loaded and removed on Unloaded. Because Prism keeps a
            // strong reference when the flag is true, the explicit Unsubscribe is what releases
            // the handler. Each reload subscribes again.
            ctrl.Loaded += (s3, e3) =>
            {
                var subtoken = _eventAggregator.GetEvent<cyroRel.API.Events.DocumentClassificationFieldChanged>()
                    .Subscribe(e =>
                    {
                        // Keeps the list selection in step with changes to the configured
                        // attribute made elsewhere. A value that matches no step clears the
                        // selection.
                        if (e.Settings.CommonName.Equals(CurrentConfig.AttributeName,
                                StringComparison.InvariantCultureIgnoreCase))
                        {
                            ctrl.lstSteps.SelectedItem = FlowStepsVisual.FirstOrDefault(s =>
                                s.StepName.Equals(e.Value as string, StringComparison.InvariantCultureIgnoreCase));
                        }
                    }, true);
                ctrl.Unloaded += (s2, e2) =>
                {
                    _eventAggregator.GetEvent<cyroRel.API.Events.DocumentClassificationFieldChanged>().Unsubscribe(subtoken);
                };
            };
            return ctrl;
        }

        /// <summary>
        /// Runs the step's actions in config order. Each one is resolved by name, given its params
        /// and executed. An exception from Execute is logged and the next action still runs.
        /// </summary>
        private void stepActions(FlowStep flowStep)
        {
            if(flowStep.StepActions == null) return;
            foreach(var stepAction in flowStep.StepActions) {
                ICommandActionBase stepACmdAction = commandActionLoader.GetCommandAction(stepAction.StepActionName);
                stepACmdAction.CommandParam = stepAction.ActionParams;
                IStepCommandAction stepAction1 = stepACmdAction as IStepCommandAction;
                _log.Information("AttributeFlow Step: {StepActionName}", stepAction.StepActionName);
                try
                {
                    stepAction1.Execute(CurrentConfig, doc, elementFormat, flowStep);
                }
                catch (Exception exception)
                {
                    _log.Error(exception, "AttributeFlow Step: {StepActionName} failed", stepAction.StepActionName);
                }
            }
        }

        public ObservableCollection<FlowStepVisual> FlowStepsVisual
        {
            get { return _flowStepsVisual; }
            set { this.SetProperty(ref _flowStepsVisual, value); }
        }

        public FlowStepVisual SelectedStep
        {
            get { return _selectedStep; }
            set
            {
                // A selection also becomes the next step and is written to the status attribute
                // when config, format and document are all present.
                this.SetProperty(ref _selectedStep, value);
                NextStep = _selectedStep;
                if (_selectedStep != null && CurrentConfig != null && elementFormat != null && doc != null)
                {
                    Helpers.Stuff.SetStatusAttribute(doc, elementFormat, CurrentConfig.AttributeName,
                        _selectedStep.StepName);
                    // Raises a notification named "Doc." plus the attribute name, for bindings on
                    // the document's attribute.
                    RaisePropertyChanged(() => new System.ComponentModel.PropertyChangedEventArgs("Doc." + CurrentConfig.AttributeName));
                }
            }
        }

        public FlowStepVisual NextStep
        {
            get { return _nextStep; }
            set
            {
                this.SetProperty(ref _nextStep, value);
                // Pushes the step straight into the next-step panel's DataContext. The guard
                // covers calls made before the control exists.
                if (ctrl != null && ctrl.dockNextStep != null)
                {
                    ctrl.dockNextStep.DataContext = _nextStep;
                }
            }
        }

        /// <summary>
        /// The same collection instance is handed to every FlowStepVisual in createViewControl.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get
            {
                return _availableTargets;
            }
            set
            {
                this.SetProperty(ref _availableTargets, value);
            }
        }
    }

}
