/*
 * Provides the view and view model for a single reminder (follow-up) entry in the add-reminder
 * dialog. The view model wraps the Reminder held by its base class. The constructor either fills a
 * new Reminder with defaults from the current user and the settings, or keeps a clone of an
 * existing one in ReminderOldValue. It also uses security rights to decide whether the recipient
 * and the entry may be changed, and it can start a breadcrumb lookup that the Breadcrumb getter
 * waits on. Changing the selected receiver rewrites the recipient ids and reruns the notification
 * rules. Validation goes through the IDataErrorInfo indexer, which stores messages in an
 * ErrorCollector and derives IsValid from it.
 */
using Infragistics.Controls.Editors;
using cyroRel.Common.WPF;
using System.Windows;
using System.Windows.Controls;
using Nornenia.Unify.Common;
using Infragistics.Controls.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Service;
using UserType = cyroRel.API.Service.UserType;

namespace cyroRel.Forms.Controls.ReminderAdd {
using Resources = cyroRel.Resources;
	/// <summary>
	/// Interaktionslogik für ReminderItemControl.xaml
	/// </summary>
	public partial class ReminderItemControl : UserControl {
		private ReminderItemViewModel ViewModel => (ReminderItemViewModel) DataContext;


		public ReminderItemControl() {
			InitializeComponent();

			Helper.FixCalendar(this.ReminderDateEditor);
		}

		/// <summary>
		/// Clearing the selected item and setting it back gives the editor a real change after the
		/// list has loaded, so the stored selection is applied again.
		/// </summary>
		private void ReceiversList_Loaded(object sender, RoutedEventArgs e) {
			var selectedReceiver = receiversEditor.SelectedItem as UserOrGroupVisual;
			receiversEditor.SelectedItem = null;
			receiversEditor.SelectedItem = selectedReceiver;


		}

	}

	/// <remarks>
	/// Ähnliches ViewModel:
	/// ExportViewModel
	/// </remarks>
	public partial class ReminderItemViewModel : ReminderItemViewModelBase, System.ComponentModel.IDataErrorInfo {
		private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<ReminderItemViewModel>();

		private AddReminderViewModel _viewModel;

		private ErrorCollector _errorCollector;
		
		/// <summary>
		/// The notification checkboxes are validated as one group, so an error on one of them is
		/// copied to the others or cleared from them.
		/// </summary>
		private readonly List<string> _checkedPropertyNames = new List<string>() { 
			"IsCheckedCalendar", 
			"IsCheckedMail", 
			"IsCheckedTask",
			"IsCheckedCustomAction", 
		};
		private readonly List<string> _reasonPropertyNames = new List<string>() { "Reason" };
		/// <summary>
		/// Holds the breadcrumb lookup while it runs. BreadcrumbReceived sets it back to null, and
		/// the Breadcrumb getter waits on it while it is non-null.
		/// </summary>
		private Task _getBreadcrumbTask = null;

		public string ItemName;
		
