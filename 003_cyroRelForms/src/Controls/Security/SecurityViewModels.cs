/*
 * Backs a WPF security panel that lists which users and groups hold which document and folder
 * rights on one item. It also holds small converters and data holders for security suggestion
 * rules. The main view model loads an access list from the hierarchy provider and turns each entry
 * into a row of checkable actions. It listens to every action's IsChecked changes to keep the
 * "allow all" box and the dirty flag in step, and pushes dirtiness up to the parent view model. On
 * save, GetAssignedRights turns the rows back into AssignedRights, adding implied view rights for
 * Read and re-adding rights the rows do not display.
 */
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Forms.View;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using workplace.AccessControlCommon;
using CommonServices = cyroRel.Common.WPF.CommonServices;
using AclInfo = Nornenia.Security.AclInfo;
using AclAssignmentType = workplace.AccessControlCommon.AclAssignmentType;

namespace cyroRel.Forms.Controls.Security;

/// <summary>
/// Row list, selection and "allow all" state for one item's access list. The command objects and
/// the parent view model must exist before any selection or load, because the SelectedSecurityInfo
/// and IsDirty setters use them.
/// </summary>
public class SecuritySelectorViewModel : ViewModelBase
{
    /// <summary>
    /// Set only by the constructor; ANDed into IsSecuritySelectorEnabled so a caller setting that
    /// property to true cannot re-enable the panel.
    /// </summary>
    private readonly bool _internalShouldSecuritySelectorEnabled = true;
    private readonly int _elementFormatId;
    private readonly bool _isFormat;
    private readonly string _itemUri;
    private readonly WindowType _windowType;

    private bool _isAllAllowedChecked;

    /// <summary>
    /// True only while IsAllAllowedChecked pushes its value into every action, so
    /// Aa_PropertyChanged ignores the burst of IsChecked events that causes.
    /// </summary>
    private bool _isAllAllowedChecking;

    private bool _isAllAllowedEnabled;

    /// <summary>
    /// Mirrored into the parent view model on every write through IsDirty.
    /// </summary>
    private bool _isDirty;

    private bool _isSecuritySelectorEnabled = true;

    /// <summary>
    /// Kept so GetCurrentAclAssignmentType can report the loaded assignment type; stays null in the
    /// design-time constructors and after a failed load.
    /// </summary>
    private AclInfo _loadedAcl;

    private Window _parentWindow;

    private SecurityControlViewModel _parentViewModel;

    private UserOrGroupSecurityVisual _selectedSecurityInfo;

    private ObservableCollection<UserOrGroupSecurityVisual> _securityInfos;

    private string _securityPermissionsText;

    private string _groupOrUserNamesText;

    #region Commands

    public DelegateCommand Button_Add { get; set; }
    public DelegateCommand Button_Remove { get; set; }
    public DelegateCommand Button_Delete { get; set; }

    #endregion Commands

    #region Methods

    /// <summary>
    /// Returns null when the entry has no document-rights set, which LoadAcl reads as "no document
    /// part", not as "no rights granted". Each flag is true only if the matching right is in the
    /// set.
    /// </summary>
    private DocumentRightAllowedActions ToDocumentRightAllowedActions(AssignedRights ass)
    {
        if (ass.DocumentRights == null)
            return null;
        var rights = ass.DocumentRights;
        return new DocumentRightAllowedActions
        {
            Doc_ChangeIsAllowed = rights.Contains(DocumentRights.ChangePermission),
            Doc_CopyAllowedIsAllowed = rights.Contains(DocumentRights.CopyIsAllowed),
            Doc_CreateIsAllowed = rights.Contains(DocumentRights.Create),
            Doc_CutIsAllowed = rights.Contains(DocumentRights.CutIsAllowed),
            Doc_DeleteIsAllowed = rights.Contains(DocumentRights.DeleteAllowed),
            Doc_ModifyAnnotationIsAllowed = rights.Contains(DocumentRights.ModifyAnnotation),
            Doc_ModifyIsAllowed = rights.Contains(DocumentRights.ModifyAllowed),
            Doc_OcrIsAllowed = rights.Contains(DocumentRights.OcrAllowed),
            Doc_PrintIsAllowed = rights.Contains(DocumentRights.PrintAllowed),
            Doc_ReadIsAllowed = rights.Contains(DocumentRights.Read),
            Doc_SaveIsAllowed = rights.Contains(DocumentRights.SaveIsAllowed),
            Doc_SendByEmailIsAllowed = rights.Contains(DocumentRights.SendByEmailIsAllowed),
            Doc_StartWorkflowIsAllowed = rights.Contains(DocumentRights.StartWorkflow),
            Doc_ViewAnnotationIsAllowed = rights.Contains(DocumentRights.ViewAnnotation),
            Doc_ViewContentsIsAllowed = rights.Contains(DocumentRights.ViewContents),
            Doc_ViewPDFIsAllowed = rights.Contains(DocumentRights.ViewPdf),
            Doc_ViewTiffIsAllowed = rights.Contains(DocumentRights.ViewTiff),
            Doc_SetReminderAllowed = rights.Contains(DocumentRights.SetReminder),
            Doc_ShareAllowed = rights.Contains(DocumentRights.Share)
        };
    }

