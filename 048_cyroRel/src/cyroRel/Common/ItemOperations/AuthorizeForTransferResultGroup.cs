using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.Utils;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Groups the authorization results for one item, so that callers see one set of reasons, one
    /// WebDavName and one combined deletion state.
    /// </summary>
    public class AuthorizeForTransferResultGroup
    {
        /// <summary>
        /// Returns the unique ItemUri of every contained AuthorizeForTransferResult. If there are multiple ItemUris, AuthorizeForTransferResultGroup.New() will throw an error.
        /// </summary>
        public string ItemUri { get; set; }
        /// <summary>
        /// Returns a unique array of all CannotTransferReasons of every contained AuthorizeForTransferResult.
        /// </summary>
        public CannotTransferReason[] Reasons { get; }
        public string WebDavName { get; }
        /// <summary>
        /// Returns the overall BreadcrumbDataDeletedValues. If at least one result is BreadcrumbDataDeletedValues.DIRECTLY_DELETED return DIRECTLY_DELETED.
        /// If not, and at least one result is BreadcrumbDataDeletedValues.INDIRECTLY_DELETED, return INDIRECTLY_DELETED.
        /// If not, and at least one result is BreadcrumbDataDeletedValues.NOT_DELETED, return NOT_DELETED
        /// Otherwise returns BreadcrumbDataDeletedValues.UNKNOWN.
        /// </summary>
        public BreadcrumbDataDeletedValues Deleted { get; }

        /// <summary>
        /// Returns the accordant BreadcrumbDataDeletedValues for the given result. AuthorizeForTransferResult.Deleted has higher priority than the CannotTransferReason.
        /// </summary>
        public static BreadcrumbDataDeletedValues IsDeleted(AuthorizeForTransferResult result)
        {
            if (result == null)
                return BreadcrumbDataDeletedValues.UNKNOWN;

            // An explicit Deleted value on the result wins. The reason is consulted only when
            // Deleted is UNKNOWN.
            if (result.Deleted != BreadcrumbDataDeletedValues.UNKNOWN)
                return result.Deleted;

            // These two reasons count as a direct deletion even when the result itself does not
            // report one.
            if (result.Reason.IsAny(CannotTransferReason.TooManyLevelsDeleted, CannotTransferReason.HiddenAndDeletedElements))
                return BreadcrumbDataDeletedValues.DIRECTLY_DELETED;

            return BreadcrumbDataDeletedValues.UNKNOWN;
        }

        public IReadOnlyCollection<AuthorizeForTransferResult> Results { get; }

        /// <summary>
        /// Creates a new AuthorizeForTransferResultGroup with the given results. Will return null, if no results are given. Will throw an error, if multiple ItemUris are inside results.
        /// If the results contains at least one non-null entry, the non-null entries will be used for creating the group.
        /// </summary>
        public static AuthorizeForTransferResultGroup New(List<AuthorizeForTransferResult> results)
        {
            if (results == null)
                return null;

            if (results.Count == 0)
                return null;

            // Null entries are dropped so that a list holding only nulls yields null instead of an
            // empty group.
            var notNull = results.Where(a => a != null).ToList();

            if (notNull.Count == 0)
                return null;

            return new AuthorizeForTransferResultGroup(notNull);
        }

        private AuthorizeForTransferResultGroup(List<AuthorizeForTransferResult> results)
        {
            // Exactly one distinct ItemUri is required. A null ItemUri forms its own key, so a mix
            // of null and a real URI also throws.
            var itemUris = results.Where(a => a != null).GroupBy(a => a.ItemUri).Select(a => a.Key).ToArray();

            if (itemUris.Length != 1) {
                throw new ArgumentException("Cannot create group for multiple reasons: " + itemUris.JoinNotNullOrEmpty(", "), nameof(results));
            }

            ItemUri = itemUris[0];
            Results = results.ToList().AsReadOnly();
            // Distinct removes repeated reasons. For example, three results with reasons A, A and
            // B give [A, B].
            Reasons = Results.Select(a => a.Reason).Distinct().ToArray();
            // Takes the first non-empty WebDavName in list order. If every result has none, it
            // stays null.
            WebDavName = Results.Where(a => !String.IsNullOrEmpty(a.WebDavName)).FirstOrDefault()?.WebDavName;

            // The checks below apply a priority order: DIRECTLY_DELETED, then INDIRECTLY_DELETED,
            // then NOT_DELETED. For example, NOT_DELETED and INDIRECTLY_DELETED together yield
            // INDIRECTLY_DELETED.
            var isDeletedAll = Results.Select(a => IsDeleted(a)).ToArray();

            if (isDeletedAll.Any(a => a == BreadcrumbDataDeletedValues.DIRECTLY_DELETED))
            {
                Deleted = BreadcrumbDataDeletedValues.DIRECTLY_DELETED;
                return;
            }

            if (isDeletedAll.Any(a => a == BreadcrumbDataDeletedValues.INDIRECTLY_DELETED))
            {
                Deleted = BreadcrumbDataDeletedValues.INDIRECTLY_DELETED;
                return;
            }

            if (isDeletedAll.Any(a => a == BreadcrumbDataDeletedValues.NOT_DELETED))
            {
                Deleted = BreadcrumbDataDeletedValues.NOT_DELETED;
                return;
            }

            // Reached only when every result maps to UNKNOWN.
            Deleted = BreadcrumbDataDeletedValues.UNKNOWN;
        }

        public override string ToString()
        {
            return this.FormatToString(new { ItemUri, WebDavName, Reasons });
        }
    }
}
