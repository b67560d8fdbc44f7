/*
 * Backs a dialog that shares an element or a document with users and groups, tracking edits and
 * writing them back through the hierarchy provider. The constructor resolves the linked item URI,
 * checks the Share right and builds the commands; Initialize must then run to load the user's
 * rights, any existing share, a default share name and its maximum length, and to snapshot the
 * starting state. Edits to the name, date, forever flag or permission checkboxes recompute IsDirty
 * against that snapshot, and IsValid from flags that the IDataErrorInfo indexer sets. Save blocks
 * on the provider to check name uniqueness, remove the old share and create the new one.
 */
using Infragistics.Windows.Editors;
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Classification.PropertyTabs;
using cyroRel.Forms.View;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Share
{
   public class ShareViewModel : ViewModelBase, IDataErrorInfo
   {
      #region Private fields

      /// <summary>
      /// Creates the share and its notifications in QueryAndCreateShare; built in the constructor
      /// over the same hierarchy provider this view model uses.
      /// </summary>
      private readonly IShareNotificationsBuilder _shareNotificationsBuilder;
      /// <summary>
      /// String form of _itemURI, kept in step with it by the constructor and reset by Save to the
      /// linked URI of the saved item.
      /// </summary>
      internal string _itemUri;
      /// <summary>
      /// Item URI of the share loaded by UpdateUIfromShare; Save removes the share at this URI
      /// before creating a new one, and skips removal while it is empty.
      /// </summary>
      internal string _existingShareItemUri;
      private readonly Window _owner;
      /// <summary>
      /// Chooses between element and document handling in Initialize, the Build methods, the add
      /// command and validation; other values get none of these branches.
      /// </summary>
      private readonly WindowType _windowType;

      private ItemURI _itemURI;
      /// <summary>
      /// False while "forever" is checked; drives the date editor colours and
      /// DateEditorFocused_CanExecute.
      /// </summary>
      private bool _isDateEditorEnabled;
      /// <summary>
      /// Shared name of the loaded share, or null for a new one, so that Save checks uniqueness
      /// only when the trimmed name differs from it case-insensitively.
      /// </summary>
      private string _initialShareAsName;
      /// <summary>
      /// True after an existing share was loaded; enables the delete command and makes Save remove
      /// the old share before recreating it.
      /// </summary>
      private bool _shareAlreadyExists;
      /// <summary>
      /// Set by the delete command; it alone makes the view model dirty and valid, and tells Save
      /// to remove the share and stop if no users or groups remain.
      /// </summary>
      private bool _shareShouldBeDeleted;

      /// <summary>
      /// Written by the indexer when WPF validates ShareAsName and read by updateIsValid, so
      /// IsValid reflects the last validation the view asked for.
      /// </summary>
      private bool _shareAsNameIsValid;
      private bool _selectedDateIsValid;
      private FolderRights _userFolderRights;
      private ElementShareInfo _elementShareInfo;
      private ElementShareInfo _originalElementShareInfo;
      private DocumentRights _userDocumentRights;
      private DocumentShareInfo _documentShareInfo;
      private DocumentShareInfo _originalDocumentShareInfo;

      /// <summary>
      /// Re-entrancy counter for updateIsChecked: nested calls made while it is above zero return
      /// at once.
      /// </summary>
      private int _inUpdateIsChecked;

      #endregion

      #region Public properties

      /// <summary>
      ///     Gets the add button command.
      /// </summary>
      /// <value>
      ///     The add button.
      /// </value>
      public DelegateCommand Button_Add { get; }

      /// <summary>
      ///     Gets the remove button command.
      /// </summary>
      /// <value>
      ///     The remove button.
      /// </value>
      public DelegateCommand Button_Remove { get; }

      /// <summary>
      ///     Gets the delete share custom command.
      /// </summary>
      /// <value>
      ///     The delete share custom command.
      /// </value>
      public PropertyTabCommand DeleteShareCustomCommand { get; }

      /// <summary>
      ///     Gets the date editor focused.
      /// </summary>
      /// <value>
      ///     The date editor focused.
      /// </value>
      public ICommand DateEditorFocused { get; }

      /// <summary>
      ///     Gets a value indicating whether [show no share permission message].
      /// </summary>
      /// <value>
      ///     <c>true</c> if [show no share permission message]; otherwise, <c>false</c>.
      /// </value>
      public bool ShowNoSharePermissionMessage
      {
         get => _showNoSharePermissionMessage;
         // SetProperty stores the value and raises change notification only when it differs from
         // the stored one.
         set => SetProperty(ref _showNoSharePermissionMessage, value);
      }

      /// <summary>
      ///     Gets a value indicating whether [show share].
      /// </summary>
      /// <value>
      ///     <c>true</c> if [show share]; otherwise, <c>false</c>.
      /// </value>
      public bool ShowShare
      {
         get => _showShare;
         set => SetProperty(ref _showShare, value);
      }

      /// <summary>
      ///     Gets the share as name.
      /// </summary>
      /// <value>
      ///     The share as name.
      /// </value>
      public string ShareAsName
      {
         get => _shareAsName;
         set
         {
            // Only a real change recomputes dirty and valid state, so rebinding the same text
            // costs nothing.
            if (SetProperty(ref _shareAsName, value))
            {
               updateIsDirty();
               updateIsValid();
               Notify(nameof(ShareInfos));
            }
         }
      }

      /// <summary>
      ///     Gets the share as name maxlength.
      /// </summary>
      /// <value>
      ///     The share as name maxlength.
      /// </value>
      public int ShareAsNameMaxLength
      {
         get => _shareAsNameMaxLength;
         private set => SetProperty(ref _shareAsNameMaxLength, value);
      }

      /// <summary>
      ///     Gets the text of the share permission.
      /// </summary>
      /// <value>
      ///     The text of the share permission.
      /// </value>
      public string SharePermissionsText
      {
         get => _sharePermissionsText;
         set => SetProperty(ref _sharePermissionsText, value);
      }

      /// <summary>
      ///     Gets the selected date.
      /// </summary>
      /// <value>
      ///     The selected date.
      /// </value>
      public DateTime? SelectedDate
      {
         get => _selectedDate;
         set
         {
            if (SetProperty(ref _selectedDate, value))
            {
               updateIsDirty();
               updateIsValid();
            }
         }
      }

      /// <summary>
      ///     Gets a value indicating whether this instance is forever checked.
      /// </summary>
      /// <value>
      ///     <c>true</c> if this instance is forever checked; otherwise, <c>false</c>.
      /// </value>
      public bool? IsForeverChecked
      {
         get => _isForeverChecked;
         set
         {
            // The result is kept so dirty and valid state are recomputed only on change, while the
            // editor state and notifications below always run.
            var changed = SetProperty(ref _isForeverChecked, value);

            // A null value counts as unchecked, which enables the date editor.
            if (_isForeverChecked.GetValueOrDefault())
            {
               _isDateEditorEnabled = false;
            }
            else
            {
               _isDateEditorEnabled = true;
            }

            Notify(nameof(DateEditorBackground));
            Notify(nameof(DateEditorForeground));
            // Re-announcing SelectedDate lets the bound editor re-read the date and its
            // validation, whose past-date rule depends on the forever flag.
            Notify(nameof(SelectedDate));

            if (changed)
            {
               updateIsDirty();
               updateIsValid();
            }
         }
      }

      public string DateEditorBackground
      {
         get
         {
            // Grey colours mark the editor as disabled while "forever" is checked.
            if (_isDateEditorEnabled)
            {
               return "White";
            }

            return "#e5e5e5";
         }
      }

      public string DateEditorForeground
      {
         get
         {
            if (_isDateEditorEnabled)
            {
               return "Black";
            }

            return "#6d6d6d";
         }
      }

      /// <summary>
      ///     Gets the share informations.
      /// </summary>
      /// <value>
      ///     The share informations.
      /// </value>
      public ObservableCollection<UserOrGroupShareInfoVisual> ShareInfos
      {
         get => _shareInfos;
         set
         {
            // Replacing the whole collection, as the delete command does, recomputes dirty and
            // valid state; adding to or removing from it does not, so callers of addVisual and
            // removeVisual do that themselves.
            if (SetProperty(ref _shareInfos, value))
            {
               updateIsDirty();
               updateIsValid();
            }
         }
      }

      /// <summary>
      ///     Gets the selected share information.
      /// </summary>
      /// <value>
      ///     The selected share information.
      /// </value>
      public UserOrGroupShareInfoVisual SelectedShareInfo
      {
         get => _selectedShareInfo;
         set
         {
            // A new selection refreshes the delete and remove commands' enabled state and the
            // permissions heading, which names the selected user or group.
            if (SetProperty(ref _selectedShareInfo, value))
            {
               DeleteShareCustomCommand.RaiseCanExecuteChanged();
               SetSharePermissionsText();
               Button_Remove.RaiseCanExecuteChanged();
            }
         }
      }

      /// <summary>
      ///     Gets a value indicating whether this instance is valid.
      /// </summary>
      /// <value>
      ///     <c>true</c> if this instance is valid; otherwise, <c>false</c>.
      /// </value>
      public bool IsValid
      {
         get => _isValid;
         private set => SetProperty(ref _isValid, value);
      }

      private void updateIsValid()
      {
         // While nothing has changed the dialog counts as valid, since there is nothing to save.
         if (IsDirty)
         {
            // Because && binds tighter than ||, a pending delete is valid on its own; otherwise at
            // least one user or group, a valid name, and either a valid date or "forever" checked
            // are all required.
            IsValid = ShareInfos.Count > 0 &&
                      _shareAsNameIsValid &&
                      (_selectedDateIsValid ||
                       (_isForeverChecked.HasValue && _isForeverChecked.Value)) ||
                      _shareShouldBeDeleted;
         }
         else
         {
            IsValid = true;
         }
      }

      /// <summary>
      ///     Gets a value indicating whether this instance is dirty. Returns true if the share information has changed.
      /// </summary>
      /// <value>
      ///     <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
      /// </value>
      public bool IsDirty
      {
         get => _isDirty;
         private set => SetProperty(ref _isDirty, value);
      }

      private void updateIsDirty()
      {
         // Any difference from the snapshot taken in Initialize, or a pending delete, marks the
         // dialog dirty.
         IsDirty = HasChanges() || _shareShouldBeDeleted;
      }

      #endregion

      #region Ctor

      /// <summary>
      ///     Initializes a new instance of the <see cref="ShareViewModel"/> class.
      /// </summary>
      /// <param name="itemURI">The item URI.</param>
      /// <param name="parentHierarchyElement">The parent hierarchy element.</param>
      /// <param name="windowType">Type of the window.</param>
      /// <param name="owner">The owner.</param>
      public ShareViewModel(ItemURI itemURI, HierarchyElement parentHierarchyElement, WindowType windowType, Window owner)
      {
         // The hierarchy provider comes from the base class and is passed on so the builder works
         // against the same source.
         _shareNotificationsBuilder = new ShareNotificationsBuilder(_hierarchyProvider);
         _owner = owner;

         // Without an explicit item the share targets the parent element itself.
         if (itemURI == null && parentHierarchyElement != null)
         {
            _itemURI = new ItemURI(parentHierarchyElement.ItemUri);
         }
         else
         {
            _itemURI = itemURI;
         }

         // Shortcuts are resolved to the item they link to, as Save does for the URI it receives,
         // so rights and shares are looked up on the real item.
         _itemURI = _itemURI?.GetLinkedItemUri();
         // Uses the implicit conversion from ItemURI to string to keep the string copy in step.
         _itemUri = _itemURI;

         // Returning here leaves ShowShare false, the commands null and ShareInfos unset, so only
         // the no-permission message can be shown.
         if (_itemURI == null || parentHierarchyElement == null)
         {
            ShowNoSharePermissionMessage = true;
            return;
         }

         _windowType = windowType;
         // Only element and document windows check a Share right; other window types fall through
         // and show the share UI.
         switch (_windowType)
         {
            case WindowType.Element:
               if (!_hierarchyProvider.Security_IsAllowed(_itemUri, FolderRights.Share))
               {
                  ShowNoSharePermissionMessage = true;
                  return;
               }
               break;
            case WindowType.Document:
               if (!_hierarchyProvider.Security_IsAllowed(_itemUri, DocumentRights.Share))
               {
                  ShowNoSharePermissionMessage = true;
                  return;
               }
               break;
         }

         ShowShare = true;

         Button_Add = new DelegateCommand(Button_Add_Execute, Button_Add_CanExecute);
         Button_Remove = new DelegateCommand(Button_Remove_Execute, Button_Remove_CanExecute);
         DeleteShareCustomCommand = new PropertyTabCommand("RemoveShareTabCommand", Localization.Share_Delete, Button_Delete_Execute, Button_Delete_CanExecute);
         DateEditorFocused = new DelegateCommand(DateEditorFocused_Execute, DateEditorFocused_CanExecute);

         // A new share defaults to expiring tomorrow; the forever flag and editor state are set
         // through fields so their setters do not run yet.
         SelectedDate = DateTime.Now.AddDays(1);
         _isForeverChecked = false;
         _isDateEditorEnabled = true;

         _shareInfos = new ObservableCollection<UserOrGroupShareInfoVisual>();

         // Shows the plain heading, since nothing is selected yet.
         SetSharePermissionsText();
      }

      #endregion

      #region Initialize

      /// <summary>
      /// Builds the permissions heading from the selected entry, appending the group's display name
      /// when it has one and otherwise the user's; with neither, the text keeps its previous value.
      /// </summary>
      private void SetSharePermissionsText()
      {
         var shareInfo = SelectedShareInfo;
         if (shareInfo == null)
         {
            SharePermissionsText = Localization.Share_Permissions;
            return;
         }

         if (shareInfo.UnifyGroup != null)
         {
            SharePermissionsText = $"{Localization.Share_Permissions} {_selectedShareInfo.UnifyGroup.DisplayName}";
         }
         else if (shareInfo.UnifyUser != null)
         {
            SharePermissionsText = $"{Localization.Share_Permissions} {_selectedShareInfo.UnifyUser.DisplayName}";
         }
      }

      /// <summary>
      ///     Initializes the specified new filen name.
      /// </summary>
      /// <param name="newFilenName">The new file name.</param>
      /// <param name="parentHierarchyElement">The parent hierarchy element.</param>
      public async Task Initialize(string newFilenName, HierarchyElement parentHierarchyElement)
      {
         // Stays empty when an existing share is loaded, so the name from that share is kept
         // instead of a derived default.
         var helpShareName = string.Empty;

         var efResult = await _hierarchyProvider.ElementFormat_GetByItemUriAsync(_itemURI);
         // A failed lookup leaves the format null; the maximum length is then taken through the
         // complete default element format.
         var ef = efResult.IsSuccess ? efResult.Result : null;
         var completeDefaultElementFormat = ElementFormat.GetCompleteDefaultElementFormat();

         switch (_windowType)
         {
            case WindowType.Element:

               var folderRightsResult = await _hierarchyProvider.Security_GetFolderRights(_itemUri);
               // Both right lists must be present; if either is missing or the call fails, folder
               // and document rights both fall back to NoAccess, which the visuals receive when
               // built.
               if (folderRightsResult.IsSuccess && folderRightsResult.Result?.DocumentRightList != null && folderRightsResult.Result?.FolderItemRightList != null)
               {
                  _userFolderRights = folderRightsResult.Result.FolderItemRightList.Rights;
                  _userDocumentRights = folderRightsResult.Result.DocumentRightList.Rights;
               }
               else
               {
                  _userFolderRights = FolderRights.NoAccess;
                  _userDocumentRights = DocumentRights.NoAccess;
               }

               _elementShareInfo = await CheckIfElementHasShareInfo(_itemURI);
               if (_elementShareInfo != null)
               {
                  UpdateUIfromShare(_elementShareInfo, _elementShareInfo.GroupPermissions, _elementShareInfo.UserPermissions);
               }
               else
               {
                  // Default name rules, e.g. with parent WebDavName "Projects" and new name
                  // "Plan": sharing the parent itself gives "Plan", sharing another item gives
                  // "Projects_Plan", and with no new name it is "Projects".
                  if (!string.IsNullOrEmpty(newFilenName))
                  {
                     if (string.Equals(parentHierarchyElement.ItemUri, _itemUri, StringComparison.InvariantCultureIgnoreCase))
                     {
                        helpShareName = newFilenName;
                     }
                     else
                     {
                        helpShareName = parentHierarchyElement.WebDavName + "_" + newFilenName;
                     }
                  }
                  else
                  {
                     helpShareName = parentHierarchyElement.WebDavName;
                  }
               }

               // The limit follows the WebDav name setting of the item's element format, or of the
               // complete default format when the item's format has none.
               ShareAsNameMaxLength = (ef.GetSetting(ElementField.WebDavName) ?? completeDefaultElementFormat.GetSetting(ElementField.WebDavName)).MaxLength;
               break;

            case WindowType.Document:
               var documentRightsResult = await _hierarchyProvider.Security_GetDocumentRights(_itemUri);
               if (documentRightsResult.IsSuccess && documentRightsResult.Result?.Rights != null)
               {
                  _userDocumentRights = documentRightsResult.Result.Rights;
               }
               else
               {
                  _userDocumentRights = DocumentRights.NoAccess;
               }

               _documentShareInfo = await CheckIfDocumentHasShareInfo(_itemURI);
               if (_documentShareInfo != null)
               {
                  // This assignment is replaced after the switch by a snapshot built from the
                  // loaded UI state, which is what HasChanges compares against.
                  _originalDocumentShareInfo = _documentShareInfo;
                  UpdateUIfromShare(_originalDocumentShareInfo, _documentShareInfo.GroupPermissions, _documentShareInfo.UserPermissions);

                  // The extension, including its leading dot, comes from the existing shared name,
                  // and the indexer later requires new names to keep it.
                  _extension = Path.GetExtension(_originalDocumentShareInfo.SharedName);
               }
               else
               {
                  // Without an existing share the extension comes from the new file name; for
                  // element windows _extension stays empty.
                  _extension = Path.GetExtension(newFilenName);

                  if (!string.IsNullOrEmpty(newFilenName))
                  {
                     helpShareName = parentHierarchyElement.WebDavName + "_" + newFilenName;
                  }
                  else
                  {
                     helpShareName = parentHierarchyElement.WebDavName;
                  }

               }

               ShareAsNameMaxLength = (ef.GetSetting(DocumentField.FileTitle) ?? completeDefaultElementFormat.GetSetting(DocumentField.FileTitle)).MaxLength;
               break;

            default:
               break;
         }

         // Names over the limit are cut so that the extension still fits, e.g. with a limit of 10
         // and extension ".pdf", "Projects_Plan.pdf" (17 chars) becomes "Projec" plus ".pdf", 10
         // chars; for elements the extension is empty and this is a plain cut.
         if (!string.IsNullOrEmpty(helpShareName))
         {
            if (helpShareName.Length > ShareAsNameMaxLength)
            {
               helpShareName = helpShareName.Substring(0, ShareAsNameMaxLength - _extension.Length) + _extension;
            }

            // Written to the field so the setter's dirty and valid updates do not run before the
            // snapshot below exists.
            _shareAsName = helpShareName?.Trim();
         }

         switch (_windowType)
         {
            case WindowType.Element:
               // The snapshot is built from the loaded or default state, so the dialog starts
               // clean and HasChanges reports only later edits.
               _originalElementShareInfo = BuildElementShareInfo();
               break;
            case WindowType.Document:
               _originalDocumentShareInfo = BuildDocumentShareInfo();
               break;
         }

         // Recomputed once now that the snapshot exists, so the initial state shows as not dirty.
         updateIsDirty();
         updateIsValid();
      }

      private async Task<ElementShareInfo> CheckIfElementHasShareInfo(ItemURI itemURI)
      {
         return await FindShare(() => _hierarchyProvider.Share_GetShareInfosElementsAsync(itemURI), itemURI);
      }

      private async Task<DocumentShareInfo> CheckIfDocumentHasShareInfo(ItemURI itemURI)
      {
         return await FindShare(() => _hierarchyProvider.Share_GetShareInfosDocumentsAsync(itemURI), itemURI);
      }

      /// <summary>
      /// Runs the provider call on the thread pool, then returns the first share whose non-empty
      /// item URI equals itemURI case-insensitively; a failed call, a null list or no match gives
      /// null.
      /// </summary>
      private static async Task<T> FindShare<T>(Func<Task<HierarchyProviderResult<List<T>>>> resultTask, ItemURI itemURI) where T : HierarchyItemShareInfo
      {
         var task = Task.Run(resultTask);
         await Task.WhenAll(task);

         var result = task.Result;
         if (result.IsSuccess && result.Result != null)
         {
            foreach (var item in result.Result)
            {
               if (!string.IsNullOrEmpty(item.ItemUri) && itemURI.Equals(new ItemURI(item.ItemUri), true, true, StringComparison.InvariantCultureIgnoreCase))
               {
                  return item;
               }
            }
         }

         return default(T);
      }

      /// <summary>
      ///     Updates the user interface from share.
      /// </summary>
      /// <typeparam name="TShare">The type of the share.</typeparam>
      /// <typeparam name="TAction">The type of the action.</typeparam>
      /// <param name="shareInfo">The share information.</param>
      /// <param name="groupPermissions">The group permissions.</param>
      /// <param name="userPermissions">The user permissions.</param>
      private void UpdateUIfromShare<TShare, TAction>(TShare shareInfo, Dictionary<UnifyGroup, TAction> groupPermissions, Dictionary<UnifyUser, TAction> userPermissions)
         where TShare : HierarchyItemShareInfo
         where TAction : HierarchyItemActionPermissions
      {
         // Loaded entries are built with false as the last argument, unlike entries added through
         // the add command, which pass true and are the ones the "only new" checkbox handlers act
         // on.
         foreach (var groupPermission in groupPermissions)
         {
            addVisual(new UserOrGroupShareInfoVisual(groupPermission.Key, groupPermission.Value, _userFolderRights, _userDocumentRights, false));
         }

         foreach (var userPermission in userPermissions)
         {
            addVisual(new UserOrGroupShareInfoVisual(userPermission.Key, userPermission.Value, _userFolderRights, _userDocumentRights, false));
         }

         _shareAlreadyExists = true;

         _initialShareAsName = shareInfo.SharedName;
         _existingShareItemUri = shareInfo.ItemUri;
         // Only the date parts are compared with the forever marker, so any time of day on that
         // date counts as forever.
         if (shareInfo.SharedUntil.Date == HierarchyItemShareInfo.SharedForever.Date)
         {
            _isForeverChecked = true;
            _isDateEditorEnabled = false;
         }
         else
         {
            // Goes through the setter, so dirty and valid state are recomputed from the date.
            SelectedDate = shareInfo.SharedUntil;
         }

         // Selection and name are written to fields, so no change notifications or command
         // refreshes are raised here.
         _selectedShareInfo = ShareInfos.FirstOrDefault();
         _shareAsName = _initialShareAsName;
      }

      #endregion

      #region Save

      /// <summary>
      ///     Saves the specified item URI.
      /// </summary>
      /// <returns><c>true</c> if the share was successfully saved; otherwise, <c>false</c>.</returns>
      public bool Save(string itemUri)
      {
         //get the real Element _itemUri that is linked from the shortcut
         var originalItemUri = new ItemURI(itemUri).GetLinkedItemUri();

         #region Check if share name is unique

         //check if the name has changed
         //if the name was changed we check if the new shareAsName already exists
         //if the name already exists we offer the recommended name 
         if (!string.Equals(_initialShareAsName, ShareAsName?.Trim(), StringComparison.InvariantCultureIgnoreCase))
         {
            // The provider call is run synchronously; a non-null result means the name is taken
            // and carries a recommended alternative.
            var taskForUniqueName = cyroRel.Utils.AsyncHelpers.RunSync(() => _hierarchyProvider.Share_CheckUniqueNameAsync(originalItemUri, ShareAsName?.Trim()));

            if (taskForUniqueName.IsFailure)
            {
               CommonService.MessageBoxHelper.ShowFailure(_owner, Localization.Share_Error_CheckUniqueShareName);
               return false;
            }

            if (taskForUniqueName.Result != null)
            {
               var dialogResult = CommonService.MessageBoxHelper.QueryYesNo(_owner, string.Format(Localization.Share_Question_RenameShareName, ShareAsName, taskForUniqueName.Result.RecommendedName));

               if (dialogResult)
               {
                  // Accepting the suggestion goes through the setter, so the name used below is
                  // the recommended one.
                  ShareAsName = taskForUniqueName.Result.RecommendedName;
               }
               else
               {
                  return false;
               }
            }
         }

         #endregion

         #region Check if ShareInfo have to be deleted

         bool shareWasDeleted = false;
         // An existing share is removed both for deletion and for any update, because Save then
         // creates the share again instead of editing it in place.
         if (_shareShouldBeDeleted || _shareAlreadyExists)
         {
            if (!string.IsNullOrEmpty(_existingShareItemUri))
            {
               var removeExistingShareResult = cyroRel.Utils.AsyncHelpers.RunSync(() => _hierarchyProvider.Share_RemoveShareAsync(_existingShareItemUri));

               if (removeExistingShareResult.IsFailure)
               {
                  CommonService.MessageBoxHelper.ShowFailure(_owner, Localization.Share_Error_DeleteShare);
                  return false;
               }
               else
               {
                  shareWasDeleted = true;
               }
            }
         }
         // The assignment expression resets both URI fields to the linked item, which the Build
         // methods use as the new share's item URI.
         _itemURI = new ItemURI(_itemUri = originalItemUri);

         // A delete with no remaining users or groups ends here; after a delete, any users or
         // groups added afterwards still lead to a new share below.
         if (_shareShouldBeDeleted && !(ShareInfos?.Any() ?? false))
         {
            return true;
         }

         #endregion

         #region Create Share and show/publish notification

         // With no users or groups and no delete, Save makes no provider call and still reports
         // success.
         if (ShareInfos != null && ShareInfos.Any())
         {
            // createNew is false only when an old share was removed, e.g. an update removes then
            // recreates with createNew false, while a first share uses true.
            var queryAndCreateShareResult = QueryAndCreateShare(createNew: !shareWasDeleted);

            // A null result, as QueryAndCreateShare returns for other window types, or an empty
            // string counts as a failed creation.
            if (queryAndCreateShareResult == null || queryAndCreateShareResult.IsFailure || string.IsNullOrEmpty(queryAndCreateShareResult.Result))
            {
               CommonService.MessageBoxHelper.ShowFailure(_owner, Localization.Share_Error_CreateShare);
               return false;
            }
         }

         #endregion

         return true;
      }

      /// <summary>
      /// Builds the share info for the current window type and hands it with the snapshot from
      /// Initialize to the notifications builder, which creates the share.
      /// </summary>
      private HierarchyProviderResult<string> QueryAndCreateShare(bool createNew)
      {
         //is share element?
         switch (_windowType)
         {
            case WindowType.Element:

               var elementShareInfo = BuildElementShareInfo();
               return _shareNotificationsBuilder.CreateShare(_owner, createNew, _originalElementShareInfo, elementShareInfo);

            case WindowType.Document:

               var documentShareInfo = BuildDocumentShareInfo();
               return _shareNotificationsBuilder.CreateShare(_owner, createNew, _originalDocumentShareInfo, documentShareInfo);
         }

         return null;
      }

      /// <summary>
      /// Returns null outside document windows, which lets HasChanges compare both share kinds
      /// without checking the window type.
      /// </summary>
      private DocumentShareInfo BuildDocumentShareInfo()
      {
         if (_windowType != WindowType.Document || ShareInfos == null)
         {
            return null;
         }

         var documentShareInfo = new DocumentShareInfo
         {
            SharedName = ShareAsName?.Trim(),
            SharedUntil = GetShareUntil(),
            ItemUri = _itemUri
         };

         // Users are keyed by their details and groups by converted group details; an entry with
         // neither is left out, and the add command keeps the same user or group from being listed
         // twice.
         foreach (var shareInfo in ShareInfos)
         {
            if (shareInfo.UserDetails != null)
            {
               var documentAllowedActions = CreateDocumentAllowedActions(shareInfo.AllowedActions);
               documentShareInfo.UserDetailsPermissions.Add(shareInfo.UserDetails, documentAllowedActions);
            }
            else if (shareInfo.UnifyGroup != null)
            {
               var documentAllowedActions = CreateDocumentAllowedActions(shareInfo.AllowedActions);
               documentShareInfo.GroupDetailsPermissions.Add(shareInfo.UnifyGroup.ToGroupDetails(), documentAllowedActions);
            }
         }

         return documentShareInfo;
      }

      /// <summary>
      /// Each visual is cast to DocumentAllowedActionVisual; actions other than read and modify
      /// leave the defaults of a new DocumentAllowedActions unchanged.
      /// </summary>
      private static DocumentAllowedActions CreateDocumentAllowedActions(ObservableCollection<AllowedActionVisual> allowedActionsVisual)
      {
         var documentAllowedActions = new DocumentAllowedActions();

         foreach (DocumentAllowedActionVisual allowedActionit in allowedActionsVisual)
         {
            switch (allowedActionit.DocumentAllowedAction)
            {
               case DocumentAllowedActionsVisual.Read:
                  documentAllowedActions.ReadIsAllowed = allowedActionit.IsChecked;
                  break;
               case DocumentAllowedActionsVisual.ModifyDocument:
                  documentAllowedActions.ModifyDocumentIsAllowed = allowedActionit.IsChecked;
                  break;
            }
         }

         return documentAllowedActions;
      }

      private ElementShareInfo BuildElementShareInfo()
      {
         // Returns null outside element windows, matching BuildDocumentShareInfo.
         if (_windowType != WindowType.Element || ShareInfos == null)
         {
            return null;
         }

         var elementShareInfo = new ElementShareInfo
         {
            SharedName = ShareAsName?.Trim(),
            SharedUntil = GetShareUntil(),
            ItemUri = _itemUri
         };

         foreach (var shareInfo in ShareInfos)
         {
            if (shareInfo.UserDetails != null)
            {
               var elementAllowedActions = CreateElementAllowedActions(shareInfo.AllowedActions);
               elementShareInfo.UserDetailsPermissions.Add(shareInfo.UserDetails, elementAllowedActions);
            }
            else if (shareInfo.UnifyGroup != null)
            {
               var elementAllowedActions = CreateElementAllowedActions(shareInfo.AllowedActions);
               elementShareInfo.GroupDetailsPermissions.Add(shareInfo.UnifyGroup.ToGroupDetails(), elementAllowedActions);
            }
         }

         return elementShareInfo;
      }

      /// <summary>
      /// Copies the checkbox state of the five known element actions into a new
      /// ElementAllowedActions; each visual is cast to ElementAllowedActionVisual and other actions
      /// are ignored.
      /// </summary>
      private static ElementAllowedActions CreateElementAllowedActions(ObservableCollection<AllowedActionVisual> allowedActionsVisual)
      {
         var elementAllowedActions = new ElementAllowedActions();

         foreach (ElementAllowedActionVisual allowedActionit in allowedActionsVisual)
         {
            switch (allowedActionit.ElementAllowedAction)
            {
               case ElementAllowedActionsVisual.Read:
                  elementAllowedActions.ReadIsAllowed = allowedActionit.IsChecked;
                  break;
               case ElementAllowedActionsVisual.CreateNewChildElements:
                  elementAllowedActions.CreateNewChildElementIsAllowed = allowedActionit.IsChecked;
                  break;
               case ElementAllowedActionsVisual.CreateNewChildDocuments:
                  elementAllowedActions.CreateNewChildDocumentIsAllowed = allowedActionit.IsChecked;
                  break;
               case ElementAllowedActionsVisual.DeleteChildElements:
                  elementAllowedActions.DeleteChildElementsIsAllowed = allowedActionit.IsChecked;
                  break;
               case ElementAllowedActionsVisual.DeleteChildDocuments:
                  elementAllowedActions.DeleteChildDocumentsIsAllowed = allowedActionit.IsChecked;
                  break;
            }
         }

         return elementAllowedActions;
      }

      /// <summary>
      /// Forever yields the shared marker date; otherwise the share lasts to the end of the chosen
      /// day, e.g. a date picked with a time of 09:15 becomes that day at 23:59:59.
      /// </summary>
      private DateTime GetShareUntil()
      {
         if (IsForeverChecked.GetValueOrDefault())
         {
            return HierarchyItemShareInfo.SharedForever;
         }

         // Convert.ToDateTime turns a cleared date into DateTime.MinValue rather than throwing.
         var shareUntil = Convert.ToDateTime(SelectedDate);
         return shareUntil.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
      }

      /// <summary>
      /// Each side compares a fresh build with its snapshot; in a given window only one kind is
      /// built, the other comparing null with null.
      /// </summary>
      private bool HasChanges()
      {
         return
           !_originalDocumentShareInfo.EqualsTo(BuildDocumentShareInfo()) ||
           !_originalElementShareInfo.EqualsTo(BuildElementShareInfo());
      }

      #endregion

      #region Commands

      private bool Button_Add_CanExecute()
      {
         return true;
      }

      private void Button_Add_Execute()
      {
         // Users and groups already listed are passed as forbidden, so the picker cannot offer a
         // duplicate.
         var forbiddenUsers = ShareInfos.Where(x => x.UnifyUser != null).Select(x => x.UnifyUser.ID).ToArray();
         var forbiddenGroups = ShareInfos.Where(x => x.UnifyGroup != null).Select(x => x.UnifyGroup.ID).ToArray();

         var selectUserOrGroupWindow = new SelectUserOrGroupWindow(_hierarchyProvider, SearchUserType.User | SearchUserType.AnyGroup, forbiddenUsers, forbiddenGroups, _itemUri, false, false);

         Helper.SetWindowOwner(selectUserOrGroupWindow);
         var dialogResult = selectUserOrGroupWindow.ShowDialog();

         // A cancelled or closed picker gives false or null and adds nothing.
         if (dialogResult.GetValueOrDefault())
         {
            var selectedUser = selectUserOrGroupWindow.SelectedUser;
            var selectedGroup = selectUserOrGroupWindow.SelectedGroup;

            UserOrGroupShareInfoVisual createdVisual = null;

            // A selected group wins over a selected user; the allowed-actions type follows the
            // window type, with all flags left at their defaults.
            if (selectedGroup != null)
            {
               if (_windowType == WindowType.Element)
               {
                  createdVisual = new UserOrGroupShareInfoVisual(selectedGroup, new ElementAllowedActions(), _userFolderRights, _userDocumentRights, true);
               }
               else if (_windowType == WindowType.Document)
               {
                  createdVisual = new UserOrGroupShareInfoVisual(selectedGroup, new DocumentAllowedActions(), _userFolderRights, _userDocumentRights, true);
               }
            }
            else if (selectedUser != null)
            {
               if (_windowType == WindowType.Element)
               {
                  createdVisual = new UserOrGroupShareInfoVisual(selectedUser, new ElementAllowedActions(), _userFolderRights, _userDocumentRights, true);
               }
               else if (_windowType == WindowType.Document)
               {
                  createdVisual = new UserOrGroupShareInfoVisual(selectedUser, new DocumentAllowedActions(), _userFolderRights, _userDocumentRights, true);
               }
            }

            // Adding to the collection does not pass through the ShareInfos setter, so dirty and
            // valid state are recomputed explicitly afterwards.
            addVisual(createdVisual);
            SelectedShareInfo = createdVisual;

            updateIsDirty();
            updateIsValid();

            Notify(nameof(ShareInfos));
         }
      }

      /// <summary>
      /// Hooks each action of the visual into dirty tracking and the shared checkbox handlers
      /// before adding it; each lambda captures its own action key.
      /// </summary>
      private void addVisual(UserOrGroupShareInfoVisual visual)
      {
         foreach (var action in visual.AllowedActions)
         {
            action.PropertyChanged += userUserOrGroupShareInfoVisual_PropertyChangedTracker;

            action.IsCheckedOnlyNewGet = () => IsCheckedOnlyNewGet(action.Action);
            action.IsCheckedOnlyNewSet = value => IsCheckedOnlyNewSet(action.Action, value);
            action.IsCheckedAllGet = () => IsCheckedAllGet(action.Action);
            action.IsCheckedAllSet = value => IsCheckedAllSet(action.Action, value);
         }

         ShareInfos.Add(visual);
      }

      /// <summary>
      /// Removes the visual first, then unhooks the handlers and delegates that addVisual set, so a
      /// removed entry can no longer change dirty state, and finally disposes it.
      /// </summary>
      private void removeVisual(UserOrGroupShareInfoVisual visual)
      {
         ShareInfos.Remove(visual);

         foreach (var action in visual.AllowedActions)
         {
            action.IsCheckedOnlyNewGet = null;
            action.IsCheckedOnlyNewSet = null;
            action.IsCheckedAllGet = null;
            action.IsCheckedAllSet = null;
            action.PropertyChanged -= userUserOrGroupShareInfoVisual_PropertyChangedTracker;
         }

         visual.Dispose();
      }

      /// <summary>
      /// Checkbox edits only recompute IsDirty; IsValid is left to the next validation or list
      /// change.
      /// </summary>
      private void userUserOrGroupShareInfoVisual_PropertyChangedTracker(object sender, PropertyChangedEventArgs e)
      {
         updateIsDirty();
      }

      private bool? IsCheckedOnlyNewGet(object action)
      {
         return calculateIsChecked(
            ShareInfos.Where(i => i.IsNew),
            action);
      }

      /// <summary>
      /// A null value requested by a three-state checkbox is ignored and reported as handled; other
      /// values are applied only to entries marked new.
      /// </summary>
      private bool IsCheckedOnlyNewSet(object action, bool? value)
      {
         if (!value.HasValue)
         {
            return true;
         }
         return updateIsChecked(ShareInfos.Where(i => i.IsNew), action, value.Value);
      }

      private bool? IsCheckedAllGet(object action)
      {
         return calculateIsChecked(
            ShareInfos,
            action);
      }

      private bool IsCheckedAllSet(object action, bool? value)
      {
         if (!value.HasValue)
         {
            return true;
         }
         return updateIsChecked(ShareInfos, action, value.Value);
      }

      /// <summary>
      /// SingleOrDefault expects at most one action with the given key per entry; entries without
      /// it are skipped, and no matching action at all yields null.
      /// </summary>
      private bool? calculateIsChecked(IEnumerable<UserOrGroupShareInfoVisual> shareInfos, object action)
      {
         var allowedActions =
            shareInfos.Select(i => i.AllowedActions.SingleOrDefault(a => Equals(a.Action, action)))
               .Where(a => a != null)
               .ToArray();

         if (allowedActions.Length == 0)
         {
            return null;
         }

         var isCheckedArray = allowedActions.Select(a => (bool?)a.IsChecked).ToArray();

         return isCheckedArray.Aggregate(aggregateIsChecked);
      }

      /// <summary>
      /// True only when both are true and false only when both are false; once null, it stays null,
      /// e.g. [true, true, false] gives true then null.
      /// </summary>
      private bool? aggregateIsChecked(bool? x, bool? y)
      {
         if (x.GetValueOrDefault() && y.GetValueOrDefault())
         {
            return true;
         }
         if (false == x && false == y)
         {
            return false;
         }
         return null;
      }

      private bool updateIsChecked(IEnumerable<UserOrGroupShareInfoVisual> shareInfos, object action, bool value)
      {
         try
         {
            // Setting IsChecked below can lead back here through the checkbox handlers; nested
            // calls return false at once, and the finally block always restores the counter.
            if (Interlocked.Increment(ref _inUpdateIsChecked) > 1)
            {
               return false;
            }

            var allowedActions =
               shareInfos.Select(i => i.AllowedActions.SingleOrDefault(a => Equals(a.Action, action)))
                  .Where(a => a != null)
                  .ToArray();

            // Returning false means nothing changed, which also covers a key no entry has.
            if (allowedActions.Length == 0)
            {
               return false;
            }

            var changed = false;

            allowedActions.Foreach(
               a =>
               {
                  if (a.IsChecked != value)
                  {
                     a.IsChecked = value;
                     changed = true;
                  }
               });

            return changed;
         }
         finally
         {
            Interlocked.Decrement(ref _inUpdateIsChecked);
         }
      }

      private bool Button_Remove_CanExecute()
      {
         return _selectedShareInfo != null;
      }

      private void Button_Remove_Execute()
      {
         // The guard repeats the CanExecute check because the method can be called without it.
         if (Button_Remove_CanExecute())
         {
            removeVisual(_selectedShareInfo);
            // Selects the first remaining entry, or null when the list is now empty, which
            // disables the remove command again.
            SelectedShareInfo = ShareInfos.ElementAtOrDefault(0);

            updateIsDirty();
            updateIsValid();
         }
      }

      private bool Button_Delete_CanExecute()
      {
         return _shareAlreadyExists;
      }

      private void Button_Delete_Execute()
      {
         // The flag is set before the list is replaced, so the setter's dirty and valid updates
         // already see a pending delete.
         _shareShouldBeDeleted = true;
         SelectedShareInfo = null;
         // Clearing this disables the delete command, so one delete per loaded share is offered.
         _shareAlreadyExists = false;
         ShareInfos = new ObservableCollection<UserOrGroupShareInfoVisual>();

         DeleteShareCustomCommand.RaiseCanExecuteChanged();
         updateIsDirty();
         updateIsValid();

         //update delete and tab button commands
         CommandManager.InvalidateRequerySuggested();
      }

      private bool DateEditorFocused_CanExecute()
      {
         // The command is available only while "forever" has disabled the date editor.
         return !_isDateEditorEnabled;
      }

      private void DateEditorFocused_Execute()
      {
         _isDateEditorEnabled = true;
         // Going through the setter also re-enables the editor and recomputes dirty and valid
         // state when the flag changes.
         IsForeverChecked = false;

         Notify(nameof(IsForeverChecked));
         Notify(nameof(DateEditorBackground));
         Notify(nameof(DateEditorForeground));
      }

      #endregion

      #region Error Handling

      /// <summary>
      ///     Unused.
      /// </summary>
      [Obsolete("Not used in WPF!", true)]
      public string Error => null;

      /// <summary>
      ///     Gets the <see cref="System.String" /> with the specified column name.
      /// </summary>
      /// <value>
      ///     The error.
      /// </value>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1043:Use Integral Or String Argument For Indexers", Justification = "Neccessary for error handling")]
      public string this[string columnName]
      {
         // WPF calls this for each validated bound property; an empty string means no error, and
         // the name and date cases also record the validity flags that updateIsValid reads.
         get
         {
            var result = string.Empty;

            switch (columnName)
            {
               case nameof(ShareAsName):

                  // break leaves the outer switch here, so _shareAsNameIsValid is not written on
                  // this path.
                  if (string.IsNullOrWhiteSpace(ShareAsName))
                  {
                     result = Localization.Share_ShareAsName_Empty;
                     break;
                  }

                  if (ShareAsName.Length > ShareAsNameMaxLength)
                  {
                     result = Localization.Share_ShareAsName_TooLong;
                  }
                  else
                  {
                     // Elements must be valid folder names; documents must be valid file names and
                     // keep the loaded extension exactly, e.g. with ".pdf", "Report.PDF" is
                     // rejected because the comparison is case-sensitive.
                     switch (_windowType)
                     {
                        case WindowType.Element:
                           if (!PathHelper.IsValidFolderName(ShareAsName))
                           {
                              result = Localization.Share_ShareAsName_NotAllowedCharacters;
                           }
                           break;
                        case WindowType.Document:
                           if (!PathHelper.IsValidFileName(ShareAsName))
                           {
                              result = Localization.Share_ShareAsName_NotAllowedCharacters;
                           }
                           else if (Path.GetExtension(ShareAsName) != _extension)
                           {
                              result = string.Format(Localization.Share_ShareAsName_ExtensionMissing, _extension);
                           }

                           break;
                     }
                  }

                  _shareAsNameIsValid = string.IsNullOrEmpty(result);
                  break;

               case nameof(SelectedDate):

                  if (false == IsForeverChecked)
                  {
                     // Only the date part is compared, so choosing today is allowed; a cleared
                     // date counts as past. When IsForeverChecked is null or true, no date check
                     // is done.
                     if (SelectedDate.GetValueOrDefault().Date < DateTime.Now.Date)
                     {
                        result = Localization.Share_SelectedDate_Past;
                     }
                  }

                  _selectedDateIsValid = string.IsNullOrEmpty(result);
                  break;
            }

            // Each validation recomputes dirty and valid state, so IsValid follows the flags just
            // set.
            updateIsDirty();
            updateIsValid();

            return result;
         }
      }
      #endregion

      /// <summary>
      /// Holds the extension with its leading dot as Path.GetExtension returns it; empty for
      /// element shares.
      /// </summary>
      private string _extension = string.Empty; // (.pdf .png)

      private string _shareAsName;
      private int _shareAsNameMaxLength;
      private string _sharePermissionsText;
      private DateTime? _selectedDate;
      private bool? _isForeverChecked;
      private ObservableCollection<UserOrGroupShareInfoVisual> _shareInfos;
      private UserOrGroupShareInfoVisual _selectedShareInfo;
      private bool _showNoSharePermissionMessage;
      private bool _showShare;
      /// <summary>
      /// Starts valid, so a freshly opened dialog is not blocked before Initialize runs.
      /// </summary>
      private bool _isValid = true;
      private bool _isDirty;
   }
}
