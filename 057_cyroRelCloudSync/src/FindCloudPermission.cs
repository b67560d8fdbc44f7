using System.Collections.Generic;
using cyroRel.Core.API.Model;

namespace cyroRel.CloudSync
{
    /// <summary>
    /// Reads the cloud permissions of the folder at folderPath (path from the drive root) and
    /// returns them as cyroRel rights; null when the permissions are inherited and allowInherited
    /// is set (then no rights are set). Callers: BackgroundSyncService.UploadDocument,
    /// cyroRelService.GetOrCreate*Folder*.
    /// </summary>
    public delegate List<ItemRightDTO> FindCloudPermission(string folderPath, bool allowInherited);
}
