using System;
using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common
{
    /// <summary>
    /// Open CMIS Specification LSIG, Version 1.0 Candidate
    /// SPEC                                    AllowableAction                 Description
    /// Available with CMIS 1.0 DeleteObject    If the deleteObject() command is allowed by the repository.
    /// UpdateProperties                        If the updateProperties() command is allowed by the repository.
    /// GetFolderTree                           If the getFolderTree() command is allowed by the repository.
    /// GetProperties                           If the getProperties() command is allowed by the repository.
    /// GetObjectRelationships                  If the getObjectRelationships() command is allowed by the repository.
    /// GetObjectParents                        If the getObjectParents() command is allowed by the repository.
    /// GetFolderParent                         If the getFolderParent() command is allowed by the repository.
    /// GetDescendants                          If the getDescendants() command is allowed by the repository.
    /// MoveObject                              If the moveObject() command is allowed by the repository.
    /// DeleteContentStream                     If the deleteContentStream() command is allowed by the repository.
    /// CheckOut                                If the checkOut() command is allowed by the repository.
    /// CancelCheckOut                          If the cancelCheckOut() command is allowed by the repository.
    /// CheckIn                                 If the checkIn() command is allowed by the repository.
    /// SetContentStream                        If the setContentStream() command is allowed by the repository.
    /// GetAllVersions                          If the getAllVersions() command is allowed by the repository.
    /// AddObjectToFolder                       If the addObjectToFolder() command is allowed by the repository.
    /// RemoveObjectFromFolder                  If the removeObjectFromFolder() command is allowed by the repository.
    /// GetContentStream                        If the getContentStream() command is allowed by the repository.
    /// ApplyPolicy                             If the applyPolicy() command is allowed by the repository.
    /// GetAppliedPolicies                      If the getAppliedPolicies() command is allowed by the repository.
    /// RemovePolicy                            If the removePolicy() command is allowed by the repository.
    /// Do this check even if the policy APIs are not supported by the repository.
    /// is used to determine the cmis:isUnfileable allowable action.
    /// Available with CMIS 1.1 GetChildren If the getChildren() command is allowed by the repository.
    /// CreateDocument                          If the createDocument() command is allowed by the repository.
    /// CreateFolder                            If the createFolder() command is allowed by the repository.
    /// CreateRelationship                      If the createRelationship() command is allowed by the repository.
    /// CreateItem                              If the createItem() command is allowed by the repository.
    /// DeleteTree                              If the deleteTree() command is allowed by the repository.
    /// GetRenditions                           If the getRenditions() command is allowed by the repository.
    /// GetACL                                  if the getAcl() command is allowed by the repository.
    /// ApplyACL                                If the applyACL() command is allowed by the repository.
    /// </summary>
    public enum AllowableAction
    {
        /// <summary>
        /// Member names are the CMIS allowable action names verbatim, so Enum.ToString and
        /// Enum.Parse produce and accept those names; renaming a member changes them. Values are
        /// implicit, 0 to 29, in the order of the table above, so inserting a member renumbers
        /// every one after it.
        /// </summary>
        canDeleteObject,
        canUpdateProperties,
        canGetFolderTree,
        canGetProperties,
        canGetObjectRelationships,
        canGetObjectParents,
        canGetFolderParent,
        canGetDescendants,
        canMoveObject,
        canDeleteContentStream,
        canCheckOut,
        canCancelCheckOut,
        canCheckIn,
        canSetContentStream,
        canGetAllVersions,
        canAddObjectToFolder,
        canRemoveObjectFromFolder,
        canGetContentStream,
        canApplyPolicy,
        canGetAppliedPolicies,
        /// <summary>
        /// canRemovePolicy is the last action available with CMIS 1.0.
        /// </summary>
        canRemovePolicy,
        /// <summary>
        /// From here on the members are CMIS 1.1 additions, which a 1.0 client may not recognise.
        /// </summary>
        canGetChildren,
        canCreateDocument,
        canCreateFolder,
        canCreateRelationship,
        canCreateItem,
        canDeleteTree,
        canGetRenditions,
        /// <summary>
        /// canGetACL and canApplyACL keep the upper-case ACL of the standard names, unlike getAcl()
        /// in the table.
        /// </summary>
        canGetACL,
        canApplyACL
    }
}
