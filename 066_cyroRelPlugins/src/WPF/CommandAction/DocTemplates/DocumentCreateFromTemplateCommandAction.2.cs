using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using cyroRel.Plugins.CommandAction.DocTemplates;
using cyroRel.Plugins.Helpers;
using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    /// <summary>
    /// Creates a new Document Template from a Document Template.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentCreateFromTemplateCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to use predefined Document Templates.")]
    public class DocumentCreateFromTemplateCommandAction : BindableBase, ICommandAction
    {
        public const string CommandName = "DocumentCreateFromTemplate";
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.Plugins.CommandAction.DocTemplates.DocumentCreateFromTemplateCommandAction");

        private readonly string[] _preSelectedMailTo;
        private IUIStateService _uiStateInstance;
        private IHierarchyProvider _hierarchyProvider;
        private IEventAggregator _eventAggregator;
        private IAutoIdGeneratorFactory _autoIdGeneratorFactory;
        private IAutoIdGenerator _autoIdGenerator;
        private IDocumentFromTemplateCreator _documentFromTemplateCreator;
        private ElementFormat targetElementFormat;
        private HierarchyElement targetElement;

        #region Initialization
        public DocumentCreateFromTemplateCommandAction()
        {
        }

        public DocumentCreateFromTemplateCommandAction(string[] PreSelectedMailTo)
        {
            // Stored as given, without a copy; entries are placed before any MAIL_TO recipients
            // from the template when the mail is opened.
            _preSelectedMailTo = PreSelectedMailTo;
        }

        public void Initialize(IHierarchyProvider hierarchyProvider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            // All three services are required; every later step relies on them, so a null fails
            // here rather than at first use.
            _uiStateInstance = uiStateInstance ?? throw new ArgumentNullException(nameof(uiStateInstance));
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _autoIdGeneratorFactory = new AutoIdGeneratorFactory(_hierarchyProvider);
            // One generator is shared by name calculation and placeholder replacement, so the
            // counter it carries stays consistent across both.
            _autoIdGenerator = _autoIdGeneratorFactory.Create();
            _documentFromTemplateCreator = new DocumentFromTemplateCreator(_hierarchyProvider, _autoIdGenerator, new PathReducer(null));
        }

        #endregion Initialization

        #region ICommandAction interface methods

        /// <summary>
        /// The command verb
        /// </summary>
        public string CommandVerb => CommandName;

        /// <summary>
        /// The command parameter passed in the configuration xml.
        /// This method is deprecated, use instead the CommandParam property.
        /// </summary>
        /// <value>
        /// The command option control sequence constant.
        /// </value>
        public string CommandOption { get; set; }

        /// <summary>
        /// The command parameter passed from within the code/function.
        /// The value of this property can be set in every scenario
        /// to control the execution of the command action.
        /// Most of the time, the value comes from the BeforeAction command action.
        /// </summary>
        /// <value>
        /// The command param.
        /// </value>
        public object CommandParam { get; set; }

        /// <summary>
        /// Executes the command.
        /// </summary>
        public void Execute()
        {
            // Execute re-checks the same condition the UI uses, so a stale button state cannot
            // start creation without a selected element format or any templates.
            if (!CanExecute())
            {
                return;
            }

            // ExecuteAsync is run to completion synchronously because ICommandAction.Execute
            // returns void and callers expect the document flow to have finished.
            AsyncHelpers.RunSync(async () => await ExecuteAsync());
        }

        private async Task ExecuteAsync()
        {
            try
            {
                var arrayTemplates = await GetDocTemplates();
                // Null means the fetch failed and the user was already told; an empty array falls
                // through.
                if (arrayTemplates == null) return;

                // Captured once here because createDoc, OnHierarchyItemCreated and
                // CalculateTargetDocumentName read these fields later, after the selection in the
                // UI may have changed.
                targetElement = _uiStateInstance.SelectedHierarchyElement;
                targetElementFormat = _uiStateInstance.SelectedElementFormat;

                DocTemplate defaultTemplate = arrayTemplates.FirstOrDefault();

                Window owner = CommonService.WindowHelper.GetDefaultWindowOwner();

                // With exactly one template the selection dialog is skipped and the template's own
                // DocumentName is used as the target name.
                if (arrayTemplates.Length == 1)
                {
                    await createDoc(owner, defaultTemplate.Id, defaultTemplate.DocumentName, _uiStateInstance.SelectedHierarchyElementItemURI);
                    return;
                }

                TemplatesSelectionWindow templatesSelectionWindow = new TemplatesSelectionWindow(this, _hierarchyProvider, _uiStateInstance.SelectedHierarchyElementItemURI)
                {
                    Templates = arrayTemplates
                };

                bool? result = templatesSelectionWindow.ShowDialog();
                if (result == true)
                    await createDoc(owner, templatesSelectionWindow.SelectedTemplate.Id, templatesSelectionWindow.TargetDocumentName, _uiStateInstance.SelectedHierarchyElementItemURI);
            }
            catch (Exception e)
            {
                _log.Error("Error in DocTemplates.Execute!", e);
                // Rethrown after logging so the caller still sees the failure.
                throw;
            }
        }

        /// <summary>
        /// Determines whether this instance can execute the actual command action execution.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can execute the actual command action execution; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecute()
        {
            if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
            {
                return false;
            }

            // if no templates - disable button
            var templateResp = AsyncHelpers.RunSync<HierarchyProviderResult<List<DocTemplate>>>(() => _hierarchyProvider.DocTemplate_FindAllAsync());
            if (templateResp.OperationResult != HierarchyProviderOperationResult.Success)
            {
                CommonService.MessageBoxHelper.ShowFailure("Cannot fetch DocTemplates, aborting.");
                return false;
            }

            return templateResp.Result.Any();
        }

        /// <summary>
        /// Determines whether this instance should be visible in the Hierarchy Context.
        /// It determines the visibility based on the selected folder item URI.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance should be visible; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldBeVisible()
        {
            // Visible only on a valid folder that also belongs to the global site.
            return Stuff.IsValidFolderItemUri(_uiStateInstance) && Stuff.IsGlobalSiteFolderItemUri(_uiStateInstance, _hierarchyProvider);
        }

        /// <summary>
        /// Returns the items associated with this plugin that will be shown in the hierarchy UI components.
        /// </summary>
        /// <returns>the List of type CommandActionItem</returns>
        public List<CommandActionItem> GetItems()
        {
            return null; // no sub items for the moment!
        }

        private async Task<DocTemplate[]> GetDocTemplates()
        {
            DocTemplateFilter searchFilter = CreateSearchFilter(CommandOption);

            HierarchyProviderResult<List<DocTemplate>> result = await _hierarchyProvider.DocTemplate_FindAsync(searchFilter);
            if (result.OperationResult != HierarchyProviderOperationResult.Success)
            {
                CommonService.MessageBoxHelper.ShowFailure($"Cannot fetch DocTemplates with {searchFilter}, aborting.");
                return null;
            }

            // A successful call with a null list yields an empty array, so callers can tell "none
            // found" from "fetch failed".
            return result.Result?.ToArray() ?? new DocTemplate[0];
        }

        private DocTemplateFilter CreateSearchFilter(string commandOption)
        {
            // New style Plugin param: NamePattern
            if (!string.IsNullOrEmpty(commandOption) && commandOption != "_ONLYMSGTEMPLATES_")
            {
                return new DocTemplateFilter
                {
                    NamePatterns = new List<string> { Regex.Escape(commandOption) }
                };
            }

            // New style Plugin param: _ONLYMSGTEMPLATES_
            if (commandOption == "_ONLYMSGTEMPLATES_")
            {
                return new DocTemplateFilter
                {
                    IsMessage = true
                };
            }

            // Read new style configuration from the Plugin Configuration
            ElementFormatPluginInfo elementFormatPluginInfo = _uiStateInstance.SelectedElementFormat.Plugins.GetFirstEnabledPlugin("DocTemplates");
            // Order of precedence: explicit command option, then the folder's DocTemplates plugin
            // config, then default templates.
            if (elementFormatPluginInfo != null)
            {
                var config = new Config(elementFormatPluginInfo.PluginConfig, _hierarchyProvider);

                // Old style Plugin configuration - List of NamePatterns (all named filters will be converted to NamePatterns)
                DocTemplateFilter docTemplateFilter = BuildFilterForOldConfiguration(config);
                // Old-style name lists win over template IDs when both are present.
                if (docTemplateFilter == null)
                {
                    docTemplateFilter = new DocTemplateFilter
                    {
                        IDs = config.TemplateIDs.ToList() // Current Plugin configuration - List of DocTempalteIDs
                    };
                }

                return docTemplateFilter;
            }

            // Enable default behavior
            return new DocTemplateFilter
            {
                IsDefault = true
            };
        }
        
        [Obsolete("Remove this method when old style configurations are not longer supported")]
        private DocTemplateFilter BuildFilterForOldConfiguration(Config c)
        {
            if (c.HasOldStyleConfiguration)
            {
                _log.Warn("Using old configuration with DocTemplate names!");

                // Empty names are dropped so they do not become patterns matching every template.
                List<string> names = c.TemplateNames?
                    .Where(a => !string.IsNullOrEmpty(a))
                    .Select(Regex.Escape)
                    .ToList();

                return new DocTemplateFilter
                {
                    NamePatterns = names
                };
            }

            return null;
        }

        protected async Task createDoc(Window owner, string templateId, string targetDocumentName, string targetElementItemUri)
        {
            DispatcherHelper.InvokeUi(() => CommonService.WindowHelper.GetDefaultWindowOwner());

            // Both items null means creation was cancelled or failed, and nothing further is set
            // up.
            var resultTask = await _documentFromTemplateCreator.createDocAsync(owner, null, templateId, targetDocumentName, targetElementItemUri, false);

            if (resultTask.Item1 == null && resultTask.Item2 == null)
            {
                return;
            }

            string targetFilePath = resultTask.Item1;
            string targetDocName = resultTask.Item2;

            SubscriptionToken subscriptionToken = null;
            // The handler is subscribed before the archive request is published so the
            // created-item event cannot be missed; the token is captured by the lambda and removed
            // when the import window closes.
            subscriptionToken = _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(async (itemUri) =>
            {
                await OnHierarchyItemCreated(itemUri, templateId, targetFilePath, targetDocName, subscriptionToken);
            }, true);

            DispatcherHelper.InvokeUi(() =>
            {
                _eventAggregator.GetEvent<ArchiveDocumentRequestedEvent>().Publish(
                    new ArchiveDocumentRequestedEventEventArgs(targetElement.ItemUri, targetFilePath, null, (s, e) =>
                        OnImportWindowClosed(s, e, subscriptionToken)));
            });
        }
        
        private async Task OnHierarchyItemCreated(ItemURI itemUri, string templateId, string targetFilePath, string targetDocName, SubscriptionToken subToken)
        {
            Extensions.InfoFunc(_log, () => "Newly created document itemUri received: " + (string)itemUri);

            // Only .msg targets go through the Outlook path; any other document is simply opened
            // after archiving.
            if (Path.GetExtension(targetDocName).Equals(".msg"))
            {
                string[] files = null;
                if (_uiStateInstance.SelectedDocuments.Count > 0)
                {
                    // download all the attachments to TEMP_PATH
                    List<string> attachments = new List<string>();
                    HierarchyDocument[] selectedDocuments = new HierarchyDocument[_uiStateInstance.SelectedDocuments.Count];
                    _uiStateInstance.SelectedDocuments.CopyTo(selectedDocuments);
                    // A fresh folder per run, named by tick count, keeps attachment files from
                    // colliding with earlier downloads.
                    string tempFolder = Path.Combine(_hierarchyProvider.Configuration.CacheFolder, DateTime.Now.Ticks.ToString());

                    foreach (HierarchyDocument document in selectedDocuments)
                    {
                        HierarchyProviderResult<string> donwloadResponse = await _hierarchyProvider.Document_DownloadAsync(document.ItemUri, Path.Combine(tempFolder, document.WebDavName));
                        // A failed download is only logged; the mail is built with the attachments
                        // that did succeed.
                        if (donwloadResponse.OperationResult == HierarchyProviderOperationResult.Success)
                        {
                            attachments.Add(donwloadResponse.Result);
                        }
                        else
                        {
                            Extensions.InfoFunc(_log, () => $"DownloadDocumentCompleted: HierarchyProviderOperationResult='{donwloadResponse.OperationResult}' for FilePath='{donwloadResponse.Result}'");
                        }
                    }

                    files = attachments.ToArray();
                }

                HierarchyProviderResult<HierarchyDocument> resp = await _hierarchyProvider.Document_GetByItemUriAsync(itemUri, false);
                if (resp.OperationResult != HierarchyProviderOperationResult.Success)
                {
                    CommonService.MessageBoxHelper.ShowFailure($"Error fetching document: {itemUri}");
                    return;
                }

                HierarchyDocument archivedEmailDoc = resp.Result;

                // Get the message to create from the currently selected/created document!
                Dictionary<string, string> placeholders = await ReplaceAllPlaceholders(templateId, targetDocName, files, archivedEmailDoc);

                // MAIL_TO must include preSelectedMailTo

                if (_preSelectedMailTo != null)
                {
                    string currMailTo = placeholders.ContainsKey("MAIL_TO") ? placeholders["MAIL_TO"] : string.Empty;
                    List<string> realMailTo = new List<string>(_preSelectedMailTo);
                    // Template recipients are appended after the preselected ones; an empty
                    // MAIL_TO adds one empty entry, giving a trailing ";".
                    realMailTo.AddRange(currMailTo.Split(';'));
                    currMailTo = String.Join(";", realMailTo);
                    placeholders["MAIL_TO"] = currMailTo;
                }

                FileInfo fInfo = new FileInfo(targetFilePath);
                // An empty template file carries no message to fill, so a new mail is composed
                // from the placeholder values instead.
                if (fInfo.Length == 0) // open "dinamically" the message using Outlook itself!
                {
                    try
                    {
                        WpfHelpers.OutlookFunctions.OpenNewMail(files,
                            placeholders.ContainsKey("MAIL_TO") ? placeholders["MAIL_TO"] : null,
                            placeholders.ContainsKey("MAIL_CC") ? placeholders["MAIL_CC"] : null,
                            placeholders.ContainsKey("MAIL_BCC") ? placeholders["MAIL_BCC"] : null,
                            placeholders.ContainsKey("MAIL_SUBJECT") ? placeholders["MAIL_SUBJECT"] : null,
                            placeholders.ContainsKey("MAIL_BODY") ? placeholders["MAIL_BODY"] : null,
                            (string)itemUri);
                    }
                    catch (Exception ex1)
                    {
                        Extensions.Exception(_log, ex1, "OutlookFunctions.OpenNewMail");
                        CommonService.MessageBoxHelper.ShowFailure(Localization.DocTemplates_Error_OpenNewMail);
                    }
                    return;
                }

                try
                {
                    WpfHelpers.OutlookFunctions.CreateMailFromTemplate(targetFilePath, placeholders, files, (string)itemUri);
                    return;
                }
                catch (Exception ex)
                {
                    Extensions.Exception(_log, ex, "OutlookFunctions.CreateMailFromTemplate");
                    CommonService.MessageBoxHelper.ShowFailure(Localization.DocTemplates_Error_OpenNewMail);
                    return;
                }
            }

            // For non-mail documents the fetch result is used without checking OperationResult.
            var docResp = await _hierarchyProvider.Document_GetByItemUriAsync(itemUri, false);
            await _hierarchyProvider.Document_OpenAsync(docResp.Result);
        }

        private void OnImportWindowClosed(object sender, EventArgs e, SubscriptionToken subscriptionToken)
        {
            // Ends the subscription made in createDoc once the import window closes, whether or
            // not an item was created.
            _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(subscriptionToken);
        }

        /// <summary>
        /// Calls all the Business methods needed to replace the placeholders in the document created from the selected Document Template:
        /// - Replaces text systematically on Word documents (all files must have already been generated and must have the same name as the Document Template without extension)
        /// - Calls generic custom C# code with GetPlaceholdersTextCHashCodeRequest
        /// - Calls generic custom C# code with ApplyTextPlaceholdersWordChangesRequest
        /// - Stores Placeholders in the function service result (so that they are available elsewhere)
        /// - Calls generic custom C# code with GetContainerTagsRequest
        /// - Calls generic custom C# code with ApplyOutlookServiceContainersPlaceholdersChangesRequest
        /// - Calls generic custom C# code with ApplyMailMessageTagsChangesRequest
        /// - Deletes the Document Template just used to create the document.
        /// </summary>
        /// <param name="selectedTemplateId">The Document Template Id.</param>
        /// <param name="targetDocName">The target doc name.</param>
        /// <param name="files">The archived attachments file names list.</param>
        /// <param name="archivedEmailDoc">The newly created archived email doc.</param>
        /// <returns></returns>
        private async Task<Dictionary<string, string>> ReplaceAllPlaceholders(string selectedTemplateId,
            string targetDocName, string[] files, HierarchyDocument archivedEmailDoc)
        {
            ReplacePlaceholderRequest requestParam = new ReplacePlaceholderRequest
            {
                DocTemplateId = selectedTemplateId,
                AttachmentFileNames = files?.Select(Path.GetFileName).ToList(),
                ArchivedDocItemUri = archivedEmailDoc.ItemUri,
                AutoIdSource = _autoIdGenerator.Source,
                TargetDocName = targetDocName,
                TargetElementItemUri = targetElement.ItemUri,
            };

            HierarchyProviderResult<ReplacePlaceholdersResponse> response = await _hierarchyProvider.DocTemplate_ReplacePlaceholdersAsync(requestParam);
            if (response.OperationResult != HierarchyProviderOperationResult.Success)
            {
                CommonService.MessageBoxHelper.ShowFailure("Error replacing placeholders. See log for details.");
                // On failure an empty map is returned, so the mail opens with no placeholder
                // values rather than aborting.
                return new Dictionary<string, string>();
            }

            // save autoIdCounter from Service Response
            await _autoIdGenerator.Initialize(response.Result.AutoIdSource);

            return response.Result.Placeholders;
        }

        /// <summary>
        /// Calculates the target document name based on the AutoID without generating the actual document file.
        /// </summary>
        /// <param name="tmpl">The document template.</param>
        /// <returns>The calculated target document name.</returns>
        public async Task<string> CalculateTargetDocumentName(DocTemplate tmpl)
        {
            HierarchyProviderResult<string> response =
                await _hierarchyProvider.DocTemplate_CalculateTargetDocumentName(tmpl,
                    targetElement.ItemUri, _autoIdGenerator);

            if (response.OperationResult != HierarchyProviderOperationResult.Success)
            {
                CommonService.MessageBoxHelper.ShowFailure("Error replacing placeholders. See log for details.");
                return null;
            }

            return response.Result;
        }

        #endregion
    }
}
