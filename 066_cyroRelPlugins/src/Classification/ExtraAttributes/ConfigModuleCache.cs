// The extra-attributes Config that 046 builds (Config.2.cs, generation B) takes its UI state from the current scope
// but has no module-cache parameter; the 066 callers write `new Config(pluginConfig, uiState, moduleCache)`
// (generation A, Config.cs), whose constructor ends with ApplyModuleCache. This is that method of Config.cs, as an
// extension the callers chain after the constructor.
namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    internal static class ConfigModuleCache
    {
        /// <summary>Sets the cache on each attribute and source and on their direct Config (Config.cs ApplyModuleCache); returns the config.</summary>
        public static Config ApplyModuleCache(this Config config, IModuleCache moduleCache)
        {
            if (config.Attributes != null)
            {
                foreach (var attribute in config.Attributes)
                {
                    if (attribute is IModuleCacheOverrideProvider overrideProvider)
                        overrideProvider.ModuleCacheOverride = moduleCache;
                    if (attribute.Config is IModuleCacheOverrideProvider overrideProviderConfig)
                        overrideProviderConfig.ModuleCacheOverride = moduleCache;
                }
            }

            if (config.DataProviderSources != null)
            {
                foreach (var source in config.DataProviderSources)
                {
                    if (source is IModuleCacheOverrideProvider overrideProvider)
                        overrideProvider.ModuleCacheOverride = moduleCache;
                    if (source.Config is IModuleCacheOverrideProvider overrideProviderConfig)
                        overrideProviderConfig.ModuleCacheOverride = moduleCache;
                }
            }

            return config;
        }
    }
}
