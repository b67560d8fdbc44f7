/*
 * Backs a notes tab shown in document and folder property panes. Initialize stores the provider,
 * UI state and event services, and GetViewControl builds a view bound to this instance. When that
 * view loads for a nornenia-item URI, a background task pages notes through ItemNotes_ListAsync,
 * following continue ids and a shared id set, and adds each visual to Notes on the UI thread;
 * unloading cancels the load. Posting or replying adds unsaved notes with Id 0 and marks the tab
 * dirty, a SAVE command creates them on the server, and DeleteNote removes saved notes remotely
 * before dropping them and their replies from Notes.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using cyroRel.Common;
using System.Threading;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Common.Notes;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Converters;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes
{
    /// <summary>
    /// Registers the tab for both document and folder property hosts; NonShared makes the container
    /// create a new instance for each import, so per-item state such as _itemUri and Notes belongs
    /// to one host.
    /// </summary>
    [ExportPropertyTab(99, true, "ItemNotes", "ItemNotes Property Tab.", PropertyTabHost.DocumentProperties, PropertyTabHost.FolderProperties)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewModel : BindableBase, IPropertyTab
    {
        private static readonly ILogger _log = Log.ForContext<ViewModel>();

        /// <summary>
        /// Set only by Initialize, which has to run before the view loads or any note command runs,
        /// since those paths dereference the provider.
        /// </summary>
        private IHierarchyProvider _hierarchyProvider;
        private IUIStateService _uiStateService;
        private IEventAggregator _eventAggregator;
        private PropertyTabHost _currentHost;

        public Window Owner { get; private set; }

        public string Header
        {
            get { return Localization.Classification_ItemNotes; }
        }

        public string Icon
        {
            get { return "pack://application:,,,/cyroRel.Resources;Component/Icons/ctx_edit_attributes_16.png"; }
        }

        private string _itemUri;
        private bool _isValid = true;

        /// <summary>
        /// Set to true whenever a note is posted or a reply inserted; nothing in this class sets it
        /// to false.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(nameof(IsValid));
            }
        }

        private bool _isDirty;

        /// <summary>
        /// Set when a note is posted or a reply inserted, and when the last saved note of an item
        /// without an eid is deleted; ExecuteCommand only saves while it is true.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                _isDirty = value;
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// A new source is created per view in GetViewControl; both paging loops poll the token
        /// between requests, and TryCancelLoading cancels, disposes and clears the source.
        /// </summary>
        private CancellationTokenSource _cancelLoadingTokenSource;
        private CancellationToken _cancelLoadingToken;


        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator, PropertyTabHost currentHost)
        {
            _hierarchyProvider = provider;
            _uiStateService = UIStateInstance;
            _eventAggregator = EventAggregator;
            _currentHost = currentHost;
            // The converter field is static, so every instance shares the core URL of whichever
            // tab was initialized last.
            UserToImageConverter.CurrentCoreUrl = _hierarchyProvider.Configuration.CurrentEnvironment.CoreUrl;
        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyElement parentHierarchyElement, HierarchyItem hierarchyItem, object obj = null)
        {
            Owner = obj.GetWindowFromGetViewControlObject();

            try
            {
                // Each call starts a fresh list, so notes of a previously shown item are gone
                // before any loading begins.
                Notes = new ObservableCollection<ItemNoteVisual>();
                var itemNotesPropertyTab = new PropertyTab { DataContext = this };

                if (hierarchyItem is not null)
                {
                    var itemUri = hierarchyItem.ItemUri;
                    // Items without this scheme get an empty tab with no loading handlers
                    // attached, and _itemUri keeps whatever value it held before.
                    if (string.IsNullOrEmpty(itemUri) == false && itemUri.StartsWith("nornenia-item://"))
                    {
                        _itemUri = hierarchyItem.ItemUri;

                        _cancelLoadingTokenSource = new CancellationTokenSource();
                        _cancelLoadingToken = _cancelLoadingTokenSource.Token;

                        itemNotesPropertyTab.Loaded += (s, e) =>
                        {
                            // Runs off the UI thread so provider calls do not block the view; each
                            // visual is then handed to DispatcherHelper.InvokeUi.
                            Task.Run(LoadItemNotes);
                        };

                        itemNotesPropertyTab.Unloaded += (s, e) =>
                        {
                            TryCancelLoading();
                        };
                    }
                }

                return itemNotesPropertyTab;
            }
            catch (Exception ex)
            {
                // Failures are logged and yield null, so the host receives no control instead of
                // an exception.
                _log.Error(ex, "Error in GetViewControl()");
                return null;
            }
        }

        private async Task LoadItemNotes()
        {
            // The user id is fetched once and passed to every visual. The id set is shared by all
            // pages and reply levels, so an id seen anywhere in the load counts as already loaded.
            var currentUser = await _hierarchyProvider.GetCurrentUserIdOrAnonymous();
            try
            {
                var ids = new HashSet<long>();
                await LoadItemNotes(currentUser, parentId: null, reply: 0, ids);
            }
            finally
            {
                // Runs after paging ends by any route, so the token is cancelled afterwards and a
                // later Unloaded finds a null source and does nothing.
                TryCancelLoading();
            }
        }

        /// <summary>
        /// Top-level paging starts with no continue id and repeats the request with each returned
        /// id until none comes back, a page fails or is empty, or cancellation is seen; reply is
        /// the level given to notes of this call.
        /// </summary>
        private async Task LoadItemNotes(int currentUser, long? parentId, int reply, HashSet<long> ids)
        {
            var request = GetRequest(_itemUri, parentId);
            do
            {
                if (_cancelLoadingToken.IsCancellationRequested) break;

                var notesTask = await _hierarchyProvider.ItemNotes_ListAsync(request);

                // A failed call, null data or an empty page ends paging; notes already added stay
                // in the list, but later pages are never requested.
                if (notesTask is not { IsSuccess: true, Result.Data: not null } || notesTask.Result.Data.Any() == false) break;

                foreach (var note in notesTask.Result.Data)
                {
                    // HashSet.Add returns false for an id already loaded; such a note is logged
                    // together with all loaded ids and skipped.
                    if (ids.Add(note.Id) == false)
                    {
                        _log.Error("ItemNotes_List returned duplicate notes! ItemUri={ItemUri} ParentId={ParentId} ContinueId={ContinueId} Already loaded notes: {Ids}",
                            _itemUri, parentId, request.ContinueId, ids.Select(a => $"{a}").JoinNotNullOrEmpty());
                        continue;
                    }

                    // Notes is bound to the view, so additions from this background loop go
                    // through the UI dispatcher.
                    DispatcherHelper.InvokeUi(() =>
                    {
                        var itemNoteVisual = new ItemNoteVisual(this,
                            note,
                            currentUser,
                            Owner,
                            reply,
                            null);
                        Notes.Add(itemNoteVisual);
                    });

                    // With OmitChildren false, a page carries each note's first children; they are
                    // queued one level deeper right after their parent, and further child pages
                    // follow via the children's continue id.
                    if (note.Children?.Data?.Count > 0)
                    {
                        var nextReply = reply + 1;
                        DispatcherHelper.InvokeUi(() =>
                        {
                            foreach (var childNote in note.Children.Data)
                            {
                                if (ids.Add(note.Id) == false)
                                {
                                    var childNoteVisual = new ItemNoteVisual(this,
                                        childNote,
                                        currentUser,
                                        Owner,
                                        nextReply,
                                        null);
                                    Notes.Add(childNoteVisual);
                                }
                            }
                        });

                        // Awaited inside the loop, so all remaining replies of a note are appended
                        // before the next top-level note. Example: a root at level 0 gets its
                        // replies at level 1.
                        await FetchNextChilden(currentUser, note.Id, reply + 1, ids, note.Children.ContinueId);
                    }
                }

                // A null continue id ends the do-while after this page has been processed.
                request.ContinueId = notesTask.Result?.ContinueId;

            } while (request.ContinueId != null);
        }

        /// <summary>
        /// Pages hold up to 100 notes; a null parentId lists top-level notes, a value lists the
        /// replies of that note.
        /// </summary>
        private static ListItemNotesRequest GetRequest(string itemUri, long? parentId = null)
        {
            return new()
            {
                ItemUri = itemUri,
                ParentId = parentId,
                OmitChildren = false,
                PageSize = 100
            };
        }

        /// <summary>
        /// Pages through the rest of one parent's replies at a fixed level; an empty or null
        /// continue id from the server ends the loop just like a failed or empty page.
        /// </summary>
        private async Task FetchNextChilden(int currentUser, long parentId, int reply, HashSet<long> ids, string continueId)
        {
            if (string.IsNullOrEmpty(continueId)) return; //FetchNextChilden only continues an existing children page

            var request = GetRequest(_itemUri, parentId);
            request.ContinueId = continueId;

            while (string.IsNullOrEmpty(request.ContinueId) == false)
            {
                if (_cancelLoadingToken.IsCancellationRequested) break;

                var notesTask = await _hierarchyProvider.ItemNotes_ListAsync(request);

                if (notesTask is { IsSuccess: true, Result.Data: not null } && notesTask.Result.Data.Any())
                {
                    // A whole page is added in one UI dispatch, with the duplicate check made
                    // inside it against the shared id set.
                    DispatcherHelper.InvokeUi(() =>
                    {
                        foreach (var note in notesTask.Result.Data)
                        {
                            if (ids.Add(note.Id) == false)
                            {
                                _log.Error("ItemNotes_List returned duplicate notes! ItemUri={ItemUri} ParentId={ParentId} ContinueId={ContinueId} Already loaded notes: {Ids}",
                                    _itemUri, parentId, request.ContinueId, ids.Select(a => $"{a}").JoinNotNullOrEmpty());
                                continue;
                            }

                            var itemNoteVisual = new ItemNoteVisual(this,
                                note,
                                currentUser,
                                Owner,
                                reply,
                                null);
                            Notes.Add(itemNoteVisual);
                        }
                    });

                    request.ContinueId = notesTask.Result.ContinueId;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Can be reached twice, from Unloaded and from the end of loading; once the field is null
        /// the null-conditional calls do nothing, and the catch logs a source that was already
        /// disposed.
        /// </summary>
        private void TryCancelLoading()
        {
            try
            {
                _cancelLoadingTokenSource?.Cancel();
                _cancelLoadingTokenSource?.Dispose();
                _cancelLoadingTokenSource = null;
            }
            catch (ObjectDisposedException ex)
            {
                _log.Warning(ex, "CancellationTokenSource already disposed?");
            }
        }

        public List<IPropertyTabCommand> GetCustomCommands()
        {
            // The tab adds no commands of its own to the host.
            return null;
        }

        public bool ExecuteCommand(string ID, HierarchyItem hierarchyItem)
        {
            // Any command other than SAVE, or SAVE with nothing changed, reports success without
            // work.
            if (ID != "SAVE" || IsDirty == false) return true;

            // Blocks the caller until every unsaved note has been sent, then derives the result
            // from whether each note now carries a server id.
            AsyncHelpers.RunSync(() => SaveNewNotes(hierarchyItem.ItemUri, Notes.Select(a => a.ItemNote)));

            return Notes.All(a => a.ItemNote.Id != 0);
        }

        /// <summary>
        /// Creates notes one at a time in list order; replies can only target saved notes, so their
        /// ParentId already holds a server id when they are sent.
        /// </summary>
        private async Task SaveNewNotes(string itemUri, IEnumerable<ItemNote> notes)
        {
            //Same notes are not saved again

            //Iterate on all notes in the list, find new notes and call save.
            foreach (var note in notes)
            {
                if (note.Id == 0)
                {
                    //New note created by user
                    var saveTask = await _hierarchyProvider.ItemNotes_CreateAsync(itemUri, note);
                    // A failed create leaves Id at 0, so the next SAVE tries that note again, and
                    // ExecuteCommand returns false.
                    if (saveTask.IsSuccess)
                    {
                        //Update ID of the note.
                        note.Id = saveTask.Result.Id;
                    }
                }
            }
        }


        /// <summary>
        /// Unsaved notes just leave the list. Saved ones are deleted on the server first, blocking
        /// the calling thread; if that fails the list is left unchanged.
        /// </summary>
        public void DeleteNote(ItemNoteVisual note)
        {
            if (note.ItemNote.Id == 0)
            {
                //If the note is not saved yet, do not call delete. Only remove from the list
                Notes.Remove(note);
                return;
            }

            //First, delete it from database.
            var deleteNoteResult = AsyncHelpers.RunSync(() => _hierarchyProvider.ItemNotes_DeleteAsync(_itemUri, note.ItemNote.Id));
            if (deleteNoteResult.IsSuccess)
            {
                //Then remove it from the list.
                Notes.Remove(note);

                //Also remove any child notes
                var childNotes = GetChildNotes(note);
                foreach (var itemNote in childNotes)
                {
                    Notes.Remove(itemNote);
                }

                //If deleting last note, then notify connected tabs
                if (Notes.Count == 0 && deleteNoteResult.Result == true)
                {
                    // Items with an eid publish the item's short URL so connected tabs refresh,
                    // plus the selected element when one exists. The branch also needs the delete
                    // result itself to be true, not only a successful call.
                    var parsedItemURI = new ItemURI(_itemUri);
                    if (parsedItemURI.HasEid)
                    {
                        _eventAggregator.GetEvent<HierarchyItemChangedEvent>().Publish(parsedItemURI.ShortUrl);

                        var selectedHierarchyElement = _uiStateService.SelectedHierarchyElement;
                        if (selectedHierarchyElement is not null)
                        {
                            _eventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(selectedHierarchyElement);
                        }
                    }
                    else
                    {
                        //Non-dms-mode scenario: notify main tabs
                        IsDirty = true; //Forces the main property tabs who are checking IsDirty to save properties
                    }
                }
            }
        }

        /// <summary>
        /// Matches direct replies by ParentId, which covers a thread because replies can only be
        /// added to top-level notes.
        /// </summary>
        private List<ItemNoteVisual> GetChildNotes(ItemNoteVisual itemNote)
        {
#pragma warning disable S1067
            return Notes.Where(n => n.ItemNote.ParentId == itemNote.ItemNote.Id)
                        .ToList();
#pragma warning restore S1067
        }

        public bool CanReplyNote(ItemNoteVisual note)
        {
            return note.ItemNote.Id != 0  //Cannot reply to a yet unsaved note
                && note.ItemNote.ParentId == 0;  //Only add reply to parent notes, not for child notes
        }

        public void ReplyNote(ItemNoteVisual note)
        {
            // Replies need a saved, top-level target; the reply text is taken from NewComment, and
            // the reply is placed one level below the note.
            if (CanReplyNote(note) == false) return;

            //If user tried to click [Reply] without entering any text, show a message
            //Do not show any message when user clicks [Post]
            if (string.IsNullOrWhiteSpace(_newComment))
            {
                CommonService.MessageBoxHelper.ShowFailureUI(Localization.Button_Reply_NoMessage, null, Owner);
                return;
            }

            var newReplyNote = CreateNewNote(_newComment, note);
            AddNote(note, newReplyNote);
            InsertNote(note, newReplyNote);
        }

        private void AddNote(ItemNoteVisual note, ItemNoteVisual newReplyNote)
        {

        }

        /// <summary>
        /// The new reply goes directly after its parent, ahead of older replies. Example: parent at
        /// index 2 with replies at 3 and 4; the new reply lands at 3, pushing those to 4 and 5.
        /// </summary>
        private void InsertNote(ItemNoteVisual note, ItemNoteVisual newReplyNote)
        {
            IsDirty = true;
            IsValid = true;

            //Insert it after the index of passed note.
            //Find the index of the note before which the new reply has to be added
            //i.e. After the index of existing note
            var indexOfExisting = Notes.IndexOf(note);
            Notes.Insert(indexOfExisting + 1, newReplyNote);//Insert at next index

            //Clear text
            NewComment = string.Empty;
        }

        public bool IsEnabled(HierarchyItem hierarchyItem)
        {
            return true;
        }

        public bool IsVisible(HierarchyItem hierarchyItem)
        {
            return true;
        }

        #region Binding Properties
        private ObservableCollection<ItemNoteVisual> _notes;
        /// <summary>
        /// Replaced by each GetViewControl call; the load, post, reply and delete paths all change
        /// this one collection.
        /// </summary>
        public ObservableCollection<ItemNoteVisual> Notes
        {
            get { return _notes; }
            set { SetProperty(ref _notes, value); }
        }

        public UnifyUser User
        {
            // Read from the provider on each access, so bindings see the provider's current user
            // at that moment.
            get { return _hierarchyProvider.CurrentUser; }
        }

        private string _newComment;
        public string NewComment
        {
            get { return _newComment; }
            set
            {
                // SetProperty returns true only when the text really changes, so reply commands
                // are re-evaluated only then, which lets Reply follow whether text has been
                // entered.
                if (SetProperty(ref _newComment, value))
                {
                    //Refresh the reply commands of all notes
                    Notes.Foreach(a => a.Reply.RaiseCanExecuteChanged());
                }
            }
        }

        /// <summary>
        /// A new command object is built on each read; blank or whitespace text does nothing, and a
        /// posted note is appended at level 0 at the end of the list.
        /// </summary>
        public ICommand PostNewComment
        {
            get
            {
                return new Common.WPF.DelegateCommand(() =>
                {
                    if (string.IsNullOrWhiteSpace(_newComment))
                        return;

                    IsDirty = true;
                    IsValid = true;

                    var newnote = CreateNewNote(_newComment);

                    Notes.Add(newnote);

                    //Clear _newComment for next notes
                    NewComment = string.Empty;
                });
            }
        }

        private ItemNoteVisual CreateNewNote(string newComment, ItemNoteVisual parentNote = null)
        {
            // Fetches the current user synchronously, blocking the calling thread until the
            // provider answers.
            UserDetails currentLoggedUser = _hierarchyProvider.GetCurrentUserDetailsSync();   // get the current user details.
            var newnote = new ItemNote
            {
                Id = 0,
                ParentId = parentNote?.ItemNote?.Id ?? 0L,
                PostedDate = DateTime.UtcNow,
                Text = newComment,
                CreatorId = currentLoggedUser.Id,
                CreatorDisplayName = currentLoggedUser.DisplayName
            };
            // A missing parent gives level 0; a parent at level 0 gives level 1.
            var replyLevel = (parentNote?.ReplyLevel ?? -1) + 1;
            var newItemNoteVisual = new ItemNoteVisual(this, newnote, currentLoggedUser.Id, Owner, replyLevel, parentNote);
            return newItemNoteVisual;
        }
        #endregion
    }
}
