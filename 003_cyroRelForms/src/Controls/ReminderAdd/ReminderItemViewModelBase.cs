/*
 * Bindable view-model around one Reminder being edited. Edited properties write straight into
 * Reminder, and each real change recomputes IsDirty from HasChanges, which compares against
 * ReminderOldValue and InitialSelectedReceiver. Date, reason, priority and deletion changes also
 * call the overridable processNotificationLogic hook, but checkbox changes do not. The editability
 * flags combine with IsEditable, and marking for deletion locks editing. The custom-action
 * properties only reflect Reminder's action fields, except for the IsCheckedCustomAction toggle.
 */
using cyroRel.Forms.ViewModel;
using System;
using cyroRel.API;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Configuration;
using cyroRel.Resources;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.ReminderAdd
{
	public partial class ReminderItemViewModelBase: ViewModelBase
	{

		bool _isDirty;
		public bool IsDirty
		{
			get => _isDirty;
			set => SetProperty(ref _isDirty, value);
		}

		/// <summary>
		/// The reminder all edits write into; it is never null after construction.
		/// </summary>
		internal Nornenia.Unify.Common.Reminder Reminder { get; private set;} 
		/// <summary>
		/// Baseline for HasChanges; null makes every edit count as a change. Checking the custom
		/// action reads from it, so it must be set first.
		/// </summary>
		internal Nornenia.Unify.Common.Reminder ReminderOldValue { get; set; }


		public ReminderItemViewModelBase() : base()
		{
			Reminder = new Nornenia.Unify.Common.Reminder();
		}


		protected ReminderItemViewModelBase(Nornenia.Unify.Common.Reminder reminder) : base()
		{	
			// A null reminder is replaced by an empty one.
			Reminder = reminder ?? new Nornenia.Unify.Common.Reminder();
		}


		/// <summary>
		/// Hook run after date, reason or priority changes and when ToDelete turns true; it does
		/// nothing here.
		/// </summary>
		protected virtual void processNotificationLogic()
		{
		}


		bool _isNotificationTypeEditable;
		public bool IsNotificationTypeEditable
		{
			// Reads false whenever IsEditable is false, whatever value was last set.
			get => _isNotificationTypeEditable && _isEditable;
			set
			{
				SetProperty(ref _isNotificationTypeEditable, value);
			}
		}

		bool _isMailEditable;
		public bool IsMailEditable
		{
			get => _isMailEditable && _isEditable;
			set
			{
				SetProperty(ref _isMailEditable, value);
			}
		}


		bool _isEditable;
		public bool IsEditable
		{
			get => _isEditable;
			set
			{
				SetProperty(ref _isEditable, value);
				Notify(nameof(IsNotificationTypeEditable)); // _isNotificationTypeEditable is not being changed when _isEditable changes, but the value depends on _isEditable as well
				Notify(nameof(IsMailEditable));             // ditto
			}
		}


		bool _recipientChoiceAllowed;
		public bool RecipientChoiceAllowed
		{
			get => _recipientChoiceAllowed;
			set
			{
				SetProperty(ref _recipientChoiceAllowed, value);
			}
		}

		bool _showWarning;
		public bool ShowWarning
		{
			get => _showWarning;
			set
			{
				SetProperty(ref _showWarning, value);
			}
		}

		string _warning;
		public string Warning
		{
			get => _warning;
			set
			{
				SetProperty(ref _warning, value);
			}
		}


		bool _toDelete;
		public bool ToDelete
		{
			get => _toDelete;
			set
			{
				SetProperty(ref _toDelete, value);
				// Only the true case acts. IsDirty becomes true, since ToDelete counts in
				// HasChanges, and editing and recipient choice are locked. Clearing ToDelete
				// restores neither.
				if (_toDelete)
				{
					IsDirty = HasChanges;
					processNotificationLogic();
					IsEditable = false;
					RecipientChoiceAllowed = false;
				}
			}
		}


		public UserOrGroupVisual InitialSelectedReceiver { get; set; }

		UserOrGroupVisual _selectedReceiver;
		public UserOrGroupVisual SelectedReceiver
		{
			get => _selectedReceiver;
			set
			{
				// The first non-null receiver becomes the baseline HasChanges compares against;
				// later assignments leave it unchanged.
				if (InitialSelectedReceiver == null && value != null)
				{
					InitialSelectedReceiver = value;
				}
				// The hook runs only when SetProperty reports a changed value.
				if (SetProperty(ref _selectedReceiver, value))
				{
					OnSelectedReceiverChanged(_selectedReceiver);
				}
			}
		}

		protected virtual void OnSelectedReceiverChanged(UserOrGroupVisual selectedReceiver)
		{
		}


		public string LastModifiedUserDisplayName
		{
			get
			{
				return Reminder.LastModifiedUserDisplayName;
			}
			// The last-modified setters raise change notices but never touch IsDirty.
			set
			{
				Reminder.LastModifiedUserDisplayName = value;
				RaisePropertyChanged(nameof(LastModifiedUserDisplayName));
			}
		}

		public int LastModifiedUserId
		{
			get
			{
				// A null user id reads as 0.
				return Reminder.LastModifiedUserId ?? 0;
			}
			set
			{
				Reminder.LastModifiedUserId = value;
				RaisePropertyChanged(nameof(LastModifiedUserId));
			}
		}

		public DateTime LastModifiedDate
		{
			get
			{
				return Reminder.LastModifiedDate;
			}
			set
			{
				Reminder.LastModifiedDate = value;
				RaisePropertyChanged(nameof(LastModifiedDate));
			}
		}

		public DateTime ReminderDate
		{
			get
			{
				return Reminder.ReminderDate;
			}
			set
			{
				// Only a real change marks the reminder dirty and runs the hook.
				if (SetProperty(Reminder, @_ => @_.ReminderDate, value))
				{
					SetDirtyAndProcessNotificationLogic();
				}
			}
		}

		public string Reason
		{
			get
			{
				return Reminder.Reason;
			}
			set
			{
				if (SetProperty(Reminder, @_ => @_.Reason, value))
				{
					SetDirtyAndProcessNotificationLogic();
				}
			}
		}

		public ReminderPriority Priority
		{
			get
			{
				return Reminder.Priority;
			}
			set
			{
				if (SetProperty(Reminder, @_ => @_.Priority, value))
				{
					SetDirtyAndProcessNotificationLogic();
				}
			}
		}

		private void SetDirtyAndProcessNotificationLogic()
		{
			IsDirty = HasChanges;
			processNotificationLogic();
		}


		public bool IsCheckedMail
		{
			get
			{
				return Reminder.IsCheckedMail;
			}
			set
			{
				// Checkbox changes update IsDirty but skip processNotificationLogic.
				if	(SetProperty(Reminder, @_ => @_.IsCheckedMail, value))
				{
					IsDirty = HasChanges;
				}
			}
		}

		public bool IsCheckedCalendar
		{
			get
			{
				return Reminder.IsCheckedCalendar;
			}
			set
			{
				if	(SetProperty(Reminder, @_ => @_.IsCheckedCalendar, value))
				{
					IsDirty = HasChanges;
				}
			}
		}

		public bool IsCheckedTask
		{
			get
			{
				return Reminder.IsCheckedTask;
			}
			set
			{
				if	(SetProperty(Reminder, @_ => @_.IsCheckedTask, value))
				{
					IsDirty = HasChanges;
				}
			}
		}


		public bool IsCheckedCustomAction
		{
			get
			{
				return !String.IsNullOrEmpty(Reminder.ActionId);
			}
			set
			{
				// Re-checking copies all five action fields back from ReminderOldValue, undoing an
				// uncheck. Unchecking clears them and sets the state to None.
				if (value)
				{
					Reminder.ActionId = ReminderOldValue.ActionId;
					Reminder.ActionDisplayName = ReminderOldValue.ActionDisplayName;
					Reminder.ActionError = ReminderOldValue.ActionError;
					Reminder.ActionExecutedDate = ReminderOldValue.ActionExecutedDate;
					Reminder.ActionState = ReminderOldValue.ActionState;
				}
				else
				{
					Reminder.ActionId = null;
					Reminder.ActionDisplayName = null;
					Reminder.ActionError = null;
					Reminder.ActionExecutedDate = null;
					Reminder.ActionState = Nornenia.Unify.Common.Reminder.CustomActionState.None;
				}
				IsDirty = HasChanges;
				// Notices are raised by hand because this setter writes Reminder directly instead
				// of going through SetProperty.
				Notify(nameof(IsCheckedCustomAction));
				Notify(nameof(CustomActionError));
				Notify(nameof(IsCustomActionErrorVisible));
			}
		}


		// Custom action can be active/enabled only when
		// * the reminder was created by the current user
		// * the custom action has neither completed nor failed
		public bool IsCustomActionEnabled
		{
			get
            {
				// The current user id is fetched synchronously on each read and compared with the
				// creator.
				return (Reminder.CreatorID == HierarchyProviderExtensions.GetCurrentUserIdOrAnonymousSync(_hierarchyProvider) &&
						Reminder.ActionState != Nornenia.Unify.Common.Reminder.CustomActionState.Completed &&
						Reminder.ActionState != Nornenia.Unify.Common.Reminder.CustomActionState.Error);
			}
			// The setter discards its value, so the property always reflects Reminder.
			set
            {
            }
		}

		public bool IsCustomActionVisible
		{
			get
			{
				return !String.IsNullOrEmpty(Reminder.ActionId);
			}
			set
            {
            }
		}

		public string CustomActionName
		{
			get
            {
				return Reminder.ActionDisplayName;
            }
			set
            {
			}
		}

		public string CustomActionError
		{
			get
            {
				return Reminder.ActionError;
            }
			set
            {
			}
		}

		public bool IsCustomActionErrorVisible
		{
			get
            {
				// Error text shows for the Expired, Error and Triggered states, but not, for
				// example, for None or Completed.
				return Reminder.ActionState == Nornenia.Unify.Common.Reminder.CustomActionState.Expired ||
					Reminder.ActionState == Nornenia.Unify.Common.Reminder.CustomActionState.Error ||
					Reminder.ActionState == Nornenia.Unify.Common.Reminder.CustomActionState.Triggered;
            }
			set
            {
            }
		}


		protected bool HasChanges
		{
			get {
				// Without a baseline, the reminder always counts as changed, so any edit leaves it
				// dirty.
				if (ReminderOldValue == null)
				{
					return true;
				}
				// The custom action is compared by display name only. For example, restoring the
				// old action makes the names match again and this term false.
				return ToDelete ||
						ReminderOldValue.ReminderDate != ReminderDate ||
						InitialSelectedReceiver != SelectedReceiver ||
						ReminderOldValue.Reason != Reason ||
						ReminderOldValue.Priority != Priority ||
						ReminderOldValue.IsCheckedMail != IsCheckedMail ||
						ReminderOldValue.IsCheckedCalendar != IsCheckedCalendar ||
						ReminderOldValue.IsCheckedTask != IsCheckedTask ||
						ReminderOldValue.ActionDisplayName != CustomActionName;
			}
		}

	}
}
