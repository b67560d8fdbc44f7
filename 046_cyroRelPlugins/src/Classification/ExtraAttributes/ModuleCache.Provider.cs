using cyroRel.API;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public partial class ModuleCache
    {
        /// <summary>From the other version (ModuleCache.cs): a cache bound to one provider, as
        /// ViewModel.cs creates it for its scope.</summary>
        public ModuleCache(IHierarchyProvider provider)
        {
            Provider = provider;
        }
    }
}