    /// <summary>
    /// Same mapping for folder rights; a null set yields null so LoadAcl can build a document-only
    /// row.
    /// </summary>
    private FolderRightAllowedActions ToFolderRightAllowedActions(AssignedRights ass)
    {
        if (ass.FolderRights == null)
            return null;
        var rights = ass.FolderRights;
        return new FolderRightAllowedActions
        {
            Folder_ChangeFormatIsAllowed = rights.Contains(Nornenia.Security.FolderRights.ChangeFormat),
            Folder_ChangeIsAllowed = rights.Contains(Nornenia.Security.FolderRights.ChangePermissions),
            Folder_CreateIsAllowed = rights.Contains(Nornenia.Security.FolderRights.Create),
            Folder_DeleteIsAllowed = rights.Contains(Nornenia.Security.FolderRights.Delete),
            Folder_ExportIsAllowed = rights.Contains(Nornenia.Security.FolderRights.Export),
            Folder_ModifyIsAllowed = rights.Contains(Nornenia.Security.FolderRights.Modify),
            Folder_ReadIsAllowed = rights.Contains(Nornenia.Security.FolderRights.Read),
            Folder_SetReminderIsAllowed = rights.Contains(Nornenia.Security.FolderRights.SetReminder),
            Folder_ShareIsAllowed = rights.Contains(Nornenia.Security.FolderRights.Share),
            Folder_StartWorkflowIsAllowed = rights.Contains(Nornenia.Security.FolderRights.StartWorkflow),
            Folder_CreateExternalUser = rights.Contains(Nornenia.Security.FolderRights.CreateExternalUser)
        };
    }

    /// <summary>
    /// Rebuilds SecurityInfos from scratch and clears the dirty flag first, so loading is never
    /// counted as an edit. Each non-null entry gives at most one row. A user needs UserId &gt; 0;
    /// otherwise a group needs GroupId &gt; 0 or exactly -1. For example, UserId 0 with GroupId -1
    /// becomes a group row, and UserId 0 with GroupId 0 is dropped. The row holds both kinds of
    /// rights only when both sets exist. When showFolderRights is false, folder rights are dropped
    /// even if present.
    /// </summary>
    public void LoadAcl(List<AssignedRights> aclRights, bool showFolderRights)
    {
        IsDirty = false;
        var list = new List<UserOrGroupSecurityVisual>();

        if (aclRights != null)
            foreach (var ass in aclRights)
                if (ass != null)
                {
                    var docAllowedActions = ToDocumentRightAllowedActions(ass);
                    var folderAllowedActions = showFolderRights ? ToFolderRightAllowedActions(ass) : null;

                    UnifyUser unifyUser = null;
                    UnifyGroup unifyGroup = null;

                    // A positive UserId wins over any group id on the same entry.
                    if (ass.UserId > 0)
                        unifyUser = new UnifyUser(ass.UserId, ass.UserDisplayName);
                    else if (ass.GroupId > 0 || ass.GroupId == -1)
                        unifyGroup = new UnifyGroup(ass.GroupId, ass.GroupDisplayName);

                    // Both action sets present means a combined row; the else branch covers
                    // single-kind rows, and at most one of its four tests can match because only
                    // one principal is ever set.
                    if (docAllowedActions != null && folderAllowedActions != null && unifyUser != null)
                        list.Add(new UserOrGroupSecurityVisual(unifyUser, folderAllowedActions, docAllowedActions));
                    else if (docAllowedActions != null && folderAllowedActions != null && unifyGroup != null)
                        list.Add(new UserOrGroupSecurityVisual(unifyGroup, folderAllowedActions, docAllowedActions));
                    else
                    {
                        if (folderAllowedActions != null && unifyGroup != null)
                            list.Add(new UserOrGroupSecurityVisual(unifyGroup, folderAllowedActions));
                        if (folderAllowedActions != null && unifyUser != null)
                            list.Add(new UserOrGroupSecurityVisual(unifyUser, folderAllowedActions));
                        if (docAllowedActions != null && unifyUser != null)
                            list.Add(new UserOrGroupSecurityVisual(unifyUser, docAllowedActions));
                        if (docAllowedActions != null && unifyGroup != null)
                            list.Add(new UserOrGroupSecurityVisual(unifyGroup, docAllowedActions));
                    }
                }

        // Rows are sorted by Name before display.
        SecurityInfos = list.OrderBy(a => a.Name).ToObservableOrDefault();
        SetSecurityPermissionsText();
        // The first row is selected so the permissions text and "allow all" box reflect a real
        // row. Only then are handlers attached to every action of every row.
        if (SecurityInfos.Count >= 1)
        {
            SelectedSecurityInfo = SecurityInfos.FirstOrDefault();
            foreach (var ev in SecurityInfos)
            foreach (var a in ev.AllowedActions)
                a.PropertyChanged += Aa_PropertyChanged;
        }
    }

