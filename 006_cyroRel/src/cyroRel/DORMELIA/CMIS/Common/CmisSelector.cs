/*
 * Names the CMIS selectors as enum members; NotFound comes first, so it holds value 0 and is the
 * default, and @object escapes a keyword.
 */
namespace cyroRel.DORMELIA.CMIS.Common;

public enum CmisSelector
{
    NotFound,

    lastResult,

    repositoryInfo,

    typeChildren,

    typeDescendants,

    typeDefinition,

    content,

    @object,

    properties,

    allowableActions,

    renditions,

    children,

    descendants,

    parents,

    parent,

    folderTree,

    query,

    versions,

    relationships,

    checkedout,

    policies,

    acl,

    contentChanges,

	objectId,
};
