/*
 * Wraps one lock record from the document lock service for display: each field is read through a
 * null-safe getter, while a short date string and the resolved lock user are fixed once at
 * construction.
 */
using cyroRel.Forms.ViewModel;

using System;

namespace cyroRel.Forms.Controls.LockList
{
    public class LockListItemViewModel : ViewModelBase
    {
        private readonly Nornenia.Unify.WCF.DocumentLockInfos.Lock _lockInfo;

        public string WebDavName => _lockInfo?.WebDavName;

        public DateTime? LockTimestamp => _lockInfo?.LockTimestamp;

        public string LockTimestampString { get; private set; }

        public string LockMachine => _lockInfo?.LockMachine;

        public Nornenia.Unify.Common.UnifyUser LockUser { get; private set; }

        public string ItemUri => _lockInfo?.ItemUri;

        public string Breadcrumb => _lockInfo?.Breadcrumb;

        public LockListItemViewModel(Nornenia.Unify.WCF.DocumentLockInfos.Lock hierarchyItemShareInfo, Nornenia.Unify.Common.UnifyUser lockUser)
        {
            _lockInfo = hierarchyItemShareInfo;
            // A null lock leaves LockTimestampString and LockUser null, and the given user is
            // dropped; every other getter then returns null too.
            if (_lockInfo is null)
                return;

            LockTimestampString = _lockInfo.LockTimestamp.ToShortDateString();
            LockUser = lockUser;
        }
    }
}
