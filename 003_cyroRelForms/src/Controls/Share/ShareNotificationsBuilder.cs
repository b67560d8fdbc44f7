using cyroRel.API;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Controls.Share
{
    /// <summary>
    /// Builds the notification recipient list for a share and performs the share; steps are routed
    /// through Me and M2 so tests can replace a single step while the rest runs as written.
    /// </summary>
    public class ShareNotificationsBuilder : IShareNotificationsBuilder, IShareNotificationsBuilderInternal
    {
        public IHierarchyProvider HierarchyProvider { get; }        
        internal IShareNotificationsBuilderInternal Me { get; }
        internal IShareNotificationsBuilderInternal M2 { get; }

        /// <summary>
        ///     Create a builder to send share notifications
        /// </summary>
        /// <param name="hierarchyProvider">Provider to share documents</param>
        public ShareNotificationsBuilder(IHierarchyProvider hierarchyProvider)
            : this(null, null, hierarchyProvider)
        {

        }

        /// <summary>
        ///     Create a builder to send share notifications with functions replaced for test purpose
        /// </summary>
        /// <param name="hierarchyProvider">Provider to share documents</param>
        internal ShareNotificationsBuilder(IHierarchyProvider hierarchyProvider, IShareNotificationsBuilderInternal meForTest, IShareNotificationsBuilderInternal m2ForTest)
            : this(meForTest, m2ForTest, hierarchyProvider)

        {

        }

        /// <summary>
        ///     Create a builder to send share notifications with functions replaced for test purpose
        /// </summary>
        /// <param name="hierarchyProvider">Provider to share documents</param>
        /// <param name="meForTest">This builder with a function for test purpose</param>
        /// <param name="m2ForTest">This builder with a function for test purpose</param>
        internal ShareNotificationsBuilder(IShareNotificationsBuilderInternal meForTest, IShareNotificationsBuilderInternal m2ForTest, 
            IHierarchyProvider hierarchyProvider)
        {
            // The provider is required because both CreateShare overloads call it; null fails at
            // construction rather than at share time.
            HierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            // Me and M2 default to this builder, so in production every internal call lands back
            // here; a test double given here replaces only the calls routed through it.
            Me = meForTest ?? this;
            M2 = m2ForTest ?? this;
        }

        /// <summary>
        ///     Create a share of a document and send notification to users who's authorization is changed or added.
        /// </summary>
        /// <param name="owner">Ownwer of notification window</param>
        /// <param name="createNew">True create new share, false update existing</param>
        /// <param name="originalShareInfo">Original share inform before we started sharing</param>
        /// <param name="currentShareInfo">Information about current share</param>
        public HierarchyProviderResult<string> CreateShare(Window owner, bool createNew, DocumentShareInfo originalShareInfo,
            DocumentShareInfo currentShareInfo)
        {
            //find principals that should be notified
            var notifications = Me.GetNotificationUsers(owner, createNew, originalShareInfo, currentShareInfo);

            //A special case when use click DoNotSent button. We will set notifications to null
            var disableMailNotification = UserGroupTuple.IsDoNotSend(notifications);
            // DoNotSend is signalled to the provider by the flag, not by the lists, so the lists
            // are cleared to pass null users and groups.
            if (disableMailNotification)
            {
                notifications = null;
            }
            
                        
            // The provider call is asynchronous but this method is synchronous, so it blocks the
            // calling thread until the share completes.
            return AsyncHelpers.RunSync( () => HierarchyProvider.Share_CreateShareDocumentAsync(currentShareInfo, 
                disableMailNotification,
                notifications?.Users.ToList(), 
                notifications?.Groups.ToList()));            
        }

        /// <summary>
        ///     Create a share of an element and send notification to users who's authorization is changed or added.
        /// </summary>
        /// <param name="owner">Ownwer of notification window</param>
        /// <param name="createNew">True create new share, false update existing</param>
        /// <param name="originalShareInfo">Original share inform before we started sharing</param>
        /// <param name="currentShareInfo">Information about current share</param>
        public HierarchyProviderResult<string> CreateShare(Window owner, bool createNew, ElementShareInfo originalShareInfo,
            ElementShareInfo currentShareInfo)
        {
            //find principals that should be notified
            var notifications = Me.GetNotificationUsers(owner, createNew, originalShareInfo, currentShareInfo);

            //A special case when use click DoNotSent button. We will set notifications to null
            var disableMailNotification = UserGroupTuple.IsDoNotSend(notifications);
            if (disableMailNotification)
            {
                notifications = null;
            }

            return AsyncHelpers.RunSync(() => HierarchyProvider.Share_CreateShareElementAsync(currentShareInfo, 
                disableMailNotification,
                notifications?.Users.ToList(), 
                notifications?.Groups.ToList()));
        }

        /// <summary>
        /// Computes the changed or added principals first, then lets QueryPrincipalsChanged decide,
        /// possibly by asking the user, who receives mail.
        /// </summary>
        UserGroupTuple IShareNotificationsBuilderInternal.GetNotificationUsers(Window owner, bool createNew, DocumentShareInfo originalShareInfo,
            DocumentShareInfo currentShareInfo)
        {
            //find principals that have or got changed authorization
            var changed = Me.ChangedOrAddedUsersAndGroups(originalShareInfo, currentShareInfo);

            var arguments = new ShareNotificationArguments(currentShareInfo, changed, createNew);

            return Me.QueryPrincipalsChanged(owner, arguments);
        }

        UserGroupTuple IShareNotificationsBuilderInternal.GetNotificationUsers(Window owner, bool createNew, ElementShareInfo originalShareInfo,
            ElementShareInfo currentShareInfo)
        {
            //find principals that have or got changed authorization
            var changed = Me.ChangedOrAddedUsersAndGroups(originalShareInfo, currentShareInfo);

            var arguments = new ShareNotificationArguments(currentShareInfo, changed, createNew);

            return Me.QueryPrincipalsChanged(owner, arguments);
        }

        /// <summary>
        /// Users and groups are compared separately; either share info may be null, and a null
        /// current info yields empty lists.
        /// </summary>
        UserGroupTuple IShareNotificationsBuilderInternal.ChangedOrAddedUsersAndGroups(DocumentShareInfo originalSareInfo, DocumentShareInfo currentShareInfo)
        {
            var users = Me.FindChangedOrAddedPrincipalsForDocuments(originalSareInfo?.UserDetailsPermissions, currentShareInfo?.UserDetailsPermissions).ToList();
            var groups = Me.FindChangedOrAddedPrincipalsForDocuments(originalSareInfo?.GroupDetailsPermissions, currentShareInfo?.GroupDetailsPermissions).ToList();

            return new UserGroupTuple(users.Select(uda => uda.Id).ToList(), groups.Select(gda => gda.Id).ToList());
        }

        UserGroupTuple IShareNotificationsBuilderInternal.ChangedOrAddedUsersAndGroups(ElementShareInfo originalShareInfo, ElementShareInfo currentShareInfo)
        {
            var users = Me.FindChangedOrAddedPrincipalsForElements(originalShareInfo?.UserDetailsPermissions, currentShareInfo?.UserDetailsPermissions).ToList();
            var groups = Me.FindChangedOrAddedPrincipalsForElements(originalShareInfo?.GroupDetailsPermissions, currentShareInfo?.GroupDetailsPermissions).ToList();

            return new UserGroupTuple(users.Select(uda => uda.Id).ToList(), groups.Select(gda => gda.Id).ToList());
        }

        /// <summary>
        /// Yields principals present in current whose allowed actions differ from original, plus
        /// principals absent from original. Principals only in original (removed access) are never
        /// yielded. Example: original {A:Read, B:Read}, current {A:Read, B:Write, C:Read} yields B
        /// and C.
        /// </summary>
        IEnumerable<T> IShareNotificationsBuilderInternal.FindChangedOrAddedPrincipalsForDocuments<T>(Dictionary<T, DocumentAllowedActions> originalPermissions, Dictionary<T, DocumentAllowedActions> currentPermissions)
        {
            if (currentPermissions?.Any() == true)
            {
                foreach (var pair in currentPermissions)
                {
                    // A null original map means every current principal counts as added.
                    if (originalPermissions != null && originalPermissions.TryGetValue(pair.Key, out var originalValue))
                    {
                        if (!pair.Value.Equals(originalValue))
                        {
                            yield return pair.Key;
                        }
                    }
                    else
                    {
                        yield return pair.Key;
                    }
                }
            }
        }

        /// <summary>
        /// Same comparison as for documents, for element permissions.
        /// </summary>
        IEnumerable<T> IShareNotificationsBuilderInternal.FindChangedOrAddedPrincipalsForElements<T>(Dictionary<T, ElementAllowedActions> originalPermissions, Dictionary<T, ElementAllowedActions> currentPermissions)
        {
            if (currentPermissions?.Any() == true)
            {
                foreach (var pair in currentPermissions)
                {
                    if (originalPermissions != null && originalPermissions.TryGetValue(pair.Key, out var originalValue))
                    {
                        if (!pair.Value.Equals(originalValue))
                        {
                            yield return pair.Key;
                        }
                    }
                    else
                    {
                        yield return pair.Key;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the dialog answer to a recipient tuple. An empty change set never opens the dialog
        /// and returns DoNotSend.
        /// </summary>
        UserGroupTuple IShareNotificationsBuilderInternal.QueryPrincipalsChanged(Window owner, ShareNotificationArguments arguments)
        {
            //no changed or added principals means no notifications
            if (arguments?.ChangedOrAdded?.Users?.Any() != true && arguments?.ChangedOrAdded?.Groups?.Any() != true)
            {
                return UserGroupTuple.DoNotSentResult;
            }

            // Both a new share and an update ask the user; the dialog receives CreateNew through
            // the arguments.
            var result = M2.QueryUser(owner, arguments);
            
            switch (result)
            {
                case ShareNotificationResult.SendToChangedOrAdded:
                    // Returns the computed changed or added lists as they are, so only those
                    // principals are notified.
                    return arguments.ChangedOrAdded;

                case ShareNotificationResult.SendToAll:
                    return UserGroupTuple.SendToAllResult;

                case ShareNotificationResult.DoNotSend:
                    return UserGroupTuple.DoNotSentResult;

                // NotSet or any unknown value is treated as DoNotSend, so closing the dialog
                // without a choice sends no mail.
                default:
                    return UserGroupTuple.DoNotSentResult;
            }
        }

        /// <summary>
        /// Kept as a separate step reached through M2 so tests can answer without showing a window.
        /// </summary>
        ShareNotificationResult IShareNotificationsBuilderInternal.QueryUser(Window owner, ShareNotificationArguments arguments)
        {
            return ShareNotificationWindow.QueryUser(arguments, owner);
        }
    }
}