    /// <summary>
    /// Any user toggle of one action marks the list dirty and rechecks whether the whole selected
    /// row is now fully checked.
    /// </summary>
    private void Aa_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (string.Equals(e.PropertyName, "IsChecked", StringComparison.InvariantCultureIgnoreCase) &&
            !_isAllAllowedChecking)
        {
            IsDirty = true;
            CheckAllSelected();
        }
    }

    /// <summary>
    /// Writes the backing field rather than IsAllAllowedChecked, whose setter would push the value
    /// back into every action. A row with no actions counts as all checked, because All returns
    /// true on an empty sequence.
    /// </summary>
    public void CheckAllSelected()
    {
        if (SelectedSecurityInfo != null && SelectedSecurityInfo.AllowedActions != null)
        {
            var flag = SelectedSecurityInfo.AllowedActions.All(s => s.IsChecked);
            if (_isAllAllowedChecked != flag)
            {
                _isAllAllowedChecked = flag;
                Notify("IsAllAllowedChecked");
                Notify("IsSecuritySelectorEnabled");
            }
        }
    }

    /// <summary>
    /// Falls back to Standard when nothing was loaded.
    /// </summary>
    public AclAssignmentType GetCurrentAclAssignmentType()
    {
        if (_loadedAcl != null)
            return _loadedAcl.AclAssignmentType;
        return AclAssignmentType.Standard;
    }

    #endregion Methods

    #region Constructors

    [Obsolete("Design time contructor", true)]
    public SecuritySelectorViewModel()
        : this(null)
    {
    }

    /// <summary>
    /// Design-time only: builds four sample entries, two folder-only and two document-only, to fill
    /// the designer with rows. The parent view model is replaced by a fresh one when null, because
    /// IsDirty writes into it during LoadAcl.
    /// </summary>
    [Obsolete("Design time contructor", true)]
    public SecuritySelectorViewModel(SecurityControlViewModel parentViewModel)
    {
        SetGroupOrUserNamesText("testRuleName", true);
        Button_Add = new DelegateCommand(Button_Add_Execute, Button_Add_CanExecute);
        Button_Remove = new DelegateCommand(Button_Remove_Execute, Button_Remove_CanExecute);
        SecurityInfos = new ObservableCollection<UserOrGroupSecurityVisual>();
        _parentViewModel = parentViewModel ?? new SecurityControlViewModel();

        var rights = new List<AssignedRights>
        {
            new AssignedRights
            {
                FolderRights = new HashSet<Nornenia.Security.FolderRights> { Nornenia.Security.FolderRights.Modify },
                UserId = 42,
                UserDisplayName = "2-testUser42"
            },
            new AssignedRights
            {
                FolderRights = new HashSet<Nornenia.Security.FolderRights> { Nornenia.Security.FolderRights.Delete },
                GroupId = 43,
                GroupDisplayName = "2-testGroup43"
            },
            new AssignedRights
            {
                DocumentRights = new HashSet<DocumentRights> { DocumentRights.Read },
                UserId = 44,
                UserDisplayName = "3-testUser44"
            },
            new AssignedRights
            {
                DocumentRights = new HashSet<DocumentRights> { DocumentRights.Share },
                GroupId = 45,
                GroupDisplayName = "1-testGroup45"
            }
        };

        // After sorting, index 1 selects the second row; this needs at least two rows, and the
        // sample data gives four.
        LoadAcl(rights, true);
        SelectedSecurityInfo = SecurityInfos[1];
    }

    /// <summary>
    /// Fetches the item's access list synchronously by its URI. On failure it shows an error and
    /// returns with an empty list. The parent view model is assigned before LoadAcl because LoadAcl
    /// resets IsDirty, which writes to the parent.
    /// </summary>
    public SecuritySelectorViewModel(SecurityControlViewModel parentViewModel, Window parentWindow,
        WindowType windowType, string itemUri, bool isFolder, bool isFormat, int elementFormatId)
    {
        Button_Add = new DelegateCommand(Button_Add_Execute, Button_Add_CanExecute);
        Button_Remove = new DelegateCommand(Button_Remove_Execute, Button_Remove_CanExecute);
        SecurityInfos = new ObservableCollection<UserOrGroupSecurityVisual>();
        _isFormat = isFormat;
        _elementFormatId = elementFormatId;
        _parentViewModel = parentViewModel;

        var hierarchyResult = AsyncHelpers.RunSync(() =>
            _hierarchyProvider.Security_RepositoryGetSecurityAsync(itemUri));
        if (hierarchyResult.IsFailure)
        {
            CommonServices.CommonService.MessageBoxHelper.ShowFailure(_parentWindow,
                Localization.Security_Error_GetSecurity);
            return;
        }

        _loadedAcl = hierarchyResult.Result;

        LoadAcl(_loadedAcl.Rights, isFolder);
        _parentWindow = parentWindow;
        _windowType = windowType;
        _itemUri = itemUri;

        // The enum comparison uses underlying values, so any assignment type above Standard on a
        // document window locks the selector for the lifetime of this view model.
        if (_loadedAcl.AclAssignmentType > AclAssignmentType.Standard && _windowType == WindowType.Document)
            _internalShouldSecuritySelectorEnabled = false;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// The getter combines the settable flag with the constructor lock. The setter re-announces
    /// IsAllAllowedEnabled because that getter depends on this one.
    /// </summary>
    public bool IsSecuritySelectorEnabled
    {
        get => _isSecuritySelectorEnabled && _internalShouldSecuritySelectorEnabled;
        set
        {
            if (SetProperty(ref _isSecuritySelectorEnabled, value))
                Notify("IsAllAllowedEnabled");
        }
    }

    #region Security

    public ObservableCollection<UserOrGroupSecurityVisual> SecurityInfos
    {
        get => _securityInfos;
        set => SetProperty(ref _securityInfos, value);
    }

    /// <summary>
    /// The setter runs its follow-up steps on every assignment, even when the value is unchanged:
    /// it refreshes Remove's enabled state and the header text, and for a non-null row copies the
    /// row's IsEnabled into IsAllAllowedEnabled and re-syncs the "allow all" box. Setting null
    /// leaves the previous IsAllAllowedEnabled and box state in place.
    /// </summary>
    public UserOrGroupSecurityVisual SelectedSecurityInfo
    {
        get => _selectedSecurityInfo;
        set
        {
            SetProperty(ref _selectedSecurityInfo, value);
            Button_Remove.RaiseCanExecuteChanged();
            SetSecurityPermissionsText();
            if (_selectedSecurityInfo != null)
            {
                IsAllAllowedEnabled = _selectedSecurityInfo.IsEnabled;
                CheckAllSelected();
            }
        }
    }

    public string SecurityPermissionsText
    {
        get => _securityPermissionsText;
        set => SetProperty(ref _securityPermissionsText, value);
    }

    public string GroupOrUserNamesText
    {
        get => _groupOrUserNamesText;
        set => SetProperty(ref _groupOrUserNamesText, value);
    }

    /// <summary>
    /// Acts only when the value really changes and a row is selected. The guard flag stops each
    /// action's IsChecked event from re-running CheckAllSelected mid-loop. The list is then marked
    /// dirty once.
    /// </summary>
    public bool IsAllAllowedChecked
    {
        get => _isAllAllowedChecked;
        set
        {
            if (SetProperty(ref _isAllAllowedChecked, value) && SelectedSecurityInfo != null)
            {
                _isAllAllowedChecking = true;
                SelectedSecurityInfo.AllowedActions.Foreach(s => s.IsChecked = value);
                IsDirty = true;
                _isAllAllowedChecking = false;
            }
        }
    }

    /// <summary>
    /// Disabled whenever the whole selector is disabled, whatever the row says.
    /// </summary>
    public bool IsAllAllowedEnabled
    {
        get => _isAllAllowedEnabled && IsSecuritySelectorEnabled;
        set => SetProperty(ref _isAllAllowedEnabled, value);
    }

    /// <summary>
    /// The ids of users and groups already listed are passed to the picker. The dialog's nullable
    /// result counts as confirmed only when true. If the picker returns both a group and a user,
    /// the group is used. Element windows give the new row both folder and document actions;
    /// Document windows give it document actions only.
    /// </summary>
    public void Button_Add_Execute()
    {
        var array = SecurityInfos.Where(x => x.UnifyUser is not null).Select(x => x.UnifyUser.ID).ToArray();
        var array2 = SecurityInfos.Where(x => x.UnifyGroup is not null).Select(x => x.UnifyGroup.ID).ToArray();
        var sir = new SelectUserOrGroupWindow(_hierarchyProvider,
            SearchUserType.User | SearchUserType.AnyGroup, array, array2, _itemUri, true, false)
        {
            Owner = _parentWindow
        };
        var num = sir.ShowDialog();
        if (num.GetValueOrDefault())
        {
            var selectedUser = sir.SelectedUser;
            var selectedGroup = sir.SelectedGroup;
            UserOrGroupSecurityVisual userOrGroupSecurityVisual = null;
            if (selectedGroup != null)
            {
                switch (_windowType)
                {
                    case WindowType.Element:
                        userOrGroupSecurityVisual = new UserOrGroupSecurityVisual(selectedGroup,
                            new FolderRightAllowedActions(), new DocumentRightAllowedActions());
                        break;
                    case WindowType.Document:
                        userOrGroupSecurityVisual =
                            new UserOrGroupSecurityVisual(selectedGroup, new DocumentRightAllowedActions());
                        break;
                }
            }
            else if (selectedUser != null)
            {
                switch (_windowType)
                {
                    case WindowType.Element:
                        userOrGroupSecurityVisual = new UserOrGroupSecurityVisual(selectedUser,
                            new FolderRightAllowedActions(), new DocumentRightAllowedActions());
                        break;
                    case WindowType.Document:
                        userOrGroupSecurityVisual =
                            new UserOrGroupSecurityVisual(selectedUser, new DocumentRightAllowedActions());
                        break;
                }
            }

            // The handler is attached before the row is added and selected, so the row's first
            // toggle already marks the list dirty.
            foreach (var aa in userOrGroupSecurityVisual.AllowedActions) aa.PropertyChanged += Aa_PropertyChanged;
            SecurityInfos.Add(userOrGroupSecurityVisual);
            SelectedSecurityInfo = userOrGroupSecurityVisual;
            // Raised explicitly because adding to the collection does not change the property's
            // reference, so SetProperty would not announce it.
            Notify("SecurityInfos");
            IsDirty = true;
        }
    }

    public bool Button_Add_CanExecute()
    {
        return true;
    }

    /// <summary>
    /// After removal the first remaining row is selected, or null when the list is now empty. That
    /// also refreshes Remove's enabled state through the SelectedSecurityInfo setter.
    /// </summary>
    public void Button_Remove_Execute()
    {
        if (SelectedSecurityInfo != null)
        {
            SecurityInfos.Remove(SelectedSecurityInfo);
            SelectedSecurityInfo = SecurityInfos.ElementAtOrDefault(0);
            IsDirty = true;
            Notify("SecurityInfos");
        }
    }

    /// <summary>
    /// Rows marked not enabled cannot be removed even when selected.
    /// </summary>
    public bool Button_Remove_CanExecute()
    {
        return SelectedSecurityInfo != null && SelectedSecurityInfo.IsEnabled;
    }

    /// <summary>
    /// Builds one AssignedRights per row, copying the user or group id and display name. The rights
    /// sets are created on the row's first action, checked or not, so a row with any actions yields
    /// sets rather than null. Only checked actions are added. The type checks are exact, so
    /// subclasses of the two action visuals are not matched.
    /// </summary>
    public List<AssignedRights> GetAssignedRights()
    {
        var list = new List<AssignedRights>();
        if (SecurityInfos != null)
        {
            foreach (var usi in SecurityInfos)
            {
                var ass = new AssignedRights();
                if (usi.UnifyUser != null)
                {
                    ass.UserDisplayName = usi.UnifyUser.DisplayName;
                    ass.UserId = usi.UnifyUser.ID;
                }

                if (usi.UnifyGroup != null)
                {
                    ass.GroupDisplayName = usi.UnifyGroup.DisplayName;
                    ass.GroupId = usi.UnifyGroup.ID;
                }

                foreach (var aa in usi.AllowedActions)
                {
                    ass.FolderRights ??= [];
                    ass.DocumentRights ??= [];
                    if (!aa.IsChecked)
                        continue;

                    if (aa.GetType() == typeof(FolderRightsAllowedActionVisual))
                        ass.FolderRights.Add((aa as FolderRightsAllowedActionVisual).FolderRightsAllowedAction);
                    else if (aa.GetType() == typeof(DocumentRightsAllowedActionVisual))
                    {
                        var documentRight = (aa as DocumentRightsAllowedActionVisual).DocumentRightsAllowedAction;
                        ass.DocumentRights.Add(documentRight);
                        // Granting Read also grants ViewContents, ViewPdf, ViewTiff and
                        // OcrAllowed. For example, a row with only Read checked saves five
                        // document rights.
                        if (documentRight is DocumentRights.Read)
                        {
                            ass.DocumentRights.Add(DocumentRights.ViewContents);
                            ass.DocumentRights.Add(DocumentRights.ViewPdf);
                            ass.DocumentRights.Add(DocumentRights.ViewTiff);
                            ass.DocumentRights.Add(DocumentRights.OcrAllowed);
                        }
                    }
                }

                // Rights the row holds but does not display are added back, so saving does not
                // silently drop them.
                if (usi.NonVisibleDocumentRights != null)
                    foreach (var nonVisibleDocumentRight in usi.NonVisibleDocumentRights)
                        ass.DocumentRights.Add(nonVisibleDocumentRight);

                if (usi.NonVisibleFolderRights != null)
                    foreach (var nonVisibleFolderRight in usi.NonVisibleFolderRights)
                        ass.FolderRights.Add(nonVisibleFolderRight);

                list.Add(ass);
            }
        }

        return list;
    }

    /// <summary>
    /// True when an add, remove or bulk toggle set the dirty flag, or when any action anywhere
    /// reports IsCheckedChanged. The setter ignores its value, so the property can only be read in
    /// effect.
    /// </summary>
    public bool IsChanged
    {
        get
        {
            if (IsDirty)
                return true;
            if (SecurityInfos != null)
                foreach (var securityInfo in SecurityInfos)
                    for (var i = 0; i < securityInfo.AllowedActions.Count; i++)
                        if (securityInfo.AllowedActions[i].IsCheckedChanged)
                            return true;
            return false;
        }
        set { }
    }

    /// <summary>
    /// Every write goes to the parent view model as well, even when the value is unchanged. No
    /// change notification is raised here.
    /// </summary>
    public bool IsDirty
    {
        get => _isDirty;
        private set
        {
            _isDirty = value;
            _parentViewModel.IsDirty = _isDirty;
        }
    }

    #endregion Security

    #region misc

    /// <summary>
    /// Appends the group's Name, or failing that the user's DisplayName, to the localized header.
    /// With no selection, the header alone is shown.
    /// </summary>
    public void SetSecurityPermissionsText()
    {
        var text = Localization.Share_Permissions;
        if (SelectedSecurityInfo != null)
        {
            if (SelectedSecurityInfo.UnifyGroup != null)
                text = text + " " + SelectedSecurityInfo.UnifyGroup.Name;
            else if (SelectedSecurityInfo.UnifyUser != null)
                text = text + " " + SelectedSecurityInfo.UnifyUser.DisplayName;
        }

        SecurityPermissionsText = text;
    }

    /// <summary>
    /// The rule-specific caption is used only when there is a rule name and the view is advanced;
    /// otherwise the generic caption is used.
    /// </summary>
    public void SetGroupOrUserNamesText(string ruleName, bool isAdvanced)
    {
        if (string.IsNullOrEmpty(ruleName) || !isAdvanced)
            GroupOrUserNamesText = Localization.Share_GroupOrUserNames;
        else
            GroupOrUserNamesText = string.Format(Localization.SecurityRule_GroupOrUserNames, ruleName);
    }

    #endregion misc

    #endregion Properties
}

