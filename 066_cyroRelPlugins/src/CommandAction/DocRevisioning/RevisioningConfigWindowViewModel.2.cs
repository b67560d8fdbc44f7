/*
 * Backs a WPF window for editing a document revision workflow and writes it into an element format
 * as an AttributeFlow plugin configuration. The constructor loads every user and group from the
 * hierarchy provider as possible step targets. It then builds the editable step list either from
 * an existing AttributeFlow plugin or from the semicolon-separated lookup values of the
 * RevisionStatus field. The add and remove commands change that list in place. Saving turns each
 * step into a FlowStep with a serialized action list, adjusts the format's field settings and
 * sends the whole format back to the provider synchronously.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Classification.AttributeFlow;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF;
using cyroRel.Utils;
using log4net;
using Nornenia;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;
using StepAction = cyroRel.Plugins.Classification.AttributeFlow.StepAction;

namespace cyroRel.Plugins.CommandAction.DocRevisioning;

public class RevisioningConfigWindowViewModel : BindableBase
{
    /// <summary>
    /// The logger name is built from the namespace segments and the class name, so log output from
    /// this view model can be filtered on its full dotted path.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger($"{nameof(cyroRel)}.{nameof(Plugins)}.{nameof(CommandAction)}.{nameof(DocRevisioning)}.{nameof(RevisioningConfigWindowViewModel)}");

    private readonly IHierarchyProvider provider;
    /// <summary>
    /// This format is changed in place while saving: field settings, plugin list and plugin
    /// configuration. The same instance is then passed to ElementFormat_ModifyAsync.
    /// </summary>
    private readonly ElementFormat elementFormat;

    private ObservableCollection<ConfigureRevisionStepVisual> _revisionStepsVisual;

    private ObservableCollection<UserOrGroupVisual> _availableTargets;

    /// <summary>
    /// Holds the step list the window starts from. It also supplies the minor and major increment
    /// values that the generated IncRevisionStepAction entries use.
    /// </summary>
    private RevisionConfig _revisionConfig;

    /// <summary>
    /// The view must assign both callbacks before any command runs, because the commands invoke
    /// them without a null check.
    /// </summary>
    public Action CloseWindow { get; set; }
    public Action CloseWindowOK { get; set; }
    /// <summary>
    /// Each read of the property builds a new DelegateCommand. The window closes through
    /// CloseWindowOK only when CreateFlowSteps returns true; on false the message box is shown and
    /// the window stays open.
    /// </summary>
    public ICommand btnSaveConfig
    {
        get
        {
            return new DelegateCommand(() =>
            {
                if (!CreateFlowSteps())
                {
                    System.Windows.MessageBox.Show("Could not save the revision configuration!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                CloseWindowOK.Invoke();
            });
        }
    }
    public ICommand btnCancelConfig
    {
        get
        {
            return new DelegateCommand(() =>
            {
                CloseWindow.Invoke();
            });
        }
    }
    /// <summary>
    /// The command parameter is the ID of the step the button belongs to. The new step goes
    /// directly after that step, or at the end when no step has that ID.
    /// </summary>
    public ICommand Button_AddStep
    {
        get
        {
            return new DelegateCommand<object>((id) =>
            {
                var curEventViewModel = RevisionStepsVisual.FirstOrDefault(m => m.ID.Equals(id));

                // The default name uses the step count plus one, not the insert position. With
                // three steps, adding after the first gives a new second step named with 4, and
                // existing names are not renumbered.
                var week = new ConfigureRevisionStepVisual
                {
                    StepName = string.Format(Localization.DocRevisioning_Step, (RevisionStepsVisual.Count + 1).ToString())
                };

                if (curEventViewModel != null)
                {
                    RevisionStepsVisual.Insert(RevisionStepsVisual.IndexOf(curEventViewModel) + 1, week);
                }
                else
                {
                    RevisionStepsVisual.Add(week);
                }

                RaisePropertyChanged("RevisionStepsVisual");
            });
        }
    }
    /// <summary>
    /// An ID that matches no step leaves the list unchanged and raises no notification.
    /// </summary>
    public ICommand Button_RemoveStep
    {
        get
        {
            return new DelegateCommand<object>((id) =>
            {
                var curEventViewModel = RevisionStepsVisual.FirstOrDefault(m => m.ID.Equals(id));
                if (curEventViewModel != null)
                {
                    RevisionStepsVisual.Remove(curEventViewModel);
                    RaisePropertyChanged("RevisionStepsVisual");
                }
            });
        }
    }

    #region Properties
    public ObservableCollection<ConfigureRevisionStepVisual> RevisionStepsVisual
    {
        get { return _revisionStepsVisual; }
        set { SetProperty(ref _revisionStepsVisual, value); }
    }
    public ObservableCollection<UserOrGroupVisual> AvailableTargets
    {
        get { return _availableTargets; }
        set { SetProperty(ref _availableTargets, value); }
    }
    #endregion

    public RevisioningConfigWindowViewModel(IHierarchyProvider provider, ElementFormat elementFormat)
    {
        this.provider = provider;
        this.elementFormat = elementFormat;

        PrincipalSearchOptions searchOptions = new PrincipalSearchOptions
        {
            IncludeGroups = true,
            IncludeUsers = true
        };

        // Blocks the UI thread until the provider returns the user and group page. Users are
        // listed before groups, each wrapped as not selected.
        var page = AsyncHelpers.RunSync(() => provider.UserGroup_ListAsync(searchOptions)).Result;

        ObservableCollection<UserOrGroupVisual> availableTargetsTemp = new ObservableCollection<UserOrGroupVisual>();

        foreach (var item in page.Users)
        {
            availableTargetsTemp.Add(new UserOrGroupVisual(item, false));
        }
        foreach (var item in page.Groups)
        {
            availableTargetsTemp.Add(new UserOrGroupVisual(item, false));
        }

        AvailableTargets = availableTargetsTemp;

        createRevisionConfig();

        var revsVisual = new ObservableCollection<ConfigureRevisionStepVisual>();
        foreach (var revStep in _revisionConfig.RevisionSteps)
        {
            // Every step visual gets the same AvailableTargets collection, so all steps choose
            // their targets from one shared list.
            revsVisual.Add(new ConfigureRevisionStepVisual(revStep, AvailableTargets));
        }
        RevisionStepsVisual = revsVisual;
    }

    protected void createRevisionConfig()
    {
        // This lookup matches the plugin name case-insensitively and does not check whether the
        // plugin is enabled. getPluginInfo, used while saving, asks for the first enabled
        // AttributeFlow plugin instead.
        var revInfo = elementFormat.Plugins.FirstOrDefault(p => p.PluginName.Equals("AttributeFlow", StringComparison.InvariantCultureIgnoreCase));
        if (revInfo == null)
        {
            _revisionConfig = new RevisionConfig();

            var revisioningSetting = elementFormat.GetSetting(DocumentField.RevisionStatus) as DocumentFieldViewSettings;
            // Steps are seeded only when RevisionStatus is a single-value text lookup. Otherwise
            // the new config starts with no steps.
            if (revisioningSetting != null && revisioningSetting.Format == CustomFormats.LookUpText)
            {
                // ExtendedData "Draft;Review" yields two steps with fresh IDs and no targets or
                // reminders. An empty string still yields one step with an empty name.
                var revStepsNames = revisioningSetting.ExtendedData.Split(';');
                foreach (var revStepName in revStepsNames)
                {
                    _revisionConfig.RevisionSteps.Add(new RevisionStep()
                    {
                        ID = Guid.NewGuid(),
                        StepName = revStepName,
                        Targets = new MessageRecipientById[] { },
                        Reminders = new TimeSpan[] { }
                    });
                }
            }
        }
        else // use the existing one
        {
            _revisionConfig = new RevisionConfig(revInfo.PluginConfig);
        }
    }
    /// <summary>
    /// Returns false, with nothing sent to the provider, when the format has no RevisionStatus
    /// setting or no free text field can become RevisionOwner. Settings changed before that point
    /// stay changed on the in-memory format.
    /// </summary>
    protected bool CreateFlowSteps()
    {
        _log.DebugFunc(() => $"CreateFlowSteps()");

        var revisioningSetting = elementFormat.GetSetting(DocumentField.RevisionStatus) as DocumentFieldViewSettings;
        if (revisioningSetting == null)
        {
            _log.Error("Could not find a DocumentField.RevisionStatus in current ElementFormat!");
            return false;
        }

        // A multi-value lookup keeps its own ExtendedData. Any other format is switched to a text
        // lookup whose values are the step names.
        if (revisioningSetting.Format != CustomFormats.LookUpTextMulti)
        {
            _log.DebugFunc(() => $"CreateFlowSteps.Setting RevisionStatus Text lookup values");
            if (revisioningSetting.Format != CustomFormats.LookUpText) // not set yet or changed
            {
                revisioningSetting.Format = CustomFormats.LookUpText;
                revisioningSetting.SetDefaultVisibility();
                revisioningSetting.IsRequired = true;
            }
            // Steps "Draft", "Review", "Final" give "Draft;Review;Final". An empty step list gives
            // an empty string, which is then written because the IsNullOrEmpty check is true.
            var strValue = string.Join(";", RevisionStepsVisual.Select(s => s.StepName).ToArray());
            if (string.IsNullOrEmpty(revisioningSetting.ExtendedData) || !revisioningSetting.ExtendedData.Equals(strValue, StringComparison.InvariantCultureIgnoreCase))
            {
                revisioningSetting.ExtendedData = strValue;
            }
        }

        // This first-time setup runs only when no enabled AttributeFlow plugin exists. It makes
        // the Revision field visible and required and provides a RevisionOwner field for the
        // SetDocAttributeStepAction entries to write.
        if (getPluginInfo() == null)
        {
            _log.DebugFunc(() => $"CreateFlowSteps.getPluginInfo returned null");
            // this seems to be a new one

            var revisionSetting = elementFormat.GetSetting(DocumentField.Revision) as DocumentFieldViewSettings;
            if (revisionSetting != null)
            {
                _log.DebugFunc(() => $"CreateFlowSteps.enabling Revision field");
                revisionSetting.SetDefaultVisibility();
                revisionSetting.IsRequired = true;
            }

            var revisioningOwnerSetting = elementFormat.DocumentFieldViewSettings.FirstOrDefault(x => x.CommonName.Equals("RevisionOwner"));
            if (revisioningOwnerSetting == null)
            {
                // find a text Field not used
                DocumentFieldViewSettings textFieldSettings = null;
                // Scans Text15 down to Text1 and takes the highest-numbered field that is not
                // visible. That field is renamed to RevisionOwner, so repeated saves find it by
                // CommonName instead of taking another one.
                for (var i = 15; i >= 1; i--)
                {
                    textFieldSettings = elementFormat.DocumentFieldViewSettings.FirstOrDefault(x => x.Field.ToString().Equals("Text" + i.ToString()) && !x.IsVisible());
                    if (textFieldSettings != null) { break; }
                }
                if (textFieldSettings != null)
                {
                    textFieldSettings.ColumnName = textFieldSettings.Field.ToString();
                    textFieldSettings.CommonName = "RevisionOwner";
                    textFieldSettings.Caption = "RevisionOwner";
                    textFieldSettings.SetDefaultVisibility();
                    textFieldSettings.LocID = 0;
                }
                else
                {
                    _log.Error("Could not find a not used Text Field in this Format! At least one of the Text1-Text15 has to be marked as not Visible!");
                    return false;
                }
            }
            else // reset values
            {
                revisioningOwnerSetting.SetDefaultVisibility();
            }
            _log.DebugFunc(() => $"CreateFlowSteps.creating AttributeFlow plugin");
            // The new plugin is enabled and starts from a default Config. getPluginInfo, and so
            // getAttributeFlowConfig and the PluginConfig assignment below, is then expected to
            // find it.
            elementFormat.Plugins.Add(new ElementFormatPluginInfo()
            {
                IsEnabled = true,
                PluginName = "AttributeFlow",
                PluginConfig = new cyroRel.Plugins.Classification.AttributeFlow.Config().ConvertToPluginConfig()
            });
        }

        var flowStepConfig = getAttributeFlowConfig();

        // The flow tracks the RevisionStatus attribute. Its step list is rebuilt from scratch, so
        // steps saved earlier are replaced, not merged.
        flowStepConfig.AttributeName = revisioningSetting.CommonName;
        flowStepConfig.FlowSteps = new List<FlowStep>();

        // Actions are appended in a fixed order per step. Every step except the last sets
        // RevisionOwner, and steps after the first also apply a minor revision increment first.
        // Any step with targets sends an email. Steps after the first clear reminders. A reminder
        // is set when both days and targets are present. The last step applies a truncating major
        // increment, clears RevisionOwner and publishes. For three steps, the middle one gets the
        // minor increment, the owner, then the optional email, clear reminders and optional
        // reminder.
        for (var i = 0; i < RevisionStepsVisual.Count; i++)
        {
            ConfigureRevisionStepVisual revStep = RevisionStepsVisual[i];

            _log.DebugFunc(() => $"CreateFlowSteps.creating step #{i.ToString()}={revStep.StepName}");

            List<FlowStepAction> actions = new List<FlowStepAction>();
            if (i < (RevisionStepsVisual.Count - 1))
            {
                if (i > 0)
                {
                    // The attribute name comes from the complete default element format's Revision
                    // field, not from the format being edited.
                    StepAction.IncRevisionStepAction iCmd = new StepAction.IncRevisionStepAction
                    {
                        DoTrunc = false,
                        IncValue = _revisionConfig.MINOR_REVISION_STEP,
                        AttributeVersion = ElementFormat.GetCompleteDefaultElementFormat().DocumentFieldViewSettings.First(f => f.Field == DocumentField.Revision).CommonName
                    };
                    FlowStepAction iAction = new FlowStepAction
                    {
                        ID = Guid.Parse("00000000-0000-0000-0001-000000000000"),
                        StepActionName = "IncRevisionStepAction",
                        ActionParamsStorage = iCmd.CommandParam == null ? null : (iCmd.CommandParam as Dictionary<string, object>).ToByteArray()
                    };
                    actions.Add(iAction);
                }

                StepAction.SetDocAttributeStepAction sda = new StepAction.SetDocAttributeStepAction
                {
                    AttributeName = "RevisionOwner",
                    AttributeValue = revStep.Targets.Count > 0 ? string.Join(";", revStep.Targets.Select(t => t.Name).ToArray()) : string.Empty
                };
                FlowStepAction sdaAction = new FlowStepAction
                {
                    ID = Guid.Parse("00000000-0000-0000-0002-000000000000"),
                    StepActionName = "SetDocAttributeStepAction",
                    ActionParamsStorage = sda.CommandParam == null ? null : (sda.CommandParam as Dictionary<string, object>).ToByteArray()
                };
                actions.Add(sdaAction);
            }

            // The recipient list holds one fixed placeholder entry and does not list the step's
            // targets. The targets are stored on the FlowStep itself further down.
            if (revStep.Targets.Count > 0) // add email step
            {
                var emailStep = new StepAction.EmailStepAction
                {
                    EmailTemplateId = "hs.cyrorel.plugins.docrevisioning.emailstepaction",
                    Recipients = new List<MessageRecipientById> { new MessageRecipientById(-1, RecipientType.User) }
                };
        
                var esAction = new FlowStepAction
                {
                    ID = Guid.Parse("00000000-0000-0000-0003-000000000000"),
                    StepActionName = "EmailStepAction",
                    ActionParamsStorage = emailStep.CommandParam == null ? null : (emailStep.CommandParam as Dictionary<string, object>).ToByteArray()
                };
                actions.Add(esAction);
            }

            if (i > 0)
            {
                StepAction.ClearRemindersStepAction clraCmd = new StepAction.ClearRemindersStepAction();
                FlowStepAction clraAction = new FlowStepAction
                {
                    ID = Guid.Parse("00000000-0000-0000-0004-000000000000"),
                    StepActionName = "ClearRemindersStepAction",
                    ActionParamsStorage = clraCmd.CommandParam == null ? null : (clraCmd.CommandParam as Dictionary<string, object>).ToByteArray()
                };
                actions.Add(clraAction);
            }
            // DaysReminder is truncated to whole days by the int cast. A zero or negative value,
            // or a step without targets, adds no reminder.
            if (revStep.DaysReminder > 0 && revStep.Targets.Count > 0) // add remider step
            {
                var reminderStep = new StepAction.SetReminderStepAction
                {
                    TemplateId = "hs.cyrorel.plugins.docrevisioning.reminderstepaction",
                    DaysReminder = (int)revStep.DaysReminder,
                    Recipients = new List<MessageRecipientById> { new MessageRecipientById(-1, RecipientType.User) }
                };

                var esAction = new FlowStepAction
                {
                    ID = Guid.Parse("00000000-0000-0000-0005-000000000000"),
                    StepActionName = "SetReminderStepAction",
                    ActionParamsStorage = reminderStep.CommandParam == null ? null : (reminderStep.CommandParam as Dictionary<string, object>).ToByteArray()
                };
                actions.Add(esAction);
            }

            // With a single step, index 0 is also the last step. It therefore gets only the
            // optional email and reminder followed by the closing actions, with no minor increment
            // and no clear-reminders action.
            if (i == (RevisionStepsVisual.Count - 1))
            {
                StepAction.IncRevisionStepAction iCmd = new StepAction.IncRevisionStepAction()
                {
                    DoTrunc = true,
                    IncValue = _revisionConfig.MAJOR_REVISION_STEP,
                    AttributeVersion = ElementFormat.GetCompleteDefaultElementFormat().DocumentFieldViewSettings.First(f => f.Field == DocumentField.Revision).CommonName
                };
                FlowStepAction iAction = new FlowStepAction
                {
                    ID = Guid.Parse("00000000-0000-0000-0006-000000000000"),
                    StepActionName = "IncRevisionStepAction",
                    ActionParamsStorage = iCmd.CommandParam == null ? null : (iCmd.CommandParam as Dictionary<string, object>).ToByteArray()
                };
                actions.Add(iAction);

                StepAction.SetDocAttributeStepAction sda = new StepAction.SetDocAttributeStepAction
                {
                    AttributeName = "RevisionOwner",
                    AttributeValue = string.Empty
                };
                FlowStepAction sdaAction = new FlowStepAction
                {
                    ID = Guid.Parse("00000000-0000-0000-0007-000000000000"),
                    StepActionName = "SetDocAttributeStepAction",
                    ActionParamsStorage = sda.CommandParam == null ? null : (sda.CommandParam as Dictionary<string, object>).ToByteArray()
                };
                actions.Add(sdaAction);

                // This action stores no parameters, so its ActionParamsStorage stays null.
                FlowStepAction pfrsAction = new FlowStepAction
                {
                    ID = Guid.Parse("00000000-0000-0000-0008-000000000000"),
                    StepActionName = "PublishFinalRevisionStepAction"
                };
                actions.Add(pfrsAction);
            }

            // Each save gives every step a new ID and allows skipping. Targets are stored by
            // recipient ID, and the action list is serialized in the order it was built.
            FlowStep flowStep = new FlowStep
            {
                AllowSkipping = true,
                ID = Guid.NewGuid(),
                StepName = revStep.StepName,
                Targets = revStep.Targets.Select(t => t.RecipientById).ToArray(),
                StepActionsStorage = actions == null ? null : Storage.SerializeByte(actions)
            };
            flowStepConfig.FlowSteps.Add(flowStep);
        }

        _log.DebugFunc(() => $"CreateFlowSteps.saving elementFormat pluginConfig");

        // This line needs an enabled AttributeFlow plugin. It is there either from before or from
        // the setup block above, since a disabled one alone would leave getPluginInfo returning
        // null here.
        getPluginInfo().PluginConfig = flowStepConfig.ConvertToPluginConfig();

        // Only an Error result is reported; the window still closes afterwards because the save
        // command calls CloseWindowOK once the format has been sent.
        var resoltElementFormatUpdate = AsyncHelpers.RunSync(() => provider.ElementFormat_ModifyAsync(elementFormat));
        // Only the Error result is handled here. Any other result counts as success, and the
        // method returns true either way once it gets this far.
        if (resoltElementFormatUpdate.OperationResult == HierarchyProviderOperationResult.Error)
        {
            _log.Exception(resoltElementFormatUpdate.Exception);
            System.Windows.MessageBox.Show("Could not update ElementFormat!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        return true;
    }
    /// <summary>
    /// Returns the first enabled AttributeFlow plugin, or null when there is none. The null result
    /// is what tells CreateFlowSteps to run the first-time setup.
    /// </summary>
    private ElementFormatPluginInfo getPluginInfo()
    {
        var rev = elementFormat.Plugins.GetFirstEnabledPlugin("AttributeFlow");
        if (rev != null)
        {
            return rev;
        }
        return null;
    }
    /// <summary>
    /// Reads the stored configuration of the enabled plugin, or falls back to a default Config when
    /// no enabled plugin exists. Callers then overwrite the attribute name and flow steps.
    /// </summary>
    private cyroRel.Plugins.Classification.AttributeFlow.Config getAttributeFlowConfig()
    {
        var revInfo = getPluginInfo();
        if (revInfo != null)
        {
            return new cyroRel.Plugins.Classification.AttributeFlow.Config(revInfo.PluginConfig);
        }
        return new cyroRel.Plugins.Classification.AttributeFlow.Config();
    }
}
