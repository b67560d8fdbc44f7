/*
 * Declares the asynchronous reminder operations a provider supplies: create or update, delete,
 * several filtered queries, a count and a calendar export. Every method returns a task of
 * HierarchyProviderResult. The result carries an int for create/update and count, a list of
 * Reminder for the queries, a string for the calendar, and no payload for the deletes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
	public interface IReminderProvider
	{
		Task<HierarchyProviderResult<int>> Reminder_CreateUpdateAsync(Nornenia.Unify.Common.Reminder toCreateUpdate);

		Task<HierarchyProviderResult> Reminder_DeleteAsync(Nornenia.Unify.Common.Reminder reminder);

		Task<HierarchyProviderResult> Reminder_DeleteTaskCalendarNotificationAsync(Reminder reminder);

		/// <summary>
		/// The two Reminder_GetAsync overloads differ in how items are chosen. This one requires a
		/// sequence of item URI strings, while the next takes one optional ItemURI, so a call with
		/// no arguments resolves to the next overload.
		/// </summary>
		Task<HierarchyProviderResult<List<Nornenia.Unify.Common.Reminder>>> Reminder_GetAsync(IEnumerable<string> itemURIs, bool itemIncludeSubtree = false,
				int? creatorId = null, int? recipientUserId = null, int? recipientGroupId = null, DateTime? reminderDateFrom = null,
				Nornenia.Unify.Common.Reminder.FillOptions fillOptions = Reminder.FillOptions.FillUser,
				Nornenia.Unify.Common.Reminder.CustomFilter filter = Reminder.CustomFilter.None);

		/// <summary>
		/// All filters are optional here. Both overloads default fillOptions to FillUser and filter
		/// to None.
		/// </summary>
		Task<HierarchyProviderResult<List<Nornenia.Unify.Common.Reminder>>> Reminder_GetAsync(int? creatorId = null, int? recipientUserId = null,
				int? recipientGroupId = null, DateTime? reminderDateFrom = null, Nornenia.Unify.CommonItemURI.ItemURI itemUri = null,
				bool itemIncludeSubtree = false, Nornenia.Unify.Common.Reminder.FillOptions fillOptions = Reminder.FillOptions.FillUser,
				Nornenia.Unify.Common.Reminder.CustomFilter filter = Reminder.CustomFilter.None);

		Task<HierarchyProviderResult<List<Nornenia.Unify.Common.Reminder>>> Reminder_GetActiveForUserAndItemURIAsync(ItemURI itemURI);

		Task<HierarchyProviderResult<List<Nornenia.Unify.Common.Reminder>>> Reminder_GetActiveFromUserAndItemURIAsync(ItemURI itemURI);


		/// <summary>
		/// Takes the same filters as the Reminder_GetAsync overload above it, without fill options
		/// or custom filter, and yields an int.
		/// </summary>
		Task<HierarchyProviderResult<int>> Reminder_GetCountAsync(int? creatorId = null, int? recipientUserId = null,
				int? recipientGroupId = null, DateTime? reminderDateFrom = null, Nornenia.Unify.CommonItemURI.ItemURI itemUri = null,
				bool itemIncludeSubtree = false);

		/// <summary>
		/// Every parameter is optional: searchformId defaults to 0 and useWcfWorkaround to true.
		/// </summary>
		Task<HierarchyProviderResult<string>> Reminder_GetAsCalendarAsync(bool includeReminders = false, int searchformId = 0, string searchCommonName = null,
				Dictionary<string, object> searchFields = null, Nornenia.Unify.Common.Search.SearchQuery searchQuery = null, bool useWcfWorkaround = true);
	}
}
