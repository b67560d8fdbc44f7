using Nornenia.Unify.Common;
using Nornenia.Security;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Common.FolderTemplates
{
    /// <summary>
    /// Should be injected into the backend - It fetches hierarchy data together with security data out of backend.
    /// </summary>
    public interface IFolderFetcher
    {
        /// <summary>
        /// Every fetch can return null, so callers have to handle missing data.
        /// </summary>
        Task<FolderFetcher_AclInfo?> Security_RepositoryGetSecurityAsync(string itemUri);
        Task<List<SecurityRule>?> Security_RepositoryGetItemSecurityRuleAsync(string itemUri);
        Task<List<AssignedRights>?> Security_RepositoryGetAssignedRightsAsync(int aclId);
        Task<List<HierarchyElement>?> Element_GetChildsWithLinksAsync(string itemUri);
    }
}
