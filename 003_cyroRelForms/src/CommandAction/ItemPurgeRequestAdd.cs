/*
 * Adds items to the current user's purge request, creating the request first through a
 * classification window when the user has none. ExecuteAsync checks the preconditions, turns the
 * argument into a SearchArgument or, when there is no query, collects URIs from the UI selection
 * filtered by rights. It then adds to the existing request directly or hands AddSelectedItems to
 * CreatePurgeRequest as a callback. Query-based adds start a server job and poll it under a
 * progress dialog, while selection-based adds make one add call. Both paths finish by offering to
 * open the request folder, and CanExecute and ShouldBeVisible gate the command on settings and
 * selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.Job;
using cyroRel.Common.Logging;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Forms.Helpers;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Nornenia.API;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Job;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// The export name is built from VERB, so it resolves to "ItemPurgeRequestAddCommandAction";
    /// renaming the class changes this metadata too.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", VERB + "CommandAction")]
    [ExportMetadata("Description", "Adds items to a purge request, if not existing it will create one.")]
    public class ItemPurgeRequestAdd : BaseCommandWithArgument
    {
        /// <summary>
        /// Normalizes the accepted argument shapes: a SearchArgument itself, a (query, form name,
        /// count) tuple or a (query, form name) tuple.
        /// </summary>
        private class SearchArgument
        {
            public SearchQuery Query { get; }

            public string FormName { get; }

            /// <summary>
            /// Drives the confirmation wording and the initial progress range; it is 0 when built
            /// from the two-element tuple, which UserConfirm treats as an unknown count.
            /// </summary>
            public int ExpectedCount { get; }

            public static SearchArgument Create((SearchQuery query, string formName, int expectedCount) value)
            {
                return new SearchArgument(value.query, value.formName, value.expectedCount);
            }

            public static SearchArgument Create((SearchQuery query, string formName) value)
            {
                return new SearchArgument(value.query, value.formName, 0);
            }

            private SearchArgument(SearchQuery query, string formName, int expectedCount)
            {
                Query = query;
                FormName = formName;
                ExpectedCount = expectedCount;
            }
        }

        private const string VERB = nameof(ItemPurgeRequestAdd);

        /// <summary>
        /// May be null; used only as the progress dialog owner, whereas message boxes use Owner,
        /// which falls back to MessageBoxHelper.NoOwner.
        /// </summary>
        private Window MainWindow => Application.Current?.MainWindow;

        private Window Owner => Application.Current?.MainWindow ?? MessageBoxHelper.NoOwner;

        public async Task ExecuteAsync(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }

            // Without a configured purge request folder nothing happens; the same URI later
            // supplies the site and hierarchy ids for the format lookup.
            var purgeRequestParentFolderUri = HierarchyProvider.HierarchySettingsProvider[SettingsName.PurgeRequestFolder];
            if (string.IsNullOrEmpty(purgeRequestParentFolderUri))
            {
                return;
            }

            var searchArg = AsSearchArgument(argument);

            // The UI selection is read only when no query came in, so urisFromUiState is null on
            // the query path and AddSelectedItems branches on that. An empty list after rights
            // filtering ends here, after CollectItemsFromUiState may already have shown a
            // no-rights message.
            var urisFromUiState = searchArg?.Query == null ? CollectItemsFromUiState() : null;
            if (urisFromUiState?.Count == 0)
            {
                return;
            }

            var purgeRequestUri = (await HierarchyProvider.PurgeRequest_FindForUser()).ResultOrThrow();
            if (!string.IsNullOrEmpty(purgeRequestUri)) // 1. A PurgeRequest already exists
            {
                // An existing request gets a confirmation prompt; the creation path passes false
                // because the user has just confirmed the classification window.
                AddSelectedItems(purgeRequestUri, userConfirm: true, searchArg, urisFromUiState);
                return;
            }

            // The site and hierarchy ids from the folder URI select which folder formats are
            // listed, and the one with the caption "PurgeRequestFormat" is fetched in full.
            var purgeRequestFolderURI = new ItemURI(purgeRequestParentFolderUri);
            var siteId = purgeRequestFolderURI.GetSiteIdOriginal();
            var requestFolderInfo = (await HierarchyProvider.Element_GetAsync(purgeRequestParentFolderUri)).ResultOrThrow();

            var elementFormatInfo = (await HierarchyProvider.ElementFormat_ListMultipleAsync(ElementType.Folder, siteId, purgeRequestFolderURI.HierarchyID))
                .ResultOrThrow()
                .FirstOrDefault(f => f.Caption == "PurgeRequestFormat");

            var elementFormat = (await HierarchyProvider.ElementFormat_GetByIdAsync(elementFormatInfo.FormatId)).ResultOrThrow();

            // AddSelectedItems goes in as a delegate, so the items are added only after the user
            // confirms the new request and its creation succeeds.
            CreatePurgeRequest(purgeRequestParentFolderUri, requestFolderInfo, elementFormat, ElementType.Folder, AddSelectedItems, searchArg, urisFromUiState);
        }

        /// <summary>
        /// Selected documents take precedence: if any are selected, folder selection is ignored.
        /// The local iterators are lazy, so filteredElements is set only while AddRange enumerates
        /// them, which is why it is read afterwards. Example: three selected documents with none
        /// readable give an empty list and a Read no-rights message.
        /// </summary>
        private List<string> CollectItemsFromUiState()
        {
            var filteredElements = false;
            IEnumerable<string> FilterDocuments(IEnumerable<string> documents)
            {
                foreach (var document in documents)
                {
                    if (HierarchyProvider.Security_IsAllowed(document, DocumentRights.Read))
                    {
                        yield return document;
                    }
                }
            }

            IEnumerable<string> FilterElements(IEnumerable<string> elements)
            {
                foreach (var element in elements)
                {
                    if (HierarchyProvider.Security_IsAllowed(element, FolderRights.List))
                    {
                        yield return element;
                    }
                    else
                    {
                        filteredElements = true;
                    }
                }
            }

            var result = new List<string>();

            if ((UIStateInstance.SelectedDocumentsItemUris?.Count ?? 0) > 0)
            {
                result.AddRange(FilterDocuments(UIStateInstance.SelectedDocumentsItemUris));
                if (result.Count == 0)
                {
                    MessageBoxHelper.ShowNoRightUI(Owner, DocumentRights.Read);
                }

                return result;
            }

            // Without a multi-selection, only the single selected element URI is checked.
            if (UIStateInstance.SelectedHierarchyElements != null)
            {
                result.AddRange(FilterElements(UIStateInstance.SelectedHierarchyElements.Select(t => t.ItemUri)));
            }
            else
            {
                result.AddRange(FilterElements(new []{UIStateInstance.SelectedHierarchyElementStringItemUri}));
            }

            // The message appears only when rights removed something; an empty list caused by no
            // selection at all stays silent.
            if (result.Count == 0 && filteredElements)
            {
                MessageBoxHelper.ShowNoRightUI(Owner, FolderRights.List);
            }

            return result;
        }

        /// <summary>
        /// Opens a classification window prefilled for a new folder named from the user's display
        /// name and today's date, and on confirmation creates the request and calls
        /// addSelectedItems with its URI.
        /// </summary>
        private void CreatePurgeRequest(string purgeRequestParentFolderUri, HierarchyElement purgeRequestParentFolder, ElementFormat purgeRequestFormat,
            ElementType purgeRequestElementType, AddSelectedItemsDelegate addSelectedItems, SearchArgument searchQuery, List<string> urisFromUiState)
        {
            var user = HierarchyProvider.GetCurrentUserDetailsSync();
            var purgeRequestFolderName = $"{user.DisplayName} - {DateTime.Now:yyyy-MM-dd}";

            // Captured by the subscription below and passed to PurgeRequest_CreateAsync; it holds
            // the last item URI published while the window is open.
            ItemURI createdPurgeRequestURI = null;

            // Subscribes the new PurgeRequest Upload, once the window is closed the token must be unsubscribed!
            var subtoken = EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(itemUri =>
            {
                createdPurgeRequestURI = itemUri;
            });

            // IMPORTANT: Need to clone, so that we can add the alteration later, because the change is already done in the DocType,
            // this means afterwards the user can no longer see the data!
            purgeRequestFormat = purgeRequestFormat.Clone();
            // Clearing Plugins on the clone leaves the plugin list of the fetched format
            // untouched.
            purgeRequestFormat.Plugins = new List<ElementFormatPluginInfo>();

            var classificationWindow = new ClassificationWindow();
            Helper.SetWindowOwner(classificationWindow);

            classificationWindow.StartNewElement(purgeRequestParentFolder, purgeRequestFormat, purgeRequestFolderName, purgeRequestFormat.Id,
                purgeRequestElementType);
            classificationWindow.Title = Localization.PurgeRequest_CreateTitle;

            // The callback creates the request only when the result is true, but the unsubscribe
            // at its end runs for every result, including cancel.
            MainViewModel.ShowClassificationWindow(classificationWindow, resultClassification =>
            {
                // Is the user doing okay?
                if (resultClassification.HasValue && resultClassification.Value)
                {
                    var requestFolder = classificationWindow.ViewModel?.ClassificationElementViewModel?.GetModifiedHierarchyElement();

                    // Blocks inside the callback; the folder name comes from the edited element's
                    // WebDavName, falling back to the generated name when the view model yields no
                    // element.
                    var createResult = AsyncHelpers.RunSync(() => HierarchyProvider.PurgeRequest_CreateAsync(requestFolder?.WebDavName ?? purgeRequestFolderName,
                        requestFolder?.Description, recursive: false, null, ElementType.Folder, createdPurgeRequestURI));

                    if (createResult.IsFailure)
                    {
                        var error = PurgeRequestHelper.AddKnownErrors(Localization.PurgeRequest_CreateFailed, createResult.Exception);
                        MessageBoxHelper.ShowFailureUI(error, null, Owner);
                    }

                    // A new PR was created; Lets fill it up;
                    EventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateItemWithChilds(purgeRequestParentFolderUri);
                    // The tree refresh above is published whether or not creation failed, while
                    // adding the items runs only on success and without a second confirmation.
                    if (!createResult.IsFailure)
                    {
                        addSelectedItems?.Invoke(createResult.Result, userConfirm: false, searchQuery, urisFromUiState);
                    }
                }

                // Unsubscribe the event now, no need to listen to any others
                EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(subtoken);
            });
        }

        /// <summary>
        /// Adds the current selected items to the given purge request uri.
        /// </summary>
        /// <param name="purgeRequestFolderUri">Uri of the purge request folder where the items should be added.</param>
        /// <param name="userConfirm">If true, a message box will pop up asking if the user is sure of the things doing.</param>
        /// <param name="searchQuery">Search query from where the items should be collected.</param>
        /// <param name="urisFromUiState">Optional Ui State from where the items should be used, searchQuery is usually null in this case.</param>
        private void AddSelectedItems(string purgeRequestFolderUri, bool userConfirm, SearchArgument searchQuery, List<string> urisFromUiState)
        {
            // The query path runs on the application dispatcher because it shows a progress window
            // and message boxes; with no dispatcher it runs on the calling thread. The selection
            // path runs on the calling thread.
            if (searchQuery != null)
            {
                var appDispatcher = Application.Current.Dispatcher;
                if (appDispatcher != null)
                {
                    appDispatcher.Invoke(() => AddSelectedItemsFromSelectedQuery(purgeRequestFolderUri, userConfirm, searchQuery));
                }
                else
                {
                    AddSelectedItemsFromSelectedQuery(purgeRequestFolderUri, userConfirm, searchQuery);
                }
            }
            else
            {
                AddSelectedItemsFromSelectedUiState(purgeRequestFolderUri, userConfirm, urisFromUiState);
            }
        }

        /// <summary>
        /// Returns true when the job finished, false when the user declined or an error occurred,
        /// and null when the dialog was cancelled or gave no result.
        /// </summary>
        private bool? AddSelectedItemsFromSelectedQuery(string purgeRequestFolderUri, bool userConfirm, SearchArgument searchArgument)
        {
            if (userConfirm && !UserConfirm(searchArgument.ExpectedCount))
            {
                return false;
            }

            // showOnlyIfNeeded lets the dialog stay hidden for short work; the boolean flags are
            // passed as the ProgressDialogSettings constructor expects.
            var settings = new ProgressDialogSettings(true, true, false, MainWindow, Localization.PurgeRequest_AddFromSearchProgress_Title, showOnlyIfNeeded: true);
            var jobId = 0;
            Exception error = null;
            cyroRelJob jobInfo = null;
            DeleteRequestFromSearchJob.JobMessage jobMsg = null;
            var diaRes = ProgressWindow.Start(context =>
             {
                 try
                 {
                     // Math.Max keeps the range non-zero: an ExpectedCount of 0 reports 0 of 1
                     // until the job's own counts arrive.
                     context.Report(0, Math.Max(searchArgument.ExpectedCount, 1), Localization.PurgeRequest_AddFromSearchProgress_StepCount);
                     jobId = AsyncHelpers.RunSync(() => HierarchyProvider.PurgeRequest_AddItemsByQueryJobAsync(purgeRequestFolderUri, searchArgument.Query)).ResultOrThrow();
                     jobInfo = AsyncHelpers.RunSync(() => HierarchyProvider.JobQueue_GetJobAsync(jobId)).ResultOrThrow();

                     // Polls every 10 seconds while the job reports status 0 or 1. Cancelling only
                     // stops the polling, since no call here stops the job, and the counts read so
                     // far feed the background message below.
                     while (jobInfo.JobStatus == 1 || jobInfo.JobStatus == 0)
                     {
                         if (context.CheckCancellationPending())
                         {
                             _log.InfoCmn(() => "User cancelled");
                             break;
                         }

                         // Lets wait 10 sec to allow the job a chance to do some progress
                         AsyncHelpers.RunSync(() => Task.Delay(TimeSpan.FromSeconds(10)));

                         // Ask the job for its progress
                         jobInfo = AsyncHelpers.RunSync(() => HierarchyProvider.JobQueue_GetJobAsync(jobId)).ResultOrThrow();
                         // When JobMsg cannot be parsed into a message, the previous jobMsg is
                         // replaced by null and no progress is reported for that round.
                         jobMsg = DeleteRequestFromSearchJob.GetMessage(jobInfo.JobMsg);
                         if (jobMsg != null)
                         {
                             context.Report(jobMsg.TotalWritten, jobMsg.TotalCount, Localization.PurgeRequest_AddFromSearchProgress_Steps);
                         }
                     }

                     _log.InfoCmn(() => "Done...");
                 }
                 catch (Exception e)
                 {
                     // Cannot use the ProgressDialogCancellationException here because its a private class!
                     if (string.Equals(e.GetType().Name, "ProgressDialogCancellationException", StringComparison.InvariantCultureIgnoreCase))
                     {
                         jobMsg ??= new DeleteRequestFromSearchJob.JobMessage();
                     }
                     else
                     {
                         error = e;
                     }
                 }
             }, settings);

            // A caught exception and a job status of -2 are handled alike. Without an exception
            // the log carries the job's Fault text instead, and the method returns false.
            if (error != null || jobInfo?.JobStatus == -2)
            {
                var errorMessage = PurgeRequestHelper.AddKnownErrors(Localization.PurgeRequest_ErrorAdd, error);
                if (error == null)
                {
                    _log.Error("Error creating and waiting for the purge job to complete! (JobId: {JobId}, PurgeRequest: {PurgeRequestFolderUri}): JobError: {Fault}", jobId, purgeRequestFolderUri, jobMsg?.Fault);
                }
                else
                {
                    _log.Error(error, "Error creating and waiting for the purge job to complete! (JobId: {JobId}, PurgeRequest: {PurgeRequestFolderUri})", jobId, purgeRequestFolderUri);
                }
                MessageBoxHelper.ShowFailureUI(errorMessage, null, Owner);
                return false;
            }


            // Cancellation reports partial counts: cancelling after TotalWritten 400 of TotalCount
            // 1000 formats the background message with 400 and 1000. Missing counts become 0.
            if (diaRes == null || diaRes.Cancelled)
            {
                AddSelectedItemsNotDone(purgeRequestFolderUri, jobMsg?.TotalWritten ?? 0, jobMsg?.TotalCount ?? 0);
                return null;
            }

            AddSelectedItemsDone(purgeRequestFolderUri, jobMsg?.TotalWritten ?? 0);
            return true;
        }

        /// <summary>
        /// The confirmed and reported counts are the local list size, not a count returned by the
        /// server. A failed add shows an error and returns false before any success message.
        /// </summary>
        private bool AddSelectedItemsFromSelectedUiState(string purgeRequestFolderUri, bool userConfirm, List<string> urisFromUiState)
        {
            if (userConfirm && !UserConfirm(urisFromUiState.Count))
            {
                return false;
            }

            var addResult = AsyncHelpers.RunSync(() => HierarchyProvider.PurgeRequest_AddItemsAsync(purgeRequestFolderUri, urisFromUiState));
            if (addResult.IsFailure)
            {
                var error = PurgeRequestHelper.AddKnownErrors(Localization.PurgeRequest_ErrorAdd, addResult.Exception);
                MessageBoxHelper.ShowFailureUI(error, null, Owner);
                return false;
            }

            AddSelectedItemsDone(purgeRequestFolderUri, urisFromUiState.Count);
            return true;
        }

        /// <summary>
        /// Answering yes publishes a request to open the purge request folder; answering no just
        /// closes the message.
        /// </summary>
        private void AddSelectedItemsDone(string purgeRequestFolderUri, int count)
        {
            var message = string.Format(Localization.PurgeRequest_SuccessAdd, count);
            if (MessageBoxHelper.QueryYesNoUI(Owner, message))
            {
                EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(purgeRequestFolderUri);
            }
        }

        private void AddSelectedItemsNotDone(string purgeRequestFolderUri, int count, int total)
        {
            var message = string.Format(Localization.PurgeRequest_SuccessAddBackground, count, total);
            if (MessageBoxHelper.QueryYesNoUI(Owner, message))
            {
                EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(purgeRequestFolderUri);
            }
        }

        /// <summary>
        /// Chooses the wording by count: 0 or less uses the unknown-count text, 1 the singular
        /// text, and 12345 is formatted with "N0" under the current culture, for example "12,345"
        /// in en-US.
        /// </summary>
        private bool UserConfirm(int expectedCount)
        {
            string message;

            if (expectedCount <= 0)
            {
                message = Localization.PurgeRequest_AddAreYouSureUnknown;
            }
            else if (expectedCount == 1)
            {
                message = Localization.PurgeRequest_AddAreYouSureOne;
            }
            else
            {
                message = string.Format(Localization.PurgeRequest_AddAreYouSureMany, expectedCount.ToString("N0"));
            }

            return MessageBoxHelper.QueryYesNoUI(Owner, message);
        }

        /// <summary>
        /// Blocks the caller until ExecuteAsync, including any awaited lookups, has completed.
        /// </summary>
        public override void Execute(object argument)
        {
            AsyncHelpers.RunSync(() => ExecuteAsync(argument));
        }

        /// <summary>
        /// Checks in order: any recognized query argument passes, then any selected document.
        /// Folder selections pass only when the purge folder setting exists and the single selected
        /// element's string URI does not start with that folder's URI, so the purge folder and
        /// anything under it are excluded. The prefix test looks at that single URI even when
        /// several elements are selected.
        /// </summary>
        public override bool CanExecute(object argument)
        {
            if (IsSearchQuery(argument))
            {
                return true;
            }

            if ((UIStateInstance?.SelectedDocumentsItemUris?.Count ?? 0) > 0)
            {
                return true;
            }

            if ((UIStateInstance?.SelectedHierarchyElements?.Length ?? 0) > 0 || UIStateInstance?.SelectedHierarchyElementItemURI != null)
            {
                //Should not be possible to purge folders of this type!
                var documentPurgeFolder = HierarchyProvider.HierarchySettingsProvider[SettingsName.PurgeRequestFolder];
                if (string.IsNullOrEmpty(documentPurgeFolder))
                {
                    return false;
                }

                if (UIStateInstance?.SelectedHierarchyElementStringItemUri.StartsWith(documentPurgeFolder) != true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A missing purge folder setting hides the command even for query arguments; otherwise
        /// query arguments are shown without consulting the base visibility.
        /// </summary>
        public override bool ShouldBeVisible(object argument)
        {
            if (string.IsNullOrEmpty(HierarchyProvider.HierarchySettingsProvider[SettingsName.PurgeRequestFolder]))
            {
                return false;
            }

            if (IsSearchQuery(argument))
            {
                return true;
            }

            if (CanExecute(argument) && base.ShouldBeVisible(argument))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Recognizes the same three shapes that AsSearchArgument converts; any other non-null
        /// argument is logged as a warning and treated as no query.
        /// </summary>
        private bool IsSearchQuery(object argument)
        {
            if (argument is SearchArgument)
            {
                return true;
            }

            if (argument is ValueTuple<SearchQuery, string, int>)
            {
                return true;
            }

            if (argument is ValueTuple<SearchQuery, string>)
            {
                return true;
            }

            if (argument != null)
            {
                _log.Warning("ItemPurgeRequestAdd called with unknown argument: {Argument} of type {ArgumentType}", argument, argument.GetType());
            }

            return false;
        }

        /// <summary>
        /// Returns null for null or unrecognized arguments, which sends ExecuteAsync down the UI
        /// selection path.
        /// </summary>
        private SearchArgument AsSearchArgument(object argument)
        {
            if (argument is SearchArgument searchArg)
            {
                return searchArg;
            }

            if (argument is ValueTuple<SearchQuery, string, int> triple)
            {
                return SearchArgument.Create(triple);
            }

            if (argument is ValueTuple<SearchQuery, string> two)
            {
                return SearchArgument.Create(two);
            }

            if (argument != null)
            {
                _log.Warning("ItemPurgeRequestAdd called with unknown argument: {Argument} of type {ArgumentType}", argument, argument.GetType());
            }

            return null;
        }

        /// <summary>
        /// Resolved from CommonService on each access rather than stored.
        /// </summary>
        private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

        /// <summary>
        /// Matches AddSelectedItems' signature so that CreatePurgeRequest can call back into it
        /// once the new request exists.
        /// </summary>
        private delegate void AddSelectedItemsDelegate(string purgeRequestFolderUri, bool userConfirm, SearchArgument searchQuery, List<string> urisFromUiState);
    }
}