		/// <summary>
		/// A null dbReminder means a new entry: the base class gets a fresh Reminder, which the
		/// first branch below fills with defaults.
		/// </summary>
		public ReminderItemViewModel(AddReminderViewModel viewModel, ErrorCollectorTracker tracker, Nornenia.Unify.Common.Reminder dbReminder = null) : base(dbReminder ?? new Nornenia.Unify.Common.Reminder()) {
			this._viewModel = viewModel;
			this._errorCollector = new ErrorCollector(this.GetType(), tracker);
			
			this.ItemName = viewModel.ItemName;
			Button_Delete = new DelegateCommand(Button_Delete_Execute);
			_receivers = _viewModel.Receivers;

			// This is a synchronous call, so the constructor blocks until the current user's
			// details are loaded.
			var userDetails = _hierarchyProvider.GetCurrentUserDetailsSync();
			if (dbReminder == null) {
				// A new reminder is due one day later at the same time, e.g. created Monday 10:00,
				// due Tuesday 10:00.
				Reminder.ReminderDate = DateTime.Now.AddDays(1);
				Reminder.ItemUri = _viewModel.ItemURI?.ShortUrl;
				Reminder.Reason = string.Empty;
				Reminder.Priority = ReminderPriority.Normal;

				// The three channels are read from the settings, with true passed to Convert as
				// the fallback.
				Reminder.IsCheckedCalendar = MainViewModel.MainSettingsProvider.Convert<bool>(SettingsName.ReminderByCalendar, true);
				Reminder.IsCheckedMail = MainViewModel.MainSettingsProvider.Convert<bool>(SettingsName.ReminderByMail, true);
				Reminder.IsCheckedTask = MainViewModel.MainSettingsProvider.Convert<bool>(SettingsName.ReminderByTask, true);
				Reminder.RecipientGroupId = null;
				Reminder.RecipientUserId = userDetails.Id;
				Reminder.CreationDate = DateTime.Now;
				Reminder.CreatorID = userDetails.Id;
				// The name comes from the receiver entry of user type whose id matches the current
				// user. It is null when the list is null or has no such entry.
				Reminder.LastModifiedUserDisplayName = _receivers?.FirstOrDefault(IsUserId(userDetails.Id))?.Name;
				Reminder.LastModifiedUserId = userDetails.Id;
				Reminder.LastModifiedDate = DateTime.Now;

				// A null old value marks a new entry, and CheckShowWarning then never shows the
				// warning.
				ReminderOldValue = null;
			}
			else {
				// This clone is the baseline that CheckShowWarning compares the current checkboxes
				// against.
				ReminderOldValue = dbReminder.Clone();
			}
			
			IsDirty = HasChanges;

			// Without an item URI the reminder is not tied to a document or folder, so recipient
			// and content are open to change.
			if (Reminder.ItemUri == null) {
				// set the "global" follow up
				RecipientChoiceAllowed = true;
				IsEditable = true;
			}
			else {
				// is user allowed to change recipient?
				bool rechoice;

				// The Admin right on the document or folder allows choosing a different recipient;
				// any other kind of item never allows it.
				if (Reminder.IsDocument) {
					rechoice = _hierarchyProvider.Security_IsAllowed(Reminder.ItemUri, Nornenia.Security.DocumentRights.Admin);
				}
				else if (Reminder.IsFolder) {
					rechoice = _hierarchyProvider.Security_IsAllowed(Reminder.ItemUri, Nornenia.Security.FolderRights.Admin);
				}
				else {
					rechoice = false;
				}

				RecipientChoiceAllowed = rechoice;
				// The entry is editable by its creator or by a user holding that Admin right. Both
				// operands are bool, so | evaluates both sides and gives the same result as ||.
				IsEditable = Reminder.CreatorID == userDetails.Id | rechoice;
				// we ask for an existing follow up, get it's link URI
				if (Reminder.Breadcrumb==null) {
					// The lookup is not awaited; its continuation writes the breadcrumb into the
					// reminder once the request finishes.
					_getBreadcrumbTask = _hierarchyProvider.BreadCrumb_GetAsync(Reminder.ItemURI).ContinueWith(resTask => BreadcrumbReceived(resTask.Result));	
				}
			}


			// If both ids were set, the user match assigned afterwards wins. When no entry
			// matches, SelectedReceiver becomes null.
			if(Reminder.RecipientGroupId != null)
				SelectedReceiver = _receivers.FirstOrDefault(IsGroupId((int) Reminder.RecipientGroupId));
			if(Reminder.RecipientUserId != null)
				SelectedReceiver = _receivers.FirstOrDefault(IsUserId((int) Reminder.RecipientUserId));

			// Notification types can only be edited when the reminder is addressed to the current
			// user.
			IsNotificationTypeEditable = SelectedRecipientIsSelf();
		}

		/// <summary>
		/// Entries without a UserGroupDTO never match, and neither do user entries that happen to
		/// share the id.
		/// </summary>
		private Func<UserOrGroupVisual, bool> IsGroupId(int groupId) {
			return userOrGroupVis => userOrGroupVis.UserGroupDTO != null && userOrGroupVis.UserGroupDTO.Type == UserType.Group
			                         && userOrGroupVis.UserGroupDTO.Id == groupId;
		}

