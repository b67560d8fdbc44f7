/*
 * Edits the classification of one existing hierarchy element inside a window. StartEditElement
 * stores the element and its format, builds the default element view model and collects plugin
 * controls; plugin dirty and error events flow back into IsDirty and the element's error tracker.
 * Save runs ModifyElement, which disables the form, checks Modify rights and name uniqueness on
 * the hierarchy provider, and may ask the user to accept a recommended name before starting the
 * update on a background task. When the update completes, plugin save hooks run, the form is
 * re-enabled, and change events are published on the UI dispatcher. Rejected rights, failed name
 * checks, declined renames and failed updates all call EndModifyElement.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;

namespace cyroRel.Forms.Controls.Classification
{
using Resources = cyroRel.Resources;
	public class ClassificationEditViewModel : ViewModelBase, IChangesGetter, INotifyPropertyChanged
	{
		private static readonly ILogger _log = Log.ForContext<ClassificationEditViewModel>();

		public DelegateCommand Button_Save { get; private set; }
		public DelegateCommand Button_Cancel { get; private set; }
		private IClassificationHelper ClassificationHelper { get; }

		/// <summary>
		/// Cleared while a modify is in progress so Cancel cannot rebuild the form under a running
		/// save.
		/// </summary>
		private bool _button_Cancel = true;
		/// <summary>
		/// Button_Save_Execute checks Exceeded on the scope it enters and drops the call with a
		/// warning as a duplicate save.
		/// </summary>
		private readonly IncrementScope _saveScope = new IncrementScope(1);

		private readonly ISaveClassificationHelper _saveClassificationHelper;
		private readonly Window _window;
		private ClassificationDefaultElementViewModel _classificationElementViewModel;
		private ElementFormat _elementFormat;
		private ClassificationType _classificationType;
		internal HierarchyDocument _document;
		internal HierarchyElement _element;

		private bool _isClassificationElementEnabled = false;
		private bool _isClassificationPluginEnabled = false;
		private bool _classificationElementVisible = false;
		private bool _classificationPluginVisible = false;
		private bool _buttonsVisible = false;
		private bool _isDirty = false;
		private bool _isValid = true;

		private ObservableCollection<Control> _pluginControls = new ObservableCollection<Control>();
		/// <summary>
		/// Holds only the plugins that returned a view control, in the same order as
		/// PluginControls. They are passed to GetModifiedHierarchyElement and get their save hooks
		/// after a successful update. StartEditElement clears the list each time it runs.
		/// </summary>
		private readonly List<IClassification> pluginsUsed = new List<IClassification>();

		public ClassificationEditViewModel(ISaveClassificationHelper saveClassificationHelper, Window window)
		{
			_saveClassificationHelper = saveClassificationHelper ?? throw new ArgumentNullException(nameof(saveClassificationHelper));
			_window = window;
			_buttonsVisible = false;
			Button_Save = new DelegateCommand(Button_Save_Execute, Button_Save_CanExecute);
			Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
			_isDirty = false;
			_isValid = true;

			ClassificationHelper = new ClassificationHelper(_hierarchyProvider, _window, _log);
		}

		/// <summary>
		/// Depends only on _isValid, so BeginModifyElement's RaiseCanExecuteChanged does not
		/// disable Save while a modify runs.
		/// </summary>
		public bool Button_Save_CanExecute()
		{
			return _isValid;
		}

		public void Button_Save_Execute()
		{
			if (!_isValid)
			{
				return;
			}

			// The scope is left when ModifyElement returns. That happens once the background
			// update has started, not when it has finished.
			using (var saveScope = _saveScope.Enter())
			{
				if (saveScope.Exceeded)
				{
					_log.Warning("Ignoring duplicate save events");
					return;
				}

				// Only ModifyElement is handled. After StartDefaultElement alone, Save does
				// nothing.
				switch (_classificationType)
				{
					case ClassificationType.ModifyElement:
						// Blocks the caller through the rights check, the name check and any
						// rename question, but not through the update itself.
						AsyncHelpers.RunSync(ModifyElement);
						break;
				}
			}
		}

		public bool Button_Cancel_CanExecute()
		{
			return _button_Cancel;
		}

		/// <summary>
		/// Discards edits by rebuilding the view model and the plugin controls from the stored
		/// _element and _elementFormat.
		/// </summary>
		public void Button_Cancel_Execute()
		{
			switch (_classificationType)
			{
				case ClassificationType.ModifyElement:
					ButtonsVisible = false;
					StartEditElement(_element, _elementFormat);
					// Runs after StartEditElement, so it clears the flag on the newly created view
					// model.
					ClassificationElementViewModel.IsDirty = false;
					break;
			}
		}

		private async Task ModifyElement()
		{
			BeginModifyElement();
			HierarchyElement newHierarchyElement = ClassificationElementViewModel.GetModifiedHierarchyElement(pluginsUsed, ItemOperation.Update, _window);
			var security = await _hierarchyProvider.Security_IsAllowedAsync(
				newHierarchyElement.ItemUri,
				FolderRights.Modify,
				newHierarchyElement.ToCommonNameValueList());
			// A failed rights call is treated the same as a refusal and shows the no-rights
			// message.
			if (security.IsSuccess && security.Result)
			{
				var unique = await _hierarchyProvider.Element_ValidateNameForUpdateAsync(newHierarchyElement.WebDavName, newHierarchyElement.ItemUri);
				if (unique.IsSuccess)
				{
					// A null result means the name is unique. A non-null result carries the
					// conflict message and a RecommendedName.
					if (unique.Result == null)
					{
						StartBackgroundTask(() => Element_Modify(newHierarchyElement), nameof(ModifyElement));
					}
					else
					{
						string messageText = unique.Result.NameAlreadyExistsMessage(newHierarchyElement.WebDavName);
						if (CommonService.MessageBoxHelper.QueryYesNoUI(_window, messageText))
						{
							newHierarchyElement.WebDavName = unique.Result.RecommendedName;
							StartBackgroundTask(() => Element_Modify(newHierarchyElement), nameof(ModifyElement));
						}
						else
						{
							EndModifyElement();
						}
					}
				}
				else
				{
					EndModifyElement();
					CommonService.MessageBoxHelper.ShowFailureUI(Resources.Localization.Classification_ErrorNameUnique, null, _window);
				}
			}
			else
			{
				EndModifyElement();
				CommonService.MessageBoxHelper.ShowNoRightUI(_window, FolderRights.Modify);
				return;
			}
		}

		/// <summary>
		/// Setting IsClassificationElementEnabled also pushes IsAllEnabled to the element view
		/// model, which locks every field.
		/// </summary>
		private void BeginModifyElement()
		{
			IsClassificationElementEnabled = false;
			_button_Cancel = false;
			Button_Cancel.RaiseCanExecuteChanged();
			Button_Save.RaiseCanExecuteChanged();
		}

		private void EndModifyElement()
		{
			IsClassificationElementEnabled = true;
			_button_Cancel = true;
			Button_Cancel.RaiseCanExecuteChanged();
			Button_Save.RaiseCanExecuteChanged();
		}

		// Use [CallerMemberName] for simplest options: pass default null or string.Empty 
		private void StartBackgroundTask(Func<Task> asyncAction, [CallerMemberName] string methodName = null)
		{
			// Fire-and-forget: the caller does not await the task. NotOnRanToCompletion fires for
			// faulted and canceled tasks, and NotOnFaulted fires for completed and canceled ones.
			var task = Task.Run(asyncAction);

			// Handle the rare faulted async task not covered in the async method (example: inner errors are acceptable, but the asyncAction should never fail).
			task.ContinueWith(t =>
			{
				_log.Error(t.Exception, $"Background task in {{MethodName:l}}() failed", methodName);
			}, TaskContinuationOptions.NotOnRanToCompletion);

			task.ContinueWith(t =>
			{
				_log.Debug($"Background task in {{MethodName:l}}() exited.", methodName);
			}, TaskContinuationOptions.NotOnFaulted);
		}

		/// <summary>
		/// Same as the non-generic overload, but the exit log includes the task's result. That
		/// result is the modified element, or null when the provider reported failure.
		/// </summary>
		private void StartBackgroundTask<T>(Func<Task<T>> asyncAction, [CallerMemberName] string methodName = null)
		{
			var task = Task.Run(asyncAction);

			// Handle the rare faulted async task not covered in the async method or continuation (example: inner errors are acceptable, but the asyncAction should never fail).
			task.ContinueWith(t =>
			{
				_log.Error(t.Exception, $"Background task in {{MethodName:l}}() failed", methodName);
			}, TaskContinuationOptions.NotOnRanToCompletion);

			task.ContinueWith(t =>
			{
				_log.Debug($"Background task in {{MethodName:l}}() exited with: {{Result}}", methodName, t.Result);
			}, TaskContinuationOptions.NotOnFaulted);
		}

		private Task<HierarchyElement> Element_Modify(HierarchyElement newHierarchyElement)
		{
			// The continuation runs on a pool thread, and its return value becomes this task's
			// result.
			return _hierarchyProvider.Element_ModifyAsync(newHierarchyElement).ContinueWith(Element_ModifyAsync_Completed);
		}

		private HierarchyElement Element_ModifyAsync_Completed(Task<HierarchyProviderResult<HierarchyElement>> resultTask)
		{
			// A faulted provider call is logged, the form is restored, and the AggregateException
			// is rethrown. This faults the background task, so StartBackgroundTask's error
			// continuation logs it again.
			if (resultTask.Exception != null)
			{
				_log.Error(resultTask.Exception, "Error calling _hierarchyProvider.Element_ModifyAsync");
				EndModifyElement();
				throw resultTask.Exception;
			}
			try
			{
				HierarchyProviderResult<HierarchyElement> result = resultTask.Result;
				if (result.IsSuccess)
				{
					HierarchyElement newelement = result.Result;
					// Plugin hooks run before the form is re-enabled, so the user cannot edit
					// while they execute.
					RunAfterSaveClassification_Update(newelement);
					EndModifyElement();
					ButtonsVisible = false;
					IsDirty = false;

					// The events are marshalled to the UI thread because this completion runs on a
					// pool thread.
					DispatcherHelper.InvokeUi(() =>
					{
						_eventAggregator.GetEvent<cyroRel.API.Events.HierarchyItemChangedEvent>().Publish(newelement.ItemUri);
						_eventAggregator.GetEvent<cyroRel.API.Events.TreeItemUriRefresh>().PublishUpdateItem(newelement.ItemUri, newelement.ItemUri);
					});
					return newelement;
				}
				else
				{
					EndModifyElement();
					CommonService.MessageBoxHelper.ShowFailureUI(Resources.Localization.Classification_ErrorModifyElement, null, _window);
					return null;
				}
			}
			catch (Exception ex)
			{
				// Rethrown so the background task ends faulted and its continuation logs it.
				_log.Error(ex, "Error in Element_ModifyAsync_Completed");
				throw;
			}
		}


		private void RunAfterSaveClassification_Update(HierarchyElement hierarchyElement)
		{
			// For each plugin, in the order it was added, RunSaveClassification runs and then
			// RunAfterSaveClassification is awaited synchronously before the next plugin starts.
			foreach (var plugin in pluginsUsed)
			{
				_saveClassificationHelper.RunSaveClassification(_window, plugin, ItemOperation.Update, hierarchyElement);
				AsyncHelpers.RunSync(() => _saveClassificationHelper.RunAfterSaveClassification(_window, plugin, ItemOperation.Update, hierarchyElement));
			}
		}

		public bool IsClassificationElementEnabled
		{
			get
			{
				return _isClassificationElementEnabled;
			}
			set
			{
				// IsAllEnabled is pushed in both branches, so a view model newly created by
				// StartEditElement is synced even when the flag is unchanged.
				// ClassificationElementViewModel must already be set, or this throws.
				if (SetProperty(ref _isClassificationElementEnabled, value))
				{
					ClassificationElementViewModel.IsAllEnabled = value;
				}
				else
				{
					ClassificationElementViewModel.IsAllEnabled = value;
				}

			}
		}

		public bool IsClassificationPluginEnabled
		{
			get
			{
				return _isClassificationPluginEnabled;
			}
			set
			{
				SetProperty(ref _isClassificationPluginEnabled, value);
			}
		}

		public ClassificationDefaultElementViewModel ClassificationElementViewModel
		{
			get
			{
				return _classificationElementViewModel;
			}
			set
			{
				_classificationElementViewModel = value;
				Notify(nameof(ClassificationElementViewModel));
			}
		}

		public bool ClassificationElementVisible
		{
			get
			{
				return _classificationElementVisible;
			}
			set
			{
				SetProperty(ref _classificationElementVisible, value);
			}
		}

		public bool ClassificationPluginVisible
		{
			get
			{
				return _classificationPluginVisible;
			}
			set
			{
				SetProperty(ref _classificationPluginVisible, value);
			}
		}
		public bool ButtonsVisible
		{
			get
			{
				return _buttonsVisible;
			}
			set
			{
				SetProperty(ref _buttonsVisible, value);
			}
		}


		public bool IsDirty
		{
			get
			{
				return _isDirty;
			}
			set
			{
				// IsDirty also drives ButtonsVisible: a change shows the Save and Cancel buttons,
				// and clearing it hides them.
				_isDirty = value;
				ButtonsVisible = _isDirty;
				Notify(nameof(IsDirty));
			}
		}

		public bool IsValid
		{
			get
			{
				return _isValid;
			}
			set
			{
				_isValid = value;
				Notify(nameof(IsValid));
				// Lets the bound Save command re-query Button_Save_CanExecute.
				Button_Save.RaiseCanExecuteChanged();
			}
		}

		public ObservableCollection<Control> PluginControls
		{
			get
			{
				return _pluginControls;
			}
			set
			{
				_pluginControls = value;
				Notify(nameof(PluginControls));
			}
		}
				
		/// <summary>
		/// Builds a placeholder view model with the message and no element. _classificationType is
		/// left unchanged.
		/// </summary>
		internal void StartDefaultElement(string noAccessMessage)
		{
			ClassificationElementViewModel = new ClassificationDefaultElementViewModel(noAccessMessage, null);
		}


		internal void StartEditElement(
			HierarchyElement element,
			ElementFormat elementFormat)
		{
			_elementFormat = elementFormat;
			_element = element;
			_classificationType = ClassificationType.ModifyElement;

			// A new view model replaces the old one on each call, including each Cancel.
			ClassificationElementViewModel = new ClassificationDefaultElementViewModel(elementFormat.ElementFieldViewSettings, element, _hierarchyProvider, false, this, false, false, _saveClassificationHelper);

			// The plugin collection is bound to the UI, so it is rebuilt on the dispatcher.
			// Clearing both lists first keeps PluginControls and pluginsUsed paired item by item.
			Helper.CurrentDispatcher.Invoke(() =>
			{
				PluginControls.Clear();
				pluginsUsed.Clear();
				foreach (var plugin in ClassificationHelper.GetInitializedPlugins(elementFormat, UIStateService.Instance, false))
				{
					try
					{
						// Plugins that return null or something that is not a Control are neither
						// shown nor used when saving.
						if (plugin.GetViewControl(elementFormat, element) is Control control)
						{
							pluginsUsed.Add(plugin);
							PluginControls.Add(control);
							plugin.PropertyChanged += (s, e) =>
							{
								// Any plugin change marks both this model and the element view
								// model dirty, which shows the buttons.
								if (e.PropertyName == "IsDirty")
								{
									ClassificationElementViewModel.IsDirty = true;
									IsDirty = true;
									Notify("IsDirty");
								}
							};

							if (plugin is INotifyDataErrorInfo errorInfo)
							{
								errorInfo.ErrorsChanged += (s, e) =>
								{
									IEnumerable errors = errorInfo.GetErrors(e.PropertyName);
									// Multiple errors are joined with "; ", for example "A" and
									// "B" become "A; B". No errors gives an empty string.
									ClassificationElementViewModel.ErrorTracker.Update(e.PropertyName, errors != null ? string.Join("; ", errors.Cast<object>()) : string.Empty);
								};
							}
						}
					}
					catch (Exception pluginError)
					{
						// A plugin that throws is reported and logged, and the loop continues with
						// the next plugin.
						CommonService.MessageBoxHelper.ShowFailureUI($"{plugin}: {pluginError.Message}", null, _window);
						_log.Error(pluginError, "While initializing Plugin {Plugin}", plugin);
					}
				}
				// With no plugin controls, the plugin flags keep their previous values.
				if (PluginControls != null && PluginControls.Count > 0)
				{
					IsClassificationPluginEnabled = true;
					ClassificationPluginVisible = true;
				}
			}
			);

			ClassificationElementVisible = true;

			// Elements on an obsolete site are not enabled here, so the form stays read-only
			// unless an earlier call already enabled it.
			if (UIStateService.Instance.SelectedHierarchySiteType != HierarchySiteType.Obsolete)
				IsClassificationElementEnabled = true;
		}
	}
}
