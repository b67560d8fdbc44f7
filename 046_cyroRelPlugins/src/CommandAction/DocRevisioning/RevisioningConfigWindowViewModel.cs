/*
 * Backs a WPF window that edits a document format's revision workflow as an ordered list of steps,
 * each with target users or groups and reminder days. The constructor loads all users and groups
 * from the hierarchy provider. It then builds the step list from an existing AttributeFlow plugin
 * configuration, or from the choices of the RevisionStatus field. The add and remove commands
 * change that list in place. Saving turns the list into RevisionStatus lookup values and
 * AttributeFlow flow steps with their actions, adds the plugin and a RevisionOwner text field if
 * needed, writes the format back through the provider and closes the window.
 */
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.AttributeFlow;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    public class RevisioningConfigWindowViewModel : BindableBase
    {
        /// <summary>
        /// The provider lists principals in the constructor and saves the format in
        /// CreateFlowSteps. elementFormat is changed in place by CreateFlowSteps and then sent back
        /// whole.
        /// </summary>
        private IHierarchyProvider provider;
        private ElementFormat      elementFormat;

        /// <summary>
        /// The view must assign both actions before a command runs; invoking one while it is still
        /// null throws a NullReferenceException.
        /// </summary>
        public Action CloseWindow { get; set; }
        public Action CloseWindowOK { get; set; }

        /// <summary>
        /// Each read of this property builds a new command. Close only when CreateFlowSteps returns
        /// true, so the window stays open when the RevisionStatus field or a free Text field is
        /// missing.
        /// </summary>
        public ICommand btnSaveConfig {
            get {
                return new DelegateCommand(() => {
                    if (!CreateFlowSteps()) {
                        MessageBox.Show("Could not save the revision configuration!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    CloseWindowOK();
                });
            }
        }

        public ICommand btnCancelConfig {
            get {
                return new DelegateCommand(() => {
                    CloseWindow();
                });
            }
        }

        /// <summary>
        /// The parameter is the ID of the step after which to insert. If no step has that ID,
        /// including a null parameter, the new step is appended at the end.
        /// </summary>
        public ICommand Button_AddStep {
            get {
                return new DelegateCommand<object>((id) => {
                    var existingStep = RevisionStepsVisual.FirstOrDefault(m => m.ID.Equals(id));
                    // The default name formats the list size plus one into the localized step
                    // text. With three steps it uses 4 wherever the new step lands, so names can
                    // repeat after removals.
                    var newStep      = new ConfigureRevisionStepVisual() {
                        StepName = string.Format(Localization.DocRevisioning_Step, (RevisionStepsVisual.Count + 1).ToString())
                    };
                    if (existingStep != null) {
                        RevisionStepsVisual.Insert(RevisionStepsVisual.IndexOf(existingStep) + 1, newStep);
                    }
                    else {
                        RevisionStepsVisual.Add(newStep);
                    }
                    // Raises a change for the whole property, in addition to the collection's own
                    // change notification.
                    RaisePropertyChanged("RevisionStepsVisual");
                });
            }
        }

        public ICommand Button_RemoveStep {
            get {
                return new DelegateCommand<object>((id) => {
                    // An unknown ID does nothing and raises no notification.
                    var existingStep = RevisionStepsVisual.FirstOrDefault(m => m.ID.Equals(id));
                    if (existingStep != null) {
                        RevisionStepsVisual.Remove(existingStep);
                        RaisePropertyChanged("RevisionStepsVisual");
                    }
                });
            }
        }

        private ObservableCollection<ConfigureRevisionStepVisual> _revisionStepsVisual;

        public ObservableCollection<ConfigureRevisionStepVisual> RevisionStepsVisual {
            get {
                return _revisionStepsVisual;
            }
            set {
                SetProperty(ref _revisionStepsVisual, value, "RevisionStepsVisual");
            }
        }

        private ObservableCollection<UserOrGroupVisual> _availableTargets;

        public ObservableCollection<UserOrGroupVisual> AvailableTargets {
            get {
                return _availableTargets;
            }
            set {
                SetProperty(ref _availableTargets, value, "AvailableTargets");
            }
        }

        /// <summary>
        /// Loading and list building run synchronously on the calling thread. The window is
        /// populated before it is shown.
        /// </summary>
        public RevisioningConfigWindowViewModel(IHierarchyProvider provider, ElementFormat elementFormat) {
            this.provider      = provider;
            this.elementFormat = elementFormat;

            var searchOptions = new PrincipalSearchOptions() {
                IncludeGroups = true,
                IncludeUsers  = true,
            };

            // RunSync blocks until the provider answers. Users are added before groups, and every
            // entry starts with false.
            var Principals           = AsyncHelpers.RunSync(() => provider.UserGroup_ListAsync(searchOptions)).Result;
            var availableTragetsList = new ObservableCollection<UserOrGroupVisual>();
            foreach (var user in Principals.Users) {
                availableTragetsList.Add(new UserOrGroupVisual(user, false));
            }
            foreach (var group in Principals.Groups) {
                availableTragetsList.Add(new UserOrGroupVisual(group, false));
            }
            AvailableTargets = availableTragetsList;

			// This call must come before the loop below, because it assigns _revisionConfig, which
			// the loop reads.
			createRevisionConfig();
            var Visualization = new ObservableCollection<ConfigureRevisionStepVisual>();

            foreach (var RevisionStep in _revisionConfig.RevisionSteps) {
                // Each step visual gets the shared AvailableTargets collection.
                Visualization.Add(new ConfigureRevisionStepVisual(RevisionStep, AvailableTargets));
            }
            RevisionStepsVisual = Visualization;
        }

        /// <summary>
        /// Builds _revisionConfig from the format. An AttributeFlow plugin is matched by name,
        /// ignoring case and whether it is enabled.
        /// </summary>
        protected void createRevisionConfig() {
            var AttributeFlowPluginInfo = elementFormat.Plugins.FirstOrDefault(p => p.PluginName.Equals("AttributeFlow", StringComparison.InvariantCultureIgnoreCase));
            if (AttributeFlowPluginInfo == null) {
                _revisionConfig = new RevisionConfig();

                // Without the plugin, the steps come from the single-choice values of
                // RevisionStatus. For example, "Draft;Review;Final" gives three steps with new
                // Guids, no targets and no reminders. Any other format, or a missing field, leaves
                // the step list empty.
                var RevisionStatus = elementFormat.GetSetting(DocumentField.RevisionStatus);
                if (RevisionStatus != null && RevisionStatus.Format == CustomFormats.SingleChoice) {
                    foreach (var NextStepName in RevisionStatus.ExtendedData.Split(';')) {
                        _revisionConfig.RevisionSteps.Add(new RevisionStep() {
                            ID = Guid.NewGuid(),
                            StepName = NextStepName,
                            Targets = new MessageRecipientById[0],
                            Reminders = new TimeSpan[0]
                        });
                    }
                }
            }
            else {
                // An existing plugin's stored configuration is parsed instead, and the field's
                // choices are ignored.
                _revisionConfig = new RevisionConfig(AttributeFlowPluginInfo.PluginConfig);
            }
        }

        /// <summary>
        /// Writes the edited steps into elementFormat and saves it. It returns false only when the
        /// RevisionStatus field or a free Text field is missing. After a failed provider save it
        /// shows a message and still returns true.
        /// </summary>
        protected bool CreateFlowSteps() {
            _log.DebugFunc(() => { return "CreateFlowSteps()"; });

            //Setup RevisionStatus Setting
            var RevisionStatusSetting = elementFormat.GetSetting(DocumentField.RevisionStatus);
            if (RevisionStatusSetting == null) {
                _log.Error("Could not find a DocumentField.RevisionStatus in current ElementFormat!");
                // Without a RevisionStatus field nothing is saved; the window stays open.
                return false;
            }

            // A RevisionStatus field that already uses the attribute-flow format keeps its
            // settings. Otherwise it becomes a visible, required single-choice field whose choices
            // are the step names.
            if (RevisionStatusSetting.Format != CustomFormats.Document_Classification_Attribute_Flow) {
                _log.DebugFunc(() => { return "CreateFlowSteps.Setting RevisionStatus Text lookup values"; });
                if (RevisionStatusSetting.Format != CustomFormats.SingleChoice) {
                    RevisionStatusSetting.Format   = CustomFormats.SingleChoice;
                    RevisionStatusSetting.Visible  = true;
                    RevisionStatusSetting.IsRequired = true;
                }

                var lookup = string.Join(";", RevisionStepsVisual.Select(s => s.StepName).ToArray());
                // The lookup is only replaced when it differs ignoring case, so a change only in
                // letter case keeps the stored text. An empty step list yields an empty lookup.
                if (string.IsNullOrEmpty(RevisionStatusSetting.ExtendedData) || !RevisionStatusSetting.ExtendedData.Equals(lookup, StringComparison.InvariantCultureIgnoreCase)) {
                    RevisionStatusSetting.ExtendedData = lookup;
                }
            }

            // Setup AttributeFlow plugin
            if (getPluginInfo() == null) {
                _log.DebugFunc(() => { return "CreateFlowSteps.getPluginInfo returned null"; });

                //Revision setting:
                var RevisionSetting = elementFormat.GetSetting(DocumentField.Revision);
                if (RevisionSetting != null) {
                    _log.DebugFunc(() => { return "CreateFlowSteps.enabling Revision field"; });
                    RevisionSetting.Visible  = true;
                    RevisionSetting.IsRequired = true; //force this setting to be seared & shown
                }

                // Setup Text field to used as RevisionOwner
                //find existing RevisionOwner

                DocumentFieldViewSettings RevisionOwnerFieldSetting = elementFormat.DocumentFieldViewSettings.FirstOrDefault(x => x.CommonName.Equals("RevisionOwner"));
                if (RevisionOwnerFieldSetting == null) {
                    //if not found, find first free Text
                    //if all are in use, then error message
                    DocumentFieldViewSettings TextFieldSetting = null;

                    // The search runs from Text15 down to Text1 and takes the first one that is
                    // not visible. For example, if Text15 is visible and Text14 is hidden, Text14
                    // is used.
                    for (int i = 15; i >= 1; i--) {
                        TextFieldSetting = elementFormat.DocumentFieldViewSettings.FirstOrDefault(x => x.Field.ToString().Equals("Text" + i.ToString()) && x.Visible == false);
                        if (TextFieldSetting != null) {
                            break;
                        }
                    }

                    if (TextFieldSetting != null) {
                        // The claimed field is renamed to RevisionOwner, matching the attribute
                        // name the SetDocAttribute actions below write to.
                        TextFieldSetting.ColumnName = TextFieldSetting.Field.ToString();
                        TextFieldSetting.CommonName = "RevisionOwner";
                        TextFieldSetting.Caption    = "RevisionOwner";
                        TextFieldSetting.Visible    = true;
                        TextFieldSetting.LocID      = 0;
                    }
                    else {
                        _log.Error("Could not find a not used Text Field in this Format! At least one of the Text1-Text15 has to be marked as not Visible!");
                        return false;
                    }
                }
                else {
                    RevisionOwnerFieldSetting.Visible = true;
                }

                _log.DebugFunc(() => { return "CreateFlowSteps.creating AttributeFlow plugin"; });
                // The plugin is added with a default configuration, so getPluginInfo finds it when
                // the steps are saved below.
                elementFormat.Plugins.Add(new ElementFormatPluginInfo() {
                    IsEnabled = true,
                    PluginName = "AttributeFlow",
                    PluginConfig = new cyroRel.Plugins.Classification.AttributeFlow.Config().ConvertToPluginConfig()
                });
            }

            // Reads the config from the enabled plugin, or from a new default if none is found.
            // The flow steps are then rebuilt from scratch, so earlier steps are dropped.
            var config = getAttributeFlowConfig();
            config.AttributeName = RevisionStatusSetting.CommonName;
            config.FlowSteps     = new System.Collections.Generic.List<FlowStep>();

            // Actions per position, for steps A, B and C: A sets the owner. B increments the minor
            // revision, sets the owner and clears reminders. C clears reminders, increments the
            // major revision with truncation, empties the owner and publishes. A step with targets
            // also gets an email, and one with reminder days as well gets a reminder. A single
            // step is treated as the last step only.
            for (int i = 0; i < RevisionStepsVisual.Count; i++) {
                var revStep = RevisionStepsVisual[i];
                _log.DebugFunc(() => { return string.Format("CreateFlowSteps.creating step #{0}={1}", i.ToString(), revStep.StepName); });

                var flowStepActions = new System.Collections.Generic.List<FlowStepAction>();

                // Every step except the last stores its targets' names, joined with ";", as
                // RevisionOwner. A step without targets writes an empty string.
                if (i < RevisionStepsVisual.Count - 1) {
                    if (i > 0) {
                        var IncRevisionStepAction = new cyroRel.Plugins.Classification.AttributeFlow.StepAction.IncRevisionStepAction() {
                            DoTrunc = false,
                            IncValue = _revisionConfig.MINOR_REVISION_STEP,
                            AttributeVersion = ElementFormat.GetCompleteDefaultElementFormat().DocumentFieldViewSettings.First(f => f.Field == DocumentField.Revision).CommonName
                        };
                        var FlowStepAction = new FlowStepAction() {
                            ID = Guid.Parse("00000000-0000-0000-0001-000000000000"),
                            StepActionName = "IncRevisionStepAction",
                            ActionParamsStorage = IncRevisionStepAction.CommandParam == null ? null : Storage.ToByteArray(IncRevisionStepAction.CommandParam as System.Collections.Generic.Dictionary<string, object>)
                        };
                        flowStepActions.Add(FlowStepAction);
                    }

                    var SetDocAttributeStepAction = new cyroRel.Plugins.Classification.AttributeFlow.StepAction.SetDocAttributeStepAction() {
                        AttributeName = "RevisionOwner",
                        AttributeValue = (revStep.Targets.Count > 0) ? string.Join(";", revStep.Targets.Select(t => t.Name).ToArray()) : string.Empty
                    };
                    var FlowStepAction2 = new FlowStepAction() {
                        ID = Guid.Parse("00000000-0000-0000-0002-000000000000"),
                        StepActionName = "SetDocAttributeStepAction",
                        ActionParamsStorage = SetDocAttributeStepAction.CommandParam == null ? null : Storage.ToByteArray(SetDocAttributeStepAction.CommandParam as System.Collections.Generic.Dictionary<string, object>)
                    };
                    flowStepActions.Add(FlowStepAction2);
                }

                // The email goes to the recipient of the item, not to a fixed list, and is only
                // added when the step has targets.
                if (revStep.Targets.Count > 0) {
                    var EmailStepAction = new cyroRel.Plugins.Classification.AttributeFlow.StepAction.EmailStepAction() {
                        EmailTemplateId = "hs.cyrorel.plugins.docrevisioning.emailstepaction",
                        Recipients = new System.Collections.Generic.List<MessageRecipientById>() {
                            new MessageRecipientById(-1, RecipientType.sendtorecipientofitem)
                        }
                    };
                    var FlowStepAction = new FlowStepAction() {
                        ID = Guid.Parse("00000000-0000-0000-0003-000000000000"),
                        StepActionName = "EmailStepAction",
                        ActionParamsStorage = EmailStepAction.CommandParam == null ? null : Storage.ToByteArray(EmailStepAction.CommandParam as System.Collections.Generic.Dictionary<string, object>)
                    };
                    flowStepActions.Add(FlowStepAction);
                }

                if (i > 0) {
                    var ClearRemindersStepAction = new cyroRel.Plugins.Classification.AttributeFlow.StepAction.ClearRemindersStepAction();
                    var FlowStepAction = new FlowStepAction() {
                        ID = Guid.Parse("00000000-0000-0000-0004-000000000000"),
                        StepActionName = "ClearRemindersStepAction",
                        ActionParamsStorage = ClearRemindersStepAction.CommandParam == null ? null : Storage.ToByteArray(ClearRemindersStepAction.CommandParam as System.Collections.Generic.Dictionary<string, object>)
                    };
                    flowStepActions.Add(FlowStepAction);
                }

                // DaysReminder is cast to int, so a fractional value is truncated. For example,
                // 2.7 days becomes 2.
                if (revStep.DaysReminder > 0 && revStep.Targets.Count > 0) {
                    var SetReminderStepAction = new cyroRel.Plugins.Classification.AttributeFlow.StepAction.SetReminderStepAction() {
                        TemplateId = "hs.cyrorel.plugins.docrevisioning.reminderstepaction",
                        DaysReminder = (int)revStep.DaysReminder,
                        Recipients = new System.Collections.Generic.List<MessageRecipientById>() {
                            new MessageRecipientById(-1, RecipientType.sendtorecipientofitem)
                        }
                    };
                    var FlowStepAction = new FlowStepAction() {
                        ID = Guid.Parse("00000000-0000-0000-0005-000000000000"),
                        StepActionName = "SetReminderStepAction",
                        ActionParamsStorage = SetReminderStepAction.CommandParam == null ? null : Storage.ToByteArray(SetReminderStepAction.CommandParam as System.Collections.Generic.Dictionary<string, object>)
                    };
                    flowStepActions.Add(FlowStepAction);
                }

                // Finalizing actions are added after any email, clear and reminder actions, so
                // they run in the order listed here.
                if (i == RevisionStepsVisual.Count - 1) {
                    //add FinalizeStepAction
                    var IncRevisionStepAction = new cyroRel.Plugins.Classification.AttributeFlow.StepAction.IncRevisionStepAction() {
                        DoTrunc = true,
                        IncValue = _revisionConfig.MAJOR_REVISION_STEP,
                        AttributeVersion = ElementFormat.GetCompleteDefaultElementFormat().DocumentFieldViewSettings.First(f => f.Field == DocumentField.Revision).CommonName
                    };
                    var FlowStepAction1 = new FlowStepAction() {
                        ID = Guid.Parse("00000000-0000-0000-0006-000000000000"),
                        StepActionName = "IncRevisionStepAction",
                        ActionParamsStorage = IncRevisionStepAction.CommandParam == null ? null : Storage.ToByteArray(IncRevisionStepAction.CommandParam as System.Collections.Generic.Dictionary<string, object>)
                    };
                    flowStepActions.Add(FlowStepAction1);

                    var SetDocAttributeStepAction = new cyroRel.Plugins.Classification.AttributeFlow.StepAction.SetDocAttributeStepAction() {
                        AttributeName = "RevisionOwner",
                        AttributeValue = string.Empty
                    };
                    var FlowStepAction2 = new FlowStepAction() {
                        ID = Guid.Parse("00000000-0000-0000-0007-000000000000"),
                        StepActionName = "SetDocAttributeStepAction",
                        ActionParamsStorage = SetDocAttributeStepAction.CommandParam == null ? null : Storage.ToByteArray(SetDocAttributeStepAction.CommandParam as System.Collections.Generic.Dictionary<string, object>)
                    };
                    flowStepActions.Add(FlowStepAction2);


                    // This action carries no parameters, so ActionParamsStorage stays unset.
                    var FlowStepAction3 = new FlowStepAction() { ID = Guid.Parse("00000000-0000-0000-0008-000000000000"), StepActionName = "PublishFinalRevisionStepAction" };
                    flowStepActions.Add(FlowStepAction3);
                }

                // Every save gives each flow step a new ID, and every step may be skipped.
                var flowStep = new FlowStep() {
                    AllowSkipping = true,
                    ID = Guid.NewGuid(),
                    StepName = revStep.StepName,
                    Targets = revStep.Targets.Select(t => t.RecipientById).ToArray(),
                    StepActionsStorage = flowStepActions == null ? null : Storage.SerializeByte(flowStepActions)
                };

                config.FlowSteps.Add(flowStep);
            }

            _log.DebugFunc(() => { return "CreateFlowSteps.saving elementFormat pluginConfig"; });
            // The plugin entry is looked up again here, which finds the enabled plugin existing
            // before or added above.
            getPluginInfo().PluginConfig = config.ConvertToPluginConfig();

            // The whole format, including the changed field settings and plugin entries, is sent
            // back in one blocking call.
            var result = AsyncHelpers.RunSync(() => provider.ElementFormat_ModifyAsync(elementFormat));
            if (result.OperationResult == HierarchyProviderOperationResult.Failed) {
                _log.Exception(result.Exception);
                MessageBox.Show("Could not update ElementFormat!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return true;
        }

        /// <summary>
        /// Returns the first plugin that is enabled and named AttributeFlow, ignoring case, or
        /// null.
        /// </summary>
        private ElementFormatPluginInfo getPluginInfo() {
            foreach (var plugin in elementFormat.Plugins) {
                if (plugin.IsEnabled && String.Compare(plugin.PluginName, "AttributeFlow", ignoreCase: true) == 0)
                    return plugin;
            }
            return null;
        }

        private RevisionConfig _revisionConfig;

        /// <summary>
        /// Falls back to a default config when no enabled plugin exists, so callers always get an
        /// instance.
        /// </summary>
        private Classification.AttributeFlow.Config getAttributeFlowConfig() {
            var plugin = getPluginInfo();
            if (plugin != null)
                return new Classification.AttributeFlow.Config(plugin.PluginConfig);
            else
                return new Classification.AttributeFlow.Config();
        }

        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.CommandAction.DocRevisioning.RevisioningConfigWindowViewModel");
    }
}
