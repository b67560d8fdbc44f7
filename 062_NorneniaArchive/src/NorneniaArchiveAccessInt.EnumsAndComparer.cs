/*
 * Declares private enums for the archive connection and a comparer that sorts content items by
 * Order, placing unordered items last and breaking ties by ConId.
 */
using System;
using System.Collections.Generic;
using Nornenia.Archive.API;

namespace Nornenia.Archive
{
    public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
    {
        #region connection class

        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            private enum OperationResult
            {
                Success = 0,
                Aborted = -2
            }

            /// <summary>
            /// Flags values combine bitwise, so SenderAndRecipient (3) equals Sender (1) |
            /// Recipient (2).
            /// </summary>
            [Flags]
            private enum ClassificationRecipient
            {
                None = 0,
                Sender = 1,
                Recipient = 2,
                SenderAndRecipient = 3
            }

            private enum FileCopy
            {
                Skip,
                JustCopy,
                Convert
            }
        }

        private class ContentOrderComparer : IComparer<IContent>
        {
            /// <summary>
            /// A shared instance, since the comparer holds no state.
            /// </summary>
            public static ContentOrderComparer Default = new ContentOrderComparer();

            int IComparer<IContent>.Compare(IContent vx, IContent vy)
            {
                int num = vx.Order;
                int num2 = vy.Order;
                // An Order of -1 becomes int.MaxValue, so unordered items sort after ordered ones:
                // Orders 5 and -1 compare as 5 against 2147483647, which gives a negative result.
                if (num == -1)
                {
                    num = 2147483647;
                }
                if (num2 == -1)
                {
                    num2 = 2147483647;
                }
                int num3 = num.CompareTo(num2);
                if (num3 != 0)
                {
                    return num3;
                }
                // Equal orders fall back to a culture-sensitive comparison of ConId.
                return string.Compare(vx.ConId, vy.ConId);
            }
        }

        #endregion
    }
}