		private Func<UserOrGroupVisual, bool> IsUserId(int userId) {
			return userOrGroupVis => userOrGroupVis.UserGroupDTO != null && userOrGroupVis.UserGroupDTO.Type == UserType.User
																			 && userOrGroupVis.UserGroupDTO.Id == userId;
		}

		private bool SelectedRecipientIsSelf() {
			return SelectedReceiver != null && SelectedReceiver.UserGroupDTO != null
				&& SelectedReceiver.UserGroupDTO.Type == UserType.User
				&& SelectedReceiver.UserGroupDTO.Id == _hierarchyProvider.GetCurrentUserIdOrAnonymousSync();
		}


		/// <summary>
		/// NotificationTypeEditable == true, wenn Notification für sich selbst gesetzt werden kann
		/// </summary>
		protected override void processNotificationLogic() {
			// Nothing changes unless a receiver with a UserGroupDTO is selected.
			if(SelectedReceiver != null && SelectedReceiver.UserGroupDTO != null) {
				if(SelectedReceiver.UserGroupDTO.Type == UserType.User && SelectedReceiver.UserGroupDTO.Id == _hierarchyProvider.GetCurrentUserIdOrAnonymousSync()) {
					// Notification options are unlocked when an editable entry that had them
					// locked now targets the current user. Entries not yet in the database reload
					// the channel defaults from the settings, while existing ones keep their
					// stored flags.
					if (IsEditable && !IsNotificationTypeEditable) { // von einem Nutzer an dem nicht Admin eine Erinnerung eingestellt hat
						IsMailEditable = true;
						IsNotificationTypeEditable = true;
						if (!IsDBEntry) {
							IsCheckedCalendar = MainViewModel.MainSettingsProvider
								.Convert<bool>(SettingsName.ReminderByCalendar, true);
							IsCheckedMail = MainViewModel.MainSettingsProvider
								.Convert<bool>(SettingsName.ReminderByMail, true);
							IsCheckedTask = MainViewModel.MainSettingsProvider
								.Convert<bool>(SettingsName.ReminderByTask, true);
						}
						CheckShowWarning();
					}
				}
				else if (IsEditable) {
					// For another user or a group only mail remains: calendar and task are
					// switched off and the type choice is locked.
					IsCheckedCalendar = false;
					IsCheckedTask = false;
					IsMailEditable = true;
					IsNotificationTypeEditable = false;
					CheckShowWarning();
				}

			}



		}

		/// <summary>
		/// The warning appears only for an existing reminder whose original recipient was another
		/// user, had task or calendar on, and now has at least one of them off. The message names
		/// that user, or uses an empty name if the user is not among the receivers.
		/// </summary>
		private void CheckShowWarning() {
			if (ReminderOldValue != null
				&& (ReminderOldValue.IsCheckedTask || ReminderOldValue.IsCheckedCalendar)
				&& (!IsCheckedTask || !IsCheckedCalendar)
				// Benutzer geaendert (nur Benutzer, hier keine Gruppe, da nicht editierbar)
				&& ReminderOldValue.RecipientUserId != null
				&& ReminderOldValue.RecipientUserId.Value != _hierarchyProvider.GetCurrentUserIdOrAnonymousSync()) {
				// Warnung anzeigen
				var user = _receivers.FirstOrDefault(IsUserId((int) ReminderOldValue.RecipientUserId));
				if (user != null) {
					Warning = string.Format(Resources.Localization.FollowUp_Modify_Warning, user.Name);
				}
				else {
					Warning = string.Format(Resources.Localization.FollowUp_Modify_Warning, string.Empty);
				}

				ShowWarning = true;
			}
			else {
				ShowWarning = false;
			}
		}

		/// <summary>
		/// This runs on the continuation's thread. On failure the breadcrumb is left unchanged and
		/// only a log entry is written.
		/// </summary>
		private void BreadcrumbReceived(HierarchyProviderResult<string> result) {
			if(result.IsSuccess) {
				this.Reminder.Breadcrumb = result.Result;
			}
			else {
				_log.Error("BreadcrumbReceived: getBreadcrumb failed");
			}

			// Clearing the field lets the Breadcrumb getter return without waiting.
			_getBreadcrumbTask = null;
		}

