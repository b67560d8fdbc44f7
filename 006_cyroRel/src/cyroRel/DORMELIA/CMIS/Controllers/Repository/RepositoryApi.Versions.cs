using cyroRel.DORMELIA.CMIS.Common;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public partial record RepositoryApi
{
  /// <summary>
  /// Sets the versioning flags of one object of a series as GetDocumentVersions lists it: the
  /// private working copy, the current stored version, then the older versions. Each listed object gets its versioning flags; the PWC's id becomes the
  /// series' checked-out id (shown on the other versions), and the id to read the stored document
  /// with is the plain (non-PWC) one.
  /// </summary>
  private static void CheckPwcObjectEdited(CmisObject document, CmisEID? versionId, bool isPwc, bool isLatestVersion, ref CmisEID objectId, ref string checkOutId)
  {
    if (versionId != null)
      document.SetExistingProperty("cmis:objectId", versionId.AsString);
    document.SetExistingProperty("cmis:isPrivateWorkingCopy", isPwc);
    document.SetExistingProperty("cmis:isLatestVersion", isLatestVersion);

    if (isPwc)
    {
      checkOutId = document.GetValue("cmis:objectId", checkOutId) ?? checkOutId;
      objectId = new CmisEID(objectId.Eid, false, objectId.Version, objectId.IsVersionSeries);
    }
    else if (!string.IsNullOrEmpty(checkOutId))
    {
      document.SetExistingProperty("cmis:versionSeriesCheckedOutId", checkOutId);
    }
  }
}
