/*
 * Lets an administrator edit, for one culture at a time, the localized text of the feed templates
 * (a feed title, a feed description and title/content pairs per event) and of two calendar
 * templates. InitializeAsync loads both groups from the hierarchy provider for the selected
 * culture, and each later culture change reloads them. The edited values are compared with a
 * baseline to work out IsDirty, and item visuals report their own dirty state through
 * PropertyChanged. saveLoc writes the feed group first and the calendar group second. Only when
 * both writes succeed does it reset the baseline, so IsDirty goes back to false.
 */
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using SystemLocalization = Nornenia.Unify.Common.SystemLocalization;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Admin.AdminTemplatesTab
{
    /// <summary>
    /// View model for the admin templates tab; the selected culture, the loaded item arrays and the
    /// original title/description form the shared state that every load, save and dirty check
    /// reads.
    /// </summary>
    public class AdminTemplatesTabViewModel : ViewModelBase
    {
        /// <summary>
        /// Owner window passed to the message boxes, so the save prompt and failure dialogs are
        /// parented to the admin window.
        /// </summary>
        private AdminWindow _window;

        /// <summary>
        /// A new command is created on every read, and it always saves to the culture selected at
        /// that moment; the bool result of saveLoc is dropped, since saveLoc already shows its own
        /// failure message.
        /// </summary>
        public ICommand Button_Apply {
            get {  
                return new DelegateCommand(async () => await saveLoc(_selectedCulture));
            }
        }

        public string ReminderTitleDocumentDE {
            get; set;
        }
        public string ReminderTemplateDocumentDE {
            get; set;
        }

        #region Properties

        private FeedCategory _currentFeedCategory;
        public FeedCategory CurrentFeedCategory {
            get {
                return _currentFeedCategory;
            }
            set {
                SetProperty(ref _currentFeedCategory, value);
            }
        }
        private FeedEvent _currentFeedEvent;
        public FeedEvent CurrentFeedEvent {
            get {
                return _currentFeedEvent;
            }
            set {
                SetProperty(ref _currentFeedEvent, value);
            }
        }
        /// <summary>
        /// Filled once in the constructor from CultureVisual.GetAll; the setter below does not
        /// reload any templates.
        /// </summary>
        private List<CultureVisual> _availableCultures;
        public List<CultureVisual> AvailableCultures {
            get { return _availableCultures; }
            set { SetProperty(ref _availableCultures, value); }
        }

        /// <summary>
        /// Changing the culture reloads both template groups for the new culture, but first offers
        /// to save unsaved edits. The save goes to the previous culture, because the field already
        /// holds the new value while the edited texts still belong to the old one.
        /// </summary>
        private CultureVisual _selectedCulture;
        public CultureVisual SelectedCulture {
            get { return _selectedCulture; }
            set
            {
                // Captured before SetProperty overwrites the field; it is needed both to save the
                // pending edits and to revert the selection.
                var previousSelectedCulture = _selectedCulture;

                if (SetProperty(ref _selectedCulture, value))
                {
                    // If the user declines the save, the reload below overwrites the edited
                    // values, so the edits are discarded.
                    if (IsDirty)
                    {
                        var doSave = CommonService.MessageBoxHelper.QueryYesNo(_window, Localization.AdminTemplates_DoYouWantToSave);
                        if (doSave)
                        {
                            // Blocks until both save calls finish, so the reload further down
                            // cannot replace the edited values before they are written.
                            var saved = AsyncHelpers.RunSync(() => saveLoc(previousSelectedCulture));
                            if (!saved)
                            {
                                // After a failed save the selection is put back on the UI thread
                                // about 100 ms later, once this setter has returned. The field is
                                // written directly and PropertyChanged is raised by hand, which
                                // skips this setter's save prompt and reload. The early return
                                // keeps the unsaved edits on screen.
                                var tsk = Task.Run(async () => {
                                    await Task.Delay(100);
                                    DispatcherHelper.InvokeUi(() => 
                                    { 
                                        _selectedCulture = previousSelectedCulture;
                                        RaisePropertyChanged(nameof(SelectedCulture));
                                    });
                                }).ConfigureAwait(false);
                                return;
                            }
                        }
                    }

                    // Both loads run synchronously, one after the other, each for the new
                    // _selectedCulture.
                    AsyncHelpers.RunSync(() => GetFeedLoc());
                    AsyncHelpers.RunSync(() => GetCalendarLoc());
                }
            }
        }

        /// <summary>
        /// Backing field with no public setter; only updateIsDirty changes it.
        /// </summary>
        private bool _isDirty;

        public bool IsDirty
        {
            get {
                return _isDirty;
            }
        }

        /// <summary>
        /// Recomputes the combined dirty state. With firePropertyChanged false the field is updated
        /// silently, so callers can reset many items and raise a single notification later.
        /// </summary>
        private void updateIsDirty(bool firePropertyChanged = true)
        {
            // A null item array counts as clean. The title and description are compared with their
            // baseline values, so typing a change and then undoing it (for example "News" to
            // "News2" and back to "News") leaves the view model clean again.
            var result =
                (FeedItemsVisual?.Any(a => a.IsDirty) ?? false) ||
                (_feedTitle != _originalFeedTitle) ||
                (_feedDescription != _originalFeedDescription) ||
                (CalendarItemsVisual?.Any(a => a.IsDirty) ?? false);

            if (firePropertyChanged)
            {
                SetProperty(ref _isDirty, result);
            }
            else
            {
                _isDirty = result;
            }
        }

        /// <summary>
        /// Makes the current values the new baseline. Each item is reset without notification, then
        /// the total is recomputed once, so the item handlers do not run a recompute per item.
        /// </summary>
        public void ResetIsDirty(bool firePropertyChanged = true)
        {
            _originalFeedTitle = FeedTitle;
            _originalFeedDescription = FeedDescription;

            // Items raise no notification here, so feedItem_PropertyChanged and
            // calendarItem_PropertyChanged stay quiet during the reset.
            FeedItemsVisual?.Foreach(a => a.ResetIsDirty(false));
            CalendarItemsVisual?.Foreach(a => a.ResetIsDirty(false));
            updateIsDirty(firePropertyChanged);
        }

        /// <summary>
        /// The _original* fields hold the text as last loaded or saved, and updateIsDirty compares
        /// against them.
        /// </summary>
        private string _feedTitle;
        private string _originalFeedTitle;
        /// <summary>
        /// The dirty check runs only when SetProperty reports a real change; assigning the same
        /// text does not trigger it.
        /// </summary>
        public string FeedTitle {
            get { return _feedTitle; }
            set { 
                if (SetProperty(ref _feedTitle, value))
                {
                    updateIsDirty();
                }
            }
        }

        private string _feedDescription;
        private string _originalFeedDescription;
        public string FeedDescription
        {
            get { return _feedDescription; }
            set
            {
                if (SetProperty(ref _feedDescription, value))
                {
                    updateIsDirty();
                }
            }
        }

        /// <summary>
        /// Replacing the array moves the PropertyChanged subscription from the old items to the new
        /// ones. The old items stop affecting IsDirty and are not kept referenced by this handler.
        /// </summary>
        private LocFeedItemVisual[] _feedItemsVisual;
        public LocFeedItemVisual[] FeedItemsVisual
        {
            get { return _feedItemsVisual; }
            set
            {
                var previous = _feedItemsVisual;

                if (SetProperty(ref _feedItemsVisual, value))
                {
                    previous?.Foreach(item => item.PropertyChanged -= feedItem_PropertyChanged);
                    _feedItemsVisual?.Foreach(item => item.PropertyChanged += feedItem_PropertyChanged);
                    updateIsDirty();
                }
            }
        }

        /// <summary>
        /// Reacts only to an item's IsDirty notifications; every other property change is ignored,
        /// so a recompute runs once per dirty-state change.
        /// </summary>
        private void feedItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            publishFeedIsDirty(e.PropertyName);
        }

        private void publishFeedIsDirty(string propertyName)
        {
            if (propertyName == nameof(IsDirty))
            {
                updateIsDirty();
            }
        }

        /// <summary>
        /// Same subscription and dirty-tracking pattern as FeedItemsVisual, applied to the calendar
        /// template items.
        /// </summary>
        private LocCalendarItemVisual[] _calendarItemsVisual;

        public LocCalendarItemVisual[] CalendarItemsVisual
        {
            get { return _calendarItemsVisual; }
            set
            {
                var previous = _calendarItemsVisual;

                if (SetProperty(ref _calendarItemsVisual, value))
                {
                    previous?.Foreach(item => item.PropertyChanged -= calendarItem_PropertyChanged);
                    _calendarItemsVisual?.Foreach(item => item.PropertyChanged += calendarItem_PropertyChanged);
                    updateIsDirty();
                }
            }
        }

        private void calendarItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            publishCalendarIsDirty(e.PropertyName);
        }

        private void publishCalendarIsDirty(string propertyName)
        {
            if (propertyName == nameof(IsDirty))
            {
                updateIsDirty();
            }
        }

        /// <summary>
        /// The field initializer creates a default helper, but the constructor always overwrites it
        /// with the injected instance.
        /// </summary>
        private readonly ICalendarHelper _calendarHelper = new CalendarHelper();

        #endregion Properties

        /// <summary>
        /// Picks the starting culture but loads no data; InitializeAsync must run afterwards to
        /// fill the template fields.
        /// </summary>
        public AdminTemplatesTabViewModel(AdminWindow window, ICalendarHelper calendarHelper)
        {
            _window = window;
            // A null helper is rejected here because GetCalendarLoc calls it for its token
            // definitions.
            _calendarHelper = calendarHelper ?? throw new ArgumentNullException(nameof(calendarHelper));

            _availableCultures = CultureVisual.GetAll();
            // The match is made on the two-letter language only, so a UI culture of "de-CH"
            // selects the entry whose language is "de".
            var currentCulture = CultureInfo.DefaultThreadCurrentUICulture;
            var selected = _availableCultures.FirstOrDefault(a => a.CultureData.Language.Equals(currentCulture.TwoLetterISOLanguageName));
            // The fields are assigned directly instead of through SelectedCulture, so construction
            // triggers no save prompt and no synchronous reload. Without a language match the code
            // falls back to the CultureData.Default entry, then to the first entry. An empty
            // culture list leaves the selection null.
            if (selected == null)
            {
                _selectedCulture = _availableCultures.FirstOrDefault(a => CultureData.Default == a.CultureData)
                  ?? _availableCultures.FirstOrDefault();
            } else
            {
                _selectedCulture = selected;
            }
        }

        /// <summary>
        /// Starts the feed load and the calendar load together and completes when both have
        /// finished. Each load sets its own properties, and both update the shared IsDirty.
        /// </summary>
        public async Task InitializeAsync()
        {
            var taskFeed = GetFeedLoc();
            var taskCalendar = GetCalendarLoc();

            await Task.WhenAll(taskFeed, taskCalendar);
        }

        /// <summary>
        /// Builds the feed template items for the selected culture. Each item gets its default
        /// title and content, sample placeholder values for preview, and the stored localizations.
        /// </summary>
        private async Task GetFeedLoc()
        {
            // allowDefault is passed as true for a culture that may have no stored text of its
            // own. On failure the method returns early and keeps the previously loaded values.
            var response = await _hierarchyProvider.Localization_GetAllAsync("RSSFEED", _selectedCulture.Name, allowDefault: true);
            if (response.IsFailure)
                return;

            var localizations = response.Result;

            // The baselines are set before FeedTitle and FeedDescription are assigned further
            // down, so the fresh load compares equal to its baseline and does not count as dirty.
            // The ids -5000 and -5001 are the same ones saveLoc writes.
            _originalFeedTitle = LocFeedItemVisual.FindLocalization(localizations, -5_000);
            _originalFeedDescription = LocFeedItemVisual.FindLocalization(localizations, -5_001);

            var items = new List<LocFeedItemVisual>();

            // Sample values for the document placeholders, shown in the preview. The dates come
            // from DateTime.Now at load time, and each list is shared by the related templates
            // that follow.
            var doc = new List<PlaceholderVisual>
            {
                new PlaceholderVisual("{name}", "testdoc.docx"),
                new PlaceholderVisual("{breadcrumb}", @"MYSITE / Jane / testdoc.docx"),
                new PlaceholderVisual("{clientViewer}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Standalone)"),
                new PlaceholderVisual("{webViewer}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Web)"),
                new PlaceholderVisual("{webViewerMini}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Web Mini-View)"),
                new PlaceholderVisual("{thumbnail}", @"image"),
                new PlaceholderVisual("{createDate}", DateTime.Now.ToLongDateString()),
                new PlaceholderVisual("{createTime}", DateTime.Now.ToLongTimeString()),
                new PlaceholderVisual("{modifiedDate}", DateTime.Now.ToLongDateString()),
                new PlaceholderVisual("{modifiedTime}", DateTime.Now.ToLongTimeString()),
                new PlaceholderVisual("{authorLink}", @"Jane Roe")
            };
            // Each item takes a display label, default title and content, the placeholder list,
            // and the loaded localizations. Its TitleLocId and ContentLocId are read later by
            // saveLoc.
            items.Add(new LocFeedItemVisual("Document: New"
              , SystemLocalization.DefaultFeedTemplates.DocumentNewTitle
              , SystemLocalization.DefaultFeedTemplates.DocumentNewContent, doc, localizations));
            items.Add(new LocFeedItemVisual("Document: Modified"
              , SystemLocalization.DefaultFeedTemplates.DocumentModifiedTitle
              , SystemLocalization.DefaultFeedTemplates.DocumentModifiedContent, doc, localizations));

            var folder = new List<PlaceholderVisual>
            {
                new PlaceholderVisual("{name}", "My Folder"),
                new PlaceholderVisual("{breadcrumb}", @"MYSITE / Jane / My Folder"),
                new PlaceholderVisual("{clientViewer}", @"MYSITE / Jane / My Folder (link to cyroRel.Standalone)"),
                new PlaceholderVisual("{webViewer}", @"MYSITE / Jane / My Folder (link to cyroRel.Web)"),
                new PlaceholderVisual("{webViewerMini}", @"MYSITE / Jane / My Folder (link to cyroRel.Web Mini-View)"),
                new PlaceholderVisual("{createDate}", DateTime.Now.ToLongDateString()),
                new PlaceholderVisual("{createTime}", DateTime.Now.ToLongTimeString()),
                new PlaceholderVisual("{modifiedDate}", DateTime.Now.ToLongDateString()),
                new PlaceholderVisual("{modifiedTime}", DateTime.Now.ToLongTimeString()),
                new PlaceholderVisual("{authorLink}", @"Jane Roe")
            };
            items.Add(new LocFeedItemVisual("Folder: New"
              , SystemLocalization.DefaultFeedTemplates.FolderNewTitle
              , SystemLocalization.DefaultFeedTemplates.FolderNewContent, folder, localizations));
            items.Add(new LocFeedItemVisual("Folder: Modified"
              , SystemLocalization.DefaultFeedTemplates.FolderModifiedTitle
              , SystemLocalization.DefaultFeedTemplates.FolderModifiedContent, folder, localizations));

            // Reminder samples put the expiry 30 days after load time; the expiry time is the
            // current time of day.
            var docReminder = new List<PlaceholderVisual>
            {
                new PlaceholderVisual("{name}", "testdoc.docx"),
                new PlaceholderVisual("{breadcrumb}", @"MYSITE / Jane / testdoc.docx"),
                new PlaceholderVisual("{clientViewer}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Standalone)"),
                new PlaceholderVisual("{webViewer}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Web)"),
                new PlaceholderVisual("{webViewerMini}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Web Mini-View)"),
                new PlaceholderVisual("{expireDate}", DateTime.Now.AddDays(30).ToLongDateString()),
                new PlaceholderVisual("{expireTime}", DateTime.Now.ToLongTimeString()),
                new PlaceholderVisual("{creatorLink}", @"Jane Roe"),
                new PlaceholderVisual("{thumbnail}", @"image"),
                new PlaceholderVisual("{reason}", @"Reminder Reason")
            };
            items.Add(new LocFeedItemVisual("Document Reminder: New"
              , SystemLocalization.DefaultFeedTemplates.ReminderDocumentNewTitle
              , SystemLocalization.DefaultFeedTemplates.ReminderDocumentNewContent, docReminder, localizations));
            items.Add(new LocFeedItemVisual("Document Reminder: Expired"
              , SystemLocalization.DefaultFeedTemplates.ReminderDocumentExpiredTitle
              , SystemLocalization.DefaultFeedTemplates.ReminderDocumentExpiredContent, docReminder, localizations));

            var folderReminder = new List<PlaceholderVisual>
            {
                new PlaceholderVisual("{name}", "My Folder"),
                new PlaceholderVisual("{breadcrumb}", @"MYSITE / Jane / My Folder"),
                new PlaceholderVisual("{clientViewer}", @"MYSITE / Jane / My Folder (link to cyroRel.Standalone)"),
                new PlaceholderVisual("{webViewer}", @"MYSITE / Jane / My Folder (link to cyroRel.Web)"),
                new PlaceholderVisual("{webViewerMini}", @"MYSITE / Jane / My Folder (link to cyroRel.Web Mini-View)"),
                new PlaceholderVisual("{expireDate}", DateTime.Now.AddDays(30).ToLongDateString()),
                new PlaceholderVisual("{expireTime}", DateTime.Now.ToLongTimeString()),
                new PlaceholderVisual("{creatorLink}", @"Jane Roe"),
                new PlaceholderVisual("{reason}", @"Reminder Reason")
            };
            items.Add(new LocFeedItemVisual("Folder Reminder: New"
              , SystemLocalization.DefaultFeedTemplates.ReminderFolderNewTitle
              , SystemLocalization.DefaultFeedTemplates.ReminderFolderNewContent, folderReminder, localizations));
            items.Add(new LocFeedItemVisual("Folder Reminder: Expired"
              , SystemLocalization.DefaultFeedTemplates.ReminderFolderExpiredTitle
              , SystemLocalization.DefaultFeedTemplates.ReminderFolderExpiredContent, folderReminder, localizations));

            // Two placeholder sets are built for shares: the set with expiry values serves both
            // the "with expiration" and the "expired" templates, and the other serves the
            // "forever" template.
            var documentShareExpiration = new List<PlaceholderVisual>
            {
                new PlaceholderVisual("{name}", "testdoc.docx"),
                new PlaceholderVisual("{breadcrumb}", @"MYSITE / Jane / testdoc.docx"),
                new PlaceholderVisual("{clientViewer}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Standalone)"),
                new PlaceholderVisual("{webViewer}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Web)"),
                new PlaceholderVisual("{webViewerMini}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Web Mini-View)"),
                new PlaceholderVisual("{expireDate}", DateTime.Now.AddDays(30).ToLongDateString()),
                new PlaceholderVisual("{expireTime}", DateTime.Now.ToLongTimeString()),
                new PlaceholderVisual("{creatorLink}", @"Jane Roe"),
                new PlaceholderVisual("{thumbnail}", @"image")
            };
            var documentShare = new List<PlaceholderVisual>
            {
                new PlaceholderVisual("{name}", "testdoc.docx"),
                new PlaceholderVisual("{breadcrumb}", @"MYSITE / Jane / testdoc.docx"),
                new PlaceholderVisual("{clientViewer}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Standalone)"),
                new PlaceholderVisual("{webViewer}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Web)"),
                new PlaceholderVisual("{webViewerMini}", @"MYSITE / Jane / testdoc.docx (link to cyroRel.Web Mini-View)"),
                new PlaceholderVisual("{creatorLink}", @"Jane Roe"),
                new PlaceholderVisual("{thumbnail}", @"image")
            };
            items.Add(new LocFeedItemVisual("Document Share: New (with Expiration)"
              , SystemLocalization.DefaultFeedTemplates.ShareDocumentNewTitle
              , SystemLocalization.DefaultFeedTemplates.ShareDocumentNewWithExpirationContent, documentShareExpiration, localizations));
            items.Add(new LocFeedItemVisual("Document Share: New (forever)"
              , SystemLocalization.DefaultFeedTemplates.ShareDocumentNewTitle
              , SystemLocalization.DefaultFeedTemplates.ShareDocumentNewWithoutExpirationContent, documentShare, localizations));
            items.Add(new LocFeedItemVisual("Document Share: Expired"
              , SystemLocalization.DefaultFeedTemplates.ShareDocumentExpiredTitle
              , SystemLocalization.DefaultFeedTemplates.ShareDocumentExpiredContent, documentShareExpiration, localizations));

            var folderShareExpiration = new List<PlaceholderVisual>
            {
                new PlaceholderVisual("{name}", "My Folder"),
                new PlaceholderVisual("{breadcrumb}", @"MYSITE / Jane / My Folder"),
                new PlaceholderVisual("{clientViewer}", @"MYSITE / Jane / My Folder (link to cyroRel.Standalone)"),
                new PlaceholderVisual("{webViewer}", @"MYSITE / Jane / My Folder (link to cyroRel.Web)"),
                new PlaceholderVisual("{webViewerMini}", @"MYSITE / Jane / My Folder (link to cyroRel.Web Mini-View)"),
                new PlaceholderVisual("{expireDate}", DateTime.Now.AddDays(30).ToLongDateString()),
                new PlaceholderVisual("{expireTime}", DateTime.Now.ToLongTimeString()),
                new PlaceholderVisual("{creatorLink}", @"Jane Roe")
            };

            var folderShare = new List<PlaceholderVisual>
            {
                new PlaceholderVisual("{name}", "My Folder"),
                new PlaceholderVisual("{breadcrumb}", @"MYSITE / Jane / My Folder"),
                new PlaceholderVisual("{clientViewer}", @"MYSITE / Jane / My Folder (link to cyroRel.Standalone)"),
                new PlaceholderVisual("{webViewer}", @"MYSITE / Jane / My Folder (link to cyroRel.Web)"),
                new PlaceholderVisual("{webViewerMini}", @"MYSITE / Jane / My Folder (link to cyroRel.Web Mini-View)"),
                new PlaceholderVisual("{creatorLink}", @"Jane Roe")
            };

            items.Add(new LocFeedItemVisual("Folder Share: New (with expiration)"
              , SystemLocalization.DefaultFeedTemplates.ShareFolderNewTitle
              , SystemLocalization.DefaultFeedTemplates.ShareFolderNewWithExpirationContent, folderShareExpiration, localizations));
            items.Add(new LocFeedItemVisual("Folder Share: New (forever)"
              , SystemLocalization.DefaultFeedTemplates.ShareFolderNewTitle
              , SystemLocalization.DefaultFeedTemplates.ShareFolderNewWithoutExpirationContent, folderShare, localizations));
            items.Add(new LocFeedItemVisual("Folder Share: Expired"
              , SystemLocalization.DefaultFeedTemplates.ShareFolderExpiredTitle
              , SystemLocalization.DefaultFeedTemplates.ShareFolderExpiredContent, folderShareExpiration, localizations));

            // When the title or description text is unchanged, its setter skips the dirty check.
            // The FeedItemsVisual assignment below still recomputes, because a freshly built array
            // replaces the old one.
            FeedTitle = _originalFeedTitle;
            FeedDescription = _originalFeedDescription;
            FeedItemsVisual = items.ToArray();
        }

        /// <summary>
        /// Builds the two calendar template items. Unlike the feed load, a failed response simply
        /// skips the update, leaving the earlier calendar items in place.
        /// </summary>
        private async Task GetCalendarLoc()
        {
            var response = await _hierarchyProvider.Localization_GetAllAsync("CALENDAR", _selectedCulture.Name, allowDefault: true);
            if (response.IsSuccess)
            {
                var items = new List<LocCalendarItemVisual>();
                // The token definitions come from the injected helper and are turned into
                // placeholders; each token's description fills the value slot, so these
                // placeholders hold no sample data.
                var tokens = _calendarHelper.ReminderTokenDefinitions().Select(a => new PlaceholderVisual(a.Token, a.Description)).ToList();
                // The three ids map to the summary, description and location texts, which saveLoc
                // writes back as SummaryLocId, DescriptionLocId and LocationLocId. The second item
                // uses -6003 to -6005.
                items.Add(new LocCalendarItemVisual("Reminder"
                    , -6000
                    , -6001
                    , -6002
                    , tokens, response.Result));

                tokens = _calendarHelper.SearchFromTokenDefinitions().Select(a => new PlaceholderVisual(a.Token, a.Description)).ToList();
                items.Add(new LocCalendarItemVisual("Search Form"
                    , -6003
                    , -6004
                    , -6005
                    , tokens, response.Result));

                CalendarItemsVisual = items.ToArray();
            }
        }

        /// <summary>
        /// Saves the current edits under the given culture, which is not necessarily the selected
        /// one: the culture-change prompt passes the previous culture. Returns false after showing
        /// the failure message, or true once both groups are stored and the baseline is reset.
        /// </summary>
        private async Task<bool> saveLoc(CultureVisual culture)
        {
            // Save Feed
            var locs =  new List<LocalizationValue>();
            // The feed title and description use the same fixed ids that GetFeedLoc reads back as
            // the baseline.
            locs.Add(new LocalizationValue() { Id = -5000, Value = FeedTitle});
            locs.Add(new LocalizationValue() { Id = -5001, Value = FeedDescription });

            // Two entries per feed item; with the 14 items built by GetFeedLoc, the feed group
            // sends up to 2 + 28 = 30 values.
            foreach (var item in FeedItemsVisual)
            {
                locs.Add(new LocalizationValue() { Id = item.TitleLocId, Value = item.Title });
                locs.Add(new LocalizationValue() { Id = item.ContentLocId, Value = item.Content });
            }

            // Null or empty values are filtered out before sending, so a cleared field is not sent
            // at all.
            var response = await _hierarchyProvider.Localization_SetAllAsync("RSSFEED", culture.Name, locs.Where(l => !string.IsNullOrEmpty(l.Value)).ToList());
            // On feed failure the method returns before the calendar group is sent, and IsDirty
            // stays set.
            if (response.IsFailure)
            {
                CommonService.MessageBoxHelper.ShowFailure(_window, string.Format(Localization.AdminTemplates_SaveFailedFormat, response.Exception?.Message));
                return false;
            }

            // Save Calender
            locs.Clear();
            // The same list is reused after Clear; two calendar items with three texts each give
            // up to 6 values.
            foreach (var item in CalendarItemsVisual)
            {
                locs.Add(new LocalizationValue() { Id = item.SummaryLocId, Value = item.Summary });
                locs.Add(new LocalizationValue() { Id = item.DescriptionLocId, Value = item.Description });
                locs.Add(new LocalizationValue() { Id = item.LocationLocId, Value = item.Location });
            }

            // When this call fails, the feed group written above stays stored, yet IsDirty stays
            // true because the reset below is skipped.
            response = await _hierarchyProvider.Localization_SetAllAsync("CALENDAR", culture.Name, locs.Where(l => !string.IsNullOrEmpty(l.Value)).ToList());
            if (response.IsFailure)
            {
                CommonService.MessageBoxHelper.ShowFailure(_window, string.Format(Localization.AdminTemplates_SaveFailedFormat, response.Exception?.Message));
                return false;
            }

            // Runs only after both writes succeed; the saved values become the baseline and
            // IsDirty becomes false.
            ResetIsDirty();
            return true;
        }
    }
}
