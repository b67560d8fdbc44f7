/*
 * Creates a document from a document template in the selected hierarchy element and, for .msg
 * templates, opens a prepared mail. Execute picks templates through a filter chosen from
 * CommandOption or the element format's plugin settings. A single match is used directly;
 * otherwise the user chooses one in TemplatesSelectionWindow. DocumentFromTemplateCreator then
 * writes the file, which is handed to an archive request. A subscription to
 * HierarchyItemCreatedEvent catches the new item's URI and either opens the document or fills the
 * mail placeholders through the provider. Initialize must run before Execute, because it sets the
 * provider, UI state, event aggregator and auto ID generator.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using static cyroRel.Plugins.Helpers.Stuff;
namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    [Export(typeof(cyroRel.API.Plugins.ICommandAction))]
    [ExportMetadata("Name",        "DocumentCreateFromTemplateCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to use predefined Document Templates.")]
    public class DocumentCreateFromTemplateCommandAction : BindableBase, cyroRel.API.Plugins.ICommandAction
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentCreateFromTemplateCommandAction).FullName);
        public const string CommandName = "DocumentCreateFromTemplate";

        /// <summary>
        /// Addresses put in front of any MAIL_TO value coming from the template. It is null unless
        /// the second constructor is used.
        /// </summary>
        private readonly string[] _preSelectedMailTo;
        private cyroRel.API.IUIStateService _uiStateInstance;
        private cyroRel.API.IHierarchyProvider _hierarchyProvider;
        private IEventAggregator _eventAggregator;
        private IAutoIdGeneratorFactory _autoIdGeneratorFactory;
        private IAutoIdGenerator _autoIdGenerator;
        private IDocumentFromTemplateCreator _documentFromTemplateCreator;

        /// <summary>
        /// Captured from the UI state at the start of executeAsync. The archive request,
        /// placeholder replacement and target name calculation all use this element rather than the
        /// current selection.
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
      
        public void Initialize(cyroRel.API.IHierarchyProvider hierarchyProvider, cyroRel.API.IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            _uiStateInstance = uiStateInstance ?? throw new ArgumentNullException(nameof(uiStateInstance));
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));

            // One auto ID generator is created here and shared by the document creator and by
            // placeholder replacement, which re-initializes it with the source the server returns.
            _autoIdGeneratorFactory = new AutoIdGeneratorFactory(_hierarchyProvider);
            _autoIdGenerator = _autoIdGeneratorFactory.Create();

            _documentFromTemplateCreator = new DocumentFromTemplateCreator(_hierarchyProvider, _autoIdGenerator, new PathReducer(null));
        }

        public string CommandVerb => CommandName;
        public string CommandOption { get; set; }
        public object CommandParam { get; set; }

        public void Execute()
        {
            // CanExecute queries the provider for all templates, so a failed query or an empty
            // template list stops here before any dialog opens.
            if (!CanExecute())
            {
                return;
            }
            // Blocks until template lookup, selection and document creation finish. Opening the
            // document or the mail happens later, in the event handler subscribed by createDoc.
            AsyncHelpers.RunSync(async () => await executeAsync());
        }

        private async Task executeAsync()
        {
            try
            {
                DocTemplate[] templates = await getDocTemplates();
                // Null means the lookup failed and the user has already been told.
                if (templates == null)
                {
                    return;
                }

                targetElement = _uiStateInstance.SelectedHierarchyElement;
                targetElementFormat = _uiStateInstance.SelectedElementFormat;

                DocTemplate defaultTemplate = templates.FirstOrDefault();
                Window ownerWindow = CommonService.WindowHelper.GetDefaultWindowOwner();
                // With exactly one match the selection dialog is skipped and the template's own
                // DocumentName becomes the target name. Otherwise the user's choice and the name
                // from the window are used, and a cancelled or closed dialog creates nothing.
                if (templates.Length == 1)
                {
                    await createDoc(ownerWindow, defaultTemplate.Id, defaultTemplate.DocumentName, (string)_uiStateInstance.SelectedHierarchyElementItemURI);
                }
                else
                {
                    TemplatesSelectionWindow window = new TemplatesSelectionWindow(this, _hierarchyProvider, (string)_uiStateInstance.SelectedHierarchyElementItemURI) { Templates = templates };
                    bool? res = window.ShowDialog();
                    if (true == res)
                    {
                        await createDoc(ownerWindow, window.SelectedTemplate.Id, window.TargetDocumentName, (string)_uiStateInstance.SelectedHierarchyElementItemURI);
                    }
                }
            }
            catch (Exception exc)
            {
                _log.Error("Error in DocTemplates.Execute!", exc);
                // The error is logged and rethrown, so it reaches Execute's caller through
                // RunSync.
                throw;
            }
        }

        public bool CanExecute()
        {
            // Without UI state or a selected element format the command is disabled without
            // querying the provider.
            if (null == _uiStateInstance || _uiStateInstance.SelectedElementFormat == null)
            {
                return false;
            }
            HierarchyProviderResult<List<DocTemplate>> result = AsyncHelpers.RunSync(() => _hierarchyProvider.DocTemplate_FindAllAsync());
            if (result.OperationResult != HierarchyProviderOperationResult.Success)
            {
                // The failure message is shown from CanExecute itself, so every failed check opens
                // a message box.
                CommonService.MessageBoxHelper.ShowFailure("Cannot fetch DocTemplates, aborting.");
                return false;
            }
            return result.Result.Any();
        }

        public bool ShouldBeVisible()
        {
            // Visible only when the selected item URI is a valid folder URI and also passes the
            // global site folder check.
            bool valid = IsValidFolderItemUri(_uiStateInstance) && IsGlobalSiteFolderItemUri(_uiStateInstance, _hierarchyProvider);
            return valid;
        }
        public List<cyroRel.API.Plugins.CommandActionItem> GetItems() => null;

        private async Task<DocTemplate[]> getDocTemplates()
        {
            DocTemplateFilter searchFilter = createSearchFilter(CommandOption);
            HierarchyProviderResult<List<DocTemplate>> result = await _hierarchyProvider.DocTemplate_FindAsync(searchFilter);
            if (result.OperationResult != HierarchyProviderOperationResult.Success)
            {
                CommonService.MessageBoxHelper.ShowFailure($"Cannot fetch DocTemplates with {searchFilter}, aborting.");
                return null;
            }
            // A successful lookup with no list gives an empty array, which stays distinct from the
            // null used for failure.
            return result.Result?.ToArray() ?? new DocTemplate[] { };
        }

        /// <summary>
        /// Filters are chosen in this order. Any CommandOption other than _ONLYMSGTEMPLATES_
        /// matches templates by that name, escaped to a literal regex (e.g. "Offer.v2" becomes
        /// "Offer\.v2"). _ONLYMSGTEMPLATES_ selects message templates. Failing both, an enabled
        /// DocTemplates plugin entry on the element format supplies names or IDs. Otherwise default
        /// templates are used.
        /// </summary>
        private DocTemplateFilter createSearchFilter(string commandOption)
        {
            //scenario when CommandOption is assigned in CommandItem xml:
            if (!string.IsNullOrEmpty(commandOption) && "_ONLYMSGTEMPLATES_" != commandOption)
            {
                return new DocTemplateFilter { NamePatterns = new[] { Regex.Escape(commandOption) } };
            }
            //another scenario when _ONLYMSGTEMPLATES_ is set as CommandOption in CommandItem xml:
            if ("_ONLYMSGTEMPLATES_" == commandOption)
            {
                return new DocTemplateFilter { IsMessage = true };
            }
            // scenario with old configuration
            ElementFormatPluginInfo pluginInfo = _uiStateInstance.SelectedElementFormat.Plugins.FirstOrDefault(p => String.Compare(p.PluginName, "DocTemplates", true) == 0);
            if (pluginInfo != null && pluginInfo.IsEnabled)
            {
                Config con = new Config(pluginInfo.PluginConfig, _hierarchyProvider);
                DocTemplateFilter filter = buildFilterForOldConfiguration(con);
                // Null means there are no old-style names, so the configured template IDs are used
                // instead.
                if (filter == null)
                {
                    filter = new DocTemplateFilter { IDs = con.TemplateIDs };
                }
                return filter;
            }
            // default scenario:
            return new DocTemplateFilter { IsDefault = true };
        }

        [Obsolete("Remove this method when old style configurations are not longer supported")]
        private DocTemplateFilter buildFilterForOldConfiguration(Config c)
        {
            //search by NAMEs (doc and msg templagtes), old style      this is used if there is an ELEMENT CONFIGURATION with TEMPLATE NAMES
            if (c.HasOldStyleConfiguration)
            {
                _log.Warn($"Using old configuration with DocTemplate names!");
                // Empty names are dropped, and each remaining name is escaped so it matches only
                // literally.
                string[] templateNames = c.TemplateNames?.Where(a => !String.IsNullOrEmpty(a)).Select(Regex.Escape).ToArray();
                return new DocTemplateFilter { NamePatterns = templateNames };
            }

            return null;
        }

        protected async Task createDoc(Window owner, string templateId, string targetDocumentName, string targetElementItemUri)
        {
            DispatcherHelper.InvokeUi(() => CommonService.WindowHelper.GetDefaultWindowOwner());
            (string targetFilePath, string targetDocName, ErrorValuesList errors) = await _documentFromTemplateCreator.createDocAsync(owner, null, templateId, targetDocumentName, targetElementItemUri, false);
            // Both values being null is how the creator signals failure; nothing is archived in
            // that case.
            if (targetFilePath == null && targetDocName == null) //docTemplate creation failed
            {
                return;
            }
            // The token is declared before Subscribe so the handler lambda can capture it. The
            // true argument keeps a strong reference to the handler while it waits for the created
            // item.
            SubscriptionToken subscriptionToken = null;
            subscriptionToken = _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(async (itemUri) => await onHierarchyItemCreated(itemUri, templateId, targetFilePath, targetDocName, subscriptionToken), true);
            // The archive request is published on the UI thread with a callback that unsubscribes
            // when the import window closes. The handler therefore reacts to
            // HierarchyItemCreatedEvent only until then.
            DispatcherHelper.InvokeUi(
                () => _eventAggregator.GetEvent<ArchiveDocumentRequestedEvent>().Publish(new ArchiveDocumentRequestedEventEventArgs(targetElement.ItemUri, targetFilePath, null, (s, e) => onImportWindowClosed(s, e, subscriptionToken)))
            );
        }

        private async Task onHierarchyItemCreated(ItemURI itemUri, string templateId, string targetFilePath, string targetDocName, SubscriptionToken subToken)
        {
            Extensions.InfoFunc(_log, () => "Newly created document itemUri received: " + (string)itemUri);

            // Any extension other than exactly ".msg" (compared case-sensitively) is treated as a
            // plain document, which is fetched and opened.
            if (!Path.GetExtension(targetDocName).Equals(".msg"))
            {
                HierarchyProviderResult<HierarchyDocument> createdDoc = await _hierarchyProvider.Document_GetByItemUriAsync((string)itemUri, false);
                await _hierarchyProvider.Document_OpenAsync(createdDoc.Result);
                return;
            }

            string[] files = null;
            // Documents selected in the UI are downloaded into a new cache subfolder named by the
            // current tick count and become attachments. A failed download is logged and left out.
            if (_uiStateInstance.SelectedDocuments.Count > 0)
            {
                List<string> attachments = new List<string>();
                // Copying into an array gives the loop a snapshot, so selection changes during the
                // awaited downloads do not affect it.
                HierarchyDocument[] resultsCopy = new HierarchyDocument[_uiStateInstance.SelectedDocuments.Count];
                _uiStateInstance.SelectedDocuments.CopyTo(resultsCopy);
                string tempFolder = Path.Combine(_hierarchyProvider.Configuration.CacheFolder,DateTime.Now.Ticks.ToString());
                foreach (HierarchyDocument doc in resultsCopy)
                {
                    HierarchyProviderResult<string> donwloadResponse = await _hierarchyProvider.Document_DownloadAsync(doc.ItemUri, Path.Combine(tempFolder, doc.WebDavName));
                    if (donwloadResponse.OperationResult == HierarchyProviderOperationResult.Success)
                    {
                        attachments.Add(donwloadResponse.Result);
                    }
                    else
                    {
                        Extensions.InfoFunc(_log, () => $"DownloadDocumentCompleted: {nameof(HierarchyProviderOperationResult)}='{donwloadResponse.OperationResult}' for FilePath='{donwloadResponse.Result}'");
                    }
                }
                files = attachments.ToArray();
            }
            HierarchyProviderResult<HierarchyDocument> doc1 = await _hierarchyProvider.Document_GetByItemUriAsync((string)itemUri, false);
            if (doc1.OperationResult != HierarchyProviderOperationResult.Success)
            {
                CommonService.MessageBoxHelper.ShowFailure($"Error fetching document: {itemUri}");
                return;
            }
            HierarchyDocument archivedEmailDoc = doc1.Result;

            // The server fills the template's placeholders, and the keys MAIL_TO, MAIL_CC,
            // MAIL_BCC, MAIL_SUBJECT and MAIL_BODY are read below. On failure an empty dictionary
            // comes back, so the mail opens without those values.
            Dictionary<string, string> ret = await replaceAllPlaceholders(templateId, targetDocName, files, archivedEmailDoc);

            if (null != _preSelectedMailTo)
            {
                // Pre-selected addresses come first, then the template's, joined with semicolons;
                // e.g. {"A"} and "B;C" give "A;B;C". With no MAIL_TO, the empty string splits into
                // one empty entry, giving "A;".
                string oldMailTo = ret.ContainsKey("MAIL_TO") ? ret["MAIL_TO"] : String.Empty;
                List<string> mailToAddresses = new List<string>(_preSelectedMailTo);
                mailToAddresses.AddRange(oldMailTo.Split(';'));
                string mailTo = string.Join(@";", mailToAddresses);
                ret["MAIL_TO"] = mailTo;
            }

            FileInfo inf = new FileInfo(targetFilePath);
            // An empty template file gives no mail to start from, so a new mail is built from the
            // placeholder values alone. Otherwise the file is used as the mail template, together
            // with the full placeholder map.
            if (inf.Length == 0)
            {
                try
                {
                    OutlookFunctions.OpenNewMail(files, ret.ContainsKey("MAIL_TO") ? ret["MAIL_TO"] : null, ret.ContainsKey("MAIL_CC") ? ret["MAIL_CC"] : null, ret.ContainsKey("MAIL_BCC") ? ret["MAIL_BCC"] : null, ret.ContainsKey("MAIL_SUBJECT") ? ret["MAIL_SUBJECT"] : null, ret.ContainsKey("MAIL_BODY") ? ret["MAIL_BODY"] : null, (string)itemUri);
                }
                catch (Exception exc)
                {
                    // Mail errors are logged and shown to the user instead of being rethrown, so
                    // the event handler does not throw.
                    _log.Exception(exc, "OutlookFunctions.OpenNewMail");
                    CommonService.MessageBoxHelper.ShowFailure(Localization.DocTemplates_Error_OpenNewMail);
                }
            }
            else
            {
                try
                {
                    OutlookFunctions.CreateMailFromTemplate(targetFilePath, ret, files, (string)itemUri);
                }
                catch (Exception exc)
                {
                    _log.Exception(exc, "OutlookFunctions.CreateMailFromTemplate");
                    CommonService.MessageBoxHelper.ShowFailure(Localization.DocTemplates_Error_OpenNewMail);
                }
            }
        }

        private void onImportWindowClosed(object sender, EventArgs e, SubscriptionToken subscriptionToken)
        {
            // Ends the subscription set up in createDoc once the import window closes.
            _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(subscriptionToken);
        }

        private async Task<Dictionary<string, string>> replaceAllPlaceholders(string selectedTemplateId, string targetDocName,
                                                                       string[] files, HierarchyDocument archivedEmailDoc)
        {

            // The request ties placeholder replacement to the chosen template, the archived mail
            // document, the attachment file names (names only, no paths), the target element and
            // the auto ID source.
            ReplacePlaceholderRequest request = new ReplacePlaceholderRequest
            {
                DocTemplateId = selectedTemplateId,
                AttachmentFileNames = files?.Select(Path.GetFileName).ToArray(),
                ArchivedDocItemUri = archivedEmailDoc.ItemUri,
                AutoIdSource = _autoIdGenerator.Source,
                TargetDocName = targetDocName,
                TargetElementItemUri = targetElement.ItemUri
            };

            HierarchyProviderResult<ReplacePlaceholdersResponse> response = await _hierarchyProvider.DocTemplate_ReplacePlaceholdersAsync(request);
            if (response.OperationResult != HierarchyProviderOperationResult.Success)
            {
                CommonService.MessageBoxHelper.ShowFailure("Error replacing placeholders. See log for details.");
                return new Dictionary<string, string>();
            }
            // Re-initializes the shared generator with the source the server returned.
            await _autoIdGenerator.Initialize(response.Result.AutoIdSource);
            return response.Result.Placeholders;
        }

        /// <summary>
        /// Asks the provider for a template's target name in the element captured by executeAsync,
        /// using the shared ID generator. After showing a failure message it returns null.
        /// </summary>
        public async Task<string> CalculateTargetDocumentName(DocTemplate tmpl)
        {
            HierarchyProviderResult<string> response = await _hierarchyProvider.DocTemplate_CalculateTargetDocumentName(tmpl, targetElement.ItemUri, _autoIdGenerator);
            if (response.OperationResult != HierarchyProviderOperationResult.Success)
            {
                CommonService.MessageBoxHelper.ShowFailure("Error replacing placeholders. See log for details.");
                return null;
            }
            return response.Result;
        }
    }
}
