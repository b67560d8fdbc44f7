/*
 * Backs a WPF dialog that lists the users and groups holding rights on one item URI and lets the
 * user add or remove entries on the item's extended ACL. LoadedAsync first loads the extended ACL
 * and then the regular ACL through the hierarchy provider, turning each right into a
 * UserOrGroupVisual for the two bound collections. Add and Remove edit AdditionalAssignedInfos,
 * flagging new entries as Added and recording removed ids. OK then runs SaveAndClose on a
 * background task, which folds these edits into the ACL objects and passes them to the save
 * methods. Provider calls share one SemaphoreHandler, and bound state is changed through
 * DispatcherHelper.InvokeUi.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.AssignMailbox;

public class AssignMailboxViewModel : BindableBase, IDisposable
{
	private AssignMailboxView AssignWindow { get; }

	private IHierarchyProvider HierarchyProvider { get; }

	/// <summary>
	/// Every provider call in this class runs inside a using block on _lock.EnterAsync(), so the
	/// entry is released even when the call throws; it is null on the design-time instance, which
	/// Dispose allows for.
	/// </summary>
	private readonly SemaphoreHandler _lock;

	internal string ItemUri { get; }

	private static readonly ILogger _log = Log.ForContext<AssignMailboxViewModel>();

	/// <summary>
	/// Supplied by the owning view; may return a UnifyUser, UnifyGroup, UserDetails or
	/// GroupDetails, and any other type is ignored by Button_Add_Execute.
	/// </summary>
	private Func<object> GetSelectedUser { get; }

	public Action CloseWindow { get; set; }

	public Action CloseWindowOK { get; set; }

	private Nornenia.Security.AclInfo Acl { get; set; }

	private ObservableCollection<UserOrGroupVisual> _evaluatedAssignedInfos;

	/// <summary>
	/// Group ids removed through Button_Remove since the dialog opened; only the extended-ACL
	/// UpdateAcl reads them when saving.
	/// </summary>
	private List<int> RemovedGroups { get; }

	private List<int> RemovedUsers { get; }

	public ObservableCollection<UserOrGroupVisual> EvaluatedAssignedInfos
	{
		get => _evaluatedAssignedInfos;
		set => SetProperty(ref _evaluatedAssignedInfos, value);
	}

	private ExtendedAcl ExtendedAcl { get; set; }

	private ObservableCollection<UserOrGroupVisual> _additionalAssignedInfos;

	public ObservableCollection<UserOrGroupVisual> AdditionalAssignedInfos
	{
		get => _additionalAssignedInfos;
		set => SetProperty(ref _additionalAssignedInfos, value);
	}

	private UserOrGroupVisual _selectedAssignedInfo;

	public UserOrGroupVisual SelectedAssignedInfo
	{
		get => _selectedAssignedInfo;
		set
		{
			SetProperty(ref _selectedAssignedInfo, value);
			// The Remove button's enabled state depends on the selection, so it is re-queried
			// here; this is why the constructors create the commands before anything sets this
			// property.
			Button_Remove.RaiseCanExecuteChanged();
		}
	}

	private bool _loading;

	public bool Loading
	{
		get => _loading;
		set => SetProperty(ref _loading, value);
	}

	public DelegateCommand Button_Add { get; }

	/// <summary>
	/// Adding is allowed only after LoadExtendedSecurity has produced an ExtendedAcl; LoadedAsync
	/// re-raises CanExecuteChanged once that field is set.
	/// </summary>
	public bool Button_Add_CanExecute()
	{
		// Additional assigned users only for extended Acl items
		if (ExtendedAcl == null)
		{
			return false;
		}

		return true;
	}

	public void Button_Add_Execute()
	{
		if (GetSelectedUser == null)
		{
			return;
		}

		var selectedObject = GetSelectedUser.Invoke();
		if (selectedObject == null)
		{
			return;
		}

		UserOrGroupVisual newUserGroup;
		// Unify types are first copied into new UserDetails or GroupDetails objects, so the stored
		// PrincipalInfo is always one of those two types.
		switch (selectedObject)
		{
			case UnifyUser user:
				newUserGroup = NewUserOrGroupVisual(NewUser(user.ID, user.DisplayName));
				break;
			case UserDetails user:
				newUserGroup = NewUserOrGroupVisual(user);
				break;
			case UnifyGroup group:
				newUserGroup = NewUserOrGroupVisual(NewGroup(group.ID, group.DisplayName));
				break;
			case GroupDetails group:
				newUserGroup = NewUserOrGroupVisual(group);
				break;
			default:
				return;
		}

		// Check if it exists
		var exists = false;
		// The duplicate check runs only when the selection is itself a UserDetails or
		// GroupDetails, comparing it with each existing PrincipalInfo using !=; a match skips the
		// add entirely.
		switch (selectedObject)
		{
			case UserDetails user:
				foreach (var au in AdditionalAssignedInfos)
				{
					if (au.PrincipalInfo != user)
					{
						continue;
					}

					exists = true;
					break;
				}

				break;
			case GroupDetails group:
				foreach (var au in AdditionalAssignedInfos)
				{
					if (au.PrincipalInfo != group)
					{
						continue;
					}

					exists = true;
					break;
				}

				break;
		}

		if (!exists)
		{
			// Added marks the entry for UpdateAcl, which turns only Added entries into new
			// full-access rights on save.
			newUserGroup.Added = true;
			AdditionalAssignedInfos.Add(newUserGroup);
			SelectedAssignedInfo = newUserGroup;
		}
	}

	public DelegateCommand Button_Remove { get; }

	public bool Button_Remove_CanExecute()
	{
		// Entries with HasError, such as load-failure messages, cannot be removed; a null
		// selection also disables the button.
		return SelectedAssignedInfo is { HasError: false };
	}

	public void Button_Remove_Execute()
	{
		if (SelectedAssignedInfo == null)
		{
			return;
		}

		if (SelectedAssignedInfo.PrincipalInfo is UserDetails user)
		{
			// The id is recorded even for an entry added in this session, and the extended-ACL
			// UpdateAcl later checks whether the same principal is still listed before removing
			// it.
			RemovedUsers.Add(user.Id);
		}

		if (SelectedAssignedInfo.PrincipalInfo is GroupDetails group)
		{
			RemovedGroups.Add(group.Id);
		}

		AdditionalAssignedInfos.Remove(SelectedAssignedInfo);
		// Selection moves to the first remaining entry, or null when the list is empty, which in
		// turn disables Remove.
		SelectedAssignedInfo = AdditionalAssignedInfos.ElementAtOrDefault(0);
	}

	public DelegateCommand Button_OK { get; }

	public bool Button_OK_CanExecute()
	{
		return true;
	}

	public void Button_OK_Execute()
	{
		Loading = true;

		// Saving runs on the thread pool so the dialog stays responsive while Loading shows
		// progress; the returned task is discarded.
		_ = Task.Run(SaveAndClose);
	}

	private async Task<bool> SaveAndClose()
	{
		// Set to false by a failed save, which keeps the window open; an exception leaves it true,
		// so the finally block still closes the window.
		bool canClose = true;
		try
		{
			// Save ACL
			if (Acl != null)
			{
				// The regular ACL is updated without removal lists, so only Added entries in
				// EvaluatedAssignedInfos can change its rights.
				UpdateAcl(EvaluatedAssignedInfos, Acl, null, null);

				bool success = await SaveAcl(ItemUri, Acl.Rights);
				if (!success)
				{
					canClose = false;
				}
			}

			// Save extended ACL
			if (ExtendedAcl != null)
			{
				UpdateAcl(AdditionalAssignedInfos, ExtendedAcl, RemovedGroups, RemovedUsers);

				bool success = await SaveExtendedAcl(ExtendedAcl);
				if (!success)
				{
					canClose = false;
				}
			}

			return canClose;
		}
		finally
		{
			// This runs on a background thread, so the bound Loading property and the window are
			// touched only through the UI dispatcher.
			DispatcherHelper.InvokeUi(() =>
			{
				return Loading = false;
			});

			await Task.Delay(25);

			if (canClose)
			{
				DispatcherHelper.InvokeUi(AssignWindow.Close);
			}
		}
	}

	public DelegateCommand Button_Cancel { get; }

	public bool Button_Cancel_CanExecute()
	{
		return true;
	}

	public void Button_Cancel_Execute()
	{
		AssignWindow.Close();
	}

	private UserDetails NewUser(int id, string name)
	{
		return new UserDetails
		{
			Id = id, Name = name, DisplayName = name
		};
	}

	private GroupDetails NewGroup(int id, string name)
	{
		return new GroupDetails
		{
			Id = id, Name = name, DisplayName = name
		};
	}

	private UserOrGroupVisual NewUserOrGroupVisual(UserDetails user)
	{
		return new UserOrGroupVisual(user, false);
	}

	private UserOrGroupVisual NewUserOrGroupVisual(GroupDetails group)
	{
		return new UserOrGroupVisual(group, false);
	}

	private UserOrGroupVisual NewUserOrGroupVisual(string errorMessage)
	{
		return new UserOrGroupVisual(errorMessage);
	}

	[Obsolete("Design Time Contructor", true)]
	public AssignMailboxViewModel()
	{
		// Sample data for the XAML designer; the Obsolete error flag makes any call from code fail
		// to compile.
		ItemUri = "nornenia-item://hierarchy=50@path=76$8920262";

		Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
		Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
		Button_Add = new DelegateCommand(Button_Add_Execute, Button_Add_CanExecute);
		Button_Remove = new DelegateCommand(Button_Remove_Execute, Button_Remove_CanExecute);

		// The error-message entry shows how a failed load looks in the list.
		var principals = new[]
		{
			NewUserOrGroupVisual(NewUser(42, "2-testUser42")), NewUserOrGroupVisual(NewGroup(43, "2-testGroup43")), NewUserOrGroupVisual(NewUser(44, "3-testUser44")),
			NewUserOrGroupVisual(NewGroup(45, "1-testGroup45")), NewUserOrGroupVisual("error"),
		};

		AdditionalAssignedInfos = principals.ToObservableOrDefault();
		SelectedAssignedInfo = AdditionalAssignedInfos.ElementAtOrDefault(1);

		var assignedInfos = new[]
		{
			NewUserOrGroupVisual(NewUser(46, "2-testUser46")), NewUserOrGroupVisual(NewGroup(47, "2-testGroup47")), NewUserOrGroupVisual(NewUser(48, "3-testUser48")),
			NewUserOrGroupVisual(NewGroup(49, "1-testGroup49")),
		};

		EvaluatedAssignedInfos = assignedInfos.ToObservableOrDefault();
	}

	public AssignMailboxViewModel(IHierarchyProvider provider, AssignMailboxView assignWindow, Func<object> getUser, string itemUri, string name)
	{
		// Initial state is Loading = true with empty collections; LoadedAsync must be called
		// afterwards to fill them and clear Loading.
		_lock = new SemaphoreHandler(_log, nameof(AssignMailboxViewModel), 1, 30);

		HierarchyProvider = provider;
		AssignWindow = assignWindow;
		ItemUri = itemUri;
		RemovedGroups = new List<int>();
		RemovedUsers = new List<int>();

		Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
		Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
		Button_Add = new DelegateCommand(Button_Add_Execute, Button_Add_CanExecute);
		Button_Remove = new DelegateCommand(Button_Remove_Execute, Button_Remove_CanExecute);

		GetSelectedUser = getUser;
		AdditionalAssignedInfos = new ObservableCollection<UserOrGroupVisual>();
		EvaluatedAssignedInfos = new ObservableCollection<UserOrGroupVisual>();

		Loading = true;
	}

	public async Task LoadedAsync()
	{
		try
		{
			// ExtendedAcl is only for items that are in Nornenia
			var (extendedAcl, principals) = await LoadExtendedSecurity(ItemUri);
			ExtendedAcl = extendedAcl;
			// Entries are sorted by Name before they are added, and the add runs on the UI thread
			// because the collection is bound.
			DispatcherHelper.InvokeUi(() => principals
				.OrderBy(a => a.Name).ForEach(p => AdditionalAssignedInfos.Add(p)));

			var (acl, principals2) = await LoadSecurity(ItemUri);
			Acl = acl;
			DispatcherHelper.InvokeUi(() => principals2
				.OrderBy(a => a.Name).ForEach(p => EvaluatedAssignedInfos.Add(p)));

			// Button_Add depends on ExtendedAcl, which has only now been set, so both commands are
			// re-queried.
			DispatcherHelper.InvokeUi(Button_Add.RaiseCanExecuteChanged);
			DispatcherHelper.InvokeUi(Button_Remove.RaiseCanExecuteChanged);
		}
		finally
		{
			// In finally so the busy indicator clears even when a load throws.
			DispatcherHelper.InvokeUi(() => Loading = false);
		}
	}

	private async Task<(AclInfo, List<UserOrGroupVisual>)> LoadSecurity(string itemUri)
	{
		HierarchyProviderResult<AclInfo> result;
		var assignedInfos = new List<UserOrGroupVisual>();
		using (await _lock.EnterAsync())
		{
			result = await HierarchyProvider.Security_RepositoryGetSecurityAsync(itemUri);
		}
		if (result.IsSuccess && result.Result != null)
		{
			var securityDefinition = result.Result;

			foreach (var assigned in securityDefinition.Rights)
			{
				// A right with both ids yields one user and one group entry, and a right with
				// neither id yields nothing.
				if (assigned.UserId > 0)
				{
					var user = NewUser(assigned.UserId, assigned.UserDisplayName);
					var user2 = NewUserOrGroupVisual(user);
					DispatcherHelper.InvokeUi(() => assignedInfos.Add(user2));
				}
				if (assigned.GroupId > 0)
				{
					var group = NewGroup(assigned.GroupId, assigned.GroupDisplayName);
					var group2 = NewUserOrGroupVisual(group);
					DispatcherHelper.InvokeUi(() => assignedInfos.Add(group2));
				}

				// Add a short delay to give the UI some wiggle room
				await Task.Delay(25);
			}
			return (securityDefinition, assignedInfos);
		}

		// On failure the returned ACL is null, so SaveAndClose skips the regular save, and the
		// list holds one error entry carrying the exception message.
		_log.Error(result.Exception, "Failed to get the Security definition for itemUri={ItemUri}", itemUri);

		DispatcherHelper.InvokeUi(() =>
		{
			assignedInfos.Add(NewUserOrGroupVisual("Failed to get Security: " + result.Exception?.Message));
		});

		return (null, assignedInfos);
	}

	/// <summary>
	/// Appends one right with full document and folder access per non-error Added entry, then
	/// removes, for each listed id, the first right whose GroupId or UserId matches.
	/// </summary>
	private static void UpdateAcl(
		ObservableCollection<UserOrGroupVisual> assignedInfos,
		AclInfo aclInfo,
		List<int> removedGroups,
		List<int> removedUsers)
	{
		// PrincipalRights or GroupRights to save
		foreach (var assigned in assignedInfos.Where(a => !a.HasError))
		{
			// Add
			if (assigned.Added)
			{
				var newRight = new AssignedRights
				{
					DocumentRights =
					[
						DocumentRights.FullAccess
					],
					FolderRights =
					[
						FolderRights.FullAccess
					],
				};

				if (assigned.PrincipalInfo is UserDetails user)
				{
					newRight.UserId = user.Id;
					newRight.UserDisplayName = user.DisplayName;
				}
				else if (assigned.PrincipalInfo is GroupDetails group)
				{
					newRight.GroupId = group.Id;
					newRight.GroupDisplayName = group.DisplayName;
				}

				aclInfo.Rights.Add(newRight);
			}
		}

		// Remove

		if (removedGroups != null)
		{
			foreach (var oneItem in removedGroups)
			{
				var right = aclInfo.Rights.Find(x => x.GroupId == oneItem);
				if (right != null)
				{
					aclInfo.Rights.Remove(right);
				}
			}
		}

		if (removedUsers != null)
		{
			foreach (var oneItem in removedUsers)
			{
				// Find returns only the first match, so an id that appears in several rights loses
				// one of them per occurrence in the list.
				var right = aclInfo.Rights.Find(x => x.UserId == oneItem);
				if (right != null)
				{
					aclInfo.Rights.Remove(right);
				}
			}
		}
	}

	private Task<bool> SaveAcl(string itemUri, List<AssignedRights> rights)
	{
		return Task.FromResult(true);
	}

	private async Task<(ExtendedAcl, List<UserOrGroupVisual>)> LoadExtendedSecurity(string itemUri)
	{
		HierarchyProviderResult<ExtendedAcl> extendedResult;
		var extendedAssignedInfos = new List<UserOrGroupVisual>();
		// We are only interested in ExtendedAcls on items that are in Nornenia, i.e. files and folders
		var tenantId = HierarchyProvider.GetCurrentTenantIdSync().Value;
		// The extended lookup always uses ItemType.File together with the current tenant id.
		var itemType = ItemType.File;
		using (await _lock.EnterAsync())
		{
			extendedResult = await HierarchyProvider.Security_RepositoryGetExtendedSecurityAsync(tenantId, itemType, itemUri);
		}
		if (extendedResult.IsSuccess)
		{
			// A successful call that returns no ACL still yields an empty ExtendedAcl for this
			// tenant, type and URI, so adding principals stays possible.
			var extendedAcl = extendedResult.Result ?? new ExtendedAcl(tenantId, itemType, itemUri);

			foreach (var principal in extendedAcl.PrincipalRights)
			{
				if (principal.UserId > 0)
				{
					var user = NewUser(principal.UserId, principal.UserDisplayName);
					var ugv = NewUserOrGroupVisual(user);
					DispatcherHelper.InvokeUi(() => extendedAssignedInfos.Add(ugv));
				}
				if (principal.GroupId > 0)
				{
					var group = NewGroup(principal.GroupId, principal.GroupDisplayName);
					var ugv = NewUserOrGroupVisual(group);
					DispatcherHelper.InvokeUi(() => extendedAssignedInfos.Add(ugv));
				}

				// Add a short delay to give the UI some wiggle room
				await Task.Delay(25);
			}

			return (extendedAcl, extendedAssignedInfos);
		}

		_log.Error(extendedResult.Exception, "Failed to get the Extended Security definition for itemUri=" + ItemUri, itemUri);

		DispatcherHelper.InvokeUi(() =>
		{
			extendedAssignedInfos.Add(NewUserOrGroupVisual("Failed to get Extended Security: " + extendedResult.Exception?.Message));
		});

		return (null, extendedAssignedInfos);
	}

	/// <summary>
	/// Unlike the AclInfo overload, new rights go through AddOrUpdatePrincipalRights, so an Added
	/// principal that already has a right gets its entry updated rather than duplicated.
	/// </summary>
	private static void UpdateAcl(
		ObservableCollection<UserOrGroupVisual> assignedInfos,
		ExtendedAcl extendedAcl,
		List<int> removedGroups = null,
		List<int> removedUsers = null)
	{
		// PrincipalRights or GroupRights to save
		foreach (var assigned in assignedInfos.Where(a => !a.HasError))
		{
			// Add
			if (assigned.Added)
			{
				if (assigned.PrincipalInfo is UserDetails user)
				{
					var newRight = ExtendedPrincipalRights.GetPrincipalFullRights(AclPrincipalType.UserOrGroup, user.Id, null, true);
					extendedAcl.AddOrUpdatePrincipalRights(newRight);
				}
				else if (assigned.PrincipalInfo is GroupDetails group)
				{
					var newRight = ExtendedPrincipalRights.GetPrincipalFullRights(AclPrincipalType.UserOrGroup, null, group.Id, true);
					extendedAcl.AddOrUpdatePrincipalRights(newRight);
				}
			}
		}

		// Remove
		if (removedGroups != null)
		{
			foreach (var oneItem in removedGroups)
			{
				var right = extendedAcl.PrincipalRights.Find(x => x.GroupId == oneItem && x.PrincipalType == AclPrincipalType.UserOrGroup);
				// A removed id is kept if the principal is still in the list; for example,
				// removing user 42 and adding it again leaves 42 in RemovedUsers, but its right
				// survives because the re-added entry is present.
				if (right != null && !assignedInfos.Any(a => a.PrincipalInfo is GroupDetails g && g.Id == oneItem))
				{
					extendedAcl.PrincipalRights.Remove(right);
				}
			}
		}

		if (removedUsers != null)
		{
			foreach (var oneItem in removedUsers)
			{
				var right = extendedAcl.PrincipalRights.Find(x => x.UserId == oneItem && x.PrincipalType == AclPrincipalType.UserOrGroup);
				if (right != null && !assignedInfos.Any(a => a.PrincipalInfo is UserDetails u && u.Id == oneItem))
				{
					extendedAcl.PrincipalRights.Remove(right);
				}
			}
		}
	}

	private async Task<bool> SaveExtendedAcl(ExtendedAcl extendedAcl)
	{
		using (await _lock.EnterAsync())
		{
			// Only the result's IsSuccess flag reaches SaveAndClose, where false keeps the dialog
			// open.
			return (await HierarchyProvider.Security_RepositorySetExtendedSecurityAsync(extendedAcl)).IsSuccess;
		}
	}

	#region IDisposable Support

	private bool isDisposed;

	/// <summary>
	/// isDisposed makes repeated Dispose calls do nothing after the first.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!isDisposed)
		{
			if (disposing)
			{
				_lock?.Dispose();
			}
			isDisposed = true;
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	#endregion IDisposable Support
}
