using cyroRel.Common;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.WCF;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
	/// <summary>
	/// Share lookup, creation and removal. Share_GetShareInfosAsync is obsolete with error set to
	/// true, so calling it fails to compile. Both create methods return the share link as a string.
	/// The notification user and group id lists default to null. Mail notification stays enabled
	/// unless disableMailNotification is passed as true. Removal takes a share URI, not the numeric
	/// share id used by the lookups.
	/// </summary>
	public interface IShareProvider
	{
		// Finds the documents, which belong to the share given share. If not shareId is given, all shared (not link only) documents the user has access to are returned.
		// Documents that are shared with a user contain user since identifiers etc..
		Task<HierarchyProviderResult<List<DocumentShareInfo>>> Share_GetShareInfosDocumentsAsync(string itemUri = null, int? shareId = null, bool withoutPermissions = false, bool calculateBreadCrumb = true);

		// Finds the elements, which belong to the share given share. If not shareId is given, all shared (not link only) elements the user has access to are returned.
		// Elements that are shared with a user contain user since identifiers etc.
		Task<HierarchyProviderResult<List<ElementShareInfo>>> Share_GetShareInfosElementsAsync(string itemUri = null, int? shareId = null, bool withoutPermissions = false, bool calculateBreadCrumb = true);

		// Finds the sharess, which the user has access to. That means:
		// 1) Shares he created
		// 2) Shares that contain him directly or indirectly
		[Obsolete("Will be removed after 2025.1! Use GetShareInfosElements and GetShareInfosDocuments instead!",true)]
		Task<HierarchyProviderResult<Tuple<List<ElementShareInfo>, List<DocumentShareInfo>>>> Share_GetShareInfosAsync();
		
		// Finds the document locks and returns those as document lock infos, which have links belonging to them the user currently has access to.
		Task<HierarchyProviderResult<Nornenia.Unify.WCF.DocumentLockInfos>> Share_GetLockInfosWithLinksAsync(PagingOptions paging = null);

		// Checks if the webdav name is unique in the folder.
		Task<HierarchyProviderResult<cyroRel.Common.NameUnique>> Share_CheckUniqueNameAsync(string itemUri, string webDavName);
		



		/// <summary>
		/// Creates the share document.
		/// </summary>
		/// <param name="shareInfo">The share information. The ItemUri parameter determines the object the share shall be created for.</param>
		/// <param name="disableMailNotification">Disables mail notification.</param>
		/// <param name="notificationUsers"> List of User IDs that shall be notified.</param>
        /// <param name="notificationGroups"> List of Usergroup IDs that shall be notified.</param>
		/// <returns>Returns the share link for the user in the gui (the users himself will not be informed).</returns>
		Task<HierarchyProviderResult<string>> Share_CreateShareDocumentAsync(DocumentShareInfo shareInfo, bool disableMailNotification = false, List<int> notificationUsers = null, List<int> notificationGroups = null);

		/// <summary>Creates the share element.</summary>
		/// <param name="shareInfo">The share information.</param>
		Task<HierarchyProviderResult<string>> Share_CreateShareElementAsync(ElementShareInfo shareInfo, bool disableMailNotification = false, List<int> notificationUsers = null, List<int> notificationGroups = null);

		// Removes a share.
		Task<HierarchyProviderResult> Share_RemoveShareAsync(string shareUri);
	}
}