		public string OutlookTaskID {
			get { return this.Reminder.OutlookTaskID; }
			set { this.Reminder.OutlookTaskID = value; }
		}

		public string OutlookCalendarEntryID {
			get { return this.Reminder.OutlookCalendarEntryID; }
			set { this.Reminder.OutlookCalendarEntryID = value; }
		}

		public Guid? NotificationMessageID {
			// The id is stored as a string: a value that cannot be parsed reads as null, and
			// assigning null stores null.
			get { return Guid.TryParse(this.Reminder.NotificationMessageID, out var id) ? id : null; }
			set { this.Reminder.NotificationMessageID = value?.ToString(); }
		}

		public int? ReminderID {
			get { return this.Reminder.ReminderID; }
			set { this.Reminder.ReminderID = value; }
		}

		public DateTime CreationDate {
			get { return Reminder.CreationDate; }
			set { Reminder.CreationDate = value; }
		}

		/// <summary>
		/// The selection is mapped to at most one id. A group entry sets only the group id, a user
		/// entry only the user id, and anything else clears both.
		/// </summary>
		protected override void OnSelectedReceiverChanged(UserOrGroupVisual selectedReceiver) {
			int? groupid = null;
			int? userid = null;

			if(selectedReceiver != null && selectedReceiver.UserGroupDTO != null) {
				if(selectedReceiver.UserGroupDTO.Type == UserType.Group) {
					groupid = selectedReceiver.UserGroupDTO.Id;
				}
				else if(selectedReceiver.UserGroupDTO.Type == UserType.User) {
					userid = selectedReceiver.UserGroupDTO.Id;
				}
			}

			Reminder.RecipientUserId = userid;
			Reminder.RecipientGroupId = groupid;

			IsDirty = HasChanges;
			// This runs after the ids are written, so the notification rules see the new
			// recipient.
			processNotificationLogic();
		}

		public List<UserOrGroupVisual> Receivers {
			get { return _receivers; }
			set {
				this.SetProperty(ref this._receivers, value);
			}
		}

		public string ItemUri=> Reminder.ItemURI;

		public string Breadcrumb {
			get {
				if (_getBreadcrumbTask!=null) {
					// Blocks the calling thread, which can be the UI thread, until the lookup's
					// continuation has stored the breadcrumb.
					Task.WaitAll(_getBreadcrumbTask);
				}
				return Reminder.Breadcrumb;
			}
		}

		#region Propertys, die nicht in die DB kommen

		public bool IsFocused {
			get { return _isFocused; }
			set { SetProperty(ref _isFocused, value, "IsFocused"); }
		}
		private bool _isFocused;

		#endregion

		#region Propertys fuer Binding in View

		private List<UserOrGroupVisual> _receivers;
		#endregion

		public System.Windows.Input.ICommand Button_Delete { get; set; }

		public void Button_Delete_Execute() {
			// The indexer skips the no-notification error for entries marked for deletion, so the
			// checkbox errors stored so far are cleared here.
			ToDelete = true;
			ClearAndFireOnChanged(_checkedPropertyNames);
		}

		public Nornenia.Unify.Common.Reminder GetReminder() {
			// Trims Reason in place and returns the wrapped Reminder object itself.
			Reminder.Reason = Reminder.Reason.Trim();
			return this.Reminder;
		}

		public static string CreateLinkHTML(ReminderItemViewModel reminder) {
			return UriLinkBuilder.BrowseItemUri(reminder.ItemUri, reminder.Breadcrumb);
		}

		public static Uri CreateLinkURL(ReminderItemViewModel reminder) {
			return UriLinkBuilder.BrowseItemUriUri(reminder.ItemUri);
		}

		#region IDataErrorInfo Members


		private bool _isValid = true;
		public bool IsValid { 
			get { return _isValid; }
			set { SetProperty(ref _isValid, value); }
		}


		[Obsolete("Not used in WPF!", true)]
		public string Error {
			get { return null; }
		}