/// <summary>
/// Shows the OR caption for OR and the AND caption for every other operand value. The value must be
/// a boxed SecuritySuggestionMatchOperand, or the cast throws.
/// </summary>
public class SecuritySuggestionMatchOperandConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (SecuritySuggestionMatchOperand)value == SecuritySuggestionMatchOperand.OR
            ? Localization.ArchiveRule_MatchOperand_OR
            : Localization.ArchiveRule_MatchOperand_AND;
    }

    /// <summary>
    /// Returns its input unchanged; no caption is mapped back to an operand.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}

/// <summary>
/// Null becomes an empty string. DateTime and decimal are formatted with their parameterless
/// ToString, so the current thread culture applies rather than the culture argument.
/// </summary>
public class SecurityPatternConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
            return string.Empty;
        return value switch
        {
            DateTime value1 => value1.ToString(),
            decimal value1 => value1.ToString(),
            _ => value.ToString()
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}

/// <summary>
/// Splits the stored comma list, localizes each name and joins them one per line behind the
/// localized separator. For example, "A,B" becomes A's caption, a newline, a tab, the separator, a
/// space and B's caption. Names are not trimmed, so "A, B" passes " B" with its leading space.
/// </summary>
public class SecuritySuggestionMatchPropertiesConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
            return string.Empty;
        var array = value.ToString().Split(',');
        var list = new List<string>(array.Length);
        foreach (var source in array)
            list.Add(VisualSecuritySuggestionPatternDefinition.GetLocalizedSourceProperty(source));
        return string.Join("\n\t" + Localization.ArchiveRule_MatchProperty_Separator + " ", list);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}

