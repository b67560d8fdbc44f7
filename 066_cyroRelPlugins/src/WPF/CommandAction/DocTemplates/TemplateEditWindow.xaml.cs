/*
 * Hosts the template edit dialog. The constructor hands the icon control's view model to the edit
 * view model. The synchronous Show builds the window, titles it, calls Initialize, shows it
 * modally and returns the view model's ChangedValues. The async Show first derives a
 * HierarchyDocument from the template's path and checks modify rights, then calls the synchronous
 * Show with isNew false.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;
using Serilog;



namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
	public partial class TemplateEditWindow : Window
	{
		#region variables

		private static readonly ILogger _log = Serilog.Log.ForContext<TemplateEditWindow>();

		private TemplateEditViewModel ViewModel
		{
			get
			{
				// Returns null if the grid's DataContext is not a TemplateEditViewModel.
				return this.grid.DataContext as TemplateEditViewModel;
			}
		}

		#endregion

		#region initialization

		public TemplateEditWindow()
		{
			InitializeComponent();

			var dataContext = ViewModel;
			// This must happen before Initialize, because the Template setter calls
			// TemplateIconViewModel.Initialize without a null check.
			dataContext.TemplateIconViewModel = this.templateIconControl.ViewModel;
			this.templateIconControl.ViewModel = dataContext.TemplateIconViewModel;
		}

		public static DocTemplateChanges Show(Window parent, DocTemplate template, IHierarchyProvider hierarchyProvider, HierarchyDocument templateDocument, bool isNew, bool isEnabled, string targetElementItemUri)
		{
			var w = new TemplateEditWindow()
			{
				Owner = parent,
			};
			// Owner is already set from parent. The helper assigns one only if it is still unset,
			// for example when parent is null.
			cyroRel.Common.WPF.CommonServices.CommonService.WindowHelper.SetWindowOwnerIfNotSet(w);

			if (isNew)
			{
				w.Title = (Localization.DocTemplates_NewTitle);
			}
			else
			{
				w.Title = (Localization.DocTemplates_EditTitle);
			}
			var vm = w.ViewModel;
			vm.Initialize(w, hierarchyProvider, templateDocument, template, isNew, isEnabled, targetElementItemUri);

			w.ShowDialog();
			// ShowDialog blocks until the window closes, and by then Delete or Save may have set
			// ChangedValues.
			return vm.ChangedValues;
		}

		public static async Task<DocTemplateChanges> Show(Window parent, DocTemplate template, IHierarchyProvider hierarchyProvider, string targetElementItemUri)
		{
			var hierarchyDoc = await fetchHierarchyDocument(parent, template, hierarchyProvider);
			var isEnabled = true;
			// Rights are checked only for a document with an item URI. A failed or false check
			// disables editing, while a null document keeps editing enabled.
			if (hierarchyDoc?.ItemUri != null)
			{
				var result = await hierarchyProvider.Security_IsAllowedAsync(hierarchyDoc.ItemUri, Nornenia.Security.DocumentRights.ModifyAllowed);
				isEnabled = result.IsSuccess && result.Result == true;
			}
			return Show(parent, template, hierarchyProvider, hierarchyDoc, false, isEnabled, targetElementItemUri);
		}

		private static async Task<HierarchyDocument> fetchHierarchyDocument(Window parent, DocTemplate template, IHierarchyProvider hierarchyProvider)
		{
			if (template == null)
			{
				throw new ArgumentNullException(nameof(template));
			}
			if (hierarchyProvider == null)
			{
				throw new ArgumentNullException(nameof(hierarchyProvider));
			}

			// An empty path still yields a document object, so the view model can read WebDavName
			// without a null check.
			if (String.IsNullOrEmpty(template.TemplatePath))
			{
				// Keep empty, but create object.
				return new HierarchyDocument();
			}

			var templatePathInfo = template.GetTemplatePathInfo(_log);
			// An item URI loads the real document. Absolute and relative paths yield a document
			// holding only the file name, e.g. "C:\\t\\Letter.docx" gives "Letter.docx", which the
			// view model uses for the icon and extension.
			if (templatePathInfo is DocTemplate.TemplatePathItemUri uri)
			{
				var templateDocResult = await hierarchyProvider.Document_GetByItemUriAsync(uri.ItemURI);
				if (templateDocResult.IsFailure)
				{
					CommonService.MessageBoxHelper.ShowFailure(parent, Localization.DocTemplates_Error_LoadingHierarchyDocumentFailed);
					return null;
				}
				return templateDocResult.Result;
			}
			else if (templatePathInfo is DocTemplate.TemplatePathAbsolutePath abs)
			{
				// Create new HierarchyDocument only with the Filename
				return new HierarchyDocument() { WebDavName = Path.GetFileName(abs.AbsolutePath) };
			}
			else if (templatePathInfo is DocTemplate.TemplatePathRelativePath rel)
			{
				// Create new HierarchyDocument only with the Filename
				return new HierarchyDocument() { WebDavName = Path.GetFileName(rel.RelativePath) };
			}
			else
			{
				_log.Error("Error reading the filename from TemplatePath {TemplatePath} of DocTemplate #{TemplateId}", template.TemplatePath, template.Id);
				CommonService.MessageBoxHelper.ShowFailure(parent, Localization.DocTemplates_Error_UnvalidTemplateDocument);
				return null;
			}
		}

		#endregion
	}
}
