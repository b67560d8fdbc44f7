/*
 * This is the view model for a window that edits an ordered list of revision steps for one element
 * format and, on save, turns them into an AttributeFlow plugin configuration on that format. The
 * constructor loads all users and groups as possible step targets. It then builds
 * `_revisionConfig`, either from an existing AttributeFlow plugin entry or from the
 * semicolon-separated values of the RevisionStatus field, and wraps each step in a visual. The add
 * and remove commands edit `RevisionStepsVisual`. Saving runs `CreateFlowSteps`, which changes the
 * RevisionStatus, Revision and RevisionOwner fields and the plugin list of `elementFormat` in
 * place, rebuilds every flow step and sends the whole format through `ElementFormat_ModifyAsync`.
 */
using cyroRel.API;
using static cyroRel.API.Extensions;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Classification.AttributeFlow;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using static Nornenia.Unify.Common.Extensions;
using Prism.Mvvm;
using Serilog;
using StepAction = cyroRel.Plugins.Classification.AttributeFlow.StepAction;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
	public class RevisioningConfigWindowViewModel:BindableBase
	{
		private static readonly ILogger _log = Serilog.Log.ForContext<RevisioningConfigWindowViewModel>();

		private IHierarchyProvider provider;
		/// <summary>
		/// Set once by the constructor. `CreateFlowSteps` edits this same object and sends it to
		/// the provider, so the caller's format shows the changes even when sending fails.
		/// </summary>
		private ElementFormat elementFormat;

		private ObservableCollection<ConfigureRevisionStepVisual> _revisionStepsVisual;
		private ObservableCollection<UserOrGroupVisual> _availableTargets;
		/// <summary>
		/// Built by `createRevisionConfig` during construction. After that, only its steps (in the
		/// constructor) and its minor and major revision increments (in `CreateFlowSteps`) are
		/// read.
		/// </summary>
		private RevisionConfig _revisionConfig;
		/// <summary>
		/// Both actions are invoked without a null check, so the window must assign them before any
		/// command runs.
		/// </summary>
		public Action CloseWindow { get; set; }
		public Action CloseWindowOK { get; set; }
		/// <summary>
		/// Each read of a command property creates a new `DelegateCommand`.
		/// </summary>
		public ICommand btnSaveConfig
		{
			get
			{
				return new DelegateCommand(() =>
				{
					// CloseWindowOK runs once the format has been sent, also after a failed save. After
					// a logged early exit nothing is sent and the window stays open.
					if (!CreateFlowSteps())
					{
						// Reached when `CreateFlowSteps` returns false, which happens only when
						// the RevisionStatus field is missing or no hidden Text1–Text15 field can
						// hold RevisionOwner.
						MessageBox.Show("Could not save the revision configuration!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}
					CloseWindowOK();
				});
			}
		}

		public ICommand btnCancelConfig
		{
			get
			{
				return new DelegateCommand(() =>
				{
					CloseWindow();
				});
			}
		}

		/// <summary>
		/// The command parameter is the ID of the step after which the new step is inserted. An ID
		/// with no match, including null, appends the step at the end.
		/// </summary>
		public ICommand Button_AddStep
		{
			get
			{
				return new DelegateCommand<object>((Object id) =>
				{
					ConfigureRevisionStepVisual callStep = RevisionStepsVisual.FirstOrDefault(m => m.ID.Equals(id));

					// The number in the name is the step count plus one, not the insert position.
					// Inserting after the first of three steps names the new step with 4 while
					// placing it second.
					ConfigureRevisionStepVisual event_Step = new ConfigureRevisionStepVisual {StepName = string.Format(cyroRel.Plugins.WPF.Localization.DocRevisioning_Step, (RevisionStepsVisual.Count + 1).ToString())};

					if (callStep != null)
					{
						RevisionStepsVisual.Insert(RevisionStepsVisual.IndexOf(callStep) + 1, event_Step);
					}
					else
					{
						RevisionStepsVisual.Add(event_Step);
					}
					// Raised in addition to the collection's own change events.
					RaisePropertyChanged("RevisionStepsVisual");
				});
			}
		}

		/// <summary>
		/// Removes the step whose ID equals the parameter and does nothing for an unknown ID. The
		/// names of the remaining steps keep their numbers.
		/// </summary>
		public ICommand Button_RemoveStep
		{
			get
			{
				return new DelegateCommand<object>((Object id) =>
				{
					ConfigureRevisionStepVisual remove_Step = RevisionStepsVisual.FirstOrDefault(m => m.ID.Equals(id));
					if (remove_Step != null)
					{
						RevisionStepsVisual.Remove(remove_Step);
						RaisePropertyChanged("RevisionStepsVisual");
					}
				});
			}
		}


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

		/// <summary>
		/// The constructor blocks the calling thread until the user and group list arrives.
		/// `AvailableTargets` must be filled before the step visuals are built, because each visual
		/// receives that collection.
		/// </summary>
		public RevisioningConfigWindowViewModel(IHierarchyProvider provider, ElementFormat elementFormat)
		{
			this.provider = provider;
			this.elementFormat = elementFormat;

			//check available users and groups
			PrincipalSearchOptions psearchOptions = new PrincipalSearchOptions()
			{
				IncludeGroups = true,
				IncludeUsers = true
			};
			var availableusersandgroups = AsyncHelpers.RunSync(() => provider.UserGroup_ListAsync(psearchOptions)).Result;

			var availableTargets = new ObservableCollection<UserOrGroupVisual>();
			foreach (var user in availableusersandgroups.Users)
			{
				availableTargets.Add(new UserOrGroupVisual(user.ToServiceUserDetails(), false));
			}
			foreach (var group in availableusersandgroups.Groups)
			{
				availableTargets.Add(new UserOrGroupVisual(group.ToServiceGroupDetails(), false));
			}
			AvailableTargets = availableTargets;
			// Must run before the loop below, which reads `_revisionConfig.RevisionSteps`.
			createRevisionConfig();
			var stepsVisualCollection = new ObservableCollection<ConfigureRevisionStepVisual>();
			foreach (var step in _revisionConfig.RevisionSteps)
			{
				stepsVisualCollection.Add(new ConfigureRevisionStepVisual(step, AvailableTargets));
			}
			RevisionStepsVisual = stepsVisualCollection;
		}

		/// <summary>
		/// Matches any plugin entry named AttributeFlow, ignoring case and whether it is enabled.
		/// `getPluginInfo` matches only enabled ones, so a disabled entry is read here but not used
		/// on save. Without an entry, the steps come from the RevisionStatus field: for example,
		/// ExtendedData "A;B;C" gives three steps with new IDs and no targets or reminders, and an
		/// empty ExtendedData gives one step with an empty name. Any other format gives an empty
		/// config.
		/// </summary>
		protected void createRevisionConfig()
		{
			// created via Wizard
			var attributeFlowPluginInfo = elementFormat.Plugins.FirstOrDefault(p => p.PluginName.Equals("AttributeFlow", StringComparison.InvariantCultureIgnoreCase));
			if (attributeFlowPluginInfo == null)
			{
				_revisionConfig = new RevisionConfig();
				// is there a Revision Status?
				var docInfo = elementFormat.GetSetting(DocumentField.RevisionStatus);
				if (docInfo != null && docInfo.Format == CustomFormats.Text_Text)
				{
					// get ExtendedData Values
					var values = docInfo.ExtendedData.Split(';');

					foreach (var value in values)
					{
						_revisionConfig.RevisionSteps.Add(
							new RevisionStep()
							{
								ID = Guid.NewGuid(),
								StepName = value,
								Targets = new MessageRecipientById[] { },
								Reminders = new TimeSpan[] { }
							}
						);
					}
				}
				return;
			}
			// no Wizard
			_revisionConfig = new RevisionConfig(attributeFlowPluginInfo.PluginConfig);
		}

		/// <summary>
		/// Returns false only for the two early exits, the missing RevisionStatus field and no free
		/// Text field. A failed send is reported by a message box but still returns true.
		/// </summary>
		protected bool CreateFlowSteps()
		{
			_log.Debug("CreateFlowSteps()");

			#region add DocInfo-Field RevisionStatus
			var docStatusInfo = elementFormat.GetSetting(DocumentField.RevisionStatus);
			if (docStatusInfo == null)
			{
				_log.Error("Could not find a DocumentField.RevisionStatus in current ElementFormat!");
				return false;
			}

            // A Lookup-format status field is left unchanged. Any other format is turned into a
            // visible, required Text_Text field whose ExtendedData lists the step names, so steps
            // "A" and "B" give "A;B".
            if (docStatusInfo.Format != CustomFormats.Lookup)
            {
                _log.Debug("CreateFlowSteps.Setting RevisionStatus Text lookup values");
                if (docStatusInfo.Format != CustomFormats.Text_Text)
                {
                    docStatusInfo.Format = CustomFormats.Text_Text;
                    docStatusInfo.SetDefaultVisibility();
                    docStatusInfo.IsRequired = true;
                }

                // save the status step values
                var extendedData = string.Join(";", RevisionStepsVisual.Select(s => s.StepName).ToArray());
                // The comparison ignores case, so renaming a step only in letter case does not
                // update ExtendedData.
                if (string.IsNullOrEmpty(docStatusInfo.ExtendedData) || !docStatusInfo.ExtendedData.Equals(extendedData, StringComparison.InvariantCultureIgnoreCase))
                {
                    docStatusInfo.ExtendedData = extendedData;
                }
            }
            #endregion

            #region add AttributeFlow Plugin
            // The first-time setup runs only when there is no enabled AttributeFlow entry. It
            // prepares the Revision and RevisionOwner fields and adds the plugin with an empty
            // Config.
            if (getPluginInfo() == null)
			{
                _log.Debug("CreateFlowSteps.getPluginInfo returned null");

				var docOwnerInfo = elementFormat.GetSetting(DocumentField.Revision);
				if (docOwnerInfo != null)
				{
                    _log.Debug("CreateFlowSteps.enabling Revision field");
                    docOwnerInfo.SetDefaultVisibility();
                    docOwnerInfo.IsRequired = true;
                }

				#region DocInfo Name/Caption handling
				// This CommonName match is case-sensitive, unlike the plugin name match in
				// `createRevisionConfig`.
				var docInfo = elementFormat.DocumentFieldViewSettings.FirstOrDefault(x => x.CommonName.Equals("RevisionOwner"));
				if (docInfo == null)
				{
					DocumentFieldViewSettings unusedDocField = null;
					// Searches from Text15 down to Text1 and takes the first hidden field. If
					// Text15 is visible and Text14 is hidden, Text14 becomes RevisionOwner.
					for (int index = 15; index >= 1; index--)
					{
						unusedDocField = elementFormat.DocumentFieldViewSettings.FirstOrDefault(x =>
						{
							return x.Field.ToString().Equals("Text" + index.ToString()) && !x.IsVisible();
						});
						if (unusedDocField != null)
							break;
					}
					if (unusedDocField != null)
					{
						unusedDocField.ColumnName = unusedDocField.Field.ToString();
						unusedDocField.CommonName = "RevisionOwner";
						unusedDocField.Caption = "RevisionOwner";
						unusedDocField.SetDefaultVisibility();
						unusedDocField.LocID = 0;
					}
					else
					{
						_log.Error("Could not find a not used Text Field in this Format! At least one of the Text1-Text15 has to be marked as not Visible!");
						return false;
					}
				}
				else
				{
					docInfo.SetDefaultVisibility(); // If RevisionOwner is Hidden, so it should not be. If not Hidden, so we keep it as it is
				}
                #endregion

                // create a plugin config for AttributeFlow
                _log.Debug("CreateFlowSteps.creating AttributeFlow plugin");

				// The entry is added as enabled, so the `getPluginInfo` calls below find it.
				elementFormat.Plugins.Add(new ElementFormatPluginInfo()
				{
					IsEnabled = true,
					PluginName = "AttributeFlow",
					PluginConfig = new Config().ConvertToPluginConfig()
				});
			}

			var attributeFlowConfig = getAttributeFlowConfig();
			attributeFlowConfig.AttributeName = docStatusInfo.CommonName; // status info can change

			// Any existing flow steps are discarded. Every save rebuilds the full list from the
			// visuals.
			attributeFlowConfig.FlowSteps = new List<FlowStep>();

			#region creating steps
			// The action order per step follows from the conditions below. With three steps and
			// targets on each, step 0 gets owner and email. Step 1 gets minor increment, owner,
			// email and clear reminders. Step 2 gets email, clear reminders, major increment,
			// owner cleared and publish. Each step also gets a reminder when its days value is
			// above zero and it has targets. A single step is both first and last, so it gets no
			// minor increment and no clear reminders.
			for (int i = 0; i < RevisionStepsVisual.Count; i++)
			{
				var step = RevisionStepsVisual[i];
				_log.Debug("CreateFlowSteps.creating step #{Index}={Step1}", i, step.StepName);
				var stepActions = new List<FlowStepAction>();

				if (i < (RevisionStepsVisual.Count - 1))
				{// no last step within Revisioning
					if (i > 0)
					{// not within first Step, add the IncRevisionStep
						// The version attribute name is taken from the complete default format's
						// Revision field, not from `elementFormat`.
						var action = new StepAction.IncRevisionStepAction()
						{
							DoTrunc = false,
							IncValue = _revisionConfig.MINOR_REVISION_STEP,
							AttributeVersion = ElementFormat.GetCompleteDefaultElementFormat().DocumentFieldViewSettings.First(f => f.Field == DocumentField.Revision).CommonName
						};
						// Each action kind uses a fixed ID, so the same ID appears in several
						// steps.
						var flowStepAction = new FlowStepAction()
						{
							ID = Guid.Parse("00000000-0000-0000-0001-000000000000"),
							StepActionName = "IncRevisionStepAction",
							ActionParamsStorage = action.CommandParam == null ? null : Storage.ToByteArray(action.CommandParam as Dictionary<string, object>)
						};
						stepActions.Add(flowStepAction);
					}

					// update DocInfo RevisionOwner with the targets of this step
					var actionSet = new StepAction.SetDocAttributeStepAction()
					{
						AttributeName = "RevisionOwner",
						AttributeValue = step.Targets.Count > 0 ? string.Join(";", step.Targets.Select(t => t.Name).ToArray()) : string.Empty
					};

					var flowStepActionSet = new FlowStepAction()
					{
						ID = Guid.Parse("00000000-0000-0000-0002-000000000000"),
						StepActionName = "SetDocAttributeStepAction",
						ActionParamsStorage = actionSet.CommandParam == null ? null : Storage.ToByteArray(actionSet.CommandParam as Dictionary<string, object>)
					};
					stepActions.Add(flowStepActionSet);
				}

				if (step.Targets.Count > 0)
				{// if there are no targets, an empty message will be created. Better to skip it
					// The email goes to the single fixed recipient entry below. The step's own
					// targets are stored on the `FlowStep`.
					var actionemail = new StepAction.EmailStepAction()
					{
						EmailTemplateId = "hs.cyrorel.plugins.docrevisioning.emailstepaction",
						Recipients = new List<MessageRecipientById>(new MessageRecipientById[] { new MessageRecipientById(-1, RecipientType.User) })
					};
					var flowStepActionemail = new FlowStepAction()
					{
						ID = Guid.Parse("00000000-0000-0000-0003-000000000000"),
						StepActionName = "EmailStepAction",
						ActionParamsStorage = actionemail.CommandParam == null ? null : Storage.ToByteArray(actionemail.CommandParam as Dictionary<string, object>)
					};
					stepActions.Add(flowStepActionemail);
				}

				if (i > 0)
				{// not within first Step, delete old reminders created within the remindersteps
					var actionClearR = new StepAction.ClearRemindersStepAction();
					var flowStepActionClearR = new FlowStepAction()
					{
						ID = Guid.Parse("00000000-0000-0000-0004-000000000000"),
						StepActionName = "ClearRemindersStepAction",
						ActionParamsStorage = actionClearR.CommandParam == null ? null : Storage.ToByteArray(actionClearR.CommandParam as Dictionary<string, object>)
					};
					stepActions.Add(flowStepActionClearR);
				}

				// A reminder is added only when both days and targets are set.
				if (step.DaysReminder > 0 && step.Targets.Count > 0)
				{// reminder before end of step
					var actionR = new StepAction.SetReminderStepAction()
					{
						TemplateId = "hs.cyrorel.plugins.docrevisioning.reminderstepaction",
						DaysReminder = (int)step.DaysReminder,
						Recipients = new List<MessageRecipientById>(new MessageRecipientById[] { new MessageRecipientById(-1, RecipientType.User) })
					};
					var flowStepActionR = new FlowStepAction()
					{
						ID = Guid.Parse("00000000-0000-0000-0005-000000000000"),
						StepActionName = "SetReminderStepAction",
						ActionParamsStorage = actionR.CommandParam == null ? null : Storage.ToByteArray(actionR.CommandParam as Dictionary<string, object>)
					};
					stepActions.Add(flowStepActionR);
				}
				if (i == (RevisionStepsVisual.Count - 1))
				{// last Step within Revisioning
					var action = new StepAction.IncRevisionStepAction()
					{
						DoTrunc = true,
						IncValue = _revisionConfig.MAJOR_REVISION_STEP,
						AttributeVersion = ElementFormat.GetCompleteDefaultElementFormat().DocumentFieldViewSettings.First(f => f.Field == DocumentField.Revision).CommonName
					};
					var flowStepAction = new FlowStepAction()
					{
						ID = Guid.Parse("00000000-0000-0000-0006-000000000000"),
						StepActionName = "IncRevisionStepAction",
						ActionParamsStorage = action.CommandParam == null ? null : Storage.ToByteArray(action.CommandParam as Dictionary<string, object>)
					};
					stepActions.Add(flowStepAction);

					// empty the owner
					var actionEmpty = new StepAction.SetDocAttributeStepAction()
					{
						AttributeName = "RevisionOwner",
						AttributeValue = string.Empty
					};
					var flowStepActionEmpty = new FlowStepAction()
					{
						ID = Guid.Parse("00000000-0000-0000-0007-000000000000"),
						StepActionName = "SetDocAttributeStepAction",
						ActionParamsStorage = actionEmpty.CommandParam == null ? null : Storage.ToByteArray(actionEmpty.CommandParam as Dictionary<string, object>)
					};
					stepActions.Add(flowStepActionEmpty);

					// This action carries no parameters, so `ActionParamsStorage` stays unset.
					var flowStepActionPublishF = new FlowStepAction()
					{
						ID = Guid.Parse("00000000-0000-0000-0008-000000000000"),
						StepActionName = "PublishFinalRevisionStepAction"
					};
					stepActions.Add(flowStepActionPublishF);
				}

				// A new ID is generated on every save, so flow step IDs change each time the
				// configuration is saved.
				FlowStep newStep = new FlowStep()
				{
					AllowSkipping = true,
					ID = Guid.NewGuid(),
					StepName = step.StepName,
					Targets = step.Targets.Select(t => t.RecipientById).ToArray(),
					StepActionsStorage = stepActions == null ? null : Storage.SerializeByte(stepActions)
				};
				attributeFlowConfig.FlowSteps.Add(newStep);
			}
			#endregion
			_log.Debug("CreateFlowSteps.saving elementFormat pluginConfig");
			// Writes the rebuilt config back into the enabled plugin entry before the format is
			// sent.
			getPluginInfo().PluginConfig = attributeFlowConfig.ConvertToPluginConfig();

			// The send runs synchronously. A failure is logged and shown, but the method still
			// returns true, so the window then closes through `CloseWindowOK`.
			var task = AsyncHelpers.RunSync(() => provider.ElementFormat_ModifyAsync(elementFormat));
			if (task.IsFailure)
			{
				_log.Error(task.Exception, "Error occurred");
				MessageBox.Show("Could not update ElementFormat!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
			#endregion
			return true;

		}

		/// <summary>
		/// Returns the first enabled AttributeFlow entry or null. Both branches amount to returning
		/// `plugin` directly.
		/// </summary>
		private ElementFormatPluginInfo getPluginInfo()
		{
			var plugin = elementFormat.Plugins.GetFirstEnabledPlugin("AttributeFlow");
			if (plugin != null)
			{
				return plugin;
			}
			return null;
		}

		/// <summary>
		/// Without an enabled entry this returns an empty `Config`. `CreateFlowSteps` calls it only
		/// after making sure an entry exists.
		/// </summary>
		private Config getAttributeFlowConfig()
		{
			var plugin = getPluginInfo();
			if (plugin != null)
			{
				return new Config(plugin.PluginConfig);
			}
			return new Config();
		}
	}
}