		/// <summary>
		/// WPF calls this to validate each bound property; an empty string means valid. Besides
		/// returning a message, it may clear or copy errors on related properties and notify them.
		/// </summary>
		public string this[string columnName] {
			get {
				string result = string.Empty;
				#region Receiver Logic
				switch(columnName) {
					case "SelectedReceiver":
						if(this.SelectedReceiver == null) {
							result = Resources.Localization.Reminder_RecipientEmpty;
						}
						else {
							// Once a receiver is chosen, any stored Reason error is cleared and
							// Reason is notified so its binding validates again.
							ClearAndFireOnChanged(_reasonPropertyNames);
						}
						break;
					#endregion
					#region Reason Logic
					case "Reason":
						if(!string.IsNullOrWhiteSpace(Reason)) {
							ClearAndFireOnChanged(_reasonPropertyNames);
						}
						else {
							result = Resources.Localization.Reminder_ReasonEmpty;
						}
						break;
					#endregion
					#region Notification Logic
					case "IsCheckedCalendar":
					case "IsCheckedMail":
					case "IsCheckedTask":
					case "IsCheckedCustomAction":
						// An error is raised only when no channel is checked and the entry is not
						// marked for deletion. Checking any single channel makes the whole group
						// valid.
						if(!IsCheckedCalendar && !IsCheckedMail && !IsCheckedTask && !ToDelete && !IsCheckedCustomAction) {
							 // Bei abwesend fehl CustomAction, wird IsChecked zurückgesetzt, kann also nicht angehakt werden
							if (columnName == "IsCheckedCustomAction" &&
								(Reminder.ActionState == Reminder.CustomActionState.FAILED	|| Reminder.ActionState == Reminder.CustomActionState.INVALID || Reminder.ActionState == Reminder.CustomActionState.ABORTED)) {
								// When the custom action failed, is invalid or was aborted, its
								// own error text is shown instead of the generic message.
								result = Reminder.ActionError;
							}
							else {
								result = Resources.Localization.Reminder_NoNotification;
							}

							// The message is also copied to the other checkboxes so each of them
							// shows it.
							UpdateErrorAndRaisePropertyChanged(columnName, result);
						}

						if (result == string.Empty) //nachdem die Meldung, dass wir ein FollowUp ohne Benachrichtigung versenden wollen,
							//// wieder verschwunden ist, können wir die Checkboxen wieder entfernen. nicht immer durchführen,
							//// da sonst Endlosschleife zustande kommt, wenn man alle Checkboxen weghaut!!!
							ClearAndFireOnChanged(_checkedPropertyNames);
						break;
					#endregion
				}
				
				// Every column is recorded, including names not handled above, whose result stays
				// empty.
				_errorCollector.Update(columnName, result);
				
				// IsValid is true only while the collector holds no erroneous column.
				IsValid = _errorCollector.ErroroneousColumnNames.None();

				return result;
			}
		}

		/// <summary>
		/// Properties already in error are skipped, so only properties whose state actually changes
		/// are updated and notified.
		/// </summary>
		private void UpdateErrorAndRaisePropertyChanged(string alreadyUpdatedColumnName, string result) {
			foreach (string propertyName in _checkedPropertyNames.Where(p => !string.Equals(p, alreadyUpdatedColumnName))) {
				if (!_errorCollector.ErroroneousColumnNames.Contains(propertyName)) {
					_errorCollector.Update(propertyName, result);
					Notify(propertyName);
				}
			}
		}

		/// <summary>
		/// Errors are cleared first and notified afterwards, so when bindings query the indexer
		/// again during Notify, every listed error is already gone. Properties that had no error
		/// are not notified.
		/// </summary>
		private void ClearAndFireOnChanged(List<string> propertyNames) {
			List<string> toClear = new List<string>();
			foreach (var propertyName in propertyNames) {
				if (_errorCollector.ErroroneousColumnNames.Contains(propertyName)) {
					_errorCollector.Clear(propertyName);
					toClear.Add(propertyName);
				}
			}
			foreach (var propertyName in toClear) {
				Notify(propertyName);
			}
		}
		#endregion
	}
}
