/*
 * Contract for reading a boolean value, synchronously or asynchronously, tied to a hierarchy
 * provider.
 */
namespace cyroRel.API;

public interface IAlternateMirrorForLongPathNamesReader
{
    IHierarchyProvider Provider { get; }
    bool Get();
    Task<bool> GetAsync();
}
