/*
 * View model for a dialog that edits one document template: it exposes the template's name,
 * description, default flag and document name for binding, and offers open, preview, delete, save
 * and cancel commands. Initialize must run first, and TemplateIconViewModel must already be
 * assigned, because the Template setter calls its Initialize. Assigning Template clones it as the
 * baseline for change detection, refreshes the icon view model and resolves the template path for
 * display. Save and delete store their outcome in ChangedValues before closing the window, so the
 * caller can read it after the dialog ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.CommandAction.DocTemplates;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common.TempFileManagers;
using Prism.Mvvm;
using Serilog;



namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
	public class TemplateEditViewModel : BindableBase
	{
		#region services and properties

		private static readonly ILogger _log = Serilog.Log.ForContext<TemplateEditViewModel>();

		private Window _window = null;

		private IHierarchyProvider _hierarchyProvider;
		private HierarchyDocument _templateDocument;
		private bool _isEnabled;
		private TemplateIconViewModel _templateIconViewModel;
		private DocTemplate _originalTemplate;
		private ItemURI _templatePathItemUri;
		private string _templatePath;

		#endregion


		#region DelegateCommands

		/// <summary>
		/// Each get returns a new DelegateCommand. Raising PropertyChanged for a command property
		/// makes the bound view fetch a fresh instance, and that instance's CanExecute is evaluated
		/// again.
		/// </summary>
		public DelegateCommand Button_Open
		{
			get
			{
				return new DelegateCommand(OpenExecute, OpenCanExecute);
			}
		}

		public DelegateCommand Button_Preview
		{
			get
			{
				return new DelegateCommand(PreviewExecute);
			}
		}

		public DelegateCommand Button_Delete
		{
			get
			{
				return new DelegateCommand(DeleteExecute, DeleteCanExecute);
			}
		}

		public DelegateCommand Button_Save
		{
			get
			{
				return new DelegateCommand(SaveExecute, SaveCanExecute);
			}
		}

		public DelegateCommand Button_Cancel
		{
			get
			{
				return new DelegateCommand(CancelExecute);
			}
		}

		#endregion


		#region model

		/// <summary>
		/// Initialize replaces this initial instance through the Template setter.
		/// </summary>
		private DocTemplate _template = new DocTemplate()
		{
			Id = "DocTemplate Id",
			Name = "DocTemplate Name",
			Description = "DocTemplate Description",
			DocumentName = "DocTemplate DocumentName",
			Icon = "",
			IsDefault = true,
			TemplatePath = "DocTemplate TemplatePath",
		};

		public bool IsNew { get; private set; } = false;
		public string TargetElementItemUri { get; private set; } = null;

		/// <summary>
		/// Determines if controls are enabled. The control also depend on the <see cref="DocTemplate"/>.<see cref="DocTemplate.IsScribanTemplate"/> property.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return _isEnabled;
			}
			set
			{
				SetProperty(ref this._isEnabled, value);

				// Keeps the icon editor's enabled state in step with this dialog. The inequality
				// check skips setting a value that is already the same.
				if (_templateIconViewModel != null && _templateIconViewModel.IsEnabled != value)
				{
					_templateIconViewModel.IsEnabled = value;
				}
			}
		}

		public DocTemplateChanges ChangedValues { get; private set; }

		public void Initialize(Window window, IHierarchyProvider hierarchyProvider, HierarchyDocument templateDocument, DocTemplate template, bool isNew, bool isEnabled, string targetElementItemUri)
		{
			// The control also depend on the DocTemplate.IsScribanTemplate property.
			if (!template.IsScribanTemplate)
			{
				isEnabled = false;
			}

			// The order matters. _templateDocument must be set before Template, because the
			// Template setter reads its WebDavName. The handler must be subscribed before Template
			// is set, so that the Template change re-raises Name, Description, IsDefault and
			// DocumentName.
			_window = window ?? throw new ArgumentNullException(nameof(window));
			_hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
			_templateDocument = templateDocument;
			this.PropertyChanged += TemplateEditViewModel_PropertyChanged;
			Template = template ?? throw new ArgumentNullException(nameof(template));
			IsNew = isNew;
			IsEnabled = isEnabled;
			TargetElementItemUri = targetElementItemUri;

			// IsNew has a plain auto-property setter that does not notify, so the change is
			// announced here.
			RaisePropertyChanged(nameof(IsNew));
		}

		private void TemplateEditViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The bound fields read through _template, so replacing the template must refresh each
			// of them.
			if (e.PropertyName == nameof(Template))
			{
				RaisePropertyChanged(nameof(Name));
				RaisePropertyChanged(nameof(Description));
				RaisePropertyChanged(nameof(IsDefault));
				RaisePropertyChanged(nameof(DocumentName));
			}

			// Raising Button_Save re-enters this handler. Excluding the command names stops that
			// loop, while any other change still makes Save re-check SaveCanExecute.
			if (e.PropertyName != nameof(Button_Delete) && e.PropertyName != nameof(Button_Save) && e.PropertyName != nameof(Button_Cancel))
			{
				RaisePropertyChanged(nameof(Button_Save));
			}
		}

		public TemplateIconViewModel TemplateIconViewModel
		{
			get
			{
				return _templateIconViewModel;
			}
			set
			{
				var oldValue = _templateIconViewModel;
				// Moves the subscription from the old icon view model to the new one, and only
				// when the reference actually changed.
				if (SetProperty(ref this._templateIconViewModel, value))
				{
					if (oldValue != null)
					{
						oldValue.PropertyChanged -= TemplateIconViewModel_PropertyChanged;
					}
					if (_templateIconViewModel != null)
					{
						_templateIconViewModel.PropertyChanged += TemplateIconViewModel_PropertyChanged;
					}
				}
			}
		}

		private void TemplateIconViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(TemplateIconViewModel.IconPath))
			{
				// Copies the icon path into the template, so that Equals against the original
				// clone sees the edit and can enable Save.
				Template.Icon = this.TemplateIconViewModel.IconPath;
				RaisePropertyChanged(nameof(Button_Save));
			}
		}

		public DocTemplate Template
		{
			get
			{
				return _template;
			}
			private set
			{
				// The icon is read before SetProperty. A null template gives an empty icon.
				var newIcon = value?.Icon ?? "";

				if (SetProperty(ref _template, value))
				{
					// This clone is the baseline that SaveCanExecute compares against. It is taken
					// only when a different template is assigned.
					_originalTemplate = _template?.Clone();

					RaisePropertyChanged(nameof(Button_Delete));
					RaisePropertyChanged(nameof(Button_Save));

					OnIconsChanged(newIcon, _templateDocument?.WebDavName);

					UpdateTemplatePath();
				}
			}
		}

		private void UpdateTemplatePath()
		{
			try
			{
				// Only a path that resolves to a TemplatePathItemUri yields a URI. Any other path
				// info results in null, which disables Open.
				TemplatePathItemUri = ((_template?.GetTemplatePathInfo(_log, false)) as DocTemplate.TemplatePathItemUri)?.ItemURI;
			}
			catch (InvalidOperationException e)
			{
				// An InvalidOperationException is logged and treated as "no URI"; other exception
				// types propagate.
				_log.Warning(e, "GetTemplatePathInfo() failed");
				TemplatePathItemUri = null;
			}
		}

		private void OnIconsChanged(string newIcon, string templateDocumentName)
		{
			TemplateIconViewModel.Initialize(newIcon, templateDocumentName);
		}

		public string Name
		{
			get
			{
				return _template?.Name;
			}
			set
			{
				if (_template != null && _template.Name != value)
				{
					_template.SetPropertyValue(t => t.Name, value);
					RaisePropertyChanged(nameof(Name));
				}
			}
		}

		public string Description
		{
			get
			{
				return _template?.Description;
			}
			set
			{
				if (_template != null && _template.Description != value)
				{
					_template.SetPropertyValue(t => t.Description, value);
					RaisePropertyChanged(nameof(Description));
				}
			}
		}

		public bool? IsDefault
		{
			get
			{
				return _template?.IsDefault;
			}
			set
			{
				// A null coming from the binding is ignored, so the template's flag keeps its
				// value.
				if (_template != null && value.HasValue && _template.IsDefault != value)
				{
					_template.IsDefault = value.Value;
					RaisePropertyChanged(nameof(IsDefault));
				}
			}
		}

		public string DocumentName
		{
			get
			{
				return _template?.DocumentName;
			}
			set
			{
				if (_template != null && _template.DocumentName != value)
				{
					_template.DocumentName = value;
					RaisePropertyChanged(nameof(DocumentName));

					// The extension comes from the entered name, or from the template document's
					// WebDav name if the entry is empty. For example, "Report.docx" gives ".docx".
					var docNameWithExtension = string.IsNullOrEmpty(value) ? _templateDocument?.WebDavName : value;

					try
					{
						this.TemplateIconViewModel.TemplateDocumentExtension = Path.GetExtension(docNameWithExtension);
					}
					catch (Exception ex)
					{
						// If the extension cannot be taken, the icon editor gets a null extension
						// instead of a stale one.
						_log.Error(ex, "Unable to get extension from defaultDocumentName={File}", docNameWithExtension);
						this.TemplateIconViewModel.TemplateDocumentExtension = null;
					}
				}
			}
		}

		public ItemURI TemplatePathItemUri
		{
			get
			{
				return _templatePathItemUri;
			}
			set
			{
				// The display path is the WebDav path resolved from the URI. If the URI is null,
				// the lookup fails or it throws, the raw Template.TemplatePath is shown instead.
				bool changed = SetProperty(ref _templatePathItemUri, value);
				if (_templatePathItemUri != null && changed)
				{
					// translate ITemUri to a real path for better readability.
					try
					{
						// RunSync blocks the calling UI thread until the hierarchy lookup
						// completes.
						var webDavResult = AsyncHelpers.RunSync(() => _hierarchyProvider.GetWebDavFromUri(TemplatePathItemUri));
						if (webDavResult.IsSuccess)
						{
							this.TemplatePath = webDavResult.Result;
						}
						else
						{
							this.TemplatePath = Template.TemplatePath;
						}
					}
					catch
					{
						this.TemplatePath = Template.TemplatePath;
					}
				}
				else
				{
					this.TemplatePath = Template.TemplatePath;
				}

				if (changed)
				{
					// OpenCanExecute depends on this URI, so the Open button is refreshed only
					// when the URI changed.
					RaisePropertyChanged(nameof(Button_Open));
				}
			}
		}

		/// <summary>
		/// Readonly property that gets its values from <see cref="TemplatePathItemUri"/> setter.
		/// </summary>
		public string TemplatePath
		{
			get
			{
				return _templatePath;
			}
			private set
			{
				SetProperty(ref _templatePath, value);
			}
		}

		#endregion


		#region Open Template

		/// <summary>
		/// The template is editable when <see cref="TemplatePathItemUri"/> is not null.
		/// </summary>
		/// <returns></returns>
		private bool OpenCanExecute()
		{
			return (TemplatePathItemUri != null);
		}

		private void OpenExecute()
		{
			AsyncHelpers.RunSync(async () =>
			{
				ItemURI itemUri = TemplatePathItemUri;
				// The URI is checked again here because OpenExecute can be called without going
				// through OpenCanExecute.
				if (itemUri == null)
				{
					CommonService.MessageBoxHelper.ShowInfo(_window, "The template path is not an ItemRI to a document but a file path. This document can only be edited manually.");
					return;
				}

				var docResult = await _hierarchyProvider.Document_GetByItemUriAsync(itemUri);
				if (docResult.IsFailure)
				{
					CommonService.MessageBoxHelper.ShowFailure(_window, Localization.DocTemplates_Error_LoadingDocumentFailed);
					return;
				}
				// The loaded document replaces _templateDocument, so later reads of its WebDavName
				// use this document.
				_templateDocument = docResult.Result;

				var openResult = await _hierarchyProvider.Document_OpenAsync(_templateDocument);
				if (openResult.IsFailure)
				{
					CommonService.MessageBoxHelper.ShowFailure(_window, Localization.DocTemplates_Error_OpeningDocumentFailed);
				}
			});
		}

		#endregion


		#region Preview Template

		/// <summary>
		/// async void: exceptions thrown after the await are not caught here. The await resumes on
		/// the captured context, so the rest of this method runs on the UI thread.
		/// </summary>
		private async void PreviewExecute()
		{
			var g = new AutoIdGeneratorFactory(_hierarchyProvider).Create();
			// ConfigureAwait(true) resumes on the UI context, which the message boxes and window
			// access below need.
			var (firstFilepath, firstOutputName, errorValues) = await new DocumentFromTemplateCreator(_hierarchyProvider, g, new PathReducer()).createDocAsync(_window, null, Template.Id, Template.DocumentName, TargetElementItemUri, true).ConfigureAwait(true);

			// Since there are errror or warnings, we dont show the rendered template, but the problems
			if (errorValues?.HasErrors == true || errorValues?.HasWarnings == true)
			{
				var lineBreak = Environment.NewLine + Environment.NewLine;
				// Each problem is rendered with ToString(true). Consecutive problems are separated
				// by a blank line.
				var text = errorValues.Select(a => a.ToString(true)).JoinNotNull(lineBreak);
				var errorMessage = $"Error rendering the template {Template?.Name.FormatValue()}:{lineBreak}{text}";
				// The report is written to a managed temp file and opened with the local file
				// handler instead of being shown in a message box.
				var tempFileName = GlobalTempFileManager.Instance.CreateFile("TEMPLATE_ERROR.txt", "TEMPLATE_ERROR.txt", 0);
				File.WriteAllText(tempFileName, errorMessage);
				_hierarchyProvider.OpenLocalFile(tempFileName);
			}
			else if (firstFilepath != null || firstOutputName != null)
			{
				// since there is a rendered Document and name and path, we open it.
				if (File.Exists(firstFilepath))
				{
					_hierarchyProvider.OpenLocalFile(firstFilepath);
				}
				else
				{
					CommonService.MessageBoxHelper.ShowFailure(_window, "Unable to render or open the template. See logs for details.");
				}
			}
		}

		#endregion


		#region Delete Template

		private bool DeleteCanExecute()
		{
			// Only Scriban templates that have a non-empty TemplatePath can be deleted.
			return (Template?.IsScribanTemplate == true && !string.IsNullOrEmpty(Template.TemplatePath));
		}

		private void DeleteExecute()
		{
			// Re-checked because Execute can be invoked without a prior CanExecute query.
			if (!DeleteCanExecute())
			{
				return;
			}

			bool yes = CommonService.MessageBoxHelper.QueryYesNo(_window, Localization.DocTemplates_DeleteQuestion);
			if (!yes)
			{
				return;
			}

			var deleteResult = AsyncHelpers.RunSync(() => _hierarchyProvider.DocTemplate_DeleteAsync(Template.Id));

			if (deleteResult.IsSuccess)
			{
				// The provider's change set is handed to the caller through ChangedValues before
				// the dialog closes.
				ChangedValues = deleteResult.Result;
				_window?.Close();
				return;
			}

			// On failure the dialog stays open and ChangedValues is not updated.
			CommonService.MessageBoxHelper.ShowFailure(_window, Localization.DocTemplates_Error_DeleteFailedDetails);
		}

		#endregion


		#region Save Template

		private bool SaveCanExecute()
		{
			// A new template is always savable. An existing one must be a Scriban template and
			// differ from the clone taken when it was assigned.
			return (IsNew || (Template != null && Template.IsScribanTemplate && !Template.Equals(_originalTemplate)));
		}

		private void SaveExecute()
		{
			if (!SaveCanExecute())
			{
				return;
			}

			// The icon is copied again so the saved template carries the icon editor's current
			// path.
			Template.Icon = this.TemplateIconViewModel.IconPath;

			var result = AsyncHelpers.RunSync(() => _hierarchyProvider.DocTemplate_UpdateAsync(Template));

			if (result.IsSuccess)
			{
				if (IsNew)
				{
					// A new template reports the full change mask.
					ChangedValues = DocTemplateChanges.ChangedMask;
				}
				else
				{
					// The Icon and Document related fields are not changable
					ChangedValues = DocTemplateChanges.DocTemplateChanged;
				}
				_window?.Close();
				return;
			}

			// If saving fails, the window stays open so the user can retry or cancel.
			CommonService.MessageBoxHelper.ShowFailure(_window, Localization.DocTemplates_Error_SaveFailed);
		}

		#endregion


		#region Cancel Dialog

		private void CancelExecute()
		{
			// Closing without saving leaves ChangedValues at whatever it held before.
			_window?.Close();
		}

		#endregion
	}
}
