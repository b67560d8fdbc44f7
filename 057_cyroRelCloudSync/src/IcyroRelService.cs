using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace cyroRel.CloudSync
{
    /// <summary>
    /// Writes into cyroRel through the Core and Admin REST APIs (folders, documents, security,
    /// principals). cyroRelService implements it.
    /// </summary>
    public interface IcyroRelService
    {
        Task UpdateDocument(string itemUri, Stream content, string md5, long size, Dictionary<string, object> extra = null, int? retentionMonths = null);

        Task UpdateDocument(string itemUri, Dictionary<string, object> extra = null);

        Task<FolderDto> GetOrCreateFolder(int tenantId, string itemUri, string name = null, bool setSecurity = false, FindCloudPermission findPermission = null);

        Task<int> FindUserByMail(int tenant, string userMail);

        Task<int> FindUserByName(int tenant, string userName);

        Task<int> FindGroupByMail(int tenant, string groupMail);

        Task<FolderDto> GetOrCreateMultipleFolders(int tenantId, string itemUri, string folderList, string fullPath, FindCloudPermission findPermission, bool updateSecurity);

        Task<string> CreateDocument(string itemUri, string name, Stream content, string md5, long size, Dictionary<string, object> extra = null, int? retentionMonths = null);

        Task<string> FindDocument(string folderItemUri, string name);
    }
}
