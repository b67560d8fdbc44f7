/*
 * Shows the folder templates of the current site and hierarchy in a WPF window and lets the user
 * edit or delete them. On Loaded, the templates are fetched on a background task and bound through
 * a filtered collection view. Edit and delete also run on thread-pool tasks: they marshal dialog
 * and property work onto the UI thread through DispatcherHelper, save the whole template list
 * through the loader, then reload it. A shared processing counter keeps the list disabled while
 * any of these operations overlap. Progress values drive both the bound bar and the taskbar
 * indicator, and -1 means indeterminate.
 */
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Prism.Commands;
using Prism.Events;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shell;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
	/// <summary>
	/// Interaction logic for ManageTemplatesWindow.xaml
	/// </summary>
	public partial class ManageTemplatesWindow : Window, INotifyPropertyChanged
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(ManageTemplatesWindow));

		private readonly IHierarchyProvider _provider;
		private readonly IEventAggregator _eventAggregator;
		private readonly IUIStateService _uiStateInstance;
		private readonly IUriInfos _uriInfos;
		private readonly IFolderTemplateUtils _folderTemplateUtils;
		private readonly IFolderTemplateLoader _folderTemplateLoader;
		/// <summary>
		/// Set on Unloaded and checked between async steps, so work started before the window
		/// closed skips its remaining save, reload and UI updates.
		/// </summary>
		private bool _disposed;

		public ManageTemplatesWindow(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
		{
			_provider = provider;
			_eventAggregator = eventAggregator;
			_uiStateInstance = uiStateInstance;
			// Identifies the current location; it is passed to every loader call and to the site
			// and hierarchy checks.
			_uriInfos = new UriInfos(_uiStateInstance, _provider);
			var factory = new FolderTemplateFactory(_provider);
			_folderTemplateUtils = factory.FolderTemplateUtils;
			_folderTemplateLoader = factory.FolderTemplateLoader;
			this.DataContext = this;

			// ObservesProperty re-evaluates EditCanExecute whenever SelectedTemplate or
			// IsProcessingVisible raises PropertyChanged, so the button greys out during
			// processing.
			Button_Edit = new DelegateCommand(
				EditExecute,
				EditCanExecute)
				.ObservesProperty(() => SelectedTemplate)
				.ObservesProperty(() => IsProcessingVisible);

			Button_Delete = new DelegateCommand(
				DeleteExecute,
				DeleteCanExecute)
				.ObservesProperty(() => SelectedTemplate)
				.ObservesProperty(() => IsProcessingVisible);

			Button_Cancel = new DelegateCommand(CancelExecute);

			// The command properties raise no change notification, so they are assigned before
			// InitializeComponent to be non-null when the XAML bindings first read them.
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// The load runs on the thread pool and the task is not awaited, so the Loaded handler
			// returns at once.
			var task = Task.Run(() => getTemplates());
			task.ConfigureAwait(false);
		}

		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			_disposed = true;
		}

		public DelegateCommand Button_Edit { get; }

		public DelegateCommand Button_Delete { get; }

		public DelegateCommand Button_Cancel { get; }

		private bool EditCanExecute()
		{
			return SelectedTemplate != null && !IsProcessingVisible;
		}

		private void EditExecute()
		{
			if (!this.EditCanExecute()) return;

			var task = Task.Run(() => EditExecuteAsync(SelectedTemplate));
			task.ConfigureAwait(false);
		}

		/// <summary>
		/// Raises the processing counter for the whole edit, so the nested save and reload raise it
		/// to 2 and the list stays disabled between them. The other templates passed to the editor
		/// exclude the selected name, compared case-insensitively, and are limited to the same site
		/// and hierarchy.
		/// </summary>
		private async void EditExecuteAsync(FolderTemplate selectedTemplate)
		{
			SetProcessing(true);
			try
			{
				ProgressBarValue = 0;

				var allOtherTemplates = AllTemplates
					.Where(a => !string.Equals(a.Name, selectedTemplate.Name, StringComparison.InvariantCultureIgnoreCase))
					.Where(a => _folderTemplateUtils.IsSameSiteAndHierarchy(a, _uriInfos));

				// This runs on a pool thread, so the editor is created, owned and shown on the UI
				// thread. ShowDialog blocks this pool thread until the dialog closes.
				var dialog = cyroRel.Utils.DispatcherHelper.InvokeUi(() =>
				{
					var dlg = new TemplateEditor(_provider, false, selectedTemplate, allOtherTemplates.ToArray());
					dlg.Owner = this;
					return dlg;
				});

				var result = cyroRel.Utils.DispatcherHelper.InvokeUi(() => dialog.ShowDialog());
				if (result == true)
				{
					ProgressBarValue = 25;

					// A false result means no changes were made, and nothing is saved.
					if (dialog.UpdateTemplate(isNew: false))
					{
						if (_disposed) return;
						{
							ProgressBarValue = 50;

							_log.DebugFunc(() => $"Saving FolderTemplate {dialog.TargetName.ToStringEx()}");

							// Resetting to 0 lets saveTemplates switch the bar to indeterminate.
							// Left at 50, its equals-0 check would fail and the bar would sit at
							// 50 during the save.
							ProgressBarValue = 0;
							await this.saveTemplates(AllTemplates.ToList());
							if (_disposed) return;
							await this.getTemplates(); // Silently force full reload of templates in case an not-monitored or unhandled error occurred during save

							ProgressBarValue = 100;
						}
					}
					else
						_log.DebugFunc(() => $"Not saving FolderTemplate {dialog.TargetName.ToStringEx()}: No changes made!");
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and not rethrown; the finally block still lowers the counter.
				_log.Error("Editing FolderTemplate failed", ex);
			}
			finally
			{
				SetProcessing(false);
			}
		}

		private bool DeleteCanExecute()
		{
			// Deleting additionally requires root or tenant admin rights.
			return SelectedTemplate != null && !IsProcessingVisible && IsAdmin;
		}

		private void DeleteExecute()
		{
			if (!this.DeleteCanExecute()) return;

			var task = Task.Run(() => DeleteExecuteAsync(SelectedTemplate));
			task.ConfigureAwait(false);
		}

		/// <summary>
		/// There is no catch here; a failing save skips the in-memory removal and the reload, while
		/// finally still lowers the counter.
		/// </summary>
		private async Task DeleteExecuteAsync(FolderTemplate selectedTemplate)
		{
			SetProcessing(true);
			try
			{
				ProgressBarValue = 33;
				// Removes from a copy so the bound collection is not touched off the UI thread;
				// the bound collection is changed only after the save completes.
				var newAllTemplates = AllTemplates.ToList();
				newAllTemplates.Remove(selectedTemplate);
				ProgressBarValue = 0;
				await this.saveTemplates(newAllTemplates);

				DispatcherHelper.InvokeUi(() => AllTemplates.Remove(selectedTemplate));
				await this.getTemplates(); // Silently force full reload of templates in case an not-monitored or unhandled error occurred during save

				ProgressBarValue = 100;
			}
			finally
			{
				SetProcessing(false);
			}
		}

		private void CancelExecute()
		{
			DialogResult = false;
			Close();
		}

		/// <summary>
		/// Templates is the filtered view the list shows. AllTemplates holds every loaded template,
		/// so entries hidden by the filter are still included when saving.
		/// </summary>
		public ICollectionView Templates
		{
			get => _templates;
			set => SetProperty(ref _templates, value);
		}
		private ICollectionView _templates;

		public ObservableCollection<FolderTemplate> AllTemplates
		{
			get => _allTemplates;
			set => SetProperty(ref _allTemplates, value);
		}
		private ObservableCollection<FolderTemplate> _allTemplates;

		public FolderTemplate SelectedTemplate
		{
			get => _selectedTemplate;
			set => SetProperty(ref _selectedTemplate, value);
		}
		private FolderTemplate _selectedTemplate;

		public bool IsProcessingVisible
		{
			get => _isProcessionVisible;
			set => SetProperty(ref _isProcessionVisible, value);
		}
		private bool _isProcessionVisible;

		/// <summary>
		/// Negative values mean indeterminate. Because ProgressBarIsIndeterminate is derived from
		/// this field, its change is raised here by hand.
		/// </summary>
		public int ProgressBarValue
		{
			get => _progressBarValue;
			set
			{
				DispatcherHelper.InvokeUi(() =>
				{
					SetProperty(ref _progressBarValue, value);
					RaisePropertyChanged(nameof(ProgressBarIsIndeterminate));
				});

				updateTaskbarItemInfo();
			}
		}
		private int _progressBarValue;

		public bool ProgressBarIsIndeterminate
		{
			get => _progressBarValue < 0;
			// Assignments are ignored; the value is always computed from the progress field.
			set { }
		}

		public string ProgressMessage
		{
			get => _progressMessage;
			set => SetProperty(ref _progressMessage, value);
		}
		private string _progressMessage;

		private int _processing;
		/// <summary>
		/// The counter is interlocked because pool tasks overlap. For example, an edit goes 1, save
		/// 2, back to 1, reload 2, back to 1, and the final 0 re-enables the list. Returns whether
		/// any operation is still running.
		/// </summary>
		private bool SetProcessing(bool raise)
		{
			int newProcessing = raise ? Interlocked.Increment(ref _processing) : Interlocked.Decrement(ref _processing);
			var isProcessing = newProcessing > 0;

			cyroRel.Utils.DispatcherHelper.InvokeUi(() =>
			{
				IsProcessingVisible = isProcessing;
				lst.IsEnabled = !isProcessing;
			});

			updateTaskbarItemInfo();

			return isProcessing;
		}

		private void updateTaskbarItemInfo()
		{
			// Values are read on the calling thread before marshaling. ProgressValue is scaled to
			// 0–1, so 50 becomes 0.5.
			var progressValue = _progressBarValue;
			var isProcessing = _processing != 0;

			cyroRel.Utils.DispatcherHelper.InvokeUi(() =>
			{
				TaskbarItemInfo.ProgressValue = progressValue / 100.0;

				var progressState = isProcessing
					? progressValue < 0 ? TaskbarItemProgressState.Indeterminate : TaskbarItemProgressState.Normal
					: TaskbarItemProgressState.None;
				if (progressState != TaskbarItemInfo.ProgressState)
				{
					TaskbarItemInfo.ProgressState = progressState;
				}
			});
		}

		public bool IsAdmin
		{
			// A null provider yields false.
			get => _provider is not null && (_provider.IsRootAdmin || _provider.IsTenantAdmin);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		protected bool SetProperty<TValue>(ref TValue backingField, TValue newValue, [CallerMemberName] string propertyName = null)
		{
			// An equal value raises no notification and returns false.
			if (EqualityComparer<TValue>.Default.Equals(backingField, newValue))
				return false;

			backingField = newValue;
			RaisePropertyChanged(propertyName);
			return true;
		}

		private async Task getTemplates()
		{
			SetProcessing(true);
			ProgressMessage = Localization.FolderTemplates_Loading;
			// Switches to indeterminate only when no determinate progress is showing. The finally
			// block restores the value and message only if they are still this method's own,
			// leaving an outer operation's values intact.
			if (ProgressBarValue == 0) ProgressBarValue = -1;
			try
			{
				if (_disposed) return;

				var all = await _folderTemplateLoader.GetTemplates(_uriInfos);

				await Task.Yield();
				if (_disposed) return;

				cyroRel.Utils.DispatcherHelper.InvokeUi(() =>
				{
					// The new collection and its default view are created on the UI thread, and
					// the filter keeps only templates of this site and hierarchy that the user may
					// edit or delete.
					var importTemplates = all.ToObservableOrDefault();
					var importTemplatesView = CollectionViewSource.GetDefaultView(importTemplates);
					importTemplatesView.Filter = new Predicate<object>(template =>
						_folderTemplateUtils.IsSameSiteAndHierarchy(template as FolderTemplate, _uriInfos)
						&& _folderTemplateUtils.IsAllowedToEditOrDelete(template as FolderTemplate, _uriInfos));

					AllTemplates = importTemplates;
					this.Templates = importTemplatesView;
				});
			}
			finally
			{
				if (ProgressBarValue == -1) ProgressBarValue = 0;
				if (ProgressMessage == Localization.FolderTemplates_Loading) ProgressMessage = null;
				SetProcessing(false);
			}
		}

		private async Task saveTemplates(List<FolderTemplate> newTemplates)
		{
			SetProcessing(true);
			ProgressMessage = Localization.FolderTemplates_Saving;
			// Same indeterminate and restore handling as getTemplates, with the saving message.
			if (ProgressBarValue == 0) ProgressBarValue = -1;
			try
			{
				// Hands the complete list to the loader, not only the changed template.
				await _folderTemplateLoader.SaveTemplates(_uriInfos, newTemplates);
			}
			finally
			{
				if (ProgressBarValue == -1) ProgressBarValue = 0;
				if (ProgressMessage == Localization.FolderTemplates_Saving) ProgressMessage = null;
				SetProcessing(false);
			}
		}

		/// <summary>
		/// A double-click opens the editor under the same conditions as the Edit button.
		/// </summary>
		private void lst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (EditCanExecute())
				EditExecute();
		}
	}
}
