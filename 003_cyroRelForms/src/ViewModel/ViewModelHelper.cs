/*
 * Display wrappers for offline items and subscription links, filled once in their constructors by
 * blocking on hierarchy provider calls. A result is kept only when its call succeeds, so
 * Breadcrumb can stay null.
 */
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Windows;

/* ReSharper disable once CheckNamespace */

namespace cyroRel.Forms.ViewModel
{
	public class OfflineItemVisual
	{
		private readonly OfflineItemStatus _status;

		public OfflineItemVisual(OfflineItem item)
		{
			OriginalItem = item;

			var result = AsyncHelpers.RunSync(() => Services.HierarchyProviderService.Instance.HierarchyProvider.Settings_GetOfflineStatus(item.ID));
			if (result.IsSuccess && result.Result != null)
			{
				_status = result.Result;
			}

			// When the status lookup fails or returns null, a placeholder with no last sync and
			// NotUpdated status is used, so LastSync and Status have a status to read.
			if (_status == null)
			{
				_status = new OfflineItemStatus()
				{
					ID = item.ID,
					LastSync = null,
					SyncStatus = SyncStatus.NotUpdated
				};
			}

			// The breadcrumb is fetched only while the provider is connected; otherwise it stays
			// null.
			if (Services.HierarchyProviderService.Instance.HierarchyProvider.IsConnected)
			{
				var breadcrumbResult = AsyncHelpers.RunSync(() => Services.HierarchyProviderService.Instance.HierarchyProvider.BreadCrumb_GetAsync(item.ItemUri));
				if (breadcrumbResult.IsSuccess)
				{
					Breadcrumb = breadcrumbResult.Result;
				}
			}
		}


		public string Breadcrumb { get; }
		public DateTime? LastSync => _status?.LastSync;
		public string Status => _status?.SyncStatus.ToString();
		public OfflineItem OriginalItem { get; }
	}


	public class SubscriptionItemVisual
	{
		public ElementLink OriginalLink { get; }
		public string Breadcrumb { get; }
		public bool AllowRemove { get; }

		public SubscriptionItemVisual(ElementLink link)
		{
			OriginalLink = link;
			var breadcrumbResult = AsyncHelpers.RunSync(() => Services.HierarchyProviderService.Instance.HierarchyProvider.BreadCrumb_GetAsync(link.Url));
			if (breadcrumbResult.IsSuccess)
			{
				Breadcrumb = breadcrumbResult.Result;
			}

			var userId = Services.HierarchyProviderService.Instance.HierarchyProvider?.GetCurrentUserIdOrAnonymousSync() ?? 0;
			// Removal is allowed only when the current user is both the desk user and the creator
			// of the link; with a null provider the user id becomes 0.
			AllowRemove = OriginalLink.DeskUserID == userId && OriginalLink.CreatorID == userId;
		}
	}
}
