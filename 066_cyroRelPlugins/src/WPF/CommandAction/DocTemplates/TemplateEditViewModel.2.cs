/*
 * Backs a dialog that edits one document template: Initialize must run first, storing the window
 * and hierarchy provider, hooking its own PropertyChanged and assigning Template. Assigning
 * Template snapshots a clone for change detection, reinitializes the icon view model and resolves
 * the template path. Edits to Name, Description, IsDefault, DocumentName and the icon are written
 * straight into the template object, and nearly every property change re-raises Button_Save so the
 * view re-queries the commands. Open, Save and Delete call the hierarchy provider synchronously;
 * Save and Delete set ChangedValues and close the window on success, while Preview renders the
 * template and opens the result or an error file.
 */
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.API;
using cyroRel.Plugins.CommandAction.DocTemplates;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common.TempFileManagers;
using Prism.Mvvm;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF;
using Nornenia.Security;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    /// <summary>
    /// TemplateIconViewModel must be assigned before Initialize, because assigning Template calls
    /// its Initialize without a null check.
    /// </summary>
    public class TemplateEditViewModel : BindableBase
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.CommandAction.DocTemplates.TemplateEditViewModel");


        #region Private variables
        /// <summary>
        /// Will be set at <see cref="Initialize"/>
        /// </summary>
        private Window _window;

        /// <summary>
        /// Will be set at <see cref="Initialize"/>
        /// </summary>
        private IHierarchyProvider _hierarchyProvider;

        /// <summary>
        /// Its WebDavName seeds the icon view model and is the fallback file name when DocumentName
        /// is empty; OpenExecute replaces it with the document it loads.
        /// </summary>
        private HierarchyDocument _templateDocument;

        /// <summary>
        /// Holds sample values so the designer has something to show before Initialize replaces it.
        /// </summary>
        private DocTemplate _template = new DocTemplate()   // Design-time data
        {
            Id = "DocTemplate Id",
            Name = "DocTemplate Name",
            Description = "DocTemplate Description",
            DocumentName = "DocTemplate DocumentName",
            Icon = "",
            IsDefault = true,
            TemplatePath = "DocTemplate TemplatePath"
        };

        private bool _isEnabled;

        private TemplateIconViewModel _templateIconViewModel;
        #endregion


        #region Ctors
        /// <summary>
        /// Should be set at view construction in order to have proper value in the Visual Studio designer.
        /// </summary>
        public TemplateEditViewModel()
        { }
        #endregion


        #region Commands
        /// <summary>
        /// Each getter builds a new command, so raising PropertyChanged for a command name makes
        /// the binding fetch a fresh instance and re-evaluate its CanExecute.
        /// </summary>
        public DelegateCommand Button_Open => new DelegateCommand(OpenExecute, OpenCanExecute);
        public DelegateCommand Button_Preview => new DelegateCommand(PreviewExecute);
        public DelegateCommand Button_Delete => new DelegateCommand(DeleteExecute, DeleteCanExecute);
        public DelegateCommand Button_Save => new DelegateCommand(SaveExecute, SaveCanExecute);
        public DelegateCommand Button_Cancel => new DelegateCommand(CancelExecute);
        #endregion


        #region Public API
        public bool IsNew { get; private set; }
        /// <summary>
        /// The value is passed on to the icon view model only when it differs, so both stay in sync
        /// without redundant sets.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _ = SetProperty(ref _isEnabled, value);
                if (_templateIconViewModel != null && _templateIconViewModel.IsEnabled != value)
                {
                    _templateIconViewModel.IsEnabled = value;
                }
            }
        }
        /// <summary>
        /// Preview passes this to the renderer as the element the document is rendered for.
        /// </summary>
        public string TargetElementItemUri { get; private set; }
        /// <summary>
        /// Read by the caller after the window closes; only a successful Save or Delete sets it.
        /// </summary>
        public DocTemplateChanges ChangedValues { get; private set; }

        public void Initialize(Window window, IHierarchyProvider hierarchyProvider, HierarchyDocument templateDocument, DocTemplate template, bool isNew, bool isEnabled, string targetElementItemUri)
        {
            // Non-Scriban templates are always opened read-only, whatever the caller asks for.
            if (!template.IsScribanTemplate)
            {
                isEnabled = false;
            }
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _templateDocument = templateDocument;
            // Subscribed before Template is assigned, so the Template change below already fans
            // out to the dependent properties.
            PropertyChanged += TemplateEditViewModel_PropertyChanged;

            this.Template = template ?? throw new ArgumentNullException(nameof(template));
            this.IsNew = isNew;
            this.IsEnabled = isEnabled;
            TargetElementItemUri = targetElementItemUri;
            // IsNew has a plain auto-property setter that raises nothing, so the notification is
            // sent by hand.
            RaisePropertyChanged(nameof(IsNew));
        }

        /// <summary>
        /// Name, Description, IsDefault and DocumentName read through to _template, so they must be
        /// re-raised whenever Template is replaced.
        /// </summary>
        private void TemplateEditViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Template))
            {
                RaisePropertyChanged(nameof(Name));
                RaisePropertyChanged(nameof(Description));
                RaisePropertyChanged(nameof(IsDefault));
                RaisePropertyChanged(nameof(DocumentName));
            }
            // Raising Button_Save re-enters this handler, and excluding the command names stops
            // that from recursing forever.
            if (e.PropertyName != nameof(Button_Delete) &&
                e.PropertyName != nameof(Button_Save) &&
                e.PropertyName != nameof(Button_Cancel))
            {
                RaisePropertyChanged(nameof(Button_Save));
            }
        }
        #endregion


        #region Local properties
        /// <summary>
        /// Moves the subscription from the old icon view model to the new one, so only the current
        /// one pushes icon changes into Template.
        /// </summary>
        public TemplateIconViewModel TemplateIconViewModel
        {
            get => _templateIconViewModel;
            set
            {
                var oldWeakEvents = _templateIconViewModel;
                if (SetProperty(ref _templateIconViewModel, value))
                {
                    if (oldWeakEvents != null)
                    {
                        oldWeakEvents.PropertyChanged -= TemplateIconViewModel_PropertyChanged;
                    }
                    if (_templateIconViewModel != null)
                    {
                        _templateIconViewModel.PropertyChanged += TemplateIconViewModel_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Copying the icon into Template makes it differ from _originalTemplate, which is what
        /// enables Save for an existing template.
        /// </summary>
        private void TemplateIconViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TemplateIconViewModel.IconPath))
            {
                Template.Icon = TemplateIconViewModel.IconPath;
                RaisePropertyChanged(nameof(Button_Save));
            }
        }

        public DocTemplate Template
        {
            get => _template;
            private set
            {
                // Read from the incoming value before assignment; a null template yields an empty
                // icon.
                var newIcon = value?.Icon ?? "";
                if (SetProperty(ref _template, value))
                {
                    // The clone is the baseline SaveCanExecute compares against, so it is retaken
                    // each time a new template is assigned.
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
                // Only a path that resolves to an item URI is kept; a plain file path gives null,
                // which disables Open.
                TemplatePathItemUri = (Template?.GetTemplatePathInfo(_log) as DocTemplate.TemplatePathItemUri)?.ItemURI;
            }
            catch (InvalidOperationException ex)
            {
                // An InvalidOperationException is logged and handled like a path with no URI.
                _log.Warn(ex.Message, ex);
                TemplatePathItemUri = null;
            }
        }

        private void OnIconsChanged(string newIcon, string templateDocumentName)
        {
            TemplateIconViewModel.Initialize(newIcon, templateDocumentName);
        }

        public string Name
        {
            get => _template?.Name;
            set
            {
                if (_template != null && _template.Name != value)
                {
                    // Writing into the template itself is what lets Equals against the snapshot
                    // detect the edit.
                    _template.SetPropertyValue(t => t.Name, value);
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }
        public string Description
        {
            get => _template?.Description;
            set
            {
                if (_template != null && _template.Description != value)
                {
                    _template.SetPropertyValue(t => t.Description, value);
                    RaisePropertyChanged(nameof(Description));
                }
            }
        }
        /// <summary>
        /// Nullable only because there may be no template; a null from the view is ignored.
        /// </summary>
        public bool? IsDefault
        {
            get => _template?.IsDefault;
            set
            {
                if (_template != null &&
                    value.HasValue && _template.IsDefault != value)
                {
                    _template.IsDefault = value.Value;
                    RaisePropertyChanged(nameof(IsDefault));
                }
            }
        }
        public string DocumentName
        {
            get => _template?.DocumentName;
            set
            {
                if (_template != null && _template.DocumentName != value)
                {
                    _template.DocumentName = value;
                    RaisePropertyChanged(nameof(DocumentName));
                    // The icon needs a file extension, taken from DocumentName or, when that is
                    // empty, from the template document's name. For example, "Report.docx" gives
                    // ".docx"; an empty value with WebDavName "Base.xlsx" gives ".xlsx".
                    var defaultDocumentName = string.IsNullOrEmpty(value) ? _templateDocument?.WebDavName : value;
                    try
                    {
                        TemplateIconViewModel.TemplateDocumentExtension = Path.GetExtension(defaultDocumentName);
                    }
                    catch (Exception e)
                    {
                        // If the extension cannot be derived, the error is logged and the icon
                        // view model gets null rather than a stale extension.
                        _log.Error($"Unable to get extension from {nameof(defaultDocumentName)}='{defaultDocumentName}'", e);
                        TemplateIconViewModel.TemplateDocumentExtension = null;
                    }
                }
            }
        }

        /// <summary>
        /// Snapshot taken in the Template setter; Save for an existing template is enabled only
        /// once Template no longer equals it.
        /// </summary>
        private DocTemplate _originalTemplate;

        public ItemURI TemplatePathItemUri
        {
            get => _templatePathItemUri;
            set
            {
                // A new non-null URI is resolved to a display path through the provider, blocking
                // until it answers.
                var changed = SetProperty(ref _templatePathItemUri, value);
                if (_templatePathItemUri != null && changed)
                {
                    try
                    {
                        HierarchyProviderResult<string> r = AsyncHelpers.RunSync(() => _hierarchyProvider.GetWebDavFromUri(TemplatePathItemUri));
                        if (r.OperationResult == HierarchyProviderOperationResult.ok)
                        {
                            TemplatePath = r.Result;
                        }
                        else
                        {
                            // A non-ok result or any exception falls back to the template's stored
                            // path, so TemplatePath is never left as the previous template's
                            // value.
                            TemplatePath = Template.TemplatePath;
                        }
                    }
                    catch
                    {
                        TemplatePath = Template.TemplatePath;
                    }
                }
                else
                {
                    // With a null or unchanged URI, the stored path is shown as is.
                    TemplatePath = Template.TemplatePath;
                }
                if (changed)
                {
                    // Open's CanExecute depends on this URI, so the command is refreshed only when
                    // the URI actually changed.
                    RaisePropertyChanged(nameof(Button_Open));
                }
            }
        }

        private string _templatePath;
        private ItemURI _templatePathItemUri;

        public string TemplatePath
        {
            get => _templatePath;
            private set => SetProperty(ref _templatePath, value);
        }
        #endregion

        #region Command handling
        private bool OpenCanExecute()
        {
            return TemplatePathItemUri != null;
        }

        private void OpenExecute()
        {
            // RunSync blocks the UI thread until the document is loaded and opened.
            AsyncHelpers.RunSync(async () =>
            {
                ItemURI itemURI = TemplatePathItemUri;
                // Guards a direct call that bypasses OpenCanExecute.
                if (itemURI == null)
                {
                    _window.MessageBoxHelper().ShowInfo("The template path is not an ItemRI to a document but a file path. This document can only be edited manually.");
                    return;
                }

                HierarchyProviderResult<HierarchyDocument> oGetByItemUriResult = await _hierarchyProvider.Document_GetByItemUriAsync(itemURI);
                // Only an explicit failed result stops here; any other result carries on to the
                // open step.
                if( oGetByItemUriResult.OperationResult == HierarchyProviderOperationResult.failed )
                {
                    _window?.MessageBoxHelper().ShowFailure(Localization.DocTemplates_Error_LoadingDocumentFailed);
                    return;
                }
                // Stored so later DocumentName and icon handling use the freshly loaded document.
                _templateDocument = oGetByItemUriResult.Result;

                HierarchyProviderResult<bool> oOpenResult = await _hierarchyProvider.Document_OpenAsync(_templateDocument);
                if (oOpenResult.OperationResult == HierarchyProviderOperationResult.failed)
                {
                    _window?.MessageBoxHelper().ShowFailure(Localization.DocTemplates_Error_OpeningDocumentFailed);
                    return;
                }
            });
        }

        /// <summary>
        /// async void because it is a command handler; the awaited call resumes on the captured
        /// context, so the code after it runs on the UI thread.
        /// </summary>
        private async void PreviewExecute()
        {
            // Builds a fresh renderer on each preview, with its own id generator and path reducer.
            IAutoIdGenerator autoIdGenerator = new AutoIdGeneratorFactory(_hierarchyProvider).Create();
            DocumentFromTemplateCreator c = new DocumentFromTemplateCreator(_hierarchyProvider, autoIdGenerator, new PathReducer());
            (string renderedTemplatePath, string renderedDocPath, ErrorValuesList oErrorValuesList) = await c.createDocAsync(_window, null, Template.Id, Template.DocumentName, TargetElementItemUri, true).ConfigureAwait(true);
            // Warnings abort the preview just as errors do. Every entry is joined with blank lines
            // between them and written to a temp file named TEMPLATE_ERROR.txt, which is opened
            // for the user instead of a message box.
            if (oErrorValuesList?.HasErrors == true || oErrorValuesList?.HasWarnings == true)
            {
                string nl = Environment.NewLine + Environment.NewLine;
                string details = cyroRel.Utils.StringExtensions.JoinNotNull(oErrorValuesList.Select(a => a.ToString(true)), nl);
                string msg = $"Error rendering the template {Template?.Name.FormatValue()}:{nl}{details}";
                string tmpFile = GlobalTempFileManager.Instance.CreateFile("TEMPLATE_ERROR.txt");
                File.WriteAllText(tmpFile, msg);
                _hierarchyProvider.OpenLocalFile(tmpFile);
                return;
            }
            // Both paths null means nothing was rendered, so there is nothing to open and no
            // message is shown.
            if (renderedTemplatePath == null && renderedDocPath == null)
            {
                return;
            }

            // Only the rendered template is opened; renderedDocPath is used just in the null check
            // above.
            if (File.Exists(renderedTemplatePath))
            {
                _hierarchyProvider.OpenLocalFile(renderedTemplatePath);
            }
            else
            {
                _window?.MessageBoxHelper().ShowFailure("Unable to render or open the template. See logs for details.");
            }
        }

        /// <summary>
        /// Deleting is offered only for Scriban templates that have a non-empty path.
        /// </summary>
        private bool DeleteCanExecute()
        {
            return Template?.IsScribanTemplate == true &&
                !string.IsNullOrEmpty(Template.TemplatePath);
        }

        private void DeleteExecute()
        {
            // Repeats the CanExecute test, because the command can run without it being checked,
            // then asks for confirmation before deleting.
            if (!DeleteCanExecute())
            {
                return;
            }
            if (!_window.MessageBoxHelper().QueryYesNo(Localization.DocTemplates_DeleteQuestion))
            {
                return;
            }

            var deleteResult = AsyncHelpers.RunSync( () => _hierarchyProvider.DocTemplate_DeleteAsync(Template.Id));
            if (deleteResult.OperationResult == HierarchyProviderOperationResult.ok)
            {
                // The provider reports what changed, and the caller reads it after the window
                // closes.
                ChangedValues = deleteResult.Result;
                _window?.Close();
            }
            else
            {
                _window?.MessageBoxHelper().ShowFailure(Localization.DocTemplates_Error_DeleteFailedDetails);
            }
        }

        /// <summary>
        /// A new template can always be saved, even unchanged; an existing one needs to be Scriban
        /// and differ from the snapshot.
        /// </summary>
        private bool SaveCanExecute()
        {
            return IsNew
                || (Template != null
                    && Template.IsScribanTemplate
                    && !Template.Equals(_originalTemplate));
        }

        private void SaveExecute()
        {
            if (!SaveCanExecute())
            {
                return;
            }
            // Copies the current icon once more before sending the template, in case the icon view
            // model changed it without raising IconPath.
            Template.Icon = TemplateIconViewModel.IconPath;
            HierarchyProviderResult<DocTemplateInfoFull> operationResult = AsyncHelpers.RunSync(() => _hierarchyProvider.DocTemplate_UpdateAsync(Template));
            if (operationResult.OperationResult == HierarchyProviderOperationResult.ok)
            {
                // Tells the caller whether a template was added or modified, based on how the
                // dialog was opened.
                ChangedValues = IsNew ? DocTemplateChanges.TemplateAdded : DocTemplateChanges.TemplateModified;
                _window?.Close();
            }
            else
            {
                _window?.MessageBoxHelper().ShowFailure(Localization.DocTemplates_Error_SaveFailed);
            }
        }

        private void CancelExecute()
        {
            // Closing here leaves ChangedValues untouched, so the caller sees no reported change.
            _window?.Close();
        }
        #endregion
    }
}
