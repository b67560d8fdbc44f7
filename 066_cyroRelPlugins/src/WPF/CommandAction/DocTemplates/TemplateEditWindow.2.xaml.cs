/*
 * Modal window hosting the template editor. The constructor wires the grid's view model to the
 * icon control's view model. The synchronous Show sets the owner and a title for new or edited
 * templates, calls Initialize, shows the dialog and returns the view model's ChangedValues. The
 * async Show first looks up the template document and checks modify rights to decide whether
 * editing is enabled, then opens the dialog for an existing template.
 */
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.API;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    /// <summary>
    /// Interaction logic for TemplateEditWindow.xaml
    /// </summary>
    public partial class TemplateEditWindow : Window
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.CommandAction.DocTemplates.TemplateEditWindow");

        /// <summary>
        /// Returns the ViewModel of the current DataContext
        /// </summary>
        private TemplateEditViewModel ViewModel => grid.DataContext as TemplateEditViewModel;

        /// <summary>
        /// The view model comes from the grid's DataContext created by the XAML. The icon control's
        /// view model is assigned into the editor, which subscribes to it, and written back so both
        /// share the same instance. This must happen before Initialize, which uses it.
        /// </summary>
        public TemplateEditWindow()
        {
            InitializeComponent();
            var viewModel = ViewModel;
            viewModel.TemplateIconViewModel = templateIconControl.ViewModel;
            templateIconControl.ViewModel = viewModel.TemplateIconViewModel;
        }

        public static DocTemplateChanges Show(Window parent, DocTemplate template, IHierarchyProvider hierarchyProvider, HierarchyDocument templateDocument, bool isNew, bool isEnabled, string targetElementItemUri)
        {
            TemplateEditWindow w = new TemplateEditWindow()
            {
                Owner = parent
            };
            w.WindowHelper().SetWindowOwnerIfNotSet();

            if (isNew)
            {
                w.Title = Localization.DocTemplates_NewTitle;
            }
            else
            {
                w.Title = Localization.DocTemplates_EditTitle;
            }

            var viewModel = w.ViewModel;
            viewModel.Initialize(w, hierarchyProvider, templateDocument, template, isNew, isEnabled, targetElementItemUri);

            // Blocks until save, delete or cancel closes the window; the dialog result is
            // discarded because ChangedValues carries the outcome.
            _ = w.ShowDialog();

            return viewModel.ChangedValues;
        }
        /// <summary>
        /// Editing defaults to enabled. Only a document with an ItemUri gets a rights check, and it
        /// stays enabled only if the check succeeds and returns true. A null document from a failed
        /// lookup still opens the dialog, and Initialize still disables non-Scriban templates.
        /// </summary>
        public async static Task<DocTemplateChanges> Show(Window parent, DocTemplate template, IHierarchyProvider hierarchyProvider, string targetElementItemUri)
        {
            HierarchyDocument templateDocument = await fetchHierarchyDocument(parent, template, hierarchyProvider);
            var isEnabled = true;
            if ((templateDocument?.ItemUri) != null)
            {
                HierarchyProviderResult<bool> securityResult = await hierarchyProvider.Security_IsAllowedAsync(templateDocument.ItemUri, Nornenia.Security.DocumentRights.modify);
                isEnabled = securityResult.OperationResult == HierarchyProviderOperationResult.ok && securityResult.Result;
            }
            return Show(parent, template, hierarchyProvider, templateDocument, false, isEnabled, targetElementItemUri);
        }

        /// <summary>
        /// Maps the template path to a document. An empty path gives an empty HierarchyDocument,
        /// and an item URI is fetched from the provider; a failed fetch shows a message and returns
        /// null. An absolute or relative path gives a placeholder holding only the file name, e.g.
        /// "templates/offer.docx" gives WebDavName "offer.docx". Any other kind is logged, reported
        /// and returns null.
        /// </summary>
        private async static Task<HierarchyDocument> fetchHierarchyDocument(Window parent, DocTemplate template, IHierarchyProvider hierarchyProvider)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }
            if (hierarchyProvider == null)
            {
                throw new ArgumentNullException(nameof(hierarchyProvider));
            }
            if (string.IsNullOrEmpty(template.TemplatePath))
            {
                return new HierarchyDocument();
            }

            DocTemplate.ITemplatePathInfo templatePathInfo = template.GetTemplatePathInfo(_log);
            if (templatePathInfo is DocTemplate.TemplatePathItemUri templateItemUri)
            {
                HierarchyProviderResult<HierarchyDocument> oGetByItemUriResult = await hierarchyProvider.Document_GetByItemUriAsync(templateItemUri.ItemURI);
                if (oGetByItemUriResult.OperationResult != HierarchyProviderOperationResult.ok)
                {
                    parent?.MessageBoxHelper().ShowFailure(Localization.DocTemplates_Error_LoadingHierarchyDocumentFailed);
                    return null;
                }
                return oGetByItemUriResult.Result;
            }
            if (templatePathInfo is DocTemplate.TemplatePathAbsolutePath templateAbsolutePath)
            {
                return new HierarchyDocument()
                {
                    WebDavName = Path.GetFileName(templateAbsolutePath.AbsolutePath)
                };
            }
            if (templatePathInfo is DocTemplate.TemplatePathRelativePath templateRelativePath)
            {
                return new HierarchyDocument()
                {
                    WebDavName = Path.GetFileName(templateRelativePath.RelativePath)
                };
            }
            _log.Error("Error reading the filename from TemplatePath '" + template.TemplatePath + "' of DocTemplate #" + template.Id);
            parent?.MessageBoxHelper().ShowFailure(Localization.DocTemplates_Error_UnvalidTemplateDocument);
            return null;
        }
    }
}
