/*
 * Turns an item-status flags value into eleven boolean properties, one per status icon, and counts
 * how many are set. Both constructors use updateFlagsFromItemStatuses, which writes the backing
 * fields directly. After construction, each flag can be changed on its own through its setter,
 * which passes the value and name to SetProperty. NumberOfIconsShown reads the current property
 * values each time it is evaluated.
 */
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using System.Linq;

namespace cyroRel.Forms
{
    public class ItemStatusIcons : ViewModelBase
    {
        private bool _isReminder;

        private bool _isWFReport;

        private bool _isRelation;

        private bool _isShare;

        private bool _isPDF;

        private bool _isNote;

        private bool _isLink;

        private bool _isMailHasAttachment;

        private bool _isMailReplied;

        private bool _isMailForwarded;

        private bool _isTemplate;

        public ItemStatusIcons()
        {
            // Status zero is decoded by the same routine as any other value.
            updateFlagsFromItemStatuses(0);
        }

        public ItemStatusIcons(ItemStatuses itemStatus)
        {
            updateFlagsFromItemStatuses(itemStatus);
        }

        /// <summary>
        /// Each field is true when every bit of the matching ItemStatuses member is set in
        /// itemStatus. For example, Reminder combined with PDF sets only _isReminder and _isPDF,
        /// provided those members use distinct bits. Fields are assigned without going through the
        /// property setters.
        /// </summary>
        private void updateFlagsFromItemStatuses(ItemStatuses itemStatus)
        {
            _isReminder = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.Reminder);
            _isShare = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.Share);
            _isRelation = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.Relation);
            _isPDF = itemStatus.HasFlag(ItemStatuses.PDF);
            _isWFReport = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.WFReport);
            _isNote = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.Note);
            _isLink = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.Link);
            _isMailHasAttachment = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.MailHasAttachment);
            _isMailReplied = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.MailReplied);
            _isMailForwarded = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.MailForwarded);
            _isTemplate = ((System.Enum)itemStatus).HasFlag((System.Enum)ItemStatuses.Template);
        }

        /// <summary>
        /// Maps each of the eleven flags to 1 or 0 and sums them, giving 0 to 11; with IsNote and
        /// IsLink set and all others false, the result is 2. It has no backing field of its own and
        /// is recomputed on every read.
        /// </summary>
        public int NumberOfIconsShown => (new bool[11] { IsReminder, IsWFReport, IsRelation, IsShare, IsPDF, IsNote, IsLink, IsMailHasAttachment, IsMailReplied, IsMailForwarded, IsTemplate }).Select(delegate(bool isSet)
        {
            return (!isSet) ? 0 : 1;
        }).Sum();

        public bool IsReminder
        {
            get
            {
                return _isReminder;
            }
            set
            {
                // Every flag property below follows this pattern: the setter passes its backing
                // field by reference, the new value and its own property name to SetProperty.
                SetProperty(ref _isReminder, value, "IsReminder");
            }
        }

        public bool IsWFReport
        {
            get
            {
                return _isWFReport;
            }
            set
            {
                SetProperty(ref _isWFReport, value, "IsWFReport");
            }
        }

        public bool IsRelation
        {
            get
            {
                return _isRelation;
            }
            set
            {
                SetProperty(ref _isRelation, value, "IsRelation");
            }
        }

        public bool IsShare
        {
            get
            {
                return _isShare;
            }
            set
            {
                SetProperty(ref _isShare, value, "IsShare");
            }
        }

        public bool IsPDF
        {
            get
            {
                return _isPDF;
            }
            set
            {
                SetProperty(ref _isPDF, value, "IsPDF");
            }
        }

        public bool IsNote
        {
            get
            {
                return _isNote;
            }
            set
            {
                SetProperty(ref _isNote, value, "IsNote");
            }
        }

        public bool IsLink
        {
            get
            {
                return _isLink;
            }
            set
            {
                SetProperty(ref _isLink, value, "IsLink");
            }
        }

        public bool IsMailHasAttachment
        {
            get
            {
                return _isMailHasAttachment;
            }
            set
            {
                SetProperty(ref _isMailHasAttachment, value, "IsMailHasAttachment");
            }
        }

        public bool IsMailReplied
        {
            get
            {
                return _isMailReplied;
            }
            set
            {
                SetProperty(ref _isMailReplied, value, "IsMailReplied");
            }
        }

        public bool IsMailForwarded
        {
            get
            {
                return _isMailForwarded;
            }
            set
            {
                SetProperty(ref _isMailForwarded, value, "IsMailForwarded");
            }
        }

        public bool IsTemplate
        {
            get
            {
                return _isTemplate;
            }
            set
            {
                // Last of the eleven flags. Adding a flag means adding a field, a line in
                // updateFlagsFromItemStatuses and an entry in the fixed-size array of
                // NumberOfIconsShown.
                SetProperty(ref _isTemplate, value, "IsTemplate");
            }
        }
    }
}
