/*
 * Drives a document preview window that steps through the items of a PreviewCache and shows each
 * item's file in the window, with an item-notes editor beside it. Once the window has loaded, the
 * first item is chosen. Each item is loaded at once if it is ready, or when its Initialized event
 * fires. Loading copies the item into a private UI state context, which the context-menu plugins
 * and the notes view model read. It then updates the title, the navigation flags, the file shown
 * and the notes editor. The pinned and show-notes flags are saved as user settings. Unsaved notes
 * are checked through SaveNotes before the window navigates away or closes on deactivation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.ContextMenuManager;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using Nornenia.Unify.CommonItemURI;
using IconPaths = cyroRel.API.IconPaths;
using Localization = cyroRel.Resources.Localization;
using CommonServices = cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms.Controls.Preview
{
  public class PreviewViewModel : ViewModelBase
  {
    public ICommand PreviewDeactivated { get; }
    public ICommand PreviewLoaded { get; }
    public ICommand PinNotes { get; }
    public ICommand Pin { get; }
    public DelegateCommand Button_Next_Document { get; }
    public DelegateCommand Button_Previous_Document { get; }
    public DelegateCommand Button_Save { get; }
    public DelegateCommand Button_Cancel { get; }
    /// <summary>
    /// True only while a context-menu plugin command is executing, so a deactivation during that
    /// call leaves the window open.
    /// </summary>
    public bool IsClassificationOpen { get; private set; }

    private string _previewWindowTitle = string.Empty;
    /// <summary>
    /// Set only by the cache constructor; when it is null or not found in the cache, PreviewLoaded
    /// starts with the first cache item.
    /// </summary>
    private readonly string _startItemUri;
    private SettingsProvider _settingsProvider;
    private PreviewCacheItem _currentPreviewCacheItem;
    private PreviewCache _cache;
    private PreviewWindow _window;
    /// <summary>
    /// Set when the notes view model reports an IsDirty change. Cleared by UpdateNotesPlugin, by a
    /// successful SaveNotesInternal, and by SaveNotes after a Yes or No answer.
    /// </summary>
    private bool _notesIsDirty;
    /// <summary>
    /// True while the save-notes question is open, so PreviewDeactivated_Execute returns early
    /// instead of prompting or closing again.
    /// </summary>
    private bool _keepWindowOpen;

    private Classification.PropertyTabs.ItemNotes.ViewModel _notesViewModel;
    private HierarchyItem _notesHierarchyItem;
    private Control _notesControl;
    private bool _notesControlVisible;
    private ObservableCollection<ContextMenuItemVisual> _commandActions;

    /// <summary>
    /// Gives a view model with no window, cache or settings: every command does nothing, and the
    /// four buttons can never execute.
    /// </summary>
    public PreviewViewModel()
    {
      _isPinned = true;
      _pinnedNotes = false;
      PreviewDeactivated = new DelegateCommand(() => { });
      PreviewLoaded = new DelegateCommand(() => { });
      PinNotes = new DelegateCommand(() => { });
      Pin = new DelegateCommand(() => { });

      Button_Next_Document = new DelegateCommand(() => { }, () => { return false; });
      Button_Previous_Document = new DelegateCommand(() => { }, () => { return false; });
      Button_Save = new DelegateCommand(() => { }, () => { return false; });
      Button_Cancel = new DelegateCommand(() => { }, () => { return false; });
    }

    public PreviewViewModel(PreviewWindow window)
    {
      _window = window;
      // Loads only the two preview keys at user level; LoadPreviewPinned, LoadPreviewShowNotes and
      // the Save methods all read from this provider.
      _settingsProvider = new SettingsProvider(HierarchyProviderService.Instance.HierarchyProvider, SettingsLevel.User, [SettingsName.PreviewPinned, SettingsName.PreviewShowNotes]);

      // Starts as a copy of the global selection but with an empty document list;
      // UpdateStateContext later fills the document fields for the current cache item.
      _stateContext = new UIStateServiceBasic
      {
        SelectedDocuments = new List<HierarchyDocument>(),
        SelectedDocumentFormat = null,
        SelectedHierarchySiteType = UIStateService.Instance.SelectedHierarchySiteType,
        SelectedHierarchyElement = UIStateService.Instance.SelectedHierarchyElement,
        SelectedHierarchyElementItemURI = UIStateService.Instance.SelectedHierarchyElementItemURI,
        SelectedHierarchyElementStringItemUri = UIStateService.Instance.SelectedHierarchyElementStringItemUri,
        SelectedDocumentsItemUris = UIStateService.Instance.SelectedDocumentsItemUris
      };

      PreviewDeactivated = new DelegateCommand(PreviewDeactivated_Execute);
      PreviewLoaded = new DelegateCommand(PreviewLoaded_Execute);
      PinNotes = new DelegateCommand(PinNotes_Execute);
      Pin = new DelegateCommand(Pin_Execute);
      Button_Next_Document = new DelegateCommand(Button_Next_Document_Execute, Button_Next_Document_CanExecute);
      Button_Previous_Document = new DelegateCommand(Button_Previous_Document_Execute, Button_Previous_Document_CanExecute);
      Button_Save = new DelegateCommand(Button_Save_Execute, Button_Save_CanExecute);
      Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
      // Pinned falls back to false and show-notes to true, as passed to Convert; the fields are
      // set directly so nothing is saved back during construction.
      _isPinned = LoadPreviewPinned();
      _pinnedNotes = LoadPreviewShowNotes();

      // Every hierarchy change event is passed on; CheckIfReloadIsNeeded ignores changes to items
      // other than the current one.
      _eventAggregator.GetEvent<HierarchyItemChangedEvent>().Subscribe(itemUri => { CheckIfReloadIsNeeded(itemUri); });
    }

    private bool LoadPreviewPinned()
    {
      return _settingsProvider.Convert<bool>(SettingsName.PreviewPinned, false);
    }

    private void SavePreviewPinned(bool previewPinned)
    {
      // Looks up the cascading setting by key, writes the bool as its string form into its first
      // entry, marks the provider dirty and saves synchronously.
      var cascadingSetting = _settingsProvider.CascadingSettings?
        .FirstOrDefault(cs => cs.Key == SettingsName.PreviewPinned)
        .Value;
      cascadingSetting.Settings.First().Value = previewPinned.ToString();
      _settingsProvider.IsDirty = true;
      AsyncHelpers.RunSync(() => _settingsProvider.Save());
    }

    private bool LoadPreviewShowNotes()
    {
      return _settingsProvider.Convert<bool>(SettingsName.PreviewShowNotes, true);
    }

    private void SavePreviewShowNotes(bool previewShowNotes)
    {
      var cascadingSetting = _settingsProvider.CascadingSettings?
        .FirstOrDefault(cs => cs.Key == SettingsName.PreviewShowNotes)
        .Value;
      cascadingSetting.Settings.First().Value = previewShowNotes.ToString();
      _settingsProvider.IsDirty = true;
      AsyncHelpers.RunSync(() => _settingsProvider.Save());
    }

    /// <summary>
    /// Browses a shared cache and starts at the given item when PreviewLoaded runs.
    /// </summary>
    public PreviewViewModel(PreviewWindow window, PreviewCache cache, string itemUritoShow)
      : this(window)
    {
      _cache = cache;
      _startItemUri = itemUritoShow;
    }

    /// <summary>
    /// A single-item cache with no start URI: PreviewLoaded picks that item, both Exists flags stay
    /// false, and the navigation buttons collapse.
    /// </summary>
    public PreviewViewModel(PreviewWindow window, string itemUri)
      : this(window)
    {
      _cache = new PreviewCache(new List<string> { itemUri });
    }

    /// <summary>
    /// IsLoading is set true first, which collapses the browser until UpdateFilePath finds a file.
    /// An item that is not ready loads later through its Initialized event. The navigation commands
    /// detach that handler from the old item before switching.
    /// </summary>
    private void SetNewCurrentPreviewCacheItem(PreviewCacheItem previewCacheItem)
    {
      IsLoading = true;
      _currentPreviewCacheItem = previewCacheItem;
      _window.DocumentWasChangedTo(_currentPreviewCacheItem.ItemUri);
      if (_currentPreviewCacheItem.State == PreviewCacheItemState.Initialized)
      {
        LoadCurrentPreviewCacheItem();
      }
      else
      {
        previewCacheItem.Initialized += PreviewCacheItem_Initialized;
      }
    }

    /// <summary>
    /// The arguments are ignored; the state of the current item decides, so an event from an item
    /// that is no longer current loads nothing new.
    /// </summary>
    private void PreviewCacheItem_Initialized(string filePath, string reason)
    {
      if (_currentPreviewCacheItem.State == PreviewCacheItemState.Initialized)
      {
        LoadCurrentPreviewCacheItem();
      }
    }

    /// <summary>
    /// Matches on the linked item URI, case-insensitively, so a change to the current document
    /// reloads its element. Rebuilding the notes editor drops unsaved note edits without asking.
    /// </summary>
    private void CheckIfReloadIsNeeded(string itemUri)
    {
      if (!string.IsNullOrEmpty(itemUri) && _currentPreviewCacheItem?.ItemUri != null)
      {
        var curUri = new ItemURI(_currentPreviewCacheItem.ItemUri);
        var actUri = new ItemURI(itemUri);
        if (string.Equals(curUri.GetLinkedItemUri(), actUri.GetLinkedItemUri(), StringComparison.InvariantCultureIgnoreCase))
        {
          _currentPreviewCacheItem.ReloadHierarchyElement();
          UpdateStateContext();
          UpdateWindowTitle();
          UpdateNotesPlugin();
        }
      }
    }

    /// <summary>
    /// The state context is updated first because the title, the menu visibility and the notes view
    /// model all read the current document from it.
    /// </summary>
    private void LoadCurrentPreviewCacheItem()
    {
      UpdateStateContext();
      UpdateWindowTitle();
      ExistsNext = _cache.ExistsNextPreviewCacheItemByCurrentItemUri(_currentPreviewCacheItem.ItemUri);
      ExistsPrevious = _cache.ExistsPreviousPreviewCacheItemByCurrentItemUri(_currentPreviewCacheItem.ItemUri);
      UpdateFilePath();
      UpdateNotesPlugin();
    }

    /// <summary>
    /// With no file path, the item's Reason (or a generic failure text) is shown and the not-found
    /// PDF is loaded. IsLoading stays true, so the browser remains collapsed and the text stays
    /// visible. Calls to _window.LoadFile go through the dispatcher.
    /// </summary>
    private void UpdateFilePath()
    {
      if (string.IsNullOrEmpty(_currentPreviewCacheItem.FilePath))
      {
        if (!string.IsNullOrEmpty(_currentPreviewCacheItem.Reason))
        {
          IsLoadingText = _currentPreviewCacheItem.Reason;
        }
        else
        {
          IsLoadingText = Localization.Preview_Failure_GetPDF;
        }
        Helper.CurrentDispatcher.Invoke(() => _window.LoadFile(GetNotFoundFile()));
      }
      else
      {
        Helper.CurrentDispatcher.Invoke(() => _window.LoadFile(_currentPreviewCacheItem.FilePath));
        IsLoadingText = string.Empty;
        IsLoading = false;
      }
    }

    /// <summary>
    /// Extracts the NotFound.pdf resource into the temp root once and registers it with the temp
    /// file manager; later calls reuse the existing file. Any exception returns null, and that null
    /// is what gets passed to LoadFile.
    /// </summary>
    private string GetNotFoundFile()
    {
      try
      {
        var fileName = "NotFound.pdf";
        var path = Path.Combine(Path.Combine((GlobalTempFileManager.Instance as TempFileManager)?.RootPath), fileName);
        if (!File.Exists(path))
        {
          var res = Application.GetResourceStream(new Uri(IconPaths.IconPathRoot + fileName));
          using (var s = new FileStream(path, FileMode.Create))
            res.Stream.CopyTo(s);
          GlobalTempFileManager.Instance.AddFile(path);
        }
        return path;
      }
      catch
      {
        return null;
      }
    }

    #region properties

    public Control NotesControl
    {
      get => _notesControl;
      set => SetProperty(ref _notesControl, value);
    }

    public bool NotesControlVisible
    {
      // Visible only when a notes control was built and notes are pinned; IsPinnedNotes raises a
      // change for this property because it depends on both.
      get => _notesControlVisible && _pinnedNotes;
      set => SetProperty(ref _notesControlVisible, value);
    }

    public ObservableCollection<ContextMenuItemVisual> CommandActions
    {
      get => _commandActions;
      set => SetProperty(ref _commandActions, value);
    }

    public string PreviewWindowTitle
    {
      get => _previewWindowTitle;
      set => SetProperty(ref _previewWindowTitle, value);
    }

    private bool _isLoading;

    /// <summary>
    /// The browser's visibility follows this flag, but only when the value actually changes.
    /// </summary>
    public bool IsLoading
    {
      get => _isLoading;
      set
      {
        if (SetProperty(ref _isLoading, value))
        {
          if (_isLoading)
          {
            BrowserVisibility = Visibility.Collapsed;
          }
          else
          {
            BrowserVisibility = Visibility.Visible;
          }
        }
      }
    }

    private string _isLoadingText;

    public string IsLoadingText
    {
      get => _isLoadingText;
      set => SetProperty(ref _isLoadingText, value);
    }

    private Visibility _browserVisibility;

    public Visibility BrowserVisibility
    {
      get => _browserVisibility;
      set => SetProperty(ref _browserVisibility, value);
    }

    /// <summary>
    /// Each change is written to the user settings immediately, and the same happens for
    /// IsPinnedNotes.
    /// </summary>
    public bool IsPinned
    {
      get => _isPinned;
      set
      {
        if (SetProperty(ref _isPinned, value))
        {
          SavePreviewPinned(_isPinned);
        }
      }
    }

    private bool _isPinned;

    public bool IsPinnedNotes
    {
      get => _pinnedNotes;
      set
      {
        if (SetProperty(ref _pinnedNotes, value))
        {
          RaisePropertyChanged(nameof(NotesControlVisible));
          SavePreviewShowNotes(_pinnedNotes);
        }
      }
    }

    /// <summary>
    /// The constructors overwrite this initializer, from settings or with false.
    /// </summary>
    private bool _pinnedNotes = true;
    private bool _existsPrevious;

    public bool ExistsPrevious
    {
      get => _existsPrevious;
      set
      {
        if (SetProperty(ref _existsPrevious, value))
        {
          Button_Previous_Document.RaiseCanExecuteChanged();
          Notify(nameof(Button_Navigation_Visible));
        }
      }
    }

    private bool _existsNext;

    public bool ExistsNext
    {
      get => _existsNext;
      set
      {
        if (SetProperty(ref _existsNext, value))
        {
          Button_Next_Document.RaiseCanExecuteChanged();
          Notify(nameof(Button_Navigation_Visible));
        }
      }
    }

    /// <summary>
    /// Collapsed when neither direction exists, for example with a single-item cache; ExistsNext
    /// and ExistsPrevious raise this property's change.
    /// </summary>
    public Visibility Button_Navigation_Visible
    {
      get
      {
        if (!_existsNext && !_existsPrevious)
        {
          return Visibility.Collapsed;
        }

        return Visibility.Visible;
      }
    }

    #endregion

    #region commands

    /// <summary>
    /// A deactivated window closes only if it is unpinned, no plugin is running, nothing is loading
    /// and no save question is open. It also stays open when the user cancels the save-notes
    /// question.
    /// </summary>
    private void PreviewDeactivated_Execute()
    {
      if (_isPinned || IsClassificationOpen || _isLoading || _keepWindowOpen)
      {
        return;
      }

      if (SaveNotes())
      {
        _window.CloseWindow();
      }
    }

    /// <summary>
    /// Builds the "DocPreview" menu and replaces the command of each entry that has a plugin named
    /// after its verb plus "CommandAction". The plugin is initialized with this window's own state
    /// context, not the global one. Entries without a plugin keep what BuildMenu gave them.
    /// </summary>
    private void PreviewLoaded_Execute()
    {
      IsLoading = true;

      CommandActions = AsyncHelpers.RunSync(() => cyroRel.Forms.Services.ContextMenuManager.ContextMenuManager.BuildMenu("DocPreview"));
      foreach (var cmd in CommandActions)
      {
        var newCmd = MainViewModel.GetPluginByName(cmd.CommandVerb + "CommandAction");
        if (newCmd != null)
        {
          newCmd.Initialize(HierarchyProviderService.Instance.HierarchyProvider, _stateContext, EventAggregatorService.Instance.EventAggregator);
          // Wraps the plugin call with IsClassificationOpen so that deactivation events raised
          // while it runs do not close the preview.
          cmd.Command = new DelegateCommand(() =>
          {
            IsClassificationOpen = true;
            newCmd.Execute();
            IsClassificationOpen = false;
          }, newCmd.CanExecute);
          cmd.Visibility = newCmd.ShouldBeVisible() ? Visibility.Visible : Visibility.Collapsed;
          cmd.ShouldBeVisible = _ => newCmd.ShouldBeVisible();
        }
      }

      // Falls back to the first cache item when there is no start URI or it is not in the cache.
      PreviewCacheItem firstPreviewCacheItem = null;
      if (!string.IsNullOrEmpty(_startItemUri))
      {
        firstPreviewCacheItem = _cache.GetPreviewCacheItemByItemUri(_startItemUri);
      }
      if (firstPreviewCacheItem == null)
      {
        firstPreviewCacheItem = _cache.GetFirstPreviewCacheItem();
      }

      SetNewCurrentPreviewCacheItem(firstPreviewCacheItem);
    }

    /// <summary>
    /// Before hiding visible notes that have unsaved edits, the user is asked; Cancel keeps the
    /// notes shown. After Yes or No, the editor is rebuilt from stored data before the toggle.
    /// </summary>
    private void PinNotes_Execute()
    {
      if (_pinnedNotes && _notesIsDirty)
      {
        if (!SaveNotes())
        {
          return;
        }

        UpdateNotesPlugin();
      }

      IsPinnedNotes = !_pinnedNotes;
    }

    private void Pin_Execute()
    {
      IsPinned = !_isPinned;
    }

    public bool Button_Next_Document_CanExecute()
    {
      return _existsNext;
    }

    /// <summary>
    /// Stops on Cancel in the save question. The old item's Initialized handler is removed so it
    /// cannot load over the new item.
    /// </summary>
    public void Button_Next_Document_Execute()
    {
      if (!SaveNotes())
      {
        return;
      }

      _currentPreviewCacheItem.Initialized -= PreviewCacheItem_Initialized;
      var previewCacheItem = _cache.GetNextPreviewCacheItemByCurrentItemUri(_currentPreviewCacheItem.ItemUri);
      SetNewCurrentPreviewCacheItem(previewCacheItem);
    }

    public bool Button_Previous_Document_CanExecute()
    {
      return _existsPrevious;
    }

    public void Button_Previous_Document_Execute()
    {
      if (!SaveNotes())
      {
        return;
      }

      // Same sequence as the next command, in the other direction through the cache.
      _currentPreviewCacheItem.Initialized -= PreviewCacheItem_Initialized;
      var previewCacheItem = _cache.GetPreviousPreviewCacheItemByCurrentItemUri(_currentPreviewCacheItem.ItemUri);
      SetNewCurrentPreviewCacheItem(previewCacheItem);
    }

    public bool Button_Save_CanExecute()
    {
      return _notesIsDirty;
    }

    public void Button_Save_Execute()
    {
      SaveNotesInternal();
    }

    public bool Button_Cancel_CanExecute()
    {
      return _notesIsDirty;
    }

    /// <summary>
    /// Cancel discards edits by rebuilding the notes view model, which also clears the dirty flag
    /// and disables Save and Cancel.
    /// </summary>
    public void Button_Cancel_Execute()
    {
      UpdateNotesPlugin();
    }

    #endregion

    #region IPreviewHost Members

    /// <summary>
    /// Uses the mail subject for mailbox items that have a mailbox document, otherwise the WebDav
    /// name, otherwise an empty title.
    /// </summary>
    private void UpdateWindowTitle()
    {
      if (_currentPreviewCacheItem.DocIsMailBoxItem && _currentPreviewCacheItem.MailBoxDocument != null)
      {
        PreviewWindowTitle = _currentPreviewCacheItem.MailBoxDocument.Mail_Subject;
      }
      else if (_currentPreviewCacheItem.HierarchyDocument != null)
      {
        PreviewWindowTitle = _currentPreviewCacheItem.HierarchyDocument.WebDavName;
      }
      else
      {
        PreviewWindowTitle = string.Empty;
      }
    }

    #endregion

    #region IViewModelHost Members

    /// <summary>
    /// A window-local selection state, shared with the plugin commands and the notes view model, so
    /// they act on the previewed document rather than the main selection.
    /// </summary>
    protected UIStateServiceBasic _stateContext { get; }

    private void UpdateStateContext()
    {
      _stateContext.SelectedDocumentsItemUris = new List<string> { _currentPreviewCacheItem.ItemUri };
      _stateContext.SelectedDocuments = new List<HierarchyDocument> { _currentPreviewCacheItem.HierarchyDocument };
      _stateContext.SelectedDocumentFormat = HierarchyDocumentVisual.GetSelectedDocumentFormat(_currentPreviewCacheItem.HierarchyDocument);
      var itemUri = new ItemURI(_currentPreviewCacheItem.ItemUri);

      // The site type is looked up again from the item's hierarchy ID unless it is Base; an
      // unknown site gives Invalid, which is then looked up again on the next update.
      if (_stateContext.SelectedHierarchySiteType != HierarchySiteType.Base)
      {
        var site = HierarchyProviderService.Instance.HierarchyProvider.GetSiteItemsSync().ByHierarchyId(itemUri.HierarchyID);
        _stateContext.SelectedHierarchySiteType = site?.SiteType ?? HierarchySiteType.Invalid;
      }

      // The element is fetched only while the context has none, so after the first success it is
      // never replaced on later navigation.
      if (_stateContext.SelectedHierarchyElement == null && itemUri != null)
      {
        var hierarchyItemResult = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.Element_GetAsync(itemUri.ShortItemUrl));
        if (hierarchyItemResult.IsSuccess && hierarchyItemResult.Result != null)
        {
          _stateContext.SelectedHierarchyElement = hierarchyItemResult.Result;
          _stateContext.SelectedHierarchyElementItemURI = new ItemURI(hierarchyItemResult.Result.ItemUri);
          _stateContext.SelectedHierarchyElementStringItemUri = hierarchyItemResult.Result.ItemUri;
        }
      }

      // Rechecks each menu entry's visibility and CanExecute against the new document.
      foreach (var cmd in CommandActions)
      {
        if (cmd != null && cmd.ShouldBeVisible != null)
        {
          cmd.Visibility = cmd.ShouldBeVisible(null) ? Visibility.Visible : Visibility.Collapsed;
          cmd.Command.RaiseCanExecuteChanged();
        }
      }
    }

    /// <summary>
    /// Resets the dirty state first. A new notes view model is built on the dispatcher only for a
    /// document that exists, is not deleted and is not in a Base site. That site check reads the
    /// global UIStateService, not the local context.
    /// </summary>
    private void UpdateNotesPlugin()
    {
      _notesIsDirty = false;
      Button_Cancel.RaiseCanExecuteChanged();
      Button_Save.RaiseCanExecuteChanged();

      if (_currentPreviewCacheItem.HierarchyDocument != null &&
          _currentPreviewCacheItem.HierarchyDocument.Deleted == false &&
          UIStateService.Instance.SelectedHierarchySiteType != HierarchySiteType.Base)
      {
        Helper.CurrentDispatcher.Invoke(() =>
        {
          _notesViewModel = new Classification.PropertyTabs.ItemNotes.ViewModel();
          _notesViewModel.Initialize(_hierarchyProvider, _stateContext, _eventAggregator, PropertyTabHost.DocumentProperties);
          // Any IsDirty change notification marks the notes dirty, whatever the new value is.
          _notesViewModel.PropertyChanged += (s, e) =>
          {
            if (e.PropertyName == "IsDirty")
            {
              _notesIsDirty = true;
              Button_Cancel.RaiseCanExecuteChanged();
              Button_Save.RaiseCanExecuteChanged();
            }
          };

          _notesHierarchyItem = new HierarchyItem { ItemUri = _currentPreviewCacheItem.ItemUri };
          var c = _notesViewModel.GetViewControl(null, null, _notesHierarchyItem, _window) as Control;
          if (c != null)
          {
            NotesControl = c;
            NotesControlVisible = true;
          }
          else
          {
            NotesControl = null;
            NotesControlVisible = false;
          }
        });
      }
      else
      {
        NotesControl = null;
        NotesControlVisible = false;
      }
    }

    /// <summary>
    /// Returns false only on Cancel. Yes saves and No discards, and either way the notes count as
    /// clean afterwards, so callers may go on navigating or closing.
    /// </summary>
    public bool SaveNotes()
    {
      if (_notesIsDirty)
      {
        _keepWindowOpen = true;
        var result = CommonServices.CommonService.MessageBoxHelper.QueryYesNoCancel(_window, Localization.Preview_Question_SaveNotes);
        if (result == MessageBoxResult.Cancel)
        {
          _keepWindowOpen = false;
          return false; // user doesn't save - is not closed.
        }
        if (result == MessageBoxResult.Yes)
        {
          SaveNotesInternal();
        }
        _notesIsDirty = false; // it doesn't matter if it's saved or discarted -> is not dirty
        _keepWindowOpen = false;
      }

      return true;
    }

    /// <summary>
    /// Writes pending setting changes, if any, synchronously.
    /// </summary>
    public void SaveSettings()
    {
      if (_settingsProvider != null && _settingsProvider.IsDirty)
      {
        AsyncHelpers.RunSync(() => _settingsProvider.Save());
      }
    }

    /// <summary>
    /// If the SAVE command returns false, the dirty flag stays set, so Save and Cancel remain
    /// enabled.
    /// </summary>
    private void SaveNotesInternal()
    {
      if (_notesViewModel.ExecuteCommand("SAVE", _notesHierarchyItem))
      {
        _notesIsDirty = false;
        Button_Cancel.RaiseCanExecuteChanged();
        Button_Save.RaiseCanExecuteChanged();
      }
    }

    #endregion
  }
}
