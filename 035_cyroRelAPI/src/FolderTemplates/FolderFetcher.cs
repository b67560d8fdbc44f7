/*
 * Forwards security and child-element queries to a hierarchy provider and unwraps its result
 * objects. The three security methods rethrow the provider's exception on failure, while the child
 * lookup returns null instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Common.FolderTemplates;
using Nornenia.Security;
using Nornenia.Unify.Common;

namespace cyroRel.API.FolderTemplates
{
	public class FolderFetcher : IFolderFetcher
	{
		private readonly IHierarchyProvider _provider;

		public FolderFetcher(IHierarchyProvider provider)
		{
			// The provider is required up front, so the methods never need to check it.
			_provider = provider ?? throw new ArgumentNullException(nameof(provider));
		}

		public async Task<FolderFetcher_AclInfo> Security_RepositoryGetSecurityAsync(string itemUri)
		{
			var result = await _provider.Security_RepositoryGetSecurityAsync(itemUri);
			if (result.IsFailure) throw result.Exception;

			// A null provider result stays null; otherwise only the ACL id and rights are copied
			// over.
			return result.Result == null
				? null
				: new FolderFetcher_AclInfo
				{
					CurrentAclId = result.Result.CurrentAclId,
					Rights = result.Result.Rights
				};
		}

		public async Task<List<SecurityRule>> Security_RepositoryGetItemSecurityRuleAsync(string itemUri)
		{
			var result = await _provider.Security_RepositoryGetItemSecurityRuleAsync(itemUri);
			if (result.IsFailure) throw result.Exception;

			return result.Result;
		}

		public async Task<List<AssignedRights>> Security_RepositoryGetAssignedRightsAsync(int aclId)
		{
			var result = await _provider.Security_RepositoryGetAssignedRightsAsync(aclId);
			if (result.IsFailure) throw result.Exception;

			return result.Result;
		}

		public async Task<List<HierarchyElement>> Element_GetChildsWithLinksAsync(string folderItemUri)
		{
			// A null URI returns null without calling the provider.
			if (folderItemUri == null) return null;

			var result = await _provider.Element_GetChildsWithLinksAsync(folderItemUri, null, null);
			// A failed lookup gives the same null as a null URI, so callers cannot tell them
			// apart.
			if (result.IsFailure) return null;

			return result.Result;
		}
	}
}
