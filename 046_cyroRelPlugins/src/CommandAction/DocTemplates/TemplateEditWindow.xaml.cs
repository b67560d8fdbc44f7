/*
 * Implements a dialog for creating or editing a document template, along with its icon chooser
 * control and view model. The async Show resolves the template's hierarchy document from its path
 * and checks Modify rights. It then calls the synchronous Show, which titles the window,
 * initializes the edit view model, shows the window modally and returns the collected changes. The
 * icon view model keeps IconPath, IconType and SelectedPredefinedIcon in step. Setting the path
 * detects its type through the icon builder, and setting the type rewrites the path. These setters
 * call one another, and SetProperty's change check is what ends each chain.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using log4net;
using Nornenia.Security;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.Resources;
using cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
	public partial class TemplateEditWindow : Window
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Reads the view model from the grid's DataContext, and is null when that is not a
		/// TemplateEditViewModel.
		/// </summary>
		private TemplateEditViewModel ViewModel => grid.DataContext as TemplateEditViewModel;

		public TemplateEditWindow()
		{
			InitializeComponent();

			var vm = ViewModel;
			
			// Hands the icon control's view model to the window's view model, so both refer to the
			// same instance.
			vm.TemplateIconViewModel = templateIconControl.ViewModel;
			templateIconControl.ViewModel = vm.TemplateIconViewModel;
		}

		public static DocTemplateChanges Show(Window parent, DocTemplate template, 
			IHierarchyProvider hierarchyProvider, 
			HierarchyDocument templateDocument, 
			bool isNew, 
			bool isEnabled, 
			string targetElementItemUri)
		{			
			var window = new TemplateEditWindow { Owner = parent };
			// Owner is set just above; the helper fills it in only when parent was null.
			CommonService.WindowHelper.SetWindowOwnerIfNotSet(window);

			if (isNew)
				window.Title = Localization.DocTemplates_NewTitle;
			else
				window.Title = Localization.DocTemplates_EditTitle;

			var vm = window.ViewModel;
			vm.Initialize(window, 
				hierarchyProvider, 
				templateDocument, 
				template, 
				isNew, 
				isEnabled, 
				targetElementItemUri);

			// Blocks until the dialog closes, so ChangedValues is read only after the user has
			// finished.
			window.ShowDialog();

			return vm.ChangedValues;
		}

		public static async Task<DocTemplateChanges> Show(Window parent, DocTemplate template, IHierarchyProvider hierarchyProvider, string targetElementItemUri)
		{
			// May return null after a failure message has already been shown; the dialog still
			// opens in that case.
			var templateDocument = await fetchHierarchyDocument(parent, template, hierarchyProvider);
			var allowed = true;
			// Documents without an ItemUri, such as ones built from a file path, skip the rights
			// check and stay editable.
			if (templateDocument?.ItemUri != null)
			{
				var result = await hierarchyProvider.Security_IsAllowedAsync(templateDocument.ItemUri, DocumentRights.Modify);
				// Editing is enabled only when the call succeeds and the right is granted; any
				// failed call disables it.
				allowed = result.OperationResult == HierarchyProviderOperationResult.OK && result.Result;
			}
			return Show(parent, template, hierarchyProvider, templateDocument, isNew: false, isEnabled: allowed, targetElementItemUri: targetElementItemUri);			
		}

		private static async Task<HierarchyDocument> fetchHierarchyDocument(Window parent, DocTemplate template, IHierarchyProvider hierarchyProvider)
		{
			if (template == null)
				throw new ArgumentNullException(nameof(template));
			if (hierarchyProvider == null)
				throw new ArgumentNullException(nameof(hierarchyProvider));

			// A template with no path yields a blank document rather than null.
			if (string.IsNullOrEmpty(template.TemplatePath))
				return new HierarchyDocument();

			
				var templatePathInfo = template.GetTemplatePathInfo(_log, saveTemplatePathTypeOnMigration: false);
				switch (templatePathInfo)
				{
					case DocTemplate.TemplatePathItemUri templatePathItemUri:
						// Only documents addressed by ItemUri are fetched from the hierarchy,
						// without versions.
						var res = await hierarchyProvider.Document_GetByItemUriAsync(templatePathItemUri.ItemURI, withVersions: false);
						if (res.OperationResult != HierarchyProviderOperationResult.OK)
						{
							CommonService.MessageBoxHelper.ShowFailure(parent, Localization.DocTemplates_Error_LoadingHierarchyDocumentFailed, null);
							return null;
						}
						return res.Result;

					case DocTemplate.TemplatePathAbsolutePath templatePathAbsolutePath:
						// For path-based templates, only the file name is kept as WebDavName, e.g.
						// "C:\t\a.docx" gives "a.docx".
						return new HierarchyDocument()
						{
							WebDavName = Path.GetFileName(templatePathAbsolutePath.AbsolutePath)
						};

					case DocTemplate.TemplatePathRelativePath templatePathRelativePath:
						return new HierarchyDocument()
						{
							WebDavName = Path.GetFileName(templatePathRelativePath.RelativePath)
						};

					// An unrecognized path info type is logged, reported to the user and yields a
					// null document.
					default:
						_log.Error($"Error reading the filename from TemplatePath '{template.TemplatePath}' of DocTemplate #{template.Id}");
						CommonService.MessageBoxHelper.ShowFailure(parent, Localization.DocTemplates_Error_UnvalidTemplateDocument, null);
						return null;
				}			
		}
	}

	public partial class TemplateIconControl : UserControl
	{
		/// <summary>
		/// Reads and writes the grid's DataContext, so assigning a view model rebinds the control.
		/// </summary>
		internal TemplateIconViewModel ViewModel
		{
			get => grid.DataContext as TemplateIconViewModel;
			set => grid.DataContext = value;
		}

		public TemplateIconControl()
		{
			InitializeComponent();
		}
	}

	public class TemplateIconViewModel : Prism.Mvvm.BindableBase
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly IDocTemplateIconBuilder _iconBuilder = new DocTemplateIconBuilder();

		private bool _isEnabled;
		private string _iconPath;
		private string _templateDocumentExtension;
		private DocTemplateIconBuilder.IconTypeValues _iconType;
		private DocTemplateIconBuilder.PredefinedIcon _selectedPredefinedIcon;
		private DocTemplateIconBuilder.PredefinedIcon[] _availablePredefinedIcons;

		public void Initialize(string icon, string templateDocumentName)
		{
			try
			{
				// A null name makes GetExtension return null, so ToLower throws and the catch
				// leaves the extension null.
				_templateDocumentExtension = Path.GetExtension(templateDocumentName).ToLower();
			}
			catch (Exception ex)
			{
				_log.Error($"Unable to get extension from defaultDocumentName=''{templateDocumentName}", ex);
				_templateDocumentExtension = null;
			}

			_selectedPredefinedIcon = null;
			// The -1 sentinel ensures the IconType assignment reached through IconPath always
			// counts as a change and runs setIconType.
			_iconType = (DocTemplateIconBuilder.IconTypeValues)(-1);
			// Clearing the field means even an empty icon differs from the stored value: null icon
			// becomes "", which is unequal to null, so setIcon runs.
			_iconPath = null;
			IconPath = icon ?? ""; // because IconPath has a setter that calls setIcon() !!
		}
		public bool IsEnabled
		{
			get => _isEnabled;
			set
			{
				// Dependent flags are re-announced only when the value actually changes.
				if (SetProperty(ref _isEnabled, value))
				{
					RaisePropertyChanged(nameof(IsPredefinedComboBoxEnabled));
					RaisePropertyChanged(nameof(IsCustomTextBoxReadOnly));
				}
			}
		}

		public string IconPath
		{
			get => _iconPath;
			set
			{
				// Null is stored as "", so IconPath is never null after a set.
				if (SetProperty(ref _iconPath, value ?? ""))
				{
					setIcon (_iconPath);
				}
			}
		}
		public string TemplateDocumentExtension
		{
			get => _templateDocumentExtension;
			set
			{
				// Detection depends on the extension, so the current path is re-evaluated against
				// the new one.
				if (SetProperty(ref _templateDocumentExtension, value))
                {
					setIcon (_iconPath);
				}
			}
		}

		public TemplateIconViewModel()
		{
			// The defaults read element 0, so the builder must offer at least one predefined icon.
			_availablePredefinedIcons = _iconBuilder.PredefinedIcons;

			// set default member values.
			_selectedPredefinedIcon = _availablePredefinedIcons[0];
			_iconPath = _availablePredefinedIcons[0].Uri;
			_templateDocumentExtension = ".msg";
			_iconType = DocTemplateIconBuilder.IconTypeValues.SystemDefault;
			_isEnabled = false;
		}

		public bool IsPredefinedComboBoxEnabled => IsEnabled && IconType == DocTemplateIconBuilder.IconTypeValues.SystemPredefined;
		public bool IsCustomTextBoxReadOnly => !IsEnabled || IconType != DocTemplateIconBuilder.IconTypeValues.Custom;

		public DocTemplateIconBuilder.IconTypeValues IconType
		{
			get => _iconType;
			set
			{
				if (SetProperty(ref _iconType, value))
				{
					// Rewrites IconPath to match the new type, before the UI flags are re-raised.
					setIconType(_iconType);
					RaisePropertyChanged(nameof(IsPredefinedComboBoxEnabled));
					RaisePropertyChanged(nameof(IsCustomTextBoxReadOnly));
				}
			}
		}

		public DocTemplateIconBuilder.PredefinedIcon SelectedPredefinedIcon
		{
			get => _selectedPredefinedIcon;
			set
			{
				// A new selection changes the path only in predefined mode; in other modes it is
				// just stored.
				if (SetProperty(ref _selectedPredefinedIcon, value)
					&& IconType == DocTemplateIconBuilder.IconTypeValues.SystemPredefined)
				{
					IconPath = value.Uri;
				}
			}
		}

		public DocTemplateIconBuilder.PredefinedIcon[] AvailablePredefinedIcons
		{
			get => _availablePredefinedIcons;
			private set => SetProperty(ref _availablePredefinedIcons, value);
		}
		private void setIcon(string icon)
		{
			var iconType = _iconBuilder.DetectIconType(icon, _templateDocumentExtension);
			switch (iconType)
			{
				case DocTemplateIconBuilder.IconTypeValues.SystemDefault:
					// Without this reset, an unchanged SystemDefault would not run setIconType,
					// and IconPath would not be set to the extension.
					if (IconType == DocTemplateIconBuilder.IconTypeValues.SystemDefault)
						_iconType = (DocTemplateIconBuilder.IconTypeValues)(-1);
					IconType = DocTemplateIconBuilder.IconTypeValues.SystemDefault;
					break;

				case DocTemplateIconBuilder.IconTypeValues.SystemPredefined:
					// The selection is set before the type, so the type switch below resolves the
					// same icon.
					SelectedPredefinedIcon = _iconBuilder.GetPredefinedIconOrDefault(icon);
					IconType = DocTemplateIconBuilder.IconTypeValues.SystemPredefined;
					break;

				case DocTemplateIconBuilder.IconTypeValues.Custom:
					IconType = DocTemplateIconBuilder.IconTypeValues.Custom;
					break;

				default:
					break;
			}
		}

		private void setIconType(DocTemplateIconBuilder.IconTypeValues iconType)
		{
			try
			{
				switch (iconType)
				{
					case DocTemplateIconBuilder.IconTypeValues.SystemDefault:
						// In default mode the path is the extension itself, e.g. ".msg".
						IconPath = TemplateDocumentExtension;
						break;

					case DocTemplateIconBuilder.IconTypeValues.SystemPredefined:
						// Maps the current path to a predefined icon, or to the builder's default,
						// and then normalizes the path to that icon's Uri.
						SelectedPredefinedIcon = _iconBuilder.GetPredefinedIconOrDefault(IconPath);
						IconPath = SelectedPredefinedIcon.Uri;
						break;

					case DocTemplateIconBuilder.IconTypeValues.Custom:
						// keep icon path as is						
						break;
				}
			}
			catch (Exception ex)
			{
				// Failures are only logged; IconType keeps its new value even if IconPath was not
				// updated.
				_log.Error($"Error changing iconType to {iconType}", ex);
			}
		}		
	}
}
