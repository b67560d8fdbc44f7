using cyroRel.Common;
using Nornenia.Security;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
	/// <summary>
	/// Access checks and ACL and rule administration. The synchronous IsAllowed overloads return a
	/// bare bool. The async ones return the bool inside a HierarchyProviderResult.
	/// </summary>
	public interface ISecurityProvider
	{
		// FootPrint synchronous API

		/// <summary>Checks the user's access right of a particular document or link.</summary>
		/// <param name="docUriOrLink"> The item URI or link.</param>
		/// <param name="right"> The document right to check.</param>
		/// <returns> Bool <c>true</c> if allowed, else <c>false</c>.</returns>
		/// <remarks>
		/// 
		/// 	The caller is responsible to display a message, why the user is not allowed for some action.
		/// 	
		/// </remarks>
		bool Security_IsAllowed(string docUriOrLink, DocumentRights right);

		/// <summary>Checks the user's access right of a particular folder or page.</summary>
		/// <param name="itemUri"> The item URI or link.</param>
		/// <param name="right"> The folder or page right to check.</param>
		/// <returns> Bool <c>true</c> if allowed, else <c>false</c>.</returns>
		/// <remarks>
		/// 
		/// 	The caller is responsible to display a message, why the user is not allowed for some action.
		/// 	
		/// </remarks>
		bool Security_IsAllowed(string itemUri, FolderRights right);

		// FootPrint Async API

		/// <summary>Checks the user's access right of a particular document or link.</summary>
		/// <param name="docUriOrLink"> The item URI or link.</param>
		/// <param name="right"> The document right to check.</param>
		/// <returns> Bool <c>true</c> if allowed, else <c>false</c>.</returns>
		/// <remarks>
		/// 
		/// 	The caller is responsible to display a message, why the user is not allowed for some action.
		/// 	
		/// </remarks>
		Task<HierarchyProviderResult<bool>> Security_IsAllowedAsync(string docUriOrLink, Nornenia.Security.DocumentRights right);

		/// <summary>
		/// Same document check as the overload above, with a list of NameValue properties sent
		/// along.
		/// </summary>
		Task<HierarchyProviderResult<bool>> Security_IsAllowedAsync(string docUriOrLink, Nornenia.Security.DocumentRights right, List<NameValue> properties);

		/// <summary>Checks the user's access right of a particular folder or page.</summary>
		/// <param name="itemUri"> The item URI or link.</param>
		/// <param name="right"> The folder or page right to check.</param>
		/// <returns> Bool <c>true</c> if allowed, else <c>false</c>.</returns>
		/// <remarks>
		/// 
		/// 	The caller is responsible to display a message, why the user is not allowed for some action.
		/// 	
		/// </remarks>
		Task<HierarchyProviderResult<bool>> Security_IsAllowedAsync(string itemUri, Nornenia.Security.FolderRights right);

		/// <summary>
		/// Folder counterpart of the properties overload above.
		/// </summary>
		Task<HierarchyProviderResult<bool>> Security_IsAllowedAsync(string itemUri, Nornenia.Security.FolderRights right, List<NameValue> properties);

		/// <summary>Gets the user's access right of a particular document or link.</summary>
		/// <param name="itemUri"> The item uri.</param>
		/// <returns> The document rights.</returns>
		/// <remarks>
		/// 
		/// 	The caller is responsible to display a message, why the user is not allowed for some action.
		/// 	
		/// </remarks>
		Task<HierarchyProviderResult<DocumentRightList>> Security_GetDocumentRights(string itemUri);

		/// <summary>Gets the user's access right of a particular folder.</summary>
		/// <param name="itemUri"> The item URI or link.</param>
		/// <returns> The folder rights.</returns>
		/// <remarks>
		/// 
		/// 	The caller is responsible to display a message, why the user is not allowed for some action.
		/// 	
		/// </remarks>
		Task<HierarchyProviderResult<FolderDocumentRights>> Security_GetFolderRights(string itemUri);

		/// <summary>
		/// Gets the folder's access control list.
		/// </summary>
		/// <param name="itemUri">The item URI.</param>
		Task<HierarchyProviderResult<Nornenia.Security.AclInfo>> Security_RepositoryGetSecurityAsync(string itemUri);

		/// <summary>
		/// Unlike the other security getters, this one takes a tenant id and an item type in
		/// addition to the URI.
		/// </summary>
		Task<HierarchyProviderResult<Nornenia.Security.ExtendedAcl>> Security_RepositoryGetExtendedSecurityAsync(int tenantId, Nornenia.Security.ItemType itemType, string itemUri);

		/// <summary>
		/// Obsolete with error set to true, so any call fails to compile. Implementers still have
		/// to provide it while it stays on the interface. Security_RepositoryAssignRulesAsync is
		/// the replacement.
		/// </summary>
		[Obsolete("This method was replaced with RepositoryAssignRules! Will be removed after 2024.1!", true)]
		Task<HierarchyProviderResult> Security_RepositoryDeleteItemSecurityRuleAsync(string itemUri, int ruleId);

		/// <summary>
		/// Compile error on use, like the member above.
		/// </summary>
		[Obsolete("This method was replaced with RepositoryAssignRules! Will be removed after 2024.1!", true)]
		Task<HierarchyProviderResult<int>> Security_RepositoryCreateItemSecurityRuleAsync(string itemUri, string name, string desc);

		/// <summary>
		/// Reset Security by deleting all rules and inheriting rule
		/// </summary>
		/// <param name="itemUri">The item URI.</param>
		Task<HierarchyProviderResult> Security_RepositoryResetSecurityAsync(string itemUri);

		/// <summary>
		/// Compile error on use. Rights are now passed per rule through
		/// Security_RepositoryAssignRulesAsync.
		/// </summary>
		[Obsolete("This method was replaced with RepositoryAssignRules! Will be removed after 2024.1!", true)]
		Task<HierarchyProviderResult> Security_RepositorySetSecurityRuleAsync(string itemUri, SecurityRule rule, List<AssignedRights> rights);

		/// <summary>
		/// Compile error on use, like the other rule members marked obsolete.
		/// </summary>
		[Obsolete("This method was replaced with RepositoryAssignRules! Will be removed after 2024.1!", true)]
		Task<HierarchyProviderResult> Security_RepositoryDefineSecurityRuleParametersAsync(string itemUri, int ruleId, List<SecurityRuleParam> secparam);

		/// <summary>
		/// Returns all defined rules af an item. If the item does not have a rule, an empty collection is returned.
		/// </summary>
		/// <param name="itemUri">The item URI.</param>
		Task<HierarchyProviderResult<List<Nornenia.Security.SecurityRule>>> Security_RepositoryGetItemSecurityRuleAsync(string itemUri);

		/// <summary>
		/// Looks up rules by format id instead of by item URI.
		/// </summary>
		Task<HierarchyProviderResult<List<Nornenia.Security.SecurityRule>>> Security_RepositoryGetElementFormatSecurityRuleAsync(int formatId);

		/// <summary>
		/// Returns a security rule's rights.
		/// </summary>
		/// <param name="aclId">The ACL id.</param>
		Task<HierarchyProviderResult<List<Nornenia.Security.AssignedRights>>> Security_RepositoryGetAssignedRightsAsync(int aclId);

		/// <summary>
		/// Sets the security (ACL and Rule).
		/// </summary>
		/// <param name="itemUri">The item URI.</param>
		/// <param name="rights">The rights.</param>
		/// <param name="overwriteChildAcls">if set to <c>true</c> [overwrite child acls].</param>
		Task<HierarchyProviderResult> Security_RepositorySetSecurityAsync(string itemUri, List<AssignedRights> rights, bool overwriteChildAcls);

		/// <summary>
		/// Write counterpart of Security_RepositoryGetExtendedSecurityAsync. It takes the whole
		/// ExtendedAcl instead of separate arguments.
		/// </summary>
		Task<HierarchyProviderResult> Security_RepositorySetExtendedSecurityAsync(ExtendedAcl extendedAcl);

		Task<HierarchyProviderResult> Security_RepositoryReevaluateSecurityAsync(string itemUri);

		/// <summary>
		/// Format-rule variant. It needs the format id as well as the URI.
		/// </summary>
		Task<HierarchyProviderResult> Security_RepositoryReevaluateFormatRuleSecurityAsync(string itemUri, int formatId);

		/// <summary>
		/// Compile error on use. Ordering is no longer a separate call.
		/// </summary>
		[Obsolete("This method was replaced with RepositoryAssignRules! Will be removed after 2024.1!", true)]
		Task<HierarchyProviderResult<bool>> Security_RepositorySetRulesOrder(string itemUri, List<int> ruleIdsInOrder);

		/// <summary>
		/// Replaces the obsolete create, set, define-parameter and set-order members. Keys are
		/// SecurityRule objects, so SecurityRule equality decides whether two rules count as the
		/// same key.
		/// </summary>
		Task<HierarchyProviderResult<bool>> Security_RepositoryAssignRulesAsync(string itemUri, int formatId, Dictionary<SecurityRule, List<AssignedRights>> rulesRights);

		Task<HierarchyProviderResult<List<string>>> Security_ListAdministrableSitesAsync();
	}
}
