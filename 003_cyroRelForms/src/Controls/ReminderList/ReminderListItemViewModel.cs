/*
 * Adapts a single Reminder object for display in a reminder list. Most properties read and write
 * straight through to the wrapped _reminder; only some setters raise change notifications, and
 * several display strings are computed on first read and cached in fields. The priority icon comes
 * from a static lookup table. GetReminderDTO returns the wrapped reminder after trimming its
 * reason, and Xml/FromXml round-trip the view model through XmlSerializer, which needs the public
 * parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Prism.Mvvm;

namespace cyroRel.Forms.Controls.ReminderList
{
using Resources = cyroRel.Resources;
    public class ReminderListItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Used by XmlSerializer when deserializing, and gives the properties an empty Reminder to
        /// write into.
        /// </summary>
        public ReminderListItemViewModel()
        {
            _reminder = new Reminder();
        }

        /// <summary>
        /// Stores the given reminder as the backing object for every property below.
        /// </summary>
        public ReminderListItemViewModel(Reminder reminder)
        {
            _reminder = reminder;
        }

        /// <summary>
        /// Read-only, so XmlSerializer does not write it into the Xml output.
        /// </summary>
        public int? ReminderID
        {
            get
            {
                return _reminder.ReminderID;
            }
        }

        /// <summary>
        /// This setter, and the plain pass-through setters down to OutlookCalendarEntryID, raise no
        /// PropertyChanged, so bound views only see the new values when they re-read them.
        /// </summary>
        public bool Active
        {
            get
            {
                return _reminder.ActiveForCurrentUser;
            }
            set
            {
                _reminder.ActiveForCurrentUser = value;
            }
        }

        public string RecipientDisplayName
        {
            get
            {
                return _reminder.RecipientDisplayName;
            }
            set
            {
                _reminder.RecipientDisplayName = value;
            }
        }

        public string LastModifiedUserDisplayName
        {
            get
            {
                return _reminder.LastModifiedUserDisplayName;
            }
            set
            {
                _reminder.LastModifiedUserDisplayName = value;
            }
        }

        public string Breadcrumb
        {
            get
            {
                return _reminder.Breadcrumb;
            }
            set
            {
                _reminder.Breadcrumb = value;
            }
        }

        public DateTime LastModifiedDate
        {
            get
            {
                return _reminder.LastModifiedDate;
            }
            set
            {
                _reminder.LastModifiedDate = value;
            }
        }

        public string OutlookTaskID
        {
            get
            {
                return _reminder.OutlookTaskID;
            }
            set
            {
                _reminder.OutlookTaskID = value;
            }
        }

        public string OutlookCalendarEntryID
        {
            get
            {
                return _reminder.OutlookCalendarEntryID;
            }
            set
            {
                _reminder.OutlookCalendarEntryID = value;
            }
        }

        public Guid? NotificationMessageID
        {
            get
            {
                // The identifier is stored as a string. Anything that does not parse as a Guid,
                // including null, reads back as null; for example, "abc" yields null. Setting null
                // stores null.
                return Guid.TryParse(_reminder.NotificationMessageID, out var id) ? id : null;
            }
            set
            {
                _reminder.NotificationMessageID = value?.ToString();
            }
        }

        public string ActiveTooltip
        {
            get
            {
                if (_activeTooltip == null)
                {
                    // Built on first read from the current user's display name, fetched
                    // synchronously through the inherited _hierarchyProvider, and then reused from
                    // the field.
                    _activeTooltip = string.Format(Resources.Localization.FollowUp_Active_Tooltip, _hierarchyProvider.GetCurrentUserDetailsSync().DisplayName);
                }
                return _activeTooltip;
            }
            set
            {
                _activeTooltip = value;
            }
        }

        public DateTime ReminderDate
        {
            get
            {
                return _reminder.ReminderDate;
            }
            set
            {
                _reminder.ReminderDate = value;
                base.RaisePropertyChanged("ReminderDate");
            }
        }

        public string Reason
        {
            get
            {
                return _reminder.Reason;
            }
            set
            {
                _reminder.Reason = value;
                base.RaisePropertyChanged("Reason");
            }
        }

        public bool IsCheckedMail
        {
            get
            {
                return _reminder.IsCheckedMail;
            }
            set
            {
                _reminder.IsCheckedMail = value;
                base.RaisePropertyChanged("IsCheckedMail");
            }
        }

        public bool IsCheckedCalendar
        {
            get
            {
                return _reminder.IsCheckedCalendar;
            }
            set
            {
                _reminder.IsCheckedCalendar = value;
                base.RaisePropertyChanged("IsCheckedCalendar");
            }
        }

        public bool IsCheckedTask
        {
            get
            {
                return _reminder.IsCheckedTask;
            }
            set
            {
                _reminder.IsCheckedTask = value;
                base.RaisePropertyChanged("IsCheckedTask");
            }
        }

        /// <summary>
        /// Derived only from whether the reminder has an ActionId; the empty setter lets two-way
        /// bindings and deserialization assign a value without any effect.
        /// </summary>
        public bool IsCheckedCustomAction
        {
            get
            {
                return !string.IsNullOrEmpty(_reminder.ActionId);
            }
            set
            {

            }
        }

        public string CustomActionName
        {
            get
            {
                return _reminder.ActionDisplayName;
            }
            set
            {

            }
        }

        public bool IsCustomActionErrorVisible
        {
            get
            {
                // The error marker shows for exactly three action states; any other state,
                // including the default, hides it.
                return _reminder.ActionState == Reminder.CustomActionState.ActionContractMismatch ||
                    _reminder.ActionState == Reminder.CustomActionState.ActionNotFound ||
                    _reminder.ActionState == Reminder.CustomActionState.Error;
            }
            set
            {

            }
        }

        public ReminderPriority Priority
        {
            get
            {
                return _reminder.Priority;
            }
            set
            {
                _reminder.Priority = value;
                // Both notifications are raised so that views bound to either the enum or its text
                // re-read the values.
                base.RaisePropertyChanged("Priority");
                base.RaisePropertyChanged("PriorityAsString");
            }
        }

        public string PriorityAsString
        {
            get
            {
                if (_priorityAsString == null)
                {
                    _priorityAsString = Localizations.ValueFromPriority(_reminder.Priority);
                }
                return _priorityAsString;
            }
            set
            {
                _priorityAsString = value;
            }
        }

        public string PriorityDescription
        {
            get
            {
                if (_priorityDescription == null)
                {
                    // Produces the localized priority label, a space, then the localized priority
                    // value.
                    _priorityDescription = string.Format("{0} {1}",
                        Localization.FollowUp_Grid_Priority,
                        Localizations.ValueFromPriority(_reminder.Priority)
                    );
                }
                return _priorityDescription;
            }
            set
            {
                _priorityDescription = value;
            }
        }

        public string PriorityIconPath
        {
            // The indexer throws KeyNotFoundException for any priority that is not one of the
            // three keys in _priority2IconPath.
            get => _priority2IconPath[_reminder.Priority];
        }

        public bool HasPriorityIcon
        {
            get
            {
                // Normal, and any value other than Low or High, shows no icon.
                return Priority switch
                {
                    ReminderPriority.Normal => false,
                    ReminderPriority.Low => true,
                    ReminderPriority.High => true,
                    _ => false,
                };
            }
        }

        public Reminder GetReminderDTO()
        {
            // Trims Reason in place on the wrapped reminder before returning it, so Reason must be
            // non-null here.
            _reminder.Reason = _reminder.Reason.Trim();
            return _reminder;
        }

        public string Xml
        {
            get
            {
                // XmlSerializer writes only public properties that have both a getter and a
                // setter, so read-only ones such as ReminderID and PriorityIconPath are left out.
                // Reading ActiveTooltip during serialization can trigger its user lookup.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ReminderListItemViewModel));

                using StringWriter textWriter = new StringWriter();
                xmlSerializer.Serialize(textWriter, this);

                return textWriter.ToString();
            }
        }

        public static ReminderListItemViewModel FromXml(string xml)
        {
            // A null input returns null; malformed XML makes Deserialize throw an
            // InvalidOperationException.
            if (xml == null)
                return null;

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ReminderListItemViewModel));

            using TextReader textReader = new StringReader(xml);
            // The as cast yields null rather than throwing if the result is not this type.
            return xmlSerializer.Deserialize(textReader) as ReminderListItemViewModel;
        }

        /// <summary>
        /// Maps each of the three priorities to a packed WPF resource URI for a 16-pixel icon.
        /// </summary>
        private static readonly Dictionary<ReminderPriority, string> _priority2IconPath = new Dictionary<ReminderPriority, string>()
        {
            { ReminderPriority.High, "pack://application:,,,/cyroRel.Resources;Component/Icons/priority_high_16.png" },
            { ReminderPriority.Normal, "pack://application:,,,/cyroRel.Resources;Component/Icons/prio_y_16.png" },
            { ReminderPriority.Low, "pack://application:,,,/cyroRel.Resources;Component/Icons/priority_low_16.png" },
        };

        /// <summary>
        /// The wrapped reminder that nearly every property reads from and writes to.
        /// </summary>
        private Reminder _reminder;
        private string _activeTooltip;
        private string _priorityAsString;
        private string _priorityDescription;        
    }
}
