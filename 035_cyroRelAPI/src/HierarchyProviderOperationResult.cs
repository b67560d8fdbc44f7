/*
 * Two-valued outcome of a hierarchy provider operation; Failure is the default value zero.
 */
namespace cyroRel.API;

public enum HierarchyProviderOperationResult
{
    Failure,
    Success
}
