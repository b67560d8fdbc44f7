/*
 * Keeps one shared IHierarchyProvider for the process behind the static Instance. It creates a
 * default HierarchyProvider on first read and raises HierarchyProviderChanged whenever the
 * provider is created or replaced, so listeners can move from the old provider to the new one.
 */
namespace cyroRel.Forms.Services;

using cyroRel.API.Interfaces;
using System;
using cyroRel.API;

public sealed class HierarchyProviderService : IHierarchyProviderService
{
    public static HierarchyProviderService Instance { get; } = new HierarchyProviderService();

    private HierarchyProviderService()
    {

    }

    private IHierarchyProvider _hierarchyProvider { get; set; }
    public IHierarchyProvider HierarchyProvider
    {
        get
        {
            // On the first read the default is created and reported with a null old provider.
            if (_hierarchyProvider == null)
            {
                _hierarchyProvider = new HierarchyProvider();
                FireHierarchyProviderChanged(oldProvider: null, newProvider: _hierarchyProvider);
            }
            return _hierarchyProvider;
        }
        set
        {
            var oldProvider = _hierarchyProvider;
            _hierarchyProvider = value;
            // The event is raised on every set, even when the same instance is assigned again.
            FireHierarchyProviderChanged(oldProvider: oldProvider, newProvider: _hierarchyProvider);
        }
    }
    public event EventHandler<HierarchyProviderChangedEventArgs> HierarchyProviderChanged;
    private void FireHierarchyProviderChanged(IHierarchyProvider oldProvider, IHierarchyProvider newProvider)
    {
        HierarchyProviderChanged?.Invoke(this, new HierarchyProviderChangedEventArgs(oldProvider, newProvider));
    }
}
