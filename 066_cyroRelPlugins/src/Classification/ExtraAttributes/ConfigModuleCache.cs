namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// The extra-attributes Config takes its UI state from the current scope and has no module-cache parameter: the
    /// callers chain ApplyModuleCache after its constructor, the step the constructor that takes a module cache ends
    /// with.
    /// </summary>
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
