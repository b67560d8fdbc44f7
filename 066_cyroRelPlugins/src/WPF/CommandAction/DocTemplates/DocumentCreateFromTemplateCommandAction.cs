/*
 * Implements the DocumentCreateFromTemplate command. It picks a template, creates a file from it
 * and asks the host to archive that file into the selected element. It then opens the archived
 * document or, for .msg names, composes an Outlook mail. Initialize must run first: it wires the
 * provider, UI state and event aggregator, and builds the auto-id generator and
 * DocumentFromTemplateCreator. ExecuteAsync loads templates through a filter, stores the target
 * element, and uses the only template directly or lets TemplatesSelectionWindow choose. createDoc
 * subscribes to HierarchyItemCreatedEvent and publishes ArchiveDocumentRequestedEvent; the
 * created-item callback finishes the work, and closing the import window unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.CommandAction.DocTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using cyroRel.Plugins.WPF.WpfHelpers;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using Serilog;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", nameof(DocumentCreateFromTemplateCommandAction))]
    [ExportMetadata("Description", "Plugin that allows users to use predefined Document Templates.")]
    public partial class DocumentCreateFromTemplateCommandAction : BindableBase, ICommandAction
    {
        private static readonly ILogger _log = global::Serilog.Log.ForContext<DocumentCreateFromTemplateCommandAction>();
        public const string CommandName = "DocumentCreateFromTemplate";

        /// <summary>
        /// Set only by the constructor that takes addresses. With the default constructor it stays
        /// null, and MAIL_TO is left as the placeholders give it.
        /// </summary>
        private readonly string[] _preSelectedMailTo;
        private IUIStateService _uiStateInstance;

        private IHierarchyProvider _hierarchyProvider;
        private IEventAggregator _eventAggregator;
        private IAutoIdGeneratorFactory _autoIdGeneratorFactory;
        /// <summary>
        /// This generator is passed into DocumentFromTemplateCreator and reinitialised from each
        /// placeholder response. Name calculation and placeholder replacement therefore draw ids
        /// from the same instance.
        /// </summary>
        private IAutoIdGenerator _autoIdGenerator;

        private IDocumentFromTemplateCreator _documentFromTemplateCreator;

        /// <summary>
        /// Both fields are captured from the UI state at the start of ExecuteAsync. createDoc,
        /// ReplaceAllPlaceholders and CalculateTargetDocumentName later read targetElement, so they
        /// depend on ExecuteAsync having run.
        /// </summary>
        private ElementFormat targetElementFormat;
        private HierarchyElement targetElement;

        public DocumentCreateFromTemplateCommandAction()
        {
        }

        public DocumentCreateFromTemplateCommandAction(string[] PreSelectedMailTo)
        {
            _preSelectedMailTo = PreSelectedMailTo;
        }

        public void Initialize(IHierarchyProvider hierarchyProvider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            _uiStateInstance = uiStateInstance ?? throw new ArgumentNullException("uiStateInstance");
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException("hierarchyProvider");
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException("eventAggregator");
            _autoIdGeneratorFactory = new AutoIdGeneratorFactory(_hierarchyProvider);
            _autoIdGenerator = _autoIdGeneratorFactory.Create();

            _documentFromTemplateCreator = new DocumentFromTemplateCreator(
                                            _hierarchyProvider,
                                            _autoIdGenerator,
                                            new PathReducer());
        }

        public string CommandVerb => CommandName;
        public string CommandOption { get; set; }
        public object CommandParam { get; set; }

        public void Execute()
        {
            if (!CanExecute())
                return;
            
            // Blocks until template loading, selection and file creation have finished. The open
            // or mail step runs later, from the created-item event.
            AsyncHelpers.RunSync(async () => await ExecuteAsync());
        }

        private async Task ExecuteAsync()
        {
            try
            {
                DocTemplate[] docTemplates = await GetDocTemplates();
                // Null means the search failed and was already reported. An empty array still goes
                // on to the selection window.
                if (docTemplates == null) return;

                targetElement = _uiStateInstance.SelectedHierarchyElement;
                targetElementFormat = _uiStateInstance.SelectedElementFormat;

                DocTemplate selected_template = docTemplates.FirstOrDefault();
                var window = CommonService.WindowHelper.GetDefaultWindowOwner();

                // With exactly one template no dialog is shown, and that template's DocumentName
                // becomes the target name.
                if (docTemplates.Length == 1)
                {
                    await createDoc(window,
                                    selected_template.Id,
                                    selected_template.DocumentName,
                                    _uiStateInstance.SelectedHierarchyElementItemURI);
                    return;
                }

                var view = new TemplatesSelectionWindow(this,
                                                 _hierarchyProvider,
                                                 _uiStateInstance.SelectedHierarchyElementItemURI)
                {
                    Templates = docTemplates
                };
                // Any dialog result other than true creates nothing. On true, the dialog supplies
                // the chosen template and TargetDocumentName.
                if (view.ShowDialog() == true)
                {
                    await createDoc(
                                    window,
                                    view.SelectedTemplate.Id,
                                    view.TargetDocumentName,
                                    _uiStateInstance.SelectedHierarchyElementItemURI);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so the caller of Execute still sees the
                // failure.
                _log.Error(ex, "Error in DocTemplates.Execute!");
                throw;
            }
        }

        public bool ShouldBeVisible()
        {
            return Stuff.IsValidFolderItemUri(_uiStateInstance) && Stuff.IsGlobalSiteFolderItemUri(_uiStateInstance, _hierarchyProvider);
        }

        public List<CommandActionItem> GetItems()
        {
            return null;
        }

        private async Task<DocTemplate[]> GetDocTemplates()
        {
            var filter = CreateSearchFilter(CommandOption);
            var findResult = await _hierarchyProvider.DocTemplate_FindAsync(filter);
            if (findResult.IsFailure)
            {
                CommonService.MessageBoxHelper.ShowFailure($"Cannot fetch DocTemplates with {filter}, aborting.");
                return null;
            }

            // A successful search with a null list becomes an empty array, so only a failed search
            // stops ExecuteAsync.
            return findResult.Result?.ToArray() ?? Array.Empty<DocTemplate>();
        }

        /// <summary>
        /// Filters are chosen in this order. First, a non-empty CommandOption other than
        /// _ONLYMSGTEMPLATES_ becomes an escaped name pattern, matched literally: "Offer (A)" gives
        /// "Offer \(A\)". Second, the _ONLYMSGTEMPLATES_ value selects message templates. Third,
        /// the first enabled DocTemplates plugin config decides. With none of these, default
        /// templates are searched.
        /// </summary>
        private DocTemplateFilter CreateSearchFilter(string commandOption)
        {
            if (!string.IsNullOrEmpty(commandOption) && commandOption != "_ONLYMSGTEMPLATES_")
            {
                return new DocTemplateFilter //search by name pattern (option)
                {
                    NamePatterns = new List<string> { Regex.Escape(commandOption) }
                };
            }
            else if (commandOption == "_ONLYMSGTEMPLATES_")
            {
                return new DocTemplateFilter //search for message-templates only
                {
                    IsMessage = true
                };
            }

            var enVs = _uiStateInstance.SelectedElementFormat.Plugins.GetFirstEnabledPlugin("DocTemplates");

            if (enVs != null)
            {
                var c = new Config(enVs.PluginConfig, _hierarchyProvider);

                // An old-style configuration with template names takes priority. Only when there
                // is none does the filter use the configured template IDs.
                var filter = BuildFilterForOldConfiguration(c);
                if (filter == null)
                {
                    filter = new DocTemplateFilter();
                    filter.IDs = c.TemplateIDs.ToList(); //TemplateIDs is the default config
                }
                return filter;
            }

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
                _log.Warning("Using old configuration with DocTemplate names!");
                // Blank names are dropped and the rest are escaped, so each one matches as literal
                // text.
                var names = c.TemplateNames?.Where(a => !string.IsNullOrEmpty(a)).Select(Regex.Escape).ToList();
                return new DocTemplateFilter //useful for old configurations (see: CreateSearchFilter)
                {
                    NamePatterns = names
                };
            }
            return null;
        }

        protected async Task createDoc(System.Windows.Window owner, string templateId, string targetDocumentName, string targetElementItemUri)
        {
            var window = DispatcherHelper.InvokeUi(() => CommonService.WindowHelper.GetDefaultWindowOwner());

            var (targetFilePath, targetDocumentDisplayName, errors) = await _documentFromTemplateCreator.createDocAsync(
                owner,
                ctx: null, 
                templateId,
                targetDocumentName,
                targetElementItemUri,
                detailedErrorMessages: false);

            //it was cancelled
            if (targetFilePath == null && targetDocumentDisplayName == null)
                return;

            // The handler lambda captures this variable rather than its current null value, so it
            // sees the token once Subscribe has returned.
            SubscriptionToken token = null;

            Action<ItemURI> subscribeHandler = async (itemUri) => await OnHierarchyItemCreated(itemUri, templateId, targetFilePath, targetDocumentDisplayName, token);
            // The second argument keeps a strong reference to the handler. The subscription
            // therefore lasts until OnImportWindowClosed removes it, and each
            // HierarchyItemCreatedEvent published before then runs the handler.
            token = _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(subscribeHandler, true);

            // Published on the UI thread with the target element's URI and the new file path. The
            // onClosed callback is what ends the subscription.
            DispatcherHelper.InvokeUi(() => _eventAggregator.GetEvent<ArchiveDocumentRequestedEvent>().Publish(
                                   new ArchiveDocumentRequestedEventEventArgs(
                                    targetElement.ItemUri,
                                    targetFilePath,
                                    onClosed: (s, e) => OnImportWindowClosed(s, e, token))
                                ));
        }

        /// <summary>
        /// Names that do not end in .msg open the archived document. For .msg names, the selected
        /// documents are downloaded as attachments and placeholders are resolved by the provider.
        /// An Outlook mail is then opened, either new or from the template file.
        /// </summary>
        private async Task OnHierarchyItemCreated(ItemURI itemUri, string templateId, string targetFilePath, string targetDocName, SubscriptionToken subToken)
        {
            _log.Information("Newly created document itemUri received {ItemUri}", itemUri);

            // The extension comparison is case-sensitive, so only a lowercase ".msg" takes the
            // mail path.
            if (!Path.GetExtension(targetDocName).Equals(".msg"))
            {
                var document = await _hierarchyProvider.Document_GetByItemUriAsync(itemUri);
                await _hierarchyProvider.Document_OpenAsync(document.Result);
            }
            else
            {
                string[] files = null;
                if (_uiStateInstance.SelectedDocuments.Count > 0)
                {
                    var attachments = new List<string>();
                    // The selection is copied to an array before the awaits below, so the loop
                    // works on the documents selected when this branch started.
                    var selectedRows = new HierarchyDocument[_uiStateInstance.SelectedDocuments.Count];
                    _uiStateInstance.SelectedDocuments.CopyTo(selectedRows);
                    // Each run downloads into a new folder under the cache folder, named by the
                    // current tick count.
                    var tempFolder = Path.Combine(_hierarchyProvider.Configuration.CacheFolder, DateTime.Now.Ticks.ToString());
                    foreach (HierarchyDocument doc in selectedRows)
                    {
                        var downloadDocRet = await _hierarchyProvider.Document_DownloadAsync(doc.ItemUri, Path.Combine(tempFolder, doc.WebDavName));
                        if (downloadDocRet.IsSuccess)
                        {
                            attachments.Add( downloadDocRet.Result);
                        }
                        else
                        {
                            // Failed downloads are logged and left out, so the mail gets only the
                            // attachments that arrived.
                            _log.Information("DownloadDocumentCompleted: HierarchyProviderOperationResult={OperationResult} for FilePath={Result}", downloadDocRet.OperationResult, downloadDocRet.Result);
                        }
                    }
                    files = attachments.ToArray();
                }

                var archivedEmailDoc = await _hierarchyProvider.Document_GetByItemUriAsync(itemUri);
                if (archivedEmailDoc.IsFailure)
                {
                    CommonService.MessageBoxHelper.ShowFailure($"Error fetching document: {itemUri}");
                    return;
                }
                var document = archivedEmailDoc.Result;

                var values = await ReplaceAllPlaceholders(templateId, targetDocName, files, document);

                // Pre-selected addresses come first, followed by the placeholder's addresses split
                // on ';'. For example, ["a@x"] with MAIL_TO "b@y" gives "a@x;b@y". With no
                // MAIL_TO, the empty string adds an empty part and gives "a@x;".
                if (_preSelectedMailTo != null)
                {
                    string initMailTo = values.ContainsKey("MAIL_TO") ? values["MAIL_TO"] : string.Empty;
                    var lst = new List<string>(_preSelectedMailTo);
                    lst.AddRange(initMailTo.Split(';'));
                    initMailTo = string.Join(";", lst);
                    values["MAIL_TO"] = initMailTo;
                }

                // A zero-length target file leads to a new mail built only from the MAIL_* values.
                // A non-empty file goes to CreateMailFromTemplate together with the whole
                // placeholder dictionary.
                if (new FileInfo(targetFilePath).Length == 0)
                {
                    try
                    {
                        OutlookFunctions.OpenNewMail(
                            files,
                            values.ContainsKey("MAIL_TO") ? values["MAIL_TO"] : null,
                            values.ContainsKey("MAIL_CC") ? values["MAIL_CC"] : null,
                            values.ContainsKey("MAIL_BCC") ? values["MAIL_BCC"] : null,
                            values.ContainsKey("MAIL_SUBJECT") ? values["MAIL_SUBJECT"] : null,
                            values.ContainsKey("MAIL_BODY") ? values["MAIL_BODY"] : null,
                            itemUri
                            );
                    }
                    catch (Exception ex)
                    {
                        // Outlook errors are logged and shown but not rethrown, so the event
                        // handler ends normally.
                        _log.Error(ex, "OutlookFunctions.OpenNewMail");
                        CommonService.MessageBoxHelper.ShowFailure(Localization.DocTemplates_Error_OpenNewMail);
                    }
                }
                else
                {
                    try
                    {
                        OutlookFunctions.CreateMailFromTemplate(targetFilePath, values, files, itemUri);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "OutlookFunctions.CreateMailFromTemplate");
                        CommonService.MessageBoxHelper.ShowFailure(Localization.DocTemplates_Error_OpenNewMail);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the import window closes. After this, no further created-item events reach
        /// this action's handler.
        /// </summary>
        private void OnImportWindowClosed(object sender, EventArgs e, SubscriptionToken subscriptionToken)
        {
            _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(subscriptionToken);
        }


        /// <summary>
        /// Only the attachments' file names are sent, and the list is null when nothing was
        /// selected. On failure the user is told and an empty dictionary is returned, so no MAIL_*
        /// values apply. On success, the auto-id generator is reinitialised from the returned
        /// source before the placeholders are returned.
        /// </summary>
        private async Task<Dictionary<string, string>> ReplaceAllPlaceholders(string selectedTemplateId, string targetDocName, string[] files, HierarchyDocument archivedEmailDoc)
        {
            ReplacePlaceholderRequest request = new ReplacePlaceholderRequest
            {
                DocTemplateId = selectedTemplateId,
                AttachmentFileNames = files?.Select(path => Path.GetFileName(path)).ToList(),
                ArchivedDocItemUri = archivedEmailDoc.ItemUri,
                AutoIdSource = _autoIdGenerator.Source,
                TargetDocName = targetDocName,
                TargetElementItemUri = targetElement.ItemUri,
            };

            var response = await _hierarchyProvider.DocTemplate_ReplacePlaceholdersAsync(request);
            if (response.IsFailure)
            {
                CommonService.MessageBoxHelper.ShowFailure("Error replacing placeholders. See log for details.");
                return new Dictionary<string, string>();
            }

            await _autoIdGenerator.Initialize(response.Result.AutoIdSource);
            return response.Result.Placeholders;
        }

        /// <summary>
        /// Uses targetElement and the shared auto-id generator, so it must be called after
        /// ExecuteAsync has set the target. After reporting a failure it returns null.
        /// </summary>
        public async Task<string> CalculateTargetDocumentName(DocTemplate tmpl)
        {
            var nameresult = await _hierarchyProvider.DocTemplate_CalculateTargetDocumentName(tmpl, targetElement.ItemUri, _autoIdGenerator);

            if (nameresult.IsFailure)
            {
                CommonService.MessageBoxHelper.ShowFailure("Error replacing placeholders. See log for details.");
                return null;
            }
            return nameresult.Result;
        }
    }
}