/// <summary>
/// One suggestion rule as shown in the list: its patterns, how they combine, and the rights it
/// assigns.
/// </summary>
public class SecuritySuggestionMatchDefinition
{
    public bool IsChanged;

    public bool IsDefault;

    public SecurityRule Rule;
    public Guid ID { get; set; }

    public string Name { get; set; }

    public string AppliedRule { get; set; }

    public SecuritySuggestionMatchOperand MatchOperand { get; set; }

    public List<SecuritySuggestionPatternDefinition> Matches { get; set; }

    public List<AssignedRights> AssignedRights { get; set; }

    /// <summary>
    /// Lists each entry's group name then user name, skipping empty ones, separated by ", ". For
    /// example, an entry with group "G" and user "U" followed by one with only user "V" gives "G,
    /// U, V". A null list gives an empty string.
    /// </summary>
    public string AssignedNames
    {
        get
        {
            var list = new List<string>();
            if (AssignedRights != null)
            {
                foreach (var item in AssignedRights)
                {
                    if (!string.IsNullOrEmpty(item.GroupDisplayName)) list.Add(item.GroupDisplayName);
                    if (!string.IsNullOrEmpty(item.UserDisplayName)) list.Add(item.UserDisplayName);
                }

                return string.Join(", ", list);
            }

            return string.Empty;
        }
    }
}

public class SecuritySuggestionPatternDefinition
{
    public Guid ID { get; set; }

    public object Values { get; set; }

    public string MatchPropertiesPropertyName { get; set; }

    public string MatchPropertiesPropertyCaption { get; set; }

    public bool IsFolder { get; set; }

    public CustomFormats Format { get; set; }

    public string SearchOperator { get; set; }

    /// <summary>
    /// Always true; no pattern is ever reported as invalid.
    /// </summary>
    public bool IsValid => true;
}
